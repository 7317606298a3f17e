/*
 * Code-behind for a Frame whose content is defined in paired XAML.
 */
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class DialogViewPage : Frame
    {
        public DialogViewPage()
        {
            // Loads the XAML-declared children into this frame.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in its paired XAML file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.CustomControls
{
    public partial class FlyoutHeader : ContentView
    {
        public FlyoutHeader()
        {
            InitializeComponent();
        }
    }
}

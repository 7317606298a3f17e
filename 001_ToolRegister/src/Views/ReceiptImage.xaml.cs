/*
 * Content page whose constructor only builds its XAML-declared layout.
 */
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class ReceiptImage : ContentPage
    {
        public ReceiptImage()
        {
            InitializeComponent();
        }
    }
}

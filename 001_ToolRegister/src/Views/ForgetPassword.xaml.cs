/*
 * Code-behind for a Xamarin.Forms page built from its XAML markup.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class ForgetPassword : ContentPage
    {
        public ForgetPassword()
        {
            // Without this call the page's XAML controls are never created.
            InitializeComponent();
        }
    }
}

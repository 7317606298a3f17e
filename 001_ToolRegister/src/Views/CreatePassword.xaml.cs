/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time and loaded when the
 * page is constructed.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePassword : ContentPage
    {
        public CreatePassword()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
        private void LblPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
           
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose layout is XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        public SettingPage()
        {
            // Loads the XAML-defined content; without it the page stays empty.
            InitializeComponent();
        }
    }
}

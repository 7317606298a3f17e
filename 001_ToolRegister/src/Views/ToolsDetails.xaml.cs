/*
 * Code-behind for a Xamarin.Forms page with no logic of its own; its XAML is compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolsDetails : ContentPage
    {
        public ToolsDetails()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}

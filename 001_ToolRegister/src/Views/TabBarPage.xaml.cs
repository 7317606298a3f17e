/*
 * Builds a Xamarin.Forms Shell from its XAML and binds it to itself.
 */
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class TabBarPage : Shell
    {
        public TabBarPage()
        {
            InitializeComponent();
            // XAML bindings without an explicit source resolve against this Shell's own
            // properties.
            BindingContext = this;
        }
    }
}

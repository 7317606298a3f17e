/*
 * Defines a page whose content is built from its compiled XAML and shown without a navigation bar.
 */
using ToolRegister.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkConnectivity : ContentPage
	{
		public NetworkConnectivity ()
		{
			InitializeComponent ();

            // Takes effect only when this page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
	}
}

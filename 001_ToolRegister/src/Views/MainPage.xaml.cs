using ToolRegister.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            try
            {
                InitializeComponent();

                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch(System.Exception ex)
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The "yy" format gives only the two-digit year, recomputed on every appearance.
            CopyRInfo.Text = AppResources.COPYRIGHT + " " + System.DateTime.Now.ToString("yy") + " dorneTor Ltd.";
            // Android shows the parsed app version, and any other platform shows the build string
            // instead.
            if (Device.RuntimePlatform == "Android")
            {
                // If the version is null, the label shows only the prefix text.
                lblappversion.Text = "The Tool Register V. " + AppInfo.Version?.ToString();
            }
            else {
                lblappversion.Text = "The Tool Register V. " + AppInfo.BuildString;
            }
        }
    }
}

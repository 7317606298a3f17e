using System;
using Plugin.InAppBilling;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ToolRegister.Resources;
using ToolRegister.Helpers;
using Prism.Navigation;
using ToolRegister.ViewModels;

namespace ToolRegister.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAfterPayment : ContentPage
    {
        public LoginAfterPayment()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rebuilt on each appearance rather than once in the constructor, so the year always
            // reflects when the page is shown.
            CopyRInfo.Text = AppResources.COPYRIGHT + " " + DateTime.Now.ToString("yy") + " dorneTor Ltd.";

            switch (Device.RuntimePlatform)
            {
                case "Android":
                    // Joins the version and build string with a dot; a null Version leaves only
                    // the dot and build string.
                    lblappversion.Text = AppResources.TheToolRegister + " V. " + AppInfo.Version?.ToString() + "." + AppInfo.BuildString;
                    break;
                default:
                    // Every other platform shows only the build string.
                    lblappversion.Text = AppResources.TheToolRegister + " V. " + AppInfo.BuildString;
                    break;
            }
        }
    }
}

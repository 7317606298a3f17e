using Acr.UserDialogs;
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using ToolRegister.ServiceConfiguration;
using ToolRegister.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class HomePage : ContentPage
    {
        WebServiceManager webServiceManager;

        public HomePage()
        {
            try
            {
                InitializeComponent();
                webServiceManager = new WebServiceManager();
            }
            catch (Exception)
            {
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs every time the page appears, so the year follows the device's local clock;
            // "yy" turns 2024 into "24".
            CopyRInfo.Text = ToolRegister.Resources.AppResources.COPYRIGHT + " " + DateTime.Now.ToString("yy")
                                        + " dorneTor Ltd.";

            if (Device.RuntimePlatform == "Android")
            {
                lblappversion.Text = ToolRegister.Resources.AppResources.TheToolRegister + " V. " + AppInfo.Version?.ToString() + "." + AppInfo.BuildString;
            }
            else
            {
                // Other platforms show only the build string.
                lblappversion.Text = ToolRegister.Resources.AppResources.TheToolRegister + " V. "  + AppInfo.BuildString;
            }


        }

    }
}

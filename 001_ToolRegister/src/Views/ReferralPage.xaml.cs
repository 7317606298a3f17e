/*
 * Loads a referral web page, built from stored preferences, into a web view and shows a progress
 * bar while it navigates.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class ReferralPage : ContentPage
    {
        public ReferralPage()
        {
            InitializeComponent();

            // Split returns at least one element, so name[0] exists even when no name is stored.
            var name = Preferences.Get("Name", "").Split(' ');
            // An empty or missing country code falls back to en.
            var Language = string.IsNullOrEmpty(Preferences.Get("CountryCode", "")) ? "en" : Preferences.Get("CountryCode", "");
            var appname = 5;
            var id = Preferences.Get("UserID", 0);

            Webview.Source = ServiceConfiguration.Constants.ImageUrl + "dornetor/Home/TackReferal?FName=" + string.Format("{0}&AppName={1}&UserID={2}&Lang={3}", name[0],appname,id,Language);
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Animates the bar to 90% over 900 ms.
            await progress.ProgressTo(0.9, 900, Easing.SpringIn);

        }

        protected void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            this.progress.IsVisible = true;
        }
        protected void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            this.progress.IsVisible = false;
        }
    }
}

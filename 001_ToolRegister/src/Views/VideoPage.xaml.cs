/*
 * Shows a hosted web page in a WebView and animates a progress bar while the page loads.
 */
using System;
using ToolRegister.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Services.Dialogs;
using ToolRegister.ServiceConfiguration;
using Acr.UserDialogs;
using ToolRegister.Resources;
using ToolRegister.Helpers;

namespace ToolRegister.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class VideoPage : ContentPage
	{
        public VideoPage()
        {
            InitializeComponent();
            // The page path is appended directly to the configured host URL, so VideoHostUrl needs
            // a trailing slash.
            Webview.Source = ServiceConfiguration.Constants.VideoHostUrl + "dornetor/home/HowToVideoToolRegister";
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The bar animates to 90 percent over 900 ms and never reaches full; OnNavigated hides
            // it once loading finishes.
            await progress.ProgressTo(.9, 900, Easing.SpringIn);
        }


        protected void OnNavigating(object sender, WebNavigatingEventArgs e) //event handler for webview loading
        {
            progress.IsVisible = true;
        }
        protected void OnNavigated(object sender, WebNavigatedEventArgs e) //event handler for webview loaded/done
        {
            progress.IsVisible = false;
        }
    }
}

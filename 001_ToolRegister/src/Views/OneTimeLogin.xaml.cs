/*
 * Page that starts its animation when built and, each time it appears, asks its view model to
 * process the login, sending any exception to App Center crash reporting.
 */
using Lottie.Forms;
using Prism.Mvvm;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneTimeLogin : ContentPage
    {
        public OneTimeLogin()
        {
            InitializeComponent();
            // animationView is created by InitializeComponent, so this line must come after it.
            animationView.IsPlaying = true;
        }

        protected override void OnAppearing()
        {
            // If BindingContext is not a OneTimeLoginViewModel, the cast yields null; the
            // resulting exception is caught and reported like any other.
            try
            {
                (BindingContext as ViewModels.OneTimeLoginViewModel).ProcessLogin();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}

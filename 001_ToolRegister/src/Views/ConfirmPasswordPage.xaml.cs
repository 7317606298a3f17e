/*
 * A Xamarin.Forms page whose layout is defined in its compiled XAML; the code-behind adds no
 * behavior of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ToolRegister.ViewModels;
using Prism.Navigation;
using ToolRegister.Helpers;
using Plugin.Multilingual;
using ZXing.Common;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Plugin.Media.Abstractions;

namespace ToolRegister.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPasswordPage : ContentPage
    {
        public ConfirmPasswordPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}

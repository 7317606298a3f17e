/*
 * Declares part of a XAML-compiled Xamarin.Forms page that holds login credentials as strings;
 * Shell navigation fills LoginUsername from the query parameter of the same name.
 */
using Acr.UserDialogs;
using Prism.Mvvm;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Prism.Navigation.Xaml;
using Prism.Navigation;
using Xamarin.Essentials;

namespace ToolRegister.Views
{
    [QueryProperty(nameof(LoginUsername), nameof(LoginUsername))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Messages : ContentPage
    {
        public string LoginUsername { get; set; }
        /// <summary>
        /// No QueryProperty attribute maps this one, so Shell navigation queries leave it unset.
        /// </summary>
        public string LoginPassword { get; set; }
    }
}

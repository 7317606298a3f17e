/*
 * A language-picker popup that applies the culture matching a tapped label's text to the app's
 * resources and the multilingual plugin, then saves it in preferences. It closes itself and then
 * runs the callback supplied by its opener. A separate tap handler closes it without changing
 * anything.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Plugin.Multilingual;
using System.Globalization;
using ToolRegister.Resources;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeLanguage : PopupPage
    {
        /// <summary>
        /// Supplied by the opener and invoked only after a language is chosen and the popup has
        /// been popped.
        /// </summary>
        Action _action;
        public ChangeLanguage(Action action)
        {
            InitializeComponent();
            _action = action;
        }

        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
            // The handler expects the sender to be a Label; its Text is saved as "Country" and is
            // also the key passed to GetLanguageCode.
            var _value = sender as Label;
            CultureInfo ci = new CultureInfo(GetLanguageCode(_value.Text));
            AppResources.Culture = ci;
            CrossMultilingual.Current.CurrentCultureInfo = ci;
            Preferences.Set("CountryCode", GetLanguageCode(_value.Text));
            Preferences.Set("Country", _value.Text);
            await PopupNavigation.Instance.PopAsync(true);
            _action.Invoke();
        }
        /// <summary>
        /// Maps a displayed language name to a culture code: "Welsh" gives "cy", and any other text
        /// gives "".
        /// </summary>
        public string GetLanguageCode(string Language)
        {
            switch (Language)
            {
                case "Welsh":
                    return "cy";
            }
            return "";
        }
    }
}

using System;
using System.Globalization;
using ToolRegister.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Helpers
{
    /// <summary>
    /// {i18n:Translate Key}: the text of Key in the app's current language; a key with no text
    /// shows as itself.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            return AppResources.ResourceManager.GetString(Text, AppResources.Culture ?? CultureInfo.CurrentUICulture) ?? Text;
        }
    }
}

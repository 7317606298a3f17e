using System;
using System.Globalization;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    /// <summary>
    /// True for a non-empty string, false for null or empty; used for IsVisible bindings.
    /// </summary>
    public class VisibleIfNotEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

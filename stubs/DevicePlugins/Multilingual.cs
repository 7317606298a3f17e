// Stand-in for Plugin.Multilingual: keeps the culture the app chose.
using System.Globalization;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        public static MultilingualImplementation Current { get; } = new MultilingualImplementation();
    }

    public class MultilingualImplementation
    {
        public CultureInfo CurrentCultureInfo { get; set; } = CultureInfo.CurrentUICulture;
    }
}

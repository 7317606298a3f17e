// Stand-in for Xamarin.Essentials Preferences: app settings kept in preferences.json in the APP_DATA folder.
namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly JsonStore store = new JsonStore("preferences.json");

        public static string Get(string key, string defaultValue) => store.Get(key, defaultValue);

        public static int Get(string key, int defaultValue) => store.Get(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => store.Get(key, defaultValue);

        // a null string removes the key
        public static void Set(string key, string value)
        {
            if (value == null)
                store.Remove(key);
            else
                store.Set(key, value);
        }

        public static void Set(string key, int value) => store.Set(key, value);

        public static void Set(string key, bool value) => store.Set(key, value);

        public static void Remove(string key) => store.Remove(key);
    }
}

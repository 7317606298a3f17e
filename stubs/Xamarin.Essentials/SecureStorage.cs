// Stand-in for Xamarin.Essentials SecureStorage: secrets kept in securestorage.json in the APP_DATA folder.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        /// <summary>
        /// Kept as plain JSON here, whereas Xamarin.Essentials encrypts these values in the
        /// platform's key store.
        /// </summary>
        static readonly JsonStore store = new JsonStore("securestorage.json");

        public static Task<string> GetAsync(string key) => Task.FromResult(store.Get<string>(key, null));

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => store.Remove(key);
    }
}

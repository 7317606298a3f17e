// Stand-in for the phone's key-value storage behind Preferences and SecureStorage: one JSON file a store in the APP_DATA folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    class JsonStore
    {
        readonly string _path;
        Dictionary<string, JToken> _values;

        public JsonStore(string fileName)
        {
            // Values live in a file under APP_DATA, or under local application data when that is
            // unset, not in the platform's per-app preference storage.
            var folder = Environment.GetEnvironmentVariable("APP_DATA");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ToolRegister");
            _path = Path.Combine(folder, fileName);
        }

        Dictionary<string, JToken> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(_path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(_path)) ?? new Dictionary<string, JToken>()
                        : new Dictionary<string, JToken>();
                return _values;
            }
        }

        public T Get<T>(string key, T defaultValue)
        {
            lock (this)
                return Values.TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
        }

        public void Set<T>(string key, T value)
        {
            lock (this)
            {
                Values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                Save();
            }
        }

        public bool Remove(string key)
        {
            lock (this)
            {
                if (!Values.Remove(key))
                    return false;
                Save();
                return true;
            }
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }
    }
}

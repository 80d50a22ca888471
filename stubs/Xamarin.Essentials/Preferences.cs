// Stand-in for Xamarin.Essentials' Preferences: each shared container is a JSON file in the app's
// private folder (see FileSystem), so values outlive the process as on a device.
using System;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        const string DefaultName = "xamarinessentials";

        public static bool ContainsKey(string key, string sharedName = null)
        {
            lock (JsonFileStore.Sync)
            {
                return JsonFileStore.Load(sharedName ?? DefaultName).ContainsKey(key);
            }
        }

        public static void Remove(string key, string sharedName = null) => Set(key, (JToken)null, sharedName);

        public static void Clear(string sharedName = null)
        {
            lock (JsonFileStore.Sync)
            {
                JsonFileStore.Save(sharedName ?? DefaultName, new JObject());
            }
        }

        public static string Get(string key, string defaultValue, string sharedName = null) => Get<string>(key, defaultValue, sharedName);
        public static bool Get(string key, bool defaultValue, string sharedName = null) => Get<bool>(key, defaultValue, sharedName);
        public static int Get(string key, int defaultValue, string sharedName = null) => Get<int>(key, defaultValue, sharedName);
        public static long Get(string key, long defaultValue, string sharedName = null) => Get<long>(key, defaultValue, sharedName);
        public static double Get(string key, double defaultValue, string sharedName = null) => Get<double>(key, defaultValue, sharedName);
        public static float Get(string key, float defaultValue, string sharedName = null) => Get<float>(key, defaultValue, sharedName);

        /// <summary>Dates are kept as DateTime.ToBinary, as the package does.</summary>
        public static DateTime Get(string key, DateTime defaultValue, string sharedName = null) =>
            DateTime.FromBinary(Get<long>(key, defaultValue.ToBinary(), sharedName));

        /// <summary>A null value removes the key, as on the devices.</summary>
        public static void Set(string key, string value, string sharedName = null) => Set(key, value == null ? null : new JValue(value), sharedName);
        public static void Set(string key, bool value, string sharedName = null) => Set(key, new JValue(value), sharedName);
        public static void Set(string key, int value, string sharedName = null) => Set(key, new JValue(value), sharedName);
        public static void Set(string key, long value, string sharedName = null) => Set(key, new JValue(value), sharedName);
        public static void Set(string key, double value, string sharedName = null) => Set(key, new JValue(value), sharedName);
        public static void Set(string key, float value, string sharedName = null) => Set(key, new JValue(value), sharedName);
        public static void Set(string key, DateTime value, string sharedName = null) => Set(key, new JValue(value.ToBinary()), sharedName);

        static T Get<T>(string key, T defaultValue, string sharedName)
        {
            lock (JsonFileStore.Sync)
            {
                var value = JsonFileStore.Load(sharedName ?? DefaultName)[key];
                return value == null ? defaultValue : value.ToObject<T>();
            }
        }

        static void Set(string key, JToken value, string sharedName)
        {
            lock (JsonFileStore.Sync)
            {
                var name = sharedName ?? DefaultName;
                var values = JsonFileStore.Load(name);
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                JsonFileStore.Save(name, values);
            }
        }
    }
}

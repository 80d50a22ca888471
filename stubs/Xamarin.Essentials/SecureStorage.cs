// Stand-in for Xamarin.Essentials' SecureStorage: the pairs are kept in a JSON file of their own in
// the app's private folder (see FileSystem); off a device there is no key store to encrypt them with.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        const string StoreName = "xamarinessentials.securestorage";

        /// <summary>The value stored for the key, or null if there is none.</summary>
        public static Task<string> GetAsync(string key)
        {
            CheckKey(key);
            lock (JsonFileStore.Sync)
            {
                return Task.FromResult((string)JsonFileStore.Load(StoreName)[key]);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            CheckKey(key);
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            lock (JsonFileStore.Sync)
            {
                var values = JsonFileStore.Load(StoreName);
                values[key] = value;
                JsonFileStore.Save(StoreName, values);
            }
            return Task.CompletedTask;
        }

        /// <summary>True if the key was there.</summary>
        public static bool Remove(string key)
        {
            CheckKey(key);
            lock (JsonFileStore.Sync)
            {
                var values = JsonFileStore.Load(StoreName);
                var removed = values.Remove(key);
                JsonFileStore.Save(StoreName, values);
                return removed;
            }
        }

        public static void RemoveAll()
        {
            lock (JsonFileStore.Sync)
            {
                JsonFileStore.Save(StoreName, new Newtonsoft.Json.Linq.JObject());
            }
        }

        static void CheckKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
        }
    }
}

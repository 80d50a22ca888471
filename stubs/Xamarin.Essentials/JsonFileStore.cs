// Part of the Xamarin.Essentials stand-in: the key/value files behind Preferences and SecureStorage.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    internal static class JsonFileStore
    {
        internal static readonly object Sync = new object();

        /// <summary>
        /// The values of one store (a JSON object), empty when its file does not exist yet.
        /// Callers hold <see cref="Sync"/>. Strings that look like dates stay strings.
        /// </summary>
        internal static JObject Load(string name)
        {
            var path = PathOf(name);
            if (!File.Exists(path))
            {
                return new JObject();
            }

            using (var reader = new JsonTextReader(File.OpenText(path)) { DateParseHandling = DateParseHandling.None })
            {
                return JObject.Load(reader);
            }
        }

        internal static void Save(string name, JObject values)
        {
            File.WriteAllText(PathOf(name), values.ToString());
        }

        static string PathOf(string name) => Path.Combine(FileSystem.Folder("shared_prefs"), name + ".json");
    }
}

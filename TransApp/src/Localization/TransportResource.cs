using System.Collections.Generic;

namespace TransApp.Localization
{
    /// <summary>
    /// The app's labels, loaded from the language pack of the registration server.
    /// </summary>
    public static class TransportResource
    {
        static Dictionary<string, string> resources = new Dictionary<string, string>();

        /// <summary>
        /// Replaces every label with the given ones (name to text).
        /// </summary>
        public static void UpdateResources(Dictionary<string, string> labels)
        {
            resources = new Dictionary<string, string>(labels ?? new Dictionary<string, string>());
        }

        /// <summary>
        /// The label of the key, or null when the language pack has none.
        /// </summary>
        public static string GetResource(string key)
        {
            return key != null && resources.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// The label of the key; the key itself when the language pack has none, so a screen still
        /// reads something.
        /// </summary>
        public static string Rx(string key)
        {
            return GetResource(key) ?? key;
        }
    }

    /// <summary>
    /// <c>"Key".Rx()</c>: the same as TransportResource.Rx("Key").
    /// </summary>
    public static class LabelExtensions
    {
        public static string Rx(this string key)
        {
            return TransportResource.Rx(key);
        }
    }
}

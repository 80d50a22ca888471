/*
 * Stores every value as a string in Xamarin.Essentials Preferences, either in the default store or
 * in the one named by SecureSharedName, and reads it back as the type asked for. Set picks the
 * text form (round-trip date, invariant IConvertible text or JSON) and Get checks the types in the
 * same order, so text written by Set parses back whatever the device culture. The *SecureStorage
 * members go straight to SecureStorage.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace BrariNor.Xamarin.Core.DataPreferences
{
    /// <summary>
    /// Preferences over Xamarin.Essentials. Values are kept as invariant strings (JSON for other
    /// types), so any T round-trips.
    /// </summary>
    public class PrefrencesService : IPrefrencesService
    {
        private const string SecureSharedName = "BrariNor.Secure";

        public T Get<T>(string key, T defaultValue, bool isSecure = false)
        {
            // The two stores are separate, so a key written with isSecure must also be read and
            // removed with isSecure; the (string)null cast selects the string overload.
            var text = isSecure ? Preferences.Get(key, null, SecureSharedName) : Preferences.Get(key, (string)null);
            if (text == null)
            {
                return defaultValue;
            }
            var type = typeof(T);
            if (type == typeof(string))
            {
                return (T)(object)text;
            }
            if (type == typeof(DateTime))
            {
                // RoundtripKind matches the "o" text that Set writes, so a UTC or local DateTime
                // keeps its Kind.
                return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            return JsonConvert.DeserializeObject<T>(text);
        }

        public void Set<T>(string key, T value, bool isSecure = false)
        {
            string text;
            if (value == null)
            {
                // Setting null removes the key, so a later Get returns its defaultValue.
                RemoveKeyFromPrefs(key, isSecure);
                return;
            }
            if (value is DateTime dateTime)
            {
                text = dateTime.ToString("o", CultureInfo.InvariantCulture);
            }
            else if (value is IConvertible convertible)
            {
                // E.g. 1.5 is stored as "1.5" even under a culture that writes "1,5", and Get
                // parses it back with the same invariant culture.
                text = convertible.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                text = JsonConvert.SerializeObject(value);
            }

            if (isSecure)
            {
                Preferences.Set(key, text, SecureSharedName);
            }
            else
            {
                Preferences.Set(key, text);
            }
        }

        public Task<string> GetSecureAsync(string key) => SecureStorage.GetAsync(key);

        public Task SetSecureAsync(string key, string value) => SecureStorage.SetAsync(key, value);

        public void RemoveKeyFromPrefs(string key, bool isSecure = false)
        {
            if (isSecure)
            {
                Preferences.Remove(key, SecureSharedName);
            }
            else
            {
                Preferences.Remove(key);
            }
        }

        public void RemoveKeyFromSecureStorage(string key) => SecureStorage.Remove(key);
    }
}

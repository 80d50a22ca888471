using System.Threading.Tasks;

namespace BrariNor.Xamarin.Core.DataPreferences
{
    /// <summary>
    /// Key/value settings. isSecure selects the separate secure preference store; the
    /// *SecureStorage members use the platform's secure storage.
    /// </summary>
    public interface IPrefrencesService
    {
        T Get<T>(string key, T defaultValue, bool isSecure = false);
        void Set<T>(string key, T value, bool isSecure = false);
        Task<string> GetSecureAsync(string key);
        Task SetSecureAsync(string key, string value);
        void RemoveKeyFromPrefs(string key, bool isSecure = false);
        void RemoveKeyFromSecureStorage(string key);
    }
}

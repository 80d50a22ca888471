/*
 * Key-value preferences: read a value with a typed default, add or update one with a success bool,
 * remove one, and save.
 */
namespace TransApp.DependencyServices
{
    public interface IPreferenceService
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default);

        bool AddOrUpdateValue(string key, object value);

        void RemoveValue(string key);

        void Save();
    }
}

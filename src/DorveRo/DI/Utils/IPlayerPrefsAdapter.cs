/*
 * Puts key-value preference storage behind an interface. It offers typed int, float and string
 * getters and setters, key and full deletion, and an explicit Save call.
 */
namespace DorveRo.DI.Utils {
    public interface IPlayerPrefsAdapter {
        bool KeyExists(string key);

        int GetInt(string key);

        float GetFloat(string key);

        string GetString(string key);

        void SetInt(string key, int value);

        void SetFloat(string key, float value);

        void SetString(string key, string value);

        void DeleteKey(string key);

        void DeleteAll();

        void Save();
    }
    
}

/*
 * Puts Unity's static PlayerPrefs behind IPlayerPrefsAdapter so callers can depend on the
 * interface; each method passes its arguments straight through.
 */
using UnityEngine;

#pragma warning disable

namespace DorveRo.DI.Utils
{
public class PlayerPrefsAdapter : IPlayerPrefsAdapter
{
    public PlayerPrefsAdapter() {}

    public bool KeyExists(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// A missing key returns the PlayerPrefs default instead of failing, so use KeyExists when a
    /// stored 0 must be told apart from an absent key.
    /// </summary>
    public int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Writes stay in memory until this is called or the application quits normally.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.Save();
    }
}
}
#pragma warning restore

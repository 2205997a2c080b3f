/*
 * Keeps two JSON blobs in PlayerPrefs: one for user id, secret and session, and one for pending
 * updates and settings. Each is parsed lazily on first read, with "{}" as the fallback when its
 * key is missing.
 */
using UnityEngine;

public class PPs
{
    public const string PLAYER_PREF_USER_KEY = "PLAYER_PREF_KEY_RS_USER_DATA";
    public const string PLAYER_PREF_BASE_KEY = "PLAYER_PREF_KEY_RS_BASE_DATA";

    private static PlayerPrefsUserJson _userData;
    public static PlayerPrefsUserJson userData
    {
        get
        {
            if (_userData == null)
            {
                string prefUserData = PlayerPrefs.GetString(PLAYER_PREF_USER_KEY, "{}");
                _userData = new PlayerPrefsUserJson(prefUserData);
            }
            return _userData;
        }
    }
    private static PlayerPrefsBaseJson _baseData;
    public static PlayerPrefsBaseJson baseData
    {
        get
        {
            if (_baseData == null)
            {
                string prefUserData = PlayerPrefs.GetString(PLAYER_PREF_BASE_KEY, "{}");
                _baseData = new PlayerPrefsBaseJson(prefUserData);
            }
            return _baseData;
        }
    }
    /// <summary>
    /// Writes the serialized data, then drops the cache, so the next read parses the saved string
    /// into a new object. Callers should re-read userData after saving rather than keep the old
    /// reference.
    /// </summary>
    public static void SaveUserData()
    {
        PlayerPrefs.SetString(PLAYER_PREF_USER_KEY, userData.Serialize());
        _userData = null;
    }
    /// <summary>
    /// Same write-then-drop pattern as SaveUserData, for the base data key.
    /// </summary>
    public static void SaveBaseData()
    {
        PlayerPrefs.SetString(PLAYER_PREF_BASE_KEY, baseData.Serialize());
        _baseData = null;
    }

    /// <summary>
    /// Deletes every stored key and clears both the cached user data and the cached base data.
    /// </summary>
    public static void CleanAll()
    {
        PlayerPrefs.DeleteAll();
        _userData = null;
        _baseData = null;
    }
}

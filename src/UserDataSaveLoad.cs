using UnityEngine;

/// <summary>
/// Keeps UserData's JSON in PlayerPrefs and in the cloud slot, both named UserDataKey.
/// </summary>
public class UserDataSaveLoad
{
    private static readonly string userDataKey = "USER_DATA";

    public static string UserDataKey { get { return userDataKey; } }

    /// <summary>
    /// Empty when this device has no saved data yet.
    /// </summary>
    public static string Load()
    {
        return PlayerPrefs.GetString(UserDataKey, string.Empty);
    }

    /// <summary>
    /// The cloud copy is written only while signed in (PlatformDependent.Save checks it).
    /// </summary>
    public static void Save(string json)
    {
        PlayerPrefs.SetString(UserDataKey, json);
        PlayerPrefs.Save();
        PlatformDependent.Save(json);
    }
}

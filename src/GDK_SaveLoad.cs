using UnityEngine;

/// <summary>
/// Writes the saved progress to PlayerPrefs, so coins survive a restart.
/// </summary>
public static class GDK_SaveLoad
{
    public static void SaveProgress()
    {
        PlayerPrefs.SetInt(SaveData.CoinsKey, SaveData.Instance.Coins);
        PlayerPrefs.Save();
    }
}

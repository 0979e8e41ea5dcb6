using UnityEngine;

/// <summary>
/// The player's saved progress; Instance is loaded from PlayerPrefs on first use and written back by
/// GDK_SaveLoad.SaveProgress.
/// </summary>
public class SaveData
{
    public const string CoinsKey = "CoinsKey";

    static SaveData instance;

    public int Coins;

    public static SaveData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveData { Coins = PlayerPrefs.GetInt(CoinsKey) };
            }
            return instance;
        }
    }
}

/*
 * Static wrappers that keep settings in Unity PlayerPrefs under fixed key strings: two flags, the
 * player name, the last chosen avatar and ball, owned items, and the total score. Unset integer
 * keys read as 0, so the flags and each item status become 1 only once their setter has run, and
 * nothing here clears them.
 */
using UnityEngine;

public class PrefsManager : MonoBehaviour
{

    static string PlayerNameChangedFlag = "PlayerNameChangedFlagKey";
    static string PlayerName = "PlayerNameKey";
    static string lastUsedPlayer= "LastUsedPlayerKey";
    static string lastUsedBallTexture = "lastUsedBallTextureKey";
    static string itemStatus = "itemStatusKey";
    static string TotalScoreKey = "TotalScoreKeyKey";
    static string PurchasedStatus = "PurchasedStatusKey";


    public static void SetPurchasedStatus()
    {
        PlayerPrefs.SetInt(PurchasedStatus, 1);
    }

    public static int GetPurchasedStatus()
    {
        return PlayerPrefs.GetInt(PurchasedStatus);
    }

    public static void SetPlayerNameChangedFlag()
    {
        PlayerPrefs.SetInt(PlayerNameChangedFlag, 1);
    }

    public static int GetPlayerNameChangedFlag()
    {
        return PlayerPrefs.GetInt(PlayerNameChangedFlag);
    }


    public static void SetPlayerName(string name)
    {
        PlayerPrefs.SetString(PlayerName, name);
    }

    public static string GetPlayerName()
    {
        return PlayerPrefs.GetString(PlayerName);
    }

    public static void SetlastUsedBallTexture(int id)
    {
        PlayerPrefs.SetInt(lastUsedBallTexture, id);
    }

    public static int GetLastUsedBallTexture()
    {
        return PlayerPrefs.GetInt(lastUsedBallTexture);
    }

    public static void SetlastUsedPlayer(int id)
    {
        PlayerPrefs.SetInt(lastUsedPlayer, id);
    }

    public static int GetLastUsedPlayer()
    {
        // Returns 0 before any avatar has been saved, so avatar id 0 counts as last used by
        // default; the ball getter behaves the same way.
        return PlayerPrefs.GetInt(lastUsedPlayer);
    }


    public static void SetItemStatus(string itemtype,int id)
    {
        // Each item gets its own key built from the prefix, type and id: type "Ball" with id 3
        // gives "itemStatusKeyBall3".
        PlayerPrefs.SetInt(itemStatus + itemtype + id, 1);
    }

    public static int GetItemStatus(string itemtype, int id)
    {
        return PlayerPrefs.GetInt(itemStatus + itemtype + id);
    }

    public static void SetTotalScore(int num)
    {
        PlayerPrefs.SetInt(TotalScoreKey, num);
    }
    public static int GetTotalSocre()
    {
        return PlayerPrefs.GetInt(TotalScoreKey);
    }
    
}

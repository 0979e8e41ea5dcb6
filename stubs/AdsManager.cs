// Stand-in for the ad network's manager: there is no ad network here, so a request prints itself.
public static class AdsManager
{
    public static void ShowAdvertisement(int type, string placement) => UnityEngine.Debug.Log("[ad] request " + type + " for " + placement);
}

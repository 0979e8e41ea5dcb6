// Stand-in for the NiceVibrations plug-in (MoreMountains.NiceVibrations): there is no vibration motor
// here, so a haptic prints what it would play.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Success, Failure, LightImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) => UnityEngine.Debug.Log("[haptic] " + type);
    }
}

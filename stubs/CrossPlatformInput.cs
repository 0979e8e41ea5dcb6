// Stand-in for Unity's Standard Assets input (UnityStandardAssets.CrossPlatformInput): no virtual
// button exists here, so none is ever held.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButton(string name) => false;
    }
}

// Stand-in for the gesture plug-in (DigitalRubyShared): only the members MovementController names.
// Nothing in the game registers the gesture, so no touch ever reaches it.
namespace DigitalRubyShared
{
    public enum GestureRecognizerState { Possible, Began, Executing, Ended, Failed }

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; protected set; }
        public void Reset() => State = GestureRecognizerState.Possible;
    }

    public class OneTouchRotateGestureRecognizer : GestureRecognizer
    {
        public float RotationDegreesDelta { get; protected set; }
    }
}

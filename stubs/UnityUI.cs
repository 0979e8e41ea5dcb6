// Stand-in for Unity's UI, event system, rendering and audio parts (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, and TextMesh, Canvas, ParticleSystem, Material, AudioSource, AudioClip).
// Nothing is drawn or heard: texts are kept for the host to show, and audio prints what it would play.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Material : Object { }

    public class AudioClip : Object
    {
        /// <summary>
        /// Only the name is kept; Unity allocates a clip of the given samples, channels and
        /// frequency, while this one has no length or data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public void Play() => Debug.Log("[audio] play " + clip?.name + (loop ? " (loop)" : ""));
        public void Pause() => Debug.Log("[audio] pause " + clip?.name);
        public void PlayOneShot(AudioClip sound) => Debug.Log("[audio] " + sound?.name);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Unity's SetSelectedGameObject also sends deselect and select events to the old and new
        /// objects; this stub only stores the object.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        void Awake() => current = this;
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

// Part of the plain stand-in for the Unity engine (not Unity itself): the UI components (recorded only, nothing
// is drawn) and the event system.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        private float _fillAmount = 1f;

        // kept within 0 and 1, as the engine does
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    /// <summary>The host presses buttons by calling the method they are wired to.</summary>
    public class Button : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Always there; the host never puts a touch on a UI element.</summary>
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

// Stand-in for the Unity engine: the UI members the game's scripts use. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; }
    }

    public class Selectable : Behaviour
    {
        Image TargetImage;

        public bool interactable { get; set; } = true;

        /// <summary>
        /// The Image on the same object unless another is set.
        /// </summary>
        public Image image
        {
            get { return TargetImage ?? GetComponent<Image>(); }
            set { TargetImage = value; }
        }
    }

    public class Button : Selectable
    {
        /// <summary>
        /// No input reaches onClick here: listeners run only when code calls Invoke, whatever
        /// interactable is. In Unity, a click needs an interactable button.
        /// </summary>
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }
}

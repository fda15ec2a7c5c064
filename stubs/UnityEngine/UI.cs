// Stand-in for Unity's UI controls (UnityEngine.UI) and events (UnityEngine.Events).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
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
        public float fillAmount { get; set; } = 1;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        Image targetImage;
        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();
        public Image image { get => targetImage ?? GetComponent<Image>(); set => targetImage = value; }
    }

    /// <summary>Setting a new value invokes onValueChanged.</summary>
    public class Dropdown : Behaviour
    {
        public class DropdownEvent : UnityEvent<int> { }
        int current;
        public DropdownEvent onValueChanged { get; private set; } = new DropdownEvent();
        /// <summary>
        /// No option list and no clamping here; Unity's dropdown keeps the value within its
        /// options.
        /// </summary>
        public int value
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

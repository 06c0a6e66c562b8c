// Stand-in for the game engine: the UI parts (text, image, button, slider) that keep their values;
// nothing is drawn. TMPro is named by one script and used by none.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>A text label.</summary>
    public class Text : Behaviour
    {
        /// <summary>The text shown.</summary>
        public string text = "";

        /// <summary>Its alignment.</summary>
        public TextAnchor alignment;
    }

    /// <summary>A picture.</summary>
    public class Image : Behaviour
    {
        /// <summary>The sprite shown.</summary>
        public Sprite sprite;

        /// <summary>Tint.</summary>
        public Color32 color = new Color32(255, 255, 255, 255);
    }

    /// <summary>A button with an onClick the host wires and invokes.</summary>
    public class Button : Behaviour
    {
        /// <summary>False greys the button out.</summary>
        public bool interactable = true;

        /// <summary>What a click calls.</summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>The listeners of a click.</summary>
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            /// <summary>Adds a listener.</summary>
            public void AddListener(Action call) { listeners.Add(call); }

            /// <summary>Calls every listener.</summary>
            public void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                {
                    call();
                }
            }

            /// <summary>A copy whose listeners on copied objects call the copies.</summary>
            internal ButtonClickedEvent CopyFor(Func<object, object> map)
            {
                ButtonClickedEvent copy = new ButtonClickedEvent();
                foreach (Action call in listeners)
                {
                    object target = map(call.Target);
                    copy.AddListener(target == call.Target ? call : (Action)Delegate.CreateDelegate(typeof(Action), target, call.Method));
                }
                return copy;
            }
        }
    }

    /// <summary>A bar whose value stays between minValue and maxValue.</summary>
    public class Slider : Behaviour
    {
        float current;
        float min;
        float max = 1f;

        /// <summary>The fill, whose Image is tinted.</summary>
        public Transform fillRect;

        /// <summary>Lowest value.</summary>
        public float minValue { get { return min; } set { min = value; this.value = current; } }

        /// <summary>Highest value.</summary>
        public float maxValue { get { return max; } set { max = value; this.value = current; } }

        /// <summary>The value, kept within minValue and maxValue.</summary>
        public float value { get { return current; } set { current = Mathf.Clamp(value, min, max); } }
    }
}

namespace TMPro
{
    /// <summary>Text Mesh Pro label; named by a using directive, used by no script.</summary>
    public class TextMeshProUGUI
    {
    }
}

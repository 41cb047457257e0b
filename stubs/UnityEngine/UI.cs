// Stand-in for the engine (UnityEngine.UI, UnityEngine.Events): UI controls that hold their values and raise their change events, for running the game's scripts outside the engine.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A list of listeners called in the order they were added.
    /// </summary>
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in m_listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// Holds a value kept between 0 and 1.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        private float m_value;

        public float value
        {
            get { return m_value; }
            set { m_value = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    /// <summary>
    /// Raises onValueChanged when isOn changes.
    /// </summary>
    public class Toggle : MonoBehaviour
    {
        private bool m_isOn = true;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                {
                    return;
                }
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// A list of option texts and the chosen index; raises onValueChanged when the index changes.
    /// </summary>
    public class Dropdown : MonoBehaviour
    {
        private readonly List<string> m_options = new List<string>();
        private int m_value;

        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        /// <summary>
        /// The chosen option, kept within the options.
        /// </summary>
        public int value
        {
            get { return m_value; }
            set
            {
                int clamped = System.Math.Clamp(value, 0, System.Math.Max(m_options.Count - 1, 0));
                if (m_value == clamped)
                {
                    return;
                }
                m_value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public void AddOptions(List<string> options)
        {
            m_options.AddRange(options);
        }

        /// <summary>
        /// Empties the list and chooses index 0 without raising onValueChanged.
        /// </summary>
        public void ClearOptions()
        {
            m_options.Clear();
            m_value = 0;
        }
    }
}

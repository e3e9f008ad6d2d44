// A plain stand-in for the Unity engine's UI (Unity UI, its events and event system, and the
// TextMeshPro package), not the engine or those packages. Written from the game's callers and
// Unity's public documentation. Nothing is drawn: widgets keep the values the code sets and reads,
// and a changed value fires the widget's onValueChanged, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }

    /// <summary>Art for UI images; placeholders here.</summary>
    public class Sprite : Object
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> instances = new List<EventSystem>();

        public EventSystem()
        {
            instances.Add(this);
        }

        /// <summary>The latest made event system that is still active and enabled, else null.</summary>
        public static EventSystem current
        {
            get
            {
                instances.RemoveAll(e => e == null);
                return instances.LastOrDefault(e => e.isActiveAndEnabled);
            }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        /// <summary>A click by the player is onClick.Invoke().</summary>
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        /// <summary>Clamped to minValue..maxValue; a change fires onValueChanged.</summary>
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (clamped == m_Value)
                return;
            m_Value = clamped;
            m_OnValueChanged.Invoke(clamped);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Toggle : MonoBehaviour
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A change fires onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Dropdown : MonoBehaviour
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>The index of the chosen option; a change fires onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                // Unlike Unity, where a Dropdown in play mode ignores a new value when it has no
                // options, this stub stores the unclamped value then and fires onValueChanged;
                // with options the clamp to 0..Count-1 matches Unity.
                int index = m_Options.Count > 0 ? Mathf.Clamp(value, 0, m_Options.Count - 1) : value;
                if (index == m_Value)
                    return;
                m_Value = index;
                m_OnValueChanged.Invoke(index);
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options.Select(text => new OptionData(text)));
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class InputField : MonoBehaviour
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        /// <summary>onEndEdit fires when the player ends an edit.</summary>
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>TextMeshPro's text component; concrete here, so [RequireComponent(typeof(TMP_Text))] can add it.</summary>
    public class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

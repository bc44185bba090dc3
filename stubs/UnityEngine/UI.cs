// Part of the engine stand-in: UnityEngine.UI and UnityEngine.EventSystems. The widgets keep
// their state and raise their events as Unity's do; nothing is drawn. The host clicks, types and
// sets them (stubs/Player).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public string text
        {
            get => _text;
            set => _text = value ?? string.Empty;
        }


        /// <summary>A plain estimate for a 14-point font: 7 a character, 17 a line.</summary>
        public float preferredWidth => _text.Split('\n').Max(l => l.Length) * 7f;

        public float preferredHeight => _text.Split('\n').Length * 17f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn = true;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public Graphic graphic { get; set; }

        public ToggleGroup group
        {
            get => _group;
            set
            {
                if (_group != null) _group.Toggles.Remove(this);
                _group = value;
                if (_group != null)
                {
                    _group.Toggles.Add(this);
                    if (_isOn) _group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get => _isOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool notify)
        {
            if (_group != null && _group.isActiveAndEnabled && IsActive() && !value && !_group.allowSwitchOff
                && !_group.Toggles.Any(t => t != this && t._isOn))
            {
                value = true;
            }
            if (_isOn == value) return;
            _isOn = value;
            if (value && _group != null) _group.NotifyToggleOn(this);
            if (notify) onValueChanged.Invoke(value);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> Toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in Toggles.ToList())
            {
                if (other != toggle && other.isOn) other.isOn = false;
            }
        }

    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        protected TouchScreenKeyboard m_Keyboard;
        private string _text = string.Empty;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get => _text;
            set
            {
                value = value ?? string.Empty;
                if (_text == value) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value
        {
            get => _value;
            set
            {
                var v = Mathf.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }

            public OptionData(string text) { this.text = text; }

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private int _value;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Text captionText { get; set; }

        public int value
        {
            get => _value;
            set
            {
                // With no options this setter turns a nonzero value back to 0, refreshes the
                // caption and raises onValueChanged with 0; Unity's Dropdown ignores any set while
                // its option list is empty.
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (_value == v) return;
                _value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Both overloads only append to the list and leave the caption text as it was, whereas
        /// Unity's AddOptions calls RefreshShownValue after adding.
        /// </summary>
        public void AddOptions(List<OptionData> list) => options.AddRange(list);

        public void AddOptions(List<string> list) => options.AddRange(list.Select(s => new OptionData(s)));

        /// <summary>
        /// Unity's ClearOptions also calls RefreshShownValue, so its caption goes blank; this stub
        /// leaves captionText showing whatever text it had before the clear.
        /// </summary>
        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > _value ? options[_value].text : string.Empty;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }
}

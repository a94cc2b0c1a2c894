// Stand-in for UnityEngine.UI (uGUI): the state of Text, Image, Button, Toggle, Slider, InputField, Dropdown
// and Outline. Nothing is laid out or drawn; the host reads texts and presses buttons and toggles.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>Interactable and enabled: what a press needs (Unity also checks the parent canvas groups).</summary>
        public bool IsInteractable() => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        /// <summary>Setting a new value raises onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1;
        float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public List<OptionData> options = new List<OptionData>();
        int m_Value;
        public int value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1)); }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    public class Outline : Shadow { }
}

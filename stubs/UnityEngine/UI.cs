// Stand-in for UnityEngine.UI (uGUI): the state of Text, Image, Button, Toggle, Slider, InputField, Dropdown
// and Outline. Nothing is laid out or drawn; the host reads texts and presses buttons and toggles.
using System;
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

    public class Slider : Selectable { }

    public class InputField : Selectable { }

    public class Dropdown : Selectable { }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow { }
}

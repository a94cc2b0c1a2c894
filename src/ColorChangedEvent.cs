using UnityEngine.Events;

/// <summary>
/// Color changed event.
/// This is used for the picker's OnColorChanged event.
/// </summary>
[System.Serializable]
public class ColorChangedEvent : UnityEvent<UnityEngine.Color> { }

using UnityEngine.Events;

/// <summary>
/// HSV changed event.
/// This is used for the HSV OnValueChanged event.
/// </summary>
public class HSVChangedEvent : UnityEvent<float, float, float> { }

using UnityEngine;

/// <summary>
/// Vibrates the device on each of its three triggers while the Haptic setting (PlayerPrefs, default on) is on.
/// </summary>
public class CustomHaptic : MonoBehaviour
{
    public static CustomHaptic instance;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void Trigger_Light()
    {
        Vibrate();
    }

    public void Trigger_Medium()
    {
        Vibrate();
    }

    public void Trigger_Heavy()
    {
        Vibrate();
    }

    void Vibrate()
    {
        if (PlayerPrefs.GetInt("Haptic", 1) == 1)
            Handheld.Vibrate();
    }
}

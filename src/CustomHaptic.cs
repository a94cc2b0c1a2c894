using UnityEngine;

/// <summary>
/// Vibrates the device at three strengths while the Haptic setting (PlayerPrefs, default on) is on.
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
        Vibrate("light");
    }

    public void Trigger_Medium()
    {
        Vibrate("medium");
    }

    public void Trigger_Heavy()
    {
        Vibrate("heavy");
    }

    void Vibrate(string _strength)
    {
        if (PlayerPrefs.GetInt("Haptic", 1) == 1)
            Handheld.Vibrate(_strength);
    }
}

using UnityEngine;

/// <summary>
/// Sends level progression and design events to the analytics service (VoodooSauce).
/// </summary>
public class Custom_Gameanalytics : MonoBehaviour
{
    public static Custom_Gameanalytics instance;

    public enum ProgressionState
    {
        Start,
        Complete,
        Fail
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void SendProgressionEvent(ProgressionState _state, string _name)
    {
        // e.g. "Progression:Start:Level_3"
        VoodooSauce.TrackCustomEvent("Progression:" + _state + ":" + _name);
    }

    public void SendDesignEvent(string _name)
    {
        VoodooSauce.TrackCustomEvent("Design:" + _name);
    }
}

using UnityEngine;

/// <summary>
/// Turns a ring about its own axis at its pattern's pace. Easy rings turn evenly; harder types
/// speed up and slow down on a cycle, and expert rings briefly turn back.
/// </summary>
public class RotateRing_Editor : MonoBehaviour
{
    public int rotationType;
    public float rotationDuration;
    public bool isRotating;
    public bool isPaused;

    // Pace while slowed, as a share of the regular pace.
    public float slowFactor = 0.35f;

    float paceFactor = 1f;
    float targetPaceFactor = 1f;
    float clock;

    public void StartRotatation(int _rotationType, int _rotationDuration)
    {
        rotationType = _rotationType;
        rotationDuration = _rotationDuration;
        // Each ring starts at its own point of the cycle, so neighbours don't pulse together.
        clock = transform.GetSiblingIndex() * 1.7f;
        paceFactor = targetPaceFactor = 1f;
        isPaused = false;
        isRotating = _rotationDuration != 0;
    }

    public void SlowRotation()
    {
        targetPaceFactor = slowFactor;
    }

    public void RegularRotation()
    {
        targetPaceFactor = 1f;
    }

    public void PauseRotation()
    {
        isPaused = true;
    }

    public void UnpauseRotation()
    {
        isPaused = false;
    }

    protected void Update()
    {
        if (!isRotating || isPaused)
            return;

        clock += Time.deltaTime;
        // Eases into and out of the slow pace over about half a second.
        paceFactor = Mathf.MoveTowards(paceFactor, targetPaceFactor, 1.5f * Time.deltaTime);
        float degreesPerSecond = 360f / rotationDuration * paceFactor * Unevenness();
        transform.Rotate(0f, degreesPerSecond * Time.deltaTime, 0f);
    }

    float Unevenness()
    {
        switch (rotationType)
        {
            case 2: return 1f + 0.3f * Mathf.Sin(clock * 1.2f);
            case 3: return 1f + 0.6f * Mathf.Sin(clock * 1.6f);
            case 4: return 1f + 1.2f * Mathf.Sin(clock * 2.0f);
            default: return 1f;
        }
    }
}

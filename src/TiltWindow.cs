using UnityEngine;

/// <summary>
/// Tilt window.
/// Simple script to tilt a window relative to the mouse's position on the screen.
/// </summary>
public class TiltWindow : MonoBehaviour
{
    public Vector2 range = new Vector2(5f, 3f);

    Transform mTrans;
    Quaternion mStart;
    Vector2 mRot = Vector2.zero;

    void Start ()
    {
        mTrans = transform;
        mStart = mTrans.localRotation;
    }

    void Update ()
    {
        Vector3 pos = Input.mousePosition;

        float halfWidth = Screen.width * 0.5f;
        float halfHeight = Screen.height * 0.5f;
        // Maps the pointer to -1..1 from the screen centre, e.g. x = 0.75 of width gives 0.5.
        float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth, -1f, 1f);
        float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight, -1f, 1f);
        // Eases towards the target at a rate of 5 per second instead of snapping.
        mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

        // Tilts at most range degrees from the starting rotation: 3 about X and 5 about Y by
        // default, with Y inverted so the window leans towards the pointer.
        mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
    }
}

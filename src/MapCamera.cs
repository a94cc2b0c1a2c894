/*
 * Drags the map camera along the world z axis with one finger and keeps it between limits taken
 * from MapScreen's world ring. A touch that begins records the point it hits on a background
 * collider. Each later move compares the new hit with the last one and eases the camera by the
 * difference. The raycast also reports the touched background to MapScreen.ChangeMap, which may
 * rotate the ring, and MouseOn does this before reading the limits, so they come from the updated
 * ring.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour {

    public static MapCamera instance;
    public Camera thisCamera;

    RaycastHit hit;
    Ray ray;

    /// <summary>
    /// Hit points of the latest and the previous touch sample; (0, 5000, 0) in either one marks a
    /// miss.
    /// </summary>
    Vector3 CurrentPoint;
    Vector3 PrevCurrentPoint;

    Vector3 targetPosition;

    public float smoothTime = 0.3F;
    /// <summary>
    /// Carried from one SmoothDamp call to the next so the easing keeps its speed across moves.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start () {
        if(instance == null)
        {
            instance = this;
        }

        // MapScreen.Start reads this camera through instance, so it depends on this Start having
        // run first.
        thisCamera = GetComponent<Camera>();
	}

    // Update is called once per frame
    void Update()
    {

        // Only the first touch is read, and only its Began and Moved phases; a finger held still
        // leaves the camera where it is.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                MouseDown(touch.position);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                MouseOn(touch.position);
            }
        }
    }

    void MouseDown(Vector3 _pos)
    {

        // Both samples start at the touched point, so the first move measures from here; a miss
        // stores the marker, which MouseOn reads as no drag.
        PrevCurrentPoint = CurrentPoint = GetColliderWorldPos(_pos);
        if (CurrentPoint == new Vector3(0, 5000, 0))
        {
            return;
        }
    }

    void MouseOn(Vector3 _pos)
    {
        PrevCurrentPoint = CurrentPoint;
        CurrentPoint = GetColliderWorldPos(_pos);
        // A move from or onto a miss gives no drag; the next move on the background measures from here.
        if (CurrentPoint == new Vector3(0, 5000, 0) || PrevCurrentPoint == new Vector3(0, 5000, 0))
        {
            return;
        }
        
        Vector3 diff = PrevCurrentPoint - CurrentPoint;
        // Dividing by the smoothed frame time turns the per-frame drag into a per-second amount.
        // E.g. hit z going from 10 to 10.2 in 0.02 s gives -0.2 / 0.02 = -10, so the target lies
        // 10 units back and the camera moves opposite to the finger's ground point.
        diff *= 1f / Time.smoothDeltaTime;
        targetPosition = transform.position + new Vector3(0, 0, diff.z);
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);

        if (MapScreen.instance.currentMap)
        {
            Vector3 upLimit = Vector3.zero;
            if (MapScreen.instance.currentMap.LevelThemeNumber == 0)              //Negative limit should not be less than first world
            {
                Transform upBackgroundTransform = MapScreen.instance.RepositionedObject(0);
                Vector3 upBackgroundPos = upBackgroundTransform.localPosition;
                upBackgroundPos.z += Mathf.Abs(MapScreen.instance.currentMap.myDifferenceInZ);
                upBackgroundPos.z *= -1;
                // E.g. a theme-0 world at local z 56 with a gap of -56 gives a lower bound of -(56
                // + 56) = -112; 10000 leaves the far side open.
                transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Clamp(transform.position.z, upBackgroundPos.z, 10000));
                upLimit = upBackgroundPos;
            }
            if (MapScreen.instance.currentMap.LevelThemeNumber >= MapScreen.instance.currentPartNumber)              //Positive limit should not be more than current unlocked level
            {
                Transform downBackgroundTransform = MapScreen.instance.RepositionedObject(MapScreen.instance.currentPartNumber + 1);
                Vector3 downBackgroundPos = downBackgroundTransform.localPosition;
                downBackgroundPos.z = Mathf.Abs(downBackgroundPos.z);
                downBackgroundPos.z -= 20;  //20 is offset
                // Zero means no theme-0 bound was set above, so the lower side is left open at
                // -10000.
                upLimit.z = upLimit.z == 0 ? -10000 : upLimit.z;
                // The ring always holds the world after the current one, since each layout and each
                // crossing keeps it in.
                transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Clamp(transform.position.z, upLimit.z, downBackgroundPos.z));
            }
        }
    }

    Vector3 GetColliderWorldPos(Vector3 _mousePos)
    {
        ray = thisCamera.ScreenPointToRay(_mousePos);

        if (Physics.Raycast(ray, out hit))
        {
            if ((hit.collider != null) && (hit.collider.tag == "BackgroundMap"))
            {
                MapScreen.instance.ChangeMap(hit.collider.gameObject);
                return hit.point;
            }
            else
            {
                return new Vector3(0, 5000, 0);
            }
        }
        else
        {
            return new Vector3(0, 5000, 0);
        }
    }
}

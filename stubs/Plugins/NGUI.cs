// Stand-in for NGUI (Tasharen's UI plug-in): the three classes the game uses, UILabel, UIPanel and
// UICenterOnChild, with the members it calls. Nothing is drawn; the state is what NGUI would keep.
using UnityEngine;

/// <summary>A text widget. The text is what the label would show.</summary>
public class UILabel : MonoBehaviour
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

/// <summary>A clipping panel. A scroll view moves the panel's transform one way and its clip
/// offset the other, so the clipped region stays put while the content slides under it.</summary>
public class UIPanel : MonoBehaviour
{
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>The centre of the visible region (clipped around the panel's origin), in the panel's space.</summary>
	public Vector3 localCenter
	{
		get { return new Vector3(mClipOffset.x, mClipOffset.y, 0f); }
	}
}

/// <summary>Centres a child of its object (the grid of a horizontal scroll view) in the panel above
/// it: the panel springs so the child sits at its centre, and onCenter is raised at once.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public float springStrength = 8f;

	GameObject mCenteredObject;
	UIPanel mPanel;
	Vector3 mTarget;
	bool mMoving;

	UIPanel FindPanel()
	{
		if (mPanel == null)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				mPanel = t.GetComponent<UIPanel>();
				if (mPanel != null) break;
			}
		}
		return mPanel;
	}

	public void CenterOn(Transform target)
	{
		UIPanel panel = FindPanel();
		if (target == null || panel == null) return;
		Transform pt = panel.transform;
		// The child's position and the view's centre, both in the panel's space; the carousel
		// scrolls horizontally only.
		Vector3 offset = pt.InverseTransformPoint(target.position) - panel.localCenter;
		offset.y = 0f;
		offset.z = 0f;
		mTarget = pt.localPosition - offset;
		mMoving = true;
		mCenteredObject = target.gameObject;
		// Not running (inactive or disabled): no spring, the panel snaps.
		if (!enabled || !gameObject.activeInHierarchy) Step(1f);
		if (onCenter != null) onCenter(mCenteredObject);
	}

	void Update()
	{
		if (mMoving) Step(1f - Mathf.Exp(-springStrength * Time.deltaTime));
	}

	// Moves the panel part of the way to the target and its clip offset the opposite way.
	void Step(float t)
	{
		UIPanel panel = FindPanel();
		if (panel == null) { mMoving = false; return; }
		Transform pt = panel.transform;
		Vector3 before = pt.localPosition;
		Vector3 after = Vector3.Lerp(before, mTarget, t);
		if ((after - mTarget).sqrMagnitude < 0.01f)
		{
			after = mTarget;
			mMoving = false;
		}
		pt.localPosition = after;
		Vector3 moved = after - before;
		panel.clipOffset = new Vector2(panel.clipOffset.x - moved.x, panel.clipOffset.y - moved.y);
	}
}

/*
 * Shrinks each scrolling cell by its horizontal distance from the centre of the clipped panel two
 * levels up, so the centred cell is largest.
 */
using System;
using UnityEngine;

public class coverFlowUnit : MonoBehaviour
{
	private Transform mTrans;

	private UIPanel mPanel;

	public float cellWidth;

	private float downScale;

	private float pos;

	private float dist;

	private void Start()
	{
		mTrans = transform;
		mPanel = mTrans.parent.parent.GetComponent<UIPanel>();
		downScale = 0.6f;
	}

	private void Update()
	{
		pos = mTrans.localPosition.x - mPanel.clipOffset.x;
		// Scale is 1 - 0.6 × dist / cellWidth, bottoming at 0.4; with cellWidth 100 and dist 50,
		// 70 gives 0.7.
		dist = Mathf.Clamp(Mathf.Abs(pos), 0f, cellWidth);
		float scale = Convert.ToInt32((cellWidth - dist * downScale) / cellWidth * cellWidth);
		scale /= cellWidth;
		transform.localScale = new Vector3(scale, scale, scale);
	}
}

/*
 * Builds and drives the obstacle rings for the current pattern. GenerateRings clears old children
 * and reads the selected PresetPattern. For each entry in RingList it creates a full base ring,
 * plus one cut RingObject arc per run of 1s in partArray, where each part covers 10 degrees of a
 * 36-part circle, and collider objects for every part. Flags can shorten long runs first, add
 * near-miss markers, or place one TNT. The other methods forward state changes to the RingElement
 * on each ring child and expect every child to have one.
 */
using UnityEngine;
using DG.Tweening;

public class RingsManager : MonoBehaviour {
    #region singleton
    /// <summary>
    /// Set in Start from the first instance. It is null before then, and later instances do not
    /// replace it.
    /// </summary>
    public static RingsManager instance;
    #endregion
    public GameObject BorderPartPrefab;
	public GameObject ColliderPrefab;
	public Material RingParentMat;
	public GameObject TNTPrefab;
	public bool isNoRingsInEditor;
	public Material ColliderMat;
	public Material ColliderGlassMat;

	void Start ()
	{
		if (instance == null) {
			instance = this;
		}
	}

	/// <summary>
	/// Destroys only the first child; GetChild throws if there is none.
	/// </summary>
	public void ClearParts ()
	{
		Destroy (transform.GetChild (0).gameObject);
	}

	public void ClearRings ()
	{
		// Destroy is deferred to the end of the frame, so childCount does not drop during this
		// loop. The doomed children are still returned by GetChild until then.
		for (int i = 0; i < transform.childCount; i++) {
			Destroy (transform.GetChild (i).gameObject);
		}
	}

	public void ScaleUpRing ()
	{
		// Killing running tweens first keeps repeated calls from stacking. Scale then grows from
		// 0.1 to 1 on X and Y over 0.5 seconds, with an overshoot.
		transform.DOKill ();
		transform.localScale = new Vector3 (.10f, .10f, 1f);
		transform.DOScale (new Vector3 (1, 1, 1), 0.5f).SetEase (Ease.OutBack);
		transform.GetChild (0).gameObject.SetActive (true);
	}

    public void GenerateRings ()
    {
        ClearRings();

		// With this flag set, the last sub-level gets no rings at all; the old ones were already
		// cleared above.
		if (GameManager.instance.isV15_NoBarrier_Boss && LevelManager.instance.currentPatternNo == LevelManager.instance.subLevelCount - 1) {
			return;
		}

        PresetPattern safePattern = LevelManager.instance.SelectedPatterns [LevelManager.instance.currentPatternNo];


		bool _tnt = false;
		// Next(0, 3) returns 0, 1 or 2, so a TNT is allowed one time in three, and only above
		// level 10 as stored under CurrentLevel, which defaults to 1.
		if (GameManager.instance.isV17_TNT && PlayerPrefs.GetInt ("CurrentLevel", 1) > 10) {
			System.Random cRNG = new System.Random ();
			int rand = cRNG.Next (0, 3);
			if (rand == 0) {
				_tnt = true;
			}
		}


		if (GameManager.instance.isV112_ReduceObstacle) {
			// Runs are measured on an Instantiate copy, whose cells are zeroed as they are counted
			// so they are not counted again. For any run longer than two, the run's last cell,
			// just before normalIndex, is cleared in safePattern. Example: parts 5..8 set give
			// length 4 and normalIndex 9, so part 8 is cleared.
			PresetPattern scanPattern = Instantiate(safePattern);
			for (int r = 0; r < scanPattern.RingList.Count; r++) {
				for (int p = 0; p < scanPattern.RingList [r].partArray.Length; p++) {
					int currentBlockLength = 0;
					int oppIndex = p - 1;
					int normalIndex = p + 1;
					if (scanPattern.RingList [r].partArray [p] == 1) {
						currentBlockLength++;

						if (oppIndex < 0) {
							oppIndex = 35;
						}

						if (normalIndex > 35) {
							normalIndex = 0;
						}

						// The walks go backward and then forward around the 36-cell circle,
						// wrapping at 0 and 35; the length cap stops them on a fully set array.
						while (scanPattern.RingList [r].partArray [oppIndex] == 1) {
							scanPattern.RingList [r].partArray [oppIndex] = 0;
							currentBlockLength++;
							oppIndex--;
							if (oppIndex < 0) {
								oppIndex = 35;
							}
							if (currentBlockLength > 36) {
								break;
							}
						}
						while (scanPattern.RingList [r].partArray [normalIndex] == 1) {
							scanPattern.RingList [r].partArray [normalIndex] = 0;
							currentBlockLength++;
							normalIndex++;
							if (normalIndex > 35) {
								normalIndex = 0;
							}
							if (currentBlockLength > 36) {
								break;
							}
						}
					}
					if (currentBlockLength > 2) {
						// A normalIndex of 0 means the run ended at index 35, so 36 is used and
						// index 35 is cleared.
						if(normalIndex - 1 < 0){
							normalIndex = 36;
						}
						safePattern.RingList [r].partArray [normalIndex - 1] = 0;
					}
				}
			}
			Destroy (scanPattern.gameObject);
		}

        for (int i = 0; i < safePattern.RingList.Count; i++)
        {
            // The base ring covers the full circle with height 0 and moves out by 0.6 per ring:
            // ring 0 spans radii 3.9..4.3 and ring 1 spans 4.5..4.9.
            GameObject parentRing = Instantiate (BorderPartPrefab);
            parentRing.transform.parent = transform;
            parentRing.transform.localPosition = new Vector3 (0f, -0.1f, 0f);
            parentRing.name = safePattern.name;
            RingObject thisRingObj = parentRing.GetComponent<RingObject>();
            thisRingObj.baseObjects(3.9f + i * 0.6f, 4.3f + i * 0.6f, 0f,0f);
			parentRing.GetComponent<MeshRenderer>().material = RingParentMat;
            for (int j = 0; j < safePattern.RingList[i].partArray.Length; j++)
            {
                int currentBlockLength = 0;

                if (safePattern.RingList[i].partArray[j] == 1)
                {
                    // Cells are zeroed in safePattern itself as they are consumed, so each run is
                    // built once, even when it wraps past index 35.
                    safePattern.RingList[i].partArray[j] = 0;
                    currentBlockLength++;

                    int oppIndex = j - 1;
                    int normalIndex = j + 1;

                    if (oppIndex < 0)
                    {
                        oppIndex = 35;
                    }

                    if (normalIndex > 35)
                    {
                        normalIndex = 0;
                    }

                    while (safePattern.RingList[i].partArray[oppIndex] == 1)
                    {
                        safePattern.RingList[i].partArray[oppIndex] = 0;
                        currentBlockLength++;
                        oppIndex--;
                        if (oppIndex < 0) {
                            oppIndex = 35;
                        }
                        if (currentBlockLength > 36) {
                            break;
                        }
                    }
                    while (safePattern.RingList[i].partArray[normalIndex] == 1)
                    {
                        safePattern.RingList[i].partArray[normalIndex] = 0;
                        currentBlockLength++;
                        normalIndex++;
                        if (normalIndex > 35) {
                            normalIndex = 0;
                        }
                        if (currentBlockLength > 36) {
                            break;
                        }
                    }
                    
                    // Each run becomes one arc whose slice removes 360 - length × 10 degrees: a
                    // run of 3 keeps 30 degrees, and all 36 keep the full circle. The arc is
                    // turned by -(j × 10) - 5 degrees about Y and is 0.4 wide.
                    float ringScale = 3.9f + i * 0.6f;
                    int ringAngle = 360 - (currentBlockLength * 10);
                    GameObject newRing = Instantiate (BorderPartPrefab);
                    newRing.transform.parent = parentRing.transform;
                    newRing.transform.localPosition = Vector3.zero;
                    newRing.transform.localEulerAngles = new Vector3 (0, -(j * 10) - 5, 0);
                    RingObject ringObj = newRing.GetComponent<RingObject>();
                    ringObj.baseObjects(ringScale, ringScale + 0.4f, ringAngle);
                    if (GameManager.instance.isV15_NearMiss) {
                        // With near-miss on, the loop also runs one step before and one after the
                        // run (k = -1 and k = currentBlockLength). Those end objects become
                        // NearMissPart markers pulled in to ringScale - 0.3, or one of them holds
                        // the TNT.
                        for (int k = -1; k < currentBlockLength+1; k++)
                        {
                            GameObject newCollider = Instantiate(ColliderPrefab);
                            newCollider.transform.parent = ringObj.transform;
                            newCollider.transform.localPosition = Vector3.zero;
                            newCollider.transform.GetChild(0).transform.localPosition = new Vector3(ringScale + 0.2f, 0.25f, 0);
                            newCollider.transform.localEulerAngles = new Vector3(0, -(k * 10) - 5, 0);
                            // Layer 2 is Unity's built-in Ignore Raycast layer.
                            newCollider.transform.GetChild(0).gameObject.layer = 2;
                            if (k == -1 || k == currentBlockLength) {
                                // && binds tighter than ||. With no TNT pending, both ends are
                                // markers. With one pending, the k = -1 end is a marker on a coin
                                // flip and otherwise takes the TNT, and the far end takes it if it
                                // is still pending. _tnt is cleared once the TNT is placed, so one
                                // call places at most one.
                                if (!_tnt || k == -1 && UnityEngine.Random.Range (0, 2) == 0) {
                                    newCollider.tag = "NearMissPart";
                                    newCollider.transform.GetChild(0).tag = "NearMissPart";
                                    newCollider.transform.GetChild(0).transform.localPosition = new Vector3(ringScale - 0.3f, 0.25f, 0);
                                } else {
                                    Destroy (newCollider.transform.GetChild (0).gameObject);
                                    _tnt = false;
                                    GameObject tntObj = Instantiate (TNTPrefab);
                                    tntObj.transform.parent = newCollider.transform;
                                    tntObj.transform.localPosition = new Vector3 (ringScale + 0.2f, 0.25f, 0);
                                    tntObj.transform.localEulerAngles = Vector3.zero;
                                }
                            }
                        }
                    } else {
						// Without near-miss there is one plain collider per part, 10 degrees apart
						// in the arc's local frame.
						for (int k = 0; k < currentBlockLength; k++) {
							GameObject newCollider = Instantiate (ColliderPrefab);
							newCollider.transform.parent = ringObj.transform;
							newCollider.transform.localPosition = Vector3.zero;
							newCollider.transform.GetChild (0).transform.localPosition = new Vector3 (ringScale + 0.2f, 0.25f, 0);
							newCollider.transform.localEulerAngles = new Vector3 (0, -(k * 10) - 5, 0);
							newCollider.transform.GetChild (0).gameObject.layer = 2;
						}
                    }
                }
            }
            // RingElement is added after all parts are built; the forwarding methods below rely on
            // every child having it.
            parentRing.AddComponent<RingElement>();
            parentRing.GetComponent<RingElement>().GoUp();
            parentRing.GetComponent<RingElement>().StartRotatation(safePattern.RingList[i].rotationType, safePattern.RingList[i].rotationDuration);
        }      
    }

    public void SlowMovement()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<RingElement>().SlowRotation();
        }
    }


    public void RegularMovement()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<RingElement>().RegularRotation();
        }
    }

	public void StopRingsRotation ()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).GetComponent<RingElement> ().PauseRotation ();
		}
	}

	public void UnpauseRingsRotation ()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).GetComponent<RingElement> ().UnpauseRotation ();
		}
	}

    public void GoDown()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<RingElement>().GoDown();
        }
    }

	public void StartFever ()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).GetComponent<RingElement> ().StartFever ();
		}
	}

	public void StopFever ()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).GetComponent<RingElement> ().StopFever ();
		}
	}
}

/*
 * Pools small rocks, places them on level bases, and places one environment rock behind the last
 * base. ResetRocks puts every small rock back under this object, hides it and refills RockList.
 * PickAndSetRock takes a random pooled rock, attaches it to a base and removes it from the pool,
 * so a rock is used at most once per reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class RockManager : MonoBehaviour {
    #region singleton
    public static RockManager instance;
    #endregion

    public List<Transform> RockList = new List<Transform>(); 
    public Transform[] RockSmallArray;
    public Transform[] EnvironmentRockArray;
    // Use this for initialization
    void Start () {
        if (instance == null) {
            instance = this;
        }
    }

    public void ResetRocks () 
    {
        RockList.Clear ();
        for(int i = 0 ; i < RockSmallArray.Length ; i++){
            Transform thisRock = RockSmallArray [i];
            thisRock.parent = transform;
            thisRock.gameObject.SetActive (false);
            RockList.Add (thisRock);
        }
    }

    public void SetEnvironmentRocks () 
    {
        // Exactly one rock is chosen and shown while the others are hidden. It faces along the
        // last base's forward and sits 20 units behind that base, keeping its own height.
        int rand = Random.Range (0, EnvironmentRockArray.Length);
        for (int i = 0; i < EnvironmentRockArray.Length; i++) {
            EnvironmentRockArray [i].gameObject.SetActive (false);
            if (i == rand) {
                EnvironmentRockArray [i].forward = BaseManager.instance.BaseArray[LevelManager.instance.subLevelCount - 1].transform.forward;
                Vector3 oldPos = EnvironmentRockArray [i].position;
                EnvironmentRockArray [i].position = BaseManager.instance.BaseArray[LevelManager.instance.subLevelCount - 1].transform.position - EnvironmentRockArray[i].forward*20;
                EnvironmentRockArray[i].position = new Vector3(EnvironmentRockArray[i].position.x, oldPos.y, EnvironmentRockArray[i].position.z);
                EnvironmentRockArray [i].gameObject.SetActive (true);
            }
        }
    }
    public void PickAndSetRock (Transform _base)
    {
        // Needs a non-empty pool: with an empty RockList, Range(0, 0) gives 0 and the indexer
        // throws.
        int rand = Random.Range (0, RockList.Count);
        RockList [rand].parent = _base;
        RockList [rand].localPosition = new Vector3 (0, -1.99f, 7.99f);
        RockList [rand].forward = _base.forward;
        RockList [rand].gameObject.SetActive (true);
        RockList.RemoveAt (rand);
    }
}

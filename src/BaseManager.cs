using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bases of a level, one per sub level, and the gem or chest that tops each sub level's tower.
/// </summary>
public class BaseManager : MonoBehaviour
{
    public static BaseManager instance;

    public Base[] BaseArray;

    // The reward prefabs: the gem of each sub level but the last, the chest of the last.
    public Gem GemPrefab;
    public Gem ChestPrefab;

    // The gem or chest of each sub level of the current level; a collected gem destroys itself.
    public List<Gem> GemList = new List<Gem>();

    // The height of one tower piece (StackManager's spacing), so the reward sits above the last one.
    public float pieceHeight = 0.55f;

    void Start()
    {
        if (instance == null)
            instance = this;
    }

    public void SetAllBase()
    {
        int count = LevelManager.instance.subLevelCount;

        for (int i = 0; i < GemList.Count; i++)
        {
            if (GemList[i] != null)
                Destroy(GemList[i].gameObject);
        }
        GemList = new List<Gem>();

        for (int i = 0; i < BaseArray.Length; i++)
        {
            bool isUsed = i < count;
            bool isLast = i == count - 1;
            BaseArray[i].gameObject.SetActive(isUsed);
            BaseArray[i].StaticCollider.gameObject.SetActive(false);
            BaseArray[i].BossLevelText.gameObject.SetActive(isLast);
            if (!isUsed)
                continue;

            // Each reward waits hidden at its base until its tower is built (AssignParent).
            Gem reward = Instantiate(isLast ? ChestPrefab : GemPrefab);
            reward.isGem = !isLast;
            reward.hitCount = LevelManager.instance.RewardHitValuesArray[i];
            reward.transform.position = BaseArray[i].StackPos.position;
            reward.gameObject.SetActive(false);
            GemList.Add(reward);

            RockManager.instance.PickAndSetRock(BaseArray[i].transform);
        }
        RockManager.instance.SetEnvironmentRocks();
    }

    /// <summary>
    /// Turns on the current base's collider, which the balls hit while its tower stands.
    /// </summary>
    public void SetStaticCollider()
    {
        for (int i = 0; i < BaseArray.Length; i++)
            BaseArray[i].StaticCollider.gameObject.SetActive(i == LevelManager.instance.currentPatternNo);
    }

    /// <summary>
    /// Puts the current sub level's gem or chest on the tower being built, one piece height above
    /// its last piece, so it sinks with the tower and reaches the balls when the last piece goes.
    /// Every tower that StackManager builds calls it, the first of a sub level and each rebuild.
    /// </summary>
    public void AssignParent(Transform _stack)
    {
        int current = LevelManager.instance.currentPatternNo;
        if (current >= GemList.Count || GemList[current] == null)
            return;

        Gem reward = GemList[current];
        // A rebuilt tower: ClearStack has just destroyed the old tower's children, this reward with
        // them, so the new tower carries a copy of it.
        if (reward.transform.parent == _stack)
            reward = GemList[current] = Instantiate(reward);
        reward.transform.SetParent(_stack, false);
        reward.transform.localPosition = new Vector3(0f, pieceHeight * LevelManager.instance.HitValuesArray[current], 0f);
        reward.transform.localRotation = Quaternion.identity;
        reward.gameObject.SetActive(true);
        reward.SetAnimPos();
    }
}

/*
 * Builds each level as a sequence of sub-level patterns, seeded by the saved level number.
 * CreateNewLevel seeds Random, then CreateSubLevelCount destroys old patterns and picks a count,
 * then SetPatterns fills SelectedPatterns and the hit and reward arrays. The HUD reads these
 * arrays by currentPatternNo, and CheckLevelClear advances that index. Harder pattern getters
 * sometimes build on the next easier getter's result and speed up its rings.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;
    public PresetPattern[] EasyPatterns, MediumPatterns, HardPatterns, ExpertPatterns;
    public PresetPattern[] SelectedPatterns;
    public int[] HitValuesArray;
    public int[] RewardHitValuesArray;
    /// <summary>
    /// currentPatternNo indexes SelectedPatterns, HitValuesArray and RewardHitValuesArray, as well
    /// as the HUD's base lookups.
    /// </summary>
    public int subLevelCount, currentPatternNo;

    #region Unity Methods
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    #endregion

    #region Other Methods
    /// <summary>
    /// With subLevelCount 3, the calls go 0 to 1 (false), then 1 to 2 (false), and at 2 return true
    /// without advancing.
    /// </summary>
    public bool CheckLevelClear()
    {
        if (currentPatternNo < subLevelCount - 1)
        {
            currentPatternNo++;
            return false;
        }
        else
        {
            return true;
        }
    }
    public void CreateNewLevel()
    {
        int level = PlayerPrefs.GetInt("CurrentLevel", 1);
        // Seeding with the level number makes the count, patterns and hit counts repeat for the
        // same level, as long as the order of Random calls stays the same.
        Random.InitState(level);
        CreateSubLevelCount();
        SetPatterns();
    }
    public void CreateSubLevelCount()
    {
        // Pattern instances from the previous level are destroyed before new ones are made; empty
        // slots are skipped.
        for (int i = 0; i < SelectedPatterns.Length; i++)
        {
            if(SelectedPatterns[i] != null)
            Destroy(SelectedPatterns[i].gameObject);
        }
        currentPatternNo = 0;
        int level = PlayerPrefs.GetInt("CurrentLevel", 1);
        if (GameManager.instance.isV15_Progression)
        {
            // The progression variant uses fixed counts; for example, level 12 gives 3 sub-levels.
            if (level <= 5)
                subLevelCount = 2;
            else if (level <= 20)
                subLevelCount = 3;
            else if (level <= 40)
                subLevelCount = 4;
            else
                subLevelCount = 5;
        }
        else
        {
            // Random.Range excludes its upper bound, so (2, 4) gives 2 or 3 and (2, 5) gives 2 to
            // 4.
            if (level <= 10)
                subLevelCount = 2;
            else if (level <= 30)
                subLevelCount = Random.Range(2, 4);
            else
                subLevelCount = Random.Range(2, 5);
        }


    }
    public void SetPatterns()
    {
        int PlayerLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
        SelectedPatterns = new PresetPattern[subLevelCount];
        HitValuesArray = new int[subLevelCount];
        RewardHitValuesArray = new int[subLevelCount];
        // Levels below 3 fill only slots 0 and 1. Both count rules give exactly 2 sub-levels
        // there.
        if (PlayerLevel <= 1)
        {
            // Level 1 always uses easy patterns 0 and 1, and the explicit index gives them
            // rotationType 0.
            SelectedPatterns[0] = GetEasyPattern(0);
            SelectedPatterns[1] = GetEasyPattern(1);
        }
        else if (PlayerLevel < 3)
        {
            // Slot 0 uses easy pattern 1 or 2, and slot 1 uses pattern 2 to 9, so EasyPatterns
            // needs at least ten entries.
            SelectedPatterns[0] = GetEasyPattern(Random.Range(1, 3));
            SelectedPatterns[1] = GetEasyPattern(Random.Range(2, 10));
        }
        else if (PlayerLevel < 10)
        {
            for (int i = 0; i < subLevelCount; i++)
            {
                SelectedPatterns[i] = GetEasyPattern();
            }
        }
        else if (PlayerLevel < 20)
        {
            SelectedPatterns[0] = GetEasyPattern();
            SelectedPatterns[1] = GetEasyPattern();
            for (int i = 2; i < subLevelCount; i++)
            {
                SelectedPatterns[i] = GetMediumPattern();
            }
        }
        else if (PlayerLevel < 30)
        {
            SelectedPatterns[0] = GetEasyPattern();
            for (int i = 1; i < subLevelCount; i++)
            {
                // A fair coin picks easy or medium for each slot after the first.
                if (Random.Range(0, 2) == 0)
                    SelectedPatterns[i] = GetEasyPattern();
                else
                    SelectedPatterns[i] = GetMediumPattern();
            }
        }
        else if (PlayerLevel < 40)
        {
            SelectedPatterns[0] = GetEasyPattern();
            SelectedPatterns[1] = GetMediumPattern();
            for (int i = 2; i < subLevelCount; i++)
            {
                SelectedPatterns[i] = GetHardPattern();
            }
        }
        else if (PlayerLevel < 50)
        {
            SelectedPatterns[0] = GetEasyPattern();
            SelectedPatterns[1] = GetMediumPattern();
            for (int i = 2; i < subLevelCount; i++)
            {
                // The roll is 0 to 9: medium on 0 to 4 (50%), hard on 5 to 7 (30%), expert on 8 or
                // 9 (20%).
                int number = Random.Range(0, 10);
                if (number < 5)
                    SelectedPatterns[i] = GetMediumPattern();
                else if (number < 8)
                    SelectedPatterns[i] = GetHardPattern();
                else
                    SelectedPatterns[i] = GetExpertPattern();
            }
        }
        else if (PlayerLevel < 60)
        {
            SelectedPatterns[0] = GetEasyPattern();
            SelectedPatterns[1] = GetMediumPattern();
            for (int i = 2; i < subLevelCount; i++)
            {
                // The split here is 40% medium, 40% hard and 20% expert.
                int number = Random.Range(0, 10);
                if (number < 4)
                    SelectedPatterns[i] = GetMediumPattern();
                else if (number < 8)
                    SelectedPatterns[i] = GetHardPattern();
                else
                    SelectedPatterns[i] = GetExpertPattern();
            }
        }
        else
        {
            SelectedPatterns[0] = GetEasyPattern();
            SelectedPatterns[1] = GetMediumPattern();
            for (int i = 2; i < subLevelCount; i++)
            {
                // From level 60 upward, the split is 40% medium, 30% hard and 30% expert.
                int number = Random.Range(0, 10);
                if (number < 4)
                    SelectedPatterns[i] = GetMediumPattern();
                else if (number < 7)
                    SelectedPatterns[i] = GetHardPattern();
                else
                    SelectedPatterns[i] = GetExpertPattern();
            }
        }
        for (int i = 0; i < subLevelCount; i++)
        {
            HitValuesArray[i] = SelectedPatterns[i].HitCounter;
        }
        for (int i = 0; i < subLevelCount; i++)
        {
            // Each sub-level gets one reward hit and the last gets 20; for example, a count of 3
            // gives {1, 1, 20}.
            RewardHitValuesArray[i] = 1;
            if (i == subLevelCount - 1)
                RewardHitValuesArray[i] = 20;
        }
    }

    /// <summary>
    /// The default of -1 means a random easy pattern with rotationType 1; an explicit index gives
    /// rotationType 0. HitCounter is 38 to 44, plus 9 to 17 with the tower-length flag.
    /// </summary>
    PresetPattern GetEasyPattern(int patternIndex = -1)
    {
        PresetPattern pattern = null;
        if (patternIndex == -1)
        {
            pattern = Instantiate(EasyPatterns[Random.Range(0, EasyPatterns.Length)]);
            for (int i = 0; i < pattern.RingList.Count; i++)
            {
                pattern.RingList[i].rotationType = 1;
            }
        }
        else
        {
            pattern = Instantiate(EasyPatterns[patternIndex]);
            for (int i = 0; i < pattern.RingList.Count; i++)
            {
                pattern.RingList[i].rotationType = 0;
            }
        }
        pattern.HitCounter = Random.Range(38, 45);
        if (GameManager.instance.isV110_DiffTowerLength)
        {
            pattern.HitCounter += Random.Range(9, 18);
        }
        return pattern;
    }
    PresetPattern GetMediumPattern()
    {
        PresetPattern pattern = null;
        int type = Random.Range(0, 3);
        if (type == 0)
        {
            // One time in three, the result is an easy pattern with rotationDuration cut to 95%
            // and truncated, so 20 becomes 19. Its rotationType and HitCounter are then
            // overwritten below.
            pattern = GetEasyPattern();
            for (int i = 0; i < pattern.RingList.Count; i++)
                pattern.RingList[i].rotationDuration = (int)(pattern.RingList[i].rotationDuration * 0.95f);
        }
        else
            pattern = Instantiate(MediumPatterns[Random.Range(0, MediumPatterns.Length)]);
        for (int i = 0; i < pattern.RingList.Count; i++)
            pattern.RingList[i].rotationType = 2;
        // Medium patterns have 32 to 41 hits, plus 6 to 11 with the tower-length flag.
        pattern.HitCounter = Random.Range(32, 42);
        if (GameManager.instance.isV110_DiffTowerLength)
        {
            pattern.HitCounter += Random.Range(6, 12);
        }
        return pattern;
    }
    PresetPattern GetHardPattern()
    {
        PresetPattern pattern = null;
        int type = Random.Range(0, 3);
        if (type == 0)
        {
            // The derived case can itself come from an easy pattern, so the speed-ups compound:
            // 0.95 × 0.965. A 20 that became 19 becomes 18 (18.335 truncated).
            pattern = GetMediumPattern();
            for (int i = 0; i < pattern.RingList.Count; i++)
                pattern.RingList[i].rotationDuration = (int)(pattern.RingList[i].rotationDuration * 0.965f);
        }
        else
            pattern = Instantiate(HardPatterns[Random.Range(0, HardPatterns.Length)]);
        for (int i = 0; i < pattern.RingList.Count; i++)
            pattern.RingList[i].rotationType = 3;
        // Hard patterns have 25 to 34 hits, plus 4 to 8 with the tower-length flag.
        pattern.HitCounter = Random.Range(25, 35);
        if (GameManager.instance.isV110_DiffTowerLength)
        {
            pattern.HitCounter += Random.Range(4, 9);
        }
        return pattern;
    }
    PresetPattern GetExpertPattern()
    {
        PresetPattern pattern = null;
        int type = Random.Range(0, 3);
        if (type == 0)
        {
            // One time in three, a hard pattern is reused with its durations cut to 98%, truncated
            // to int.
            pattern = GetHardPattern();
            for (int i = 0; i < pattern.RingList.Count; i++)
                pattern.RingList[i].rotationDuration = (int)(pattern.RingList[i].rotationDuration * 0.98f);
        }
        else
            pattern = Instantiate(ExpertPatterns[Random.Range(0, ExpertPatterns.Length)]);
        for (int i = 0; i < pattern.RingList.Count; i++)
            pattern.RingList[i].rotationType = 4;
        // Expert patterns have 22 to 30 hits, plus 3 to 6 with the tower-length flag.
        pattern.HitCounter = Random.Range(22, 31);
        if (GameManager.instance.isV110_DiffTowerLength)
        {
            pattern.HitCounter += Random.Range(3, 7);
        }
        return pattern;
    }
    #endregion
}

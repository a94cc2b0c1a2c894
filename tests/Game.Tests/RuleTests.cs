// The rules the game rests on, related cases grouped: one test a group, several checks each.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the rules behind level building, rewards, unlocks, screens and play by reading and
/// calling the singletons directly after a boot instead of playing through. LevelRuleTests rebuild
/// levels by writing CurrentLevel and calling CreateNewLevel, then compare the result with rules
/// restated in the tests. ScreenRuleTests call screen methods such as EnablePopup, EnableScreen and
/// CheckForUnlock with chosen prefs and values. PlayRuleTests change flags, prefs and frame time
/// and watch what follows. Several tests switch GameManager feature flags part way through, so
/// later checks in the same test run under the changed flags.
/// </summary>
public class LevelRuleTests : GameTest
{
    static LevelManager LM => LevelManager.instance;

    /// <summary>
    /// CreateNewLevel builds from the CurrentLevel pref, so the pref has to be written first.
    /// </summary>
    static void Build(int level)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        LM.CreateNewLevel();
    }

    [Fact]
    public void LevelManager_SubLevelCountsFollowTheLevelBands()
    {
        int Count(int level) { Build(level); return LM.subLevelCount; }
        // Levels 1 to 10 always build two sub-levels.
        Assert.All(Enumerable.Range(1, 10).Select(Count), c => Assert.Equal(2, c));
        // Enumerable.Range(11, 20) covers levels 11 to 30.
        var mid = Enumerable.Range(11, 20).Select(Count).ToList();
        // Both counts, 2 and 3, have to occur in that band, and no other.
        Assert.Equal(new[] { 2, 3 }, mid.Distinct().OrderBy(c => c));
        // Levels 31 to 70, where counts from 2 to 4 all occur.
        var late = Enumerable.Range(31, 40).Select(Count).ToList();
        Assert.Equal(new[] { 2, 3, 4 }, late.Distinct().OrderBy(c => c));

        // Up to level 10 no count is drawn: the seed's first draws pick level 10's first pattern and its hits.
        UnityEngine.Random.InitState(10);
        // Replaying the seed: the first draw picks the first pattern's index.
        int first = UnityEngine.Random.Range(0, LM.EasyPatterns.Length);
        // The next two draws give 38..44 plus 9..17, so the hits fall between 47 and 61.
        int hits = UnityEngine.Random.Range(38, 45) + UnityEngine.Random.Range(9, 18);
        Build(10);
        Assert.Equal(("EasyPattern" + first + "(Clone)", hits), (LM.SelectedPatterns[0].name, LM.HitValuesArray[0]));

        GameManager.instance.isV15_Progression = true;
        // With the newer progression, levels 1-5 get 2 sub-levels, 6-20 get 3, 21-40 get 4 and 41
        // gets 5.
        Assert.Equal(new[] { 2, 2, 3, 3, 4, 4, 5 }, new[] { 1, 5, 6, 20, 21, 40, 41 }.Select(Count));
        // Level 41's five patterns fill the array.
        Assert.Equal(5, LM.SelectedPatterns.Length);
        // A new build always starts on its first sub-level.
        Assert.Equal(0, LM.currentPatternNo);
    }

    [Fact]
    public void LevelManager_PatternTiersHitRangesRewardsAndDurationsByLevel()
    {
        // Hit ranges by tier (rotation type): 0 level 1-2's fixed easy, 1 easy, 2 medium, 3 hard, 4 expert (longer towers on).
        var range = new[] { (47, 61), (47, 61), (38, 52), (29, 42), (25, 36) };
        // The factor for stepping up into a tier: index 2 is 0.95, for easy to medium.
        var factor = new[] { 1f, 1f, 0.95f, 0.965f, 0.98f };
        var kinds = new[] { "Easy", "Medium", "Hard", "Expert" };
        for (int level = 1; level <= 70; level++)
        {
            Build(level);
            int n = LM.subLevelCount;
            // Every ring in a pattern must share one rotation type; Single throws otherwise.
            var tiers = LM.SelectedPatterns.Select(p => p.RingList.Select(r => r.rotationType).Distinct().Single()).ToArray();
            // Example: at level 35 the third sub-level (i = 2) may only be tier 3.
            int[] allowed(int i) =>
                level <= 2 ? new[] { 0 } : level < 10 ? new[] { 1 } : level < 20 ? new[] { i < 2 ? 1 : 2 }
                : level < 30 ? (i == 0 ? new[] { 1 } : new[] { 1, 2 }) : level < 40 ? new[] { i == 0 ? 1 : i == 1 ? 2 : 3 }
                : i == 0 ? new[] { 1 } : i == 1 ? new[] { 2 } : new[] { 2, 3, 4 };
            for (int i = 0; i < n; i++)
            {
                Assert.Contains(tiers[i], allowed(i));
                Assert.InRange(LM.HitValuesArray[i], range[tiers[i]].Item1, range[tiers[i]].Item2);
                // The last sub-level, the chest, is worth 20; each one before it is worth 1.
                Assert.Equal(i == n - 1 ? 20 : 1, LM.RewardHitValuesArray[i]);

                // A tier made from the tier below shortens the source's durations once per step, truncating.
                string name = LM.SelectedPatterns[i].name.Replace("(Clone)", "");
                // For "HardPattern4", kind is 3 and the index is parsed after the 4 + 7 letters of
                // "HardPattern", giving 4.
                int kind = Array.FindIndex(kinds, k => name.StartsWith(k)) + 1, index = int.Parse(name.Substring(kinds[kind - 1].Length + 7));
                var source = (kind == 1 ? LM.EasyPatterns : kind == 2 ? LM.MediumPatterns : kind == 3 ? LM.HardPatterns : LM.ExpertPatterns)[index];
                for (int r = 0; r < source.RingList.Count; r++)
                {
                    int d = source.RingList[r].rotationDuration;
                    // An easy ring of 100 used at tier 3 becomes (int)(100 × 0.95) = 95, then
                    // (int)(95 × 0.965) = 91.
                    for (int t = Math.Max(kind, 1) + 1; t <= tiers[i]; t++) d = (int)(d * factor[t]);
                    Assert.Equal(d, LM.SelectedPatterns[i].RingList[r].rotationDuration);
                }
            }
            if (level == 1) Assert.Equal(new[] { "EasyPattern0(Clone)", "EasyPattern1(Clone)" }, LM.SelectedPatterns.Select(p => p.name));
            if (level == 2)
            {
                // Level 2 starts on the second or third easy pattern.
                Assert.Contains(LM.SelectedPatterns[0].name, new[] { "EasyPattern1(Clone)", "EasyPattern2(Clone)" });
                Assert.NotEqual("EasyPattern0(Clone)", LM.SelectedPatterns[1].name);
                Assert.NotEqual("EasyPattern1(Clone)", LM.SelectedPatterns[1].name);
            }
        }
        // Without longer towers only the first range, 38 to 44, is drawn.
        GameManager.instance.isV110_DiffTowerLength = false;
        Build(1);
        Assert.All(LM.HitValuesArray, h => Assert.InRange(h, 38, 44));
    }

    [Fact]
    public void LevelManager_SeedingRebuildsALevelExactly()
    {
        string Snapshot(int level)
        {
            // An extra draw before the build would change a level built from whatever random state
            // was left.
            UnityEngine.Random.Range(0, 1000);   // whatever ran before
            Build(level);
            return string.Join(" ", LM.SelectedPatterns.Select((p, i) => p.name + ":" + LM.HitValuesArray[i] + ":"
                + string.Join(",", p.RingList.Select(r => r.rotationDuration + "/" + string.Concat(r.partArray)))));
        }
        foreach (int level in new[] { 1, 14, 37, 66 })
            Assert.Equal(Snapshot(level), Snapshot(level));
        // Neighbouring levels differ.
        Assert.NotEqual(Snapshot(37), Snapshot(38));

        PlayerPrefs.SetInt("CurrentLevel", 5);
        Run("press NextLevelBtn", "wait 0.5");   // the arrows rebuild level 6 as it was
        string Level() => string.Join(" ", LM.SelectedPatterns.Select((p, i) => p.name + ":" + LM.HitValuesArray[i]));
        // Level 6 as the arrows first built it.
        string six = Level();
        Run("press NextLevelBtn", "wait 0.5", "press PrevLevelBtn", "wait 0.5");
        Assert.Equal(six, Level());
    }

    [Fact]
    public void BaseManager_AGemOnEachSubLevelButTheLastWhichHasTheChest()
    {
        Run("wait 1");
        List<Gem> previous = null;
        // Level 1 has 2 sub-levels; LevelWith finds levels with 3 and 4.
        foreach (int level in new[] { 1, LevelWith(3, 11), LevelWith(4, 31) })
        {
            PlayerPrefs.SetInt("CurrentLevel", level);
            // InitiateGame rebuilds the whole game on the level just written.
            GameManager.instance.InitiateGame();
            Run("wait 2");
            var bm = BaseManager.instance;
            int n = LM.subLevelCount;
            Assert.Equal(n, bm.GemList.Count);
            // The previous build's gems are all destroyed.
            if (previous != null) Assert.All(previous, g => Assert.True(g == null));
            for (int i = 0; i < bm.BaseArray.Length; i++)
            {
                // Only the bases in use are active, the last one shows the boss text, and only the
                // first base's collider is on.
                Assert.Equal(i < n, bm.BaseArray[i].gameObject.activeSelf);
                Assert.Equal(i == n - 1, bm.BaseArray[i].BossLevelText.gameObject.activeSelf);
                Assert.Equal(i == 0, bm.BaseArray[i].StaticCollider.gameObject.activeSelf);
                Assert.Equal(i < n ? 1 : 0, bm.BaseArray[i].GetComponentsInChildren<RockParentElement>().Length);
            }
            for (int i = 0; i < n; i++)
            {
                var g = bm.GemList[i];
                Assert.Equal(i < n - 1, g.isGem);
                // A gem takes one hit and the chest takes 20.
                Assert.Equal(i < n - 1 ? 1 : 20, g.hitCount);
                Assert.Equal(i < n - 1 ? "Gem" : "TreasureBox", g.tag);
                Assert.Equal(i == 0, g.gameObject.activeSelf);
            }
            Assert.True(bm.GemList[0].transform.parent == StackManager.instance.transform);
            // The gem sits 0.55 above the tower per piece: 50 pieces put it at 27.5.
            Assert.Equal(0.55f * LM.HitValuesArray[0], bm.GemList[0].transform.localPosition.y, 3);
            previous = bm.GemList.ToList();
        }
    }

    [Fact]
    public void RingsManager_BarrierRunsWrapAcrossCellZeroAndReducingShortensLongRuns()
    {
        Run("wait 1");
        PresetPattern pattern = null;
        // A local Build that shadows the class's Build: it makes one pattern ring for each cell
        // list and regenerates the rings from it.
        List<float>[] Build(bool reduce, params int[][] rings)
        {
            GameManager.instance.isV112_ReduceObstacle = reduce;
            pattern = new GameObject("TestPattern").AddComponent<PresetPattern>();
            foreach (var cells in rings)
            {
                var r = new PresetPattern.Ring();
                // A ring has 36 cells of 10 degrees, and a 1 in a cell marks a barrier.
                foreach (int c in cells) r.partArray[c] = 1;
                pattern.RingList.Add(r);
            }
            // The test pattern replaces the current sub-level's pattern, so GenerateRings builds
            // from it.
            LM.SelectedPatterns[LM.currentPatternNo] = pattern;
            RingsManager.instance.GenerateRings();
            Host.Frame();
            // Returns each ring's part slices sorted, one part per run of barrier cells.
            return RingsManager.instance.transform.Cast<Transform>()
                .Select(ring => ring.Cast<Transform>().Select(p => p.GetComponent<RingObject>().slice).OrderBy(s => s).ToList()).ToArray();
        }
        int[] all = Enumerable.Range(0, 36).ToArray();

        var rings = Build(false, new[] { 34, 35, 0, 1, 10, 11, 20 }, all);
        // A run's slice is 360 minus 10 per cell: the run of four gives 320, the pair 340 and the
        // single cell 350.
        Assert.Equal(new List<float> { 320, 340, 350 }, rings[0]);   // 34-1 is one run of four
        Assert.Equal(new List<float> { 0 }, rings[1]);                // a closed ring
        var colliders = RingsManager.instance.transform.GetChild(0).GetComponentsInChildren<BoxCollider>();
        // Seven cells plus two markers for each of three runs make 13 colliders.
        Assert.Equal(7 + 3 * 2, colliders.Length);   // a barrier per cell, a near-miss marker at each end of a run
        Assert.Equal(6, colliders.Count(c => c.tag == "NearMissPart"));
        Assert.All(pattern.RingList, r => Assert.DoesNotContain(1, r.partArray));   // the pattern is used up

        rings = Build(true, new[] { 34, 35, 0, 1, 10, 11, 12, 13, 14, 20, 21 }, new[] { 33, 34, 35 }, all);
        // The run 34 to 1 drops to three cells (330), 10 to 14 to four (320), and the pair 20-21
        // stays (340).
        Assert.Equal(new List<float> { 320, 330, 340 }, rings[0]);   // runs of 3+ lose their last cell, pairs stay
        Assert.Equal(new List<float> { 340 }, rings[1]);             // a run ending at cell 35 loses that cell and stays one run
        // All 36 cells lose one, leaving 35 cells, a slice of 10.
        Assert.Equal(new List<float> { 10 }, rings[2]);              // a closed ring opens one cell
    }

    [Fact]
    public void RingObject_VertexAndTriangleCountsWithAndWithoutAnOpening()
    {
        var go = new GameObject("Ring");
        go.AddComponent<MeshFilter>();
        var ring = go.AddComponent<RingObject>();
        ring.height = 0.5f;
        ring.heightSegments = 1;
        var mesh = go.GetComponent<MeshFilter>().sharedMesh;
        (int, int) Counts() => (mesh.vertexCount, mesh.triangles.Length);

        ring.baseObjects(3.9f, 4.3f, 0);       // 103 sides clamp to 100, no end faces
        // 100 sides of 8 triangles each give 800 triangles, 2400 indices; 101 columns of 8
        // vertices give 808 vertices.
        Assert.Equal((808, 2400), Counts());
        ring.baseObjects(3.9f, 4.3f, 330);     // 8 sides left, and two end faces
        // 8 sides give 192 indices plus 12 for the two end faces, 204; 9 columns of 8 plus 8 end
        // vertices give 80.
        Assert.Equal((80, 204), Counts());
        ring.baseObjects(3.9f, 4.3f, 360);     // at least one side
        // One side: 2 × 8 + 8 = 24 vertices and 24 + 12 = 36 indices.
        Assert.Equal((24, 36), Counts());
        ring.baseObjects(2.5f, 3.0f, 0);       // 90 sides
        // 90 sides: 91 × 8 = 728 vertices and 90 × 24 = 2160 indices.
        Assert.Equal((728, 2160), Counts());
        ring.baseObjects(3.9f, 4.3f, 90);
        ring.UpdateMesh(90);                    // relative: 180 in all
        Assert.Equal(180f, ring.slice);
        // A 180 slice leaves 50 sides: 51 × 8 + 8 = 416 vertices and 50 × 24 + 12 = 1212 indices.
        Assert.Equal((416, 1212), Counts());
        ring.heightSegments = 2;
        ring.UpdateMesh_New(180);
        Assert.Equal((518, 1812), Counts());
        ring.heightSegments = 1;
        ring._normalType = RingObject.NormalsType.Face;
        ring.UpdateMesh_New(0);
        // Face normals keep the 2400 indices but raise the vertices from 808 to 1204, because a
        // vertex shared by two faces cannot carry two normals.
        Assert.Equal((1204, 2400), Counts());
        ring.UpdateMesh_New(330);
        Assert.Equal((108, 204), Counts());
        var v = mesh.vertices;   // each of the 8 wall columns spans its own arc, the last one up to the opening at 30 degrees
        Assert.All(Enumerable.Range(0, 8), c => Assert.True(Vector3.Distance(v[c * 4], v[c * 4 + 1]) > 0.1f));
        // The last wall column ends at 30 degrees, where the 330-degree slice leaves its opening.
        Assert.Equal(30, Math.Atan2(v[7 * 4 + 1].z, v[7 * 4 + 1].x) * 180 / Math.PI, 2);
    }
}

public class ScreenRuleTests : GameTest
{
    /// <summary>
    /// Finds a carousel item by tank name; Single fails on a missing or repeated name.
    /// </summary>
    static CannonElement_Selection Element(string name) =>
        CannonSelectionScreen.instance.CannonElementsArray.Single(e => e.tankElement.myName == name);

    [Fact]
    public void CannonElementSelection_UnlockRulesWithStrictAndNonStrictBounds()
    {
        Run("wait 1");
        var pony = Element("Pony");   // 100 gems, strictly more needed
        PlayerPrefs.SetInt("Gem", 100);
        Assert.False(pony.CheckForUnlock());
        PlayerPrefs.SetInt("Gem", 101);
        Assert.True(pony.CheckForUnlock());
        pony.isUnlocked = true;
        // An item that is already unlocked reports no new unlock.
        Assert.False(pony.CheckForUnlock());

        // Levels are strict (value 3 opens from level 4), the counters are not.
        foreach (var (name, key, shut, open) in new[] { ("Whale", "CurrentLevel", 3, 4), ("Penguin", "CurrentLevel", 10, 11),
            ("Octopus", "NearMissCounter", 9, 10), ("Pig", "GetDestroyedCounter", 4, 5), ("Seahorse", "PlayDaysInRow", 2, 3), ("Chick", "ReviveCounter", 2, 3) })
        {
            var e = Element(name);
            PlayerPrefs.SetInt(key, shut);
            Assert.False(e.CheckForUnlock(), name);
            Assert.Equal(0, Pref("Unlock_Cannon_" + name));
            PlayerPrefs.SetInt(key, open);
            Assert.True(e.CheckForUnlock(), name);
            // A new unlock is marked recent, which drives the skins button's alert.
            Assert.True(e.isRecentlyUnlocked);
            Assert.Equal(1, Pref("Unlock_Cannon_" + name));
            PlayerPrefs.SetInt("SelectedOnce_" + name, 1);   // once selected, no more news
            Assert.False(e.CheckForUnlock());
            Assert.False(e.isRecentlyUnlocked);
        }

        var unicorn = Element("Unicorn");   // gems or level 15: judged on the level alone
        PlayerPrefs.SetInt("Gem", 10000);
        PlayerPrefs.SetInt("CurrentLevel", 15);
        Assert.False(unicorn.CheckForUnlock());
        PlayerPrefs.SetInt("CurrentLevel", 16);
        Assert.True(unicorn.CheckForUnlock());
        // Pack, video and promo skins never open through this check.
        Assert.All(new[] { "Rendeer", "Frog", "Bee" }, n => Assert.False(Element(n).CheckForUnlock()));   // pack, video, promo
        var whale = Element("Whale");
        PlayerPrefs.SetInt("SelectedOnce_Whale", 0);
        whale.currentObj.AchvmentArrayNumber = 5;   // no such achievement
        // An achievement index beyond the list leaves the skin shut without throwing.
        Assert.False(whale.CheckForUnlock());

        // The rule is the last entry whose A/B test name is the player's cohort (none here), else the first.
        int Rule(params string[] tests)
        {
            // The object starts inactive so the component's start-up code runs only at
            // SetActive(true), after the array is filled.
            var go = new GameObject("Item");
            go.SetActive(false);
            var e = go.AddComponent<CannonElement_Selection>();
            // Each entry's GemCount is its index, so the returned count tells which entry was
            // chosen.
            e.UnlockValuesArray = tests.Select((t, i) => new UnlockValues { ABTestName = t, GemCount = i }).ToArray();
            go.SetActive(true);
            return e.currentObj.GemCount;
        }
        // With no cohort the null names match, and the last of them, entry 2, wins.
        Assert.Equal(2, Rule("a", null, null));
        Assert.Equal(0, Rule("x", "y"));
        // Only entry 0 matches, so it is chosen.
        Assert.Equal(0, Rule(null, "y"));
    }

    [Fact]
    public void CountinueScreen_LivesBranches()
    {
        Play();
        var cs = CountinueScreen.instance;
        var video = cs.VideoAdObj.transform;
        var lives = cs.LivesObj.transform;

        cs.EnablePopup(true);   // no lives: the video alone, buying not offered
        Assert.True(cs.BuyObj.activeSelf && !cs.UseLivesObj.activeSelf && !cs.LivesObj.activeSelf && cs.VideoAdObj.activeSelf);
        // Alone, the video button sits in the middle at 1.3 times its scale.
        Assert.Equal(0f, video.localPosition.x);
        Assert.Equal(new Vector3(1.3f, 1.3f, 1), video.localScale);
        Run("wait 4.5");
        Assert.True(cs.gameObject.activeSelf);   // the countdown's end changes nothing
        Assert.Equal(0f, cs.CircleFill.fillAmount);
        Assert.Equal(new Vector3(1.3f, 1.3f, 1), video.localScale);
        VoodooSauce.PayNextPurchase = true;
        // The paid purchase adds 10 lives while the popup is open.
        cs.CountinueLivesBtnClick();   // bought while open: only the buttons refresh
        Assert.Equal(10, Pref("Lives"));
        Assert.True(!cs.BuyObj.activeSelf && cs.UseLivesObj.activeSelf && !cs.LivesObj.activeSelf);
        Assert.Equal("10", cs.HeartText.text);

        cs.EnablePopup(true);   // lives: both, side by side, then the lives take the middle
        Assert.True(cs.VideoAdObj.activeSelf && cs.LivesObj.activeSelf);
        Assert.Equal(new Vector3(-62, -10, 0), video.localPosition);
        // With lives, the two options stand 62 either side of the middle.
        Assert.Equal(new Vector3(62, -10, 0), lives.localPosition);
        Run("wait 4.5");
        // At the end of the countdown the video shrinks to nothing and the lives option moves to
        // the middle.
        Assert.Equal(Vector3.zero, video.localScale);
        Assert.Equal(0f, lives.localPosition.x);
        Assert.Equal(new Vector3(1.3f, 1.3f, 1), lives.localScale);
        cs.CountinueLivesBtnClick();
        Assert.Equal(9, Pref("Lives"));
        Assert.False(cs.gameObject.activeSelf);
        // Using a life closes the popup and counts a revive.
        Assert.Equal(1, Pref("ReviveCounter"));

        PlayerPrefs.SetInt("Lives", 0);   // with the lives shop on, buying shows beside the video
        GameManager.instance.isV110_NoBuyLivesCountinue = false;
        cs.EnablePopup(true);
        Assert.True(cs.VideoAdObj.activeSelf && cs.LivesObj.activeSelf && cs.BuyObj.activeSelf);

        GameManager.instance.isV17_IAPLives = false;   // no lives at all: the video, and the countdown's end closes
        cs.EnablePopup(true);
        Assert.False(cs.LivesObj.activeSelf);
        Assert.Equal(new Vector3(0, -10, 0), video.localPosition);
        Run("wait 4.5");
        Assert.False(cs.gameObject.activeSelf);
        Assert.True(Menu.instance.gameObject.activeSelf);

        VoodooSauce.NoRewardedVideo = true;   // and with no video ready it closes at once, keeping a new best
        GameManager.instance.score = 500;
        cs.EnablePopup(true);
        Assert.False(cs.gameObject.activeSelf);
        // The best score is saved as a string, even on this immediate close.
        Assert.Equal("500", PlayerPrefs.GetString("BestScore"));
    }

    [Fact]
    public void LevelClearScreen_BestScoreOnlyRises()
    {
        Run("wait 1");
        var gm = GameManager.instance;
        var clear = LevelClearScreen.instance;
        gm.score = 50;
        clear.EnableObj(true);
        Assert.Equal(("50", "BEST : 50", "LEVEL 1 CLEARED!"), (clear.scoreText.text, clear.BestScoreText.text, clear.LevelClearText.text));
        gm.score = 30;
        clear.EnableObj(true);
        // A lower score leaves the best at 50.
        Assert.Equal(("30", "BEST : 50"), (clear.scoreText.text, clear.BestScoreText.text));
        PlayerPrefs.SetInt("CurrentLevel", 7);
        // This value is above the largest int, so the score and the best score have to carry it in
        // full.
        gm.score = 12345678901;
        clear.EnableObj(true);
        Assert.Equal(("BEST : 12345678901", "LEVEL 7 CLEARED!"), (clear.BestScoreText.text, clear.LevelClearText.text));
        Assert.Equal("12345678901", PlayerPrefs.GetString("BestScore"));
    }

    [Fact]
    public void MapScreen_WorldOrderAndThemeNumbersAfterALayoutAndAWrap()
    {
        Run("wait 1");
        var ms = MapScreen.instance;
        int[] Order() => ms.RepositionedWorldsArray.Select(w => Array.IndexOf(ms.AllWorldsArray, w)).ToArray();
        int[] Themes() => ms.RepositionedWorldsArray.Select(w => w.LevelThemeNumber).ToArray();
        float[] Z() => ms.RepositionedWorldsArray.Select(w => w.transform.localPosition.z).ToArray();

        // Seven levels per world over six themes: level 43 gives (43 - 1) / 7 = 6, and 6 mod 6 =
        // 0.
        Assert.Equal(new[] { 0, 0, 1, 5, 0 }, new[] { 1, 7, 8, 42, 43 }.Select(ms.GetThemeNumber));
        // Level 50 is part (50 - 1) / 7 = 7.
        ms.EnableScreen(50);   // part 7, the second world round
        Assert.Equal(new[] { 4, 5, 0, 1, 2, 3 }, Order());
        Assert.Equal(new[] { 4, 5, 6, 7, 8, 9 }, Themes());
        Assert.Equal(new[] { 0f, -56, -112, -168, -224, -280 }, Z());
        var world = ms.RepositionedWorldsArray[3];
        // Part 7 starts at 7 × 7 + 1 = 50 and holds seven levels.
        Assert.Equal(Enumerable.Range(50, 7), world.AllBase.Select(b => b.levelNumber));
        ms.EnableScreen(15);
        Assert.Equal(new[] { 5, 0, 1, 2, 3, 4 }, Order());
        Assert.Equal(new[] { -1, 0, 1, 2, 3, 4 }, Themes());
        var current = ms.AllWorldsArray[2].AllBase;   // levels 15 to 21: the 15th current, those before cleared
        // Level 14, the last dot of the second world, is cleared.
        Assert.True(ms.AllWorldsArray[1].AllBase[6].Flag.activeSelf);
        Assert.False(current[0].Flag.activeSelf);
        // Levels ahead of the current one show black and white, while the current one keeps its
        // colour.
        Assert.True(current[1].TowerObj.GetComponent<MeshRenderer>().sharedMaterial == ms.BlackWhiteMat);
        Assert.True(current[0].TowerObj.GetComponent<MeshRenderer>().sharedMaterial == ms.NormalColorMat);

        ms.EnableScreen(1);
        Assert.Equal(new[] { 3, 4, 5, 0, 1, 2 }, Order());
        Assert.Equal(new[] { -3, -2, -1, 0, 1, 2 }, Themes());
        Assert.Null(ms.RepositionedObject(3));
        GameObject Background(int w) => ms.AllWorldsArray[w].transform.Find("BackgroundMap").gameObject;
        // Clearing the previous touch makes the first ChangeMap count as a new world.
        ms.prevTouchBG = null;
        ms.ChangeMap(Background(0));
        ms.ChangeMap(Background(1));   // onto the world ahead: the first world wraps to the end, six parts on
        Assert.Equal(new[] { 4, 5, 0, 1, 2, 3 }, Order());
        Assert.Equal(new[] { -2, -1, 0, 1, 2, 3 }, Themes());
        Assert.Equal(Enumerable.Range(0, 6), ms.RepositionedWorldsArray.Select(w => w.myNumber));
        // Six parts 56 apart put the wrapped world at -336.
        Assert.Equal(-336f, Z()[5]);
        // The fourth world now holds part 3, whose first level is 3 × 7 + 1 = 22.
        Assert.Equal(22, ms.AllWorldsArray[3].AllBase[0].levelNumber);
        Assert.True(ms.RepositionedObject(3) == ms.AllWorldsArray[3].transform);
        ms.ChangeMap(Background(0));   // back: the last wraps to the front, six parts back
        Assert.Equal(new[] { 3, 4, 5, 0, 1, 2 }, Order());
        Assert.Equal(new[] { -3, -2, -1, 0, 1, 2 }, Themes());
        // After the wrap back, the worlds are still 56 apart.
        Assert.Equal(Z()[1] + 56, Z()[0]);

        PlayerPrefs.SetInt("CurrentLevel", 36);   // the current world is the last: dragging crosses the wrap
        Reload();
        ms = MapScreen.instance;
        // Each upward drag moves the map on towards the worlds ahead.
        Run("wait 1", "drag 540 1700 540 200 0.5", "drag 540 1700 540 200 0.5", "drag 540 1700 540 200 0.5");
        Assert.Equal(new[] { 3, 4, 5, 0, 1, 2 }, Order());
        Assert.Equal(new[] { 3, 4, 5, 6, 7, 8 }, Themes());
        Assert.True(ms.currentMap == ms.AllWorldsArray[0]);
        Run("drag 540 200 540 1700 0.5", "drag 540 200 540 1700 0.5", "drag 540 200 540 1700 0.5", "drag 540 200 540 1700 0.5");
        Assert.Equal(new[] { 2, 3, 4, 5, 0, 1 }, Order());
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, Themes());
        Assert.True(ms.currentMap == ms.AllWorldsArray[5]);
    }

    [Fact]
    public void Menu_SpecialPackPopsUpOnTheFifthOpeningAndItsButtonLastsADay()
    {
        Run("wait 1");
        // Together with the opening at start, this makes four.
        for (int i = 0; i < 3; i++) Run("press CartBtn", "press BackBtnCart");
        Assert.False(OnScreen("SpecialPack"));   // four openings, the start's included
        Run("press CartBtn", "press BackBtnCart");
        Assert.True(OnScreen("SpecialPack"));
        Run("press CloseSpecialPack", "press CartBtn", "press BackBtnCart");
        Assert.False(OnScreen("SpecialPack"));   // only the fifth

        PlayerPrefs.SetInt("PremiumPackPurchase", 1);   // bought: no button and no count
        Reload();
        Assert.False(OnScreen("Menu/SpecialPackBtn"));
        for (int i = 0; i < 5; i++) Run("press CartBtn", "press BackBtnCart");
        Assert.False(OnScreen("SpecialPack"));

        PlayerPrefs.DeleteKey("PremiumPackPurchase");
        // Twenty-five hours is past the button's day.
        PlayerPrefs.SetString("FirstDateTime", DateTime.Now.AddHours(-25).ToString());
        Reload();
        Assert.False(OnScreen("Menu/SpecialPackBtn"));
        // Twenty-three hours is still within it.
        PlayerPrefs.SetString("FirstDateTime", DateTime.Now.AddHours(-23).ToString());
        Reload();
        Assert.True(OnScreen("Menu/SpecialPackBtn"));
    }

    [Fact]
    public void Menu_PlayDayStreakCountsCalendarDaysWithinTwoDays()
    {
        // A fresh prefs file has no streak yet.
        Assert.False(PlayerPrefs.HasKey("PlayDaysInRow"));
        int StartAfter(DateTime last)
        {
            PlayerPrefs.SetString("LastDateTime", last.ToString());
            Reload();
            // Each start rewrites the last date as today.
            Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(PlayerPrefs.GetString("LastDateTime")).Date);
            return Pref("PlayDaysInRow", 1);
        }
        // Yesterday, even at its first minute, adds one day to a streak of 1.
        Assert.Equal(2, StartAfter(DateTime.Now.Date.AddDays(-1))); // yesterday's first minute
        Assert.Equal(2, StartAfter(DateTime.Now));                  // the same day again
        Assert.Equal(2, StartAfter(DateTime.Now.AddDays(-3)));      // a gap keeps the count
    }
}

public class PlayRuleTests : GameTest
{
    [Fact]
    public void RotateRing_PauseHoldsTheAngleAndResumeGoesOn()
    {
        Play();
        // At 20 s a turn, the ring turns 18 degrees a second.
        var ring = RingsManager.instance.transform.GetChild(0).GetComponent<RingElement>();   // level 1: 20 s a turn
        float Turn(float seconds)
        {
            var before = ring.transform.rotation;
            Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return Quaternion.Angle(before, ring.transform.rotation);
        }
        Assert.InRange(Turn(1), 17.5f, 18.5f);
        RingsManager.instance.StopRingsRotation();
        Assert.Equal(0f, Turn(1));
        RingsManager.instance.UnpauseRingsRotation();
        Assert.InRange(Turn(1), 17.5f, 18.5f);
        RingsManager.instance.SlowMovement();
        // The half-second lets the change of pace settle before measuring.
        Turn(0.5f);
        // A third of 18 degrees is 6.
        Assert.InRange(Turn(1), 6, 6.6f);   // a third of the pace
        RingsManager.instance.RegularMovement();
        Turn(0.5f);
        Assert.InRange(Turn(1), 17.5f, 18.5f);
        ring.StartRotatation(0, 0);   // no duration: it stands
        Assert.Equal(0f, Turn(1));
        // A duration of -10 turns the other way at 36 degrees a second, so 0.5 s gives -18.
        ring.StartRotatation(0, -10);
        var y = ring.transform.localEulerAngles.y;
        Run("wait 0.5");
        // Turned handles the wrap at 0 and 360 degrees.
        Assert.Equal(-18f, Turned(y, ring.transform.localEulerAngles.y), 1);
    }

    [Fact]
    public void GameManager_OnlyTheFirstOfFailOrClearActsUntilPlayGoesOn()
    {
        Play();
        Shoot(All<Collider>().First(c => c.tag == "Border" && c.gameObject.activeInHierarchy));
        GameManager.instance.SubLevelClear();
        // After the fail, both the sub-level clear and the second fail are ignored.
        GameManager.instance.LevelFail();
        Assert.Equal(0, LevelManager.instance.currentPatternNo);
        Assert.Equal(1, Pref("GetDestroyedCounter"));
        // Only one game-finished event is sent.
        Assert.Single(Lines, l => l.StartsWith("[analytics] game finished"));
        Run("wait 2.5", "press ContinueVideoBtn");
        // After the continue, a sub-level clear acts again.
        GameManager.instance.SubLevelClear();
        Assert.Equal(1, LevelManager.instance.currentPatternNo);
    }

    [Fact]
    public void GameManager_OldSkinUnlocksMoveOnceAndTheDefaultSkinStaysOpen()
    {
        // SkinSet 0 with numbered unlock keys is the form that gets moved to named skins.
        PlayerPrefs.SetInt("SkinSet", 0);
        PlayerPrefs.SetInt("Unlock_Cannon_2", 1);
        PlayerPrefs.SetInt("Unlock_Cannon_5", 1);
        PlayerPrefs.SetInt("SelectedCannon", 2);
        PlayerPrefs.SetInt("Unlock_Cannon_DefaultSkin", 0);
        Reload();
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { "Unlock_Cannon_Whale", "SelectedOnce_Whale", "Unlock_Cannon_Seahorse",
            "SelectedOnce_Seahorse", "SkinSet", "Unlock_Cannon_DefaultSkin" }.Select(k => Pref(k)));
        // The numbered choice 2 moves to Whale along with its unlock.
        Assert.Equal("Whale", TankAnimation.instance.CurrentTank.myName);   // the old choice moves with it

        PlayerPrefs.SetInt("Unlock_Cannon_3", 1);
        PlayerPrefs.SetString("SelectedCannon", "Pony");
        Reload();
        // SkinSet is now 1, so a numbered key written later is not moved.
        Assert.Equal(0, Pref("Unlock_Cannon_Octopus"));
        Assert.Equal("Pony", TankAnimation.instance.CurrentTank.myName);
        PlayerPrefs.SetString("SelectedCannon", "Nobody");
        Reload();
        // An unknown name falls back to the default skin.
        Assert.Equal("DefaultSkin", TankAnimation.instance.CurrentTank.myName);
    }

    [Fact]
    public void ColorManager_PalettesCycleByLevelAndBoostSwapsOnlyTwoColours()
    {
        Run("wait 1");
        var cm = ColorManager.instance;
        var ca = All<ColorAssigner>().Single();
        for (int level = 1; level <= 10; level++)
        {
            PlayerPrefs.SetInt("CurrentLevel", level);
            cm.SetColor();
            // Palettes follow ColorIndexes by level and repeat once its length is used up.
            var source = cm.AllColors[cm.ColorIndexes[(level - 1) % cm.ColorIndexes.Length]];
            Assert.Equal(source.BaseColor, cm.CurrentColorObj.BaseColor);
            Assert.Equal(source.StackArray, cm.CurrentColorObj.StackArray);
            // The current palette holds its own StackArray, apart from the source's.
            Assert.NotSame(source.StackArray, cm.CurrentColorObj.StackArray);
            Assert.Equal((Color)source.PillarColor, ca.PillarMat.color);
        }
        var fog = cm.CurrentColorObj.FogColor;
        cm.ActivateBoostMode();
        Assert.Equal(cm.BoostTheme.BaseColor, cm.CurrentColorObj.BaseColor);
        Assert.Equal(cm.BoostTheme.ColliderParentColor, cm.CurrentColorObj.ColliderParentColor);
        // Boost changes base and collider colours but keeps the fog.
        Assert.Equal(fog, cm.CurrentColorObj.FogColor);
        Assert.Equal((Color)cm.BoostTheme.BaseColor, ca.BaseMat.color);
        cm.DeactivateBoostMode();
        // Leaving boost returns to the palette of level 10, index (10 - 1) = 9.
        Assert.Equal(cm.AllColors[cm.ColorIndexes[9 % cm.ColorIndexes.Length]].BaseColor, cm.CurrentColorObj.BaseColor);
    }

    [Fact]
    public void StackManager_TowersMixTheThreeShapeSetsInAFixedOrderAndCycleByLevel()
    {
        var sm = StackManager.instance;
        var names = sm.StackTowerArray.Select(t => t.name).ToArray();
        // The tower list holds exactly the three shape sets, compared as sorted names.
        Assert.Equal(sm.StackTowerFruitsArrayV17AB.Concat(sm.StackTowerOtherArrayV17AB).Concat(sm.StackTowerSharpArrayV17AB).Select(t => t.name).OrderBy(n => n),
            names.OrderBy(n => n));
        Boot();
        // A second start gives the same order, so the mix is fixed.
        Assert.Equal(names, StackManager.instance.StackTowerArray.Select(t => t.name));
        PlayerPrefs.SetInt("CurrentLevel", names.Length + 2);
        Run("wait 1");
        // The skins cycle by level: with 30 towers, level 32 gives (32 - 1) mod 30 = 1.
        Assert.Equal(1, StackManager.instance.stackSkinsCounter);
    }

    [Fact]
    public void BallsManager_AContinueReloadsJustTheBallsStillNeeded()
    {
        Play();
        var bm = BallsManager.instance;
        for (int i = 0; i < 6; i++) Shoot(BaseManager.instance.BaseArray[0].StaticCollider);
        Shoot(All<Collider>().First(c => c.tag == "Border" && c.gameObject.activeInHierarchy));
        Run("wait 2.5", "press ContinueVideoBtn", "wait 0.1");
        int left = HUD_Manager.instance.GetHitCount();
        // Six hits are taken off the starting count of hits + 1.
        Assert.Equal(LevelManager.instance.HitValuesArray[0] + 1 - 6, left);
        Assert.Equal(left, bm.BallsList.Count - bm.counter);
        Assert.All(bm.BallsList.Skip(bm.counter), b => Assert.False(b == null || b.GetComponent<BallElement>().isBallFired));
        // Only the balls still needed stay under the manager after the reload.
        Assert.Equal(left, bm.transform.childCount);
        Assert.Equal(6, bm.counter);   // the spent ones stay counted, so firing goes on with the new balls
        Run("hold 0.2", "wait 0.3");
        Assert.InRange(HUD_Manager.instance.GetHitCount(), 1, left - 1);
    }

    [Fact]
    public void ProgressionBar_DotsCentreOnTheSubLevelsAndTheCurrentOneFills()
    {
        Play();
        // The bar at index 3 is the one shown in play.
        var bar = HUD_Manager.instance.ProgressionBarArray[3];
        Assert.True(bar.gameObject.activeSelf);
        // Dots stand 15 apart around the middle, so two dots sit at ±7.5; unused dots are parked
        // at 2048.
        Assert.Equal(new[] { -7.5f, 7.5f, 2048, 2048, 2048 }, bar.DotsList.Select(d => d.transform.localPosition.x));
        Assert.True(bar.LevelText.transform.parent == bar.DotsList[0].transform && bar.NextLevelText.transform.parent == bar.DotsList[1].transform);
        Assert.Equal(("1", "2"), (bar.LevelText.text, bar.NextLevelText.text));
        UnityEngine.UI.Image Fill(int dot) => bar.DotsList[dot].transform.Find("Forground").GetComponent<UnityEngine.UI.Image>();
        int total = HUD_Manager.instance.GetHitCount();
        for (int i = 0; i < 5; i++) Shoot(BaseManager.instance.BaseArray[0].StaticCollider);
        // Five hits out of the total fill the first dot by that fraction.
        Assert.Equal(5f / total, Fill(0).fillAmount, 4);
        Assert.Equal(0f, Fill(1).fillAmount);

        foreach (var (count, xs) in new[] { (3, new[] { -15f, 0, 15 }), (4, new[] { -22.5f, -7.5f, 7.5f, 22.5f }) })
        {
            PlayerPrefs.SetInt("CurrentLevel", LevelWith(count, 11));
            GameManager.instance.InitiateGame();
            Assert.Equal(xs, bar.DotsList.Take(count).Select(d => d.transform.localPosition.x));
            // The next-level label moves to the last dot in use.
            Assert.True(bar.NextLevelText.transform.parent == bar.DotsList[count - 1].transform);
            Assert.All(Enumerable.Range(0, count), d => Assert.Equal(0f, Fill(d).fillAmount));
        }
    }

    [Fact]
    public void ThemeManager_EachWorldHasItsTerrainRockAndBalls()
    {
        Run("wait 1");
        var tm = ThemeManager.instance;
        var terrains = new[] { tm.SeaTerrain, tm.ChocolateThemeTerrain, tm.IceTerrain, tm.DesertTerrain, tm.ForestTerrain, tm.SuperBowlTerrain,
            tm.GreenThemeTerrain };
        var stone = All<ColorAssigner>().Single().StoneMat;
        for (int world = 0; world < 6; world++)
        {
            // Level 1 + 8 × world lands in that world, since each world holds seven levels: 41
            // gives (41 - 1) / 7 = 5.
            PlayerPrefs.SetInt("CurrentLevel", 1 + 8 * world);
            GameManager.instance.InitiateGame();
            Assert.Equal(world, GameManager.instance.currentTheme);
            Assert.Equal(new[] { world }, Enumerable.Range(0, terrains.Length).Where(i => terrains[i].activeSelf));
            Assert.Equal((world == 0, world == 1), (tm.SeaWater.activeSelf, tm.ChocolateWater.activeSelf));
            var rock = BaseManager.instance.BaseArray[0].GetComponentInChildren<RockParentElement>();
            var models = new[] { rock.SeaTheme, rock.ChocolateTheme, rock.IceTheme, rock.DesertTheme, rock.ForestTheme };
            // The last world has no rock model of its own.
            Assert.Equal(world < 5 ? new[] { world } : new int[0], Enumerable.Range(0, 5).Where(i => models[i].activeSelf));
            // Only the ice world keeps the stone white; the others take the palette's stone
            // colour.
            Assert.Equal(world == 2 ? Color.white : (Color)ColorManager.instance.CurrentColorObj.StoneColor, stone.color);
            Assert.Equal(world == 5 ? "RugbyBall(Clone)" : "Ball(Clone)", BallsManager.instance.BallsList[0].name);
        }
    }

    [Fact]
    public void Audio_HitSoundsRiseWithTheStreakCycleByLevelAndStopWhenSoundIsOff()
    {
        Run("wait 1");
        var source = AudioManager_Pitch.instance.GetComponent<AudioSource>();
        int mark = Lines.Count;
        AudioManager.instance.PlayFireSound(4);
        // A streak of 4 raises the pitch to 1.3, and a streak of 0 sets it to 0.9.
        Assert.Equal(1.3f, source.pitch, 4);
        AudioManager.instance.PlayFireSound(0);
        Assert.Equal(0.9f, source.pitch, 4);
        Run("press NextLevelBtn");
        AudioManager.instance.PlayFireSound(1);
        PlayerPrefs.SetInt("CurrentLevel", 3);
        Run("press NextLevelBtn");   // level 4: three clips, back to the first
        AudioManager.instance.PlayFireSound(1);
        AudioManager.instance.PlayLevelFailSound();
        // Each entry in this list is one printed audio line, in the order the sounds were played.
        Assert.Equal(new[] { "Perfect_C", "Perfect_C", "Perfect_D", "Perfect_C", "LevelFail" }.Select(c => "[audio] " + c), Device("audio", mark));

        PlayerPrefs.SetInt("Sound", 0);
        mark = Lines.Count;
        AudioManager.instance.PlayFireSound(2);
        AudioManager.instance.PlayLevelFailSound();
        AudioManager.instance.PlayLevelClearSound();
        AudioManager.instance.PlayMapLevelClearSound();
        // With Sound at 0, none of the four sounds prints a line.
        Assert.Empty(Device("audio", mark));
    }

    [Fact]
    public void Localization_OtherLanguagesFallBackToEnglishAndMissingKeysSaySo()
    {
        Boot("Dutch");
        Run("wait 1");
        // Dutch has no table, so the English one is used.
        Assert.Equal("LEVEL 1", MapScreen.instance.CurrentLevelText.text);
        Assert.Equal("Localized text not found", LocalizationManager.instance.GetLocalizedValue("NO_SUCH_KEY"));
    }
}

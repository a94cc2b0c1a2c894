// One short test for each thing the game does, through Player's commands and the scene it builds.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game end to end with the shared base's command strings and then checks scene objects,
/// saved PlayerPrefs and the tagged lines that the device layers print. Each test starts from the
/// boot that the base constructor runs on its own empty prefs file. Several tests call Boot or
/// Reload again on the same prefs, and that second start is how persistence is checked. Shooting
/// goes through Shoot and ShootAt, which place a fired ball inside a collider and run one frame so
/// the engine's trigger handling scores it. Tests never run in parallel, so the static singletons
/// can be read and changed directly within a test.
/// </summary>
public class PlayerTests : GameTest
{
    [Fact]
    public void StartShowsTheMapAsMainMenuWithTheFirstLevelBuilt()
    {
        // A second of frames passes before anything is read, so the localization table and the
        // menu are in place for the checks below.
        Run("wait 1");
        Assert.True(LocalizationManager.instance.GetIsReady());
        // Levels 1 to 10 always build two sub-levels, and level 1 always takes the first two easy
        // patterns in order, so these values hold on every run.
        Assert.Equal(2, LevelManager.instance.subLevelCount);
        Assert.Equal(new[] { "EasyPattern0(Clone)", "EasyPattern1(Clone)" }, LevelManager.instance.SelectedPatterns.Select(p => p.name));
        Assert.True(MapScreen.instance.gameObject.activeSelf);
        Assert.True(Menu.instance.gameObject.activeSelf);
        Assert.Equal("LEVEL 1", Shown("CurrentLevelText"));
        Assert.Equal("TAP TO PLAY", Shown("Menu/TapToPlay"));
        // A fresh prefs file holds no gems, so the HUD starts at zero.
        Assert.Equal("0", Shown("HUD/Gems"));
    }

    [Theory]
    [InlineData("English")] [InlineData("ChineseSimplified")] [InlineData("French")] [InlineData("Portuguese")]
    [InlineData("Russian")] [InlineData("Spanish")] [InlineData("ChineseTraditional")] [InlineData("Japanese")]
    [InlineData("German")] [InlineData("Italian")]
    public void EachLanguageLoadsItsWholeTableAndTheLabelsShowIt(string language)
    {
        // Boots again with the language under test; the constructor's English boot is replaced on
        // the same prefs file.
        Boot(language);
        Run("wait 1");
        var table = Table(language);
        // Both key lists are sorted before comparing, so the order of items in a file does not
        // matter, only that each language has exactly the English keys.
        Assert.Equal(Table("English").Keys.OrderBy(k => k), table.Keys.OrderBy(k => k));
        foreach (var item in table) Assert.Equal(item.Value, LocalizationManager.instance.GetLocalizedValue(item.Key));
        // The level label is the table's word, a space, then the number: "LEVEL 1" in English.
        Assert.Equal(table["LEVEL"] + " 1", Shown("CurrentLevelText"));
        Assert.Equal(table["TAPTOPLAY"], Shown("Menu/TapToPlay"));
    }

    /// <summary>
    /// Reads the localization JSON copied next to the test binaries, an "items" array of key/value
    /// objects; ToDictionary throws on a repeated key, so a file with a duplicate key fails here.
    /// </summary>
    static System.Collections.Generic.Dictionary<string, string> Table(string language) =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Localization_" + language + ".json")))
            .RootElement.GetProperty("items").EnumerateArray().ToDictionary(i => i.GetProperty("key").GetString(), i => i.GetProperty("value").GetString());

    [Fact]
    public void SoundAndHapticsSwitchStaySwitchedAndHapticsFollow()
    {
        Run("wait 1", "press SettingsBtn");
        Assert.True(OnScreen("Menu/SettingsPanel"));
        // Sound is on by default, so the SoundOff icon starts hidden.
        Assert.False(OnScreen("SoundBtn/SoundOff"));
        Run("press SoundBtn", "press HapticsBtn");
        // The fallback is 1, so reading 0 proves the switch wrote the key rather than leaving it
        // unset.
        Assert.Equal(0, Pref("Sound", 1));
        Assert.Equal(0, Pref("Haptic", 1));
        Assert.True(OnScreen("SoundBtn/SoundOff") && OnScreen("HapticsBtn/HapticsOff"));

        // The mark limits Device to lines printed after this point, so haptics from the first
        // start are not counted.
        int mark = Lines.Count;
        Boot();   // a second start on the same prefs: still off, and the level start gives no haptic
        Run("wait 1", "press SettingsBtn");
        Assert.True(OnScreen("SoundBtn/SoundOff") && OnScreen("HapticsBtn/HapticsOff"));
        Assert.Empty(Device("haptic", mark));
        // Turns haptics back on, then the second SettingsBtn press closes the panel.
        Run("press HapticsBtn", "press SettingsBtn");
        Assert.False(OnScreen("Menu/SettingsPanel"));
        mark = Lines.Count;
        Run("press NextLevelBtn");
        // Exactly one vibrate line: changing level with haptics on gives a single haptic.
        Assert.Equal(new[] { "[haptic] vibrate" }, Device("haptic", mark));
    }

    [Fact]
    public void HoldingFiresBallsThatScoreAndKnockDownTheTower_NearMissesAndTnt()
    {
        Play();
        Assert.True(CameraManager.instance.gameObject.activeInHierarchy);   // the camera is back behind the tank
        Assert.Equal(CameraManager.instance.PlayPos, CameraManager.instance.transform.localPosition);
        int hits = HUD_Manager.instance.GetHitCount(), pieces = StackManager.instance.stackList.Count;
        // The HUD count is one above the tower's hits; with HitValuesArray[0] at 50 it would start
        // at 51.
        Assert.Equal(LevelManager.instance.HitValuesArray[0] + 1, hits);
        // Holding fires balls for 0.4 s, and the wait gives the last of them time to land.
        Run("hold 0.4", "wait 0.3");
        Assert.True(GameManager.instance.score > 0);
        Assert.InRange(HUD_Manager.instance.GetHitCount(), 1, hits - 1);
        Assert.Equal(HUD_Manager.instance.GetHitCount().ToString(), BaseManager.instance.BaseArray[0].HitText.text);
        // Each counted hit removes one piece: if the HUD went from 51 to 45, six pieces are gone.
        Assert.Equal(pieces - (hits - HUD_Manager.instance.GetHitCount()), StackManager.instance.stackList.Count);

        long score = GameManager.instance.score;
        // A ball into the near-miss marker collider scores a near miss without hitting a barrier.
        var ball = Shoot(All<Collider>().First(c => c.tag == "NearMissPart"));
        UnityEngine.Object.Destroy(ball);   // it would fly on; here it would wait for a barrier
        Assert.Equal(score + 10, GameManager.instance.score);
        Assert.Equal(1, Pref("NearMissCounter"));
        // The popup is found among the HUD's direct children; Single fails if there is none or
        // more than one.
        var popup = HUD_Manager.instance.transform.Cast<Transform>().Single(t => t.GetComponent<NearMissEffect>() != null);
        Assert.Equal(new[] { "NEAR MISS!", "+10" }, popup.GetComponentsInChildren<Text>().Select(t => t.text));
        Run("wait 2");
        // A destroyed Unity object compares equal to null, so this shows that the popup removed
        // itself within two seconds.
        Assert.True(popup == null);

        // Past level 10 a third of the barrier sets carry a TNT; a ball into it blasts its barrier part.
        PlayerPrefs.SetInt("CurrentLevel", 11);
        Collider tnt = null;
        // Each pass rebuilds the level and the rings and runs a frame so the new colliders exist
        // before the search; the cap of 40 passes ends the loop if no TNT appears.
        for (int i = 0; i < 40 && tnt == null; i++)
        {
            LevelManager.instance.CreateNewLevel();
            RingsManager.instance.GenerateRings();
            Host.Frame();
            tnt = All<Collider>().FirstOrDefault(c => c.tag == "TNT");
        }
        Assert.NotNull(tnt);
        // Three parents up from the TNT collider is the barrier part that the blast has to remove.
        var part = tnt.transform.parent.parent.parent.gameObject;
        ShootAt(tnt.transform.position + new Vector3(0, 0.62f, 0));   // just over it: touching the TNT, clear of the barriers
        Assert.True(part == null);
        // The TNT blast does not end the game as a ball into a barrier does.
        Assert.DoesNotContain(Lines, l => l.Contains("game finished: lost"));
    }

    [Fact]
    public void ABallIntoABarrierExplodesTheCannonAndTheContinueScreenOffersItsWays()
    {
        Play();
        Run("hold 0.3", "wait 0.3");
        long score = GameManager.instance.score;
        HitBarrier();
        Assert.False(TankAnimation.instance.CurrentTank.gameObject.activeSelf);
        Assert.True(OnScreen("ContinueScreen"));
        // With the 4 s countdown half a second in, the fill is 1 - 0.5/4 = 0.875, inside the
        // range.
        Assert.InRange(CountinueScreen.instance.CircleFill.fillAmount, 0.8f, 0.95f);   // half a second of the 4 s countdown
        Assert.Equal(score.ToString(), Shown("ContinueScreen/Score"));
        // On a fresh prefs file the best score is the score of this run.
        Assert.Equal("BEST : " + score, Shown("ContinueScreen/BestScore"));
        // This counter is the one that the Pig skin's unlock rule reads.
        Assert.Equal(1, Pref("GetDestroyedCounter"));

        // NoRewardedVideo is false, so the video is available and counts as watched.
        Run("press ContinueVideoBtn");   // by video
        Assert.False(OnScreen("ContinueScreen"));
        Assert.True(TankAnimation.instance.CurrentTank.gameObject.activeSelf);
        Assert.NotNull(BallsManager.instance.thisUpdate);
        Assert.Equal(1, Pref("ReviveCounter"));

        // Set directly, because a fresh prefs file holds no lives.
        PlayerPrefs.SetInt("Lives", 1);   // by a life
        HitBarrier();
        Assert.Equal("1", Shown("ContinueLivesBtn/Use/HeartText"));
        Run("press ContinueLivesBtn");
        Assert.Equal(0, Pref("Lives"));
        Assert.False(OnScreen("ContinueScreen"));
        Assert.Equal(2, Pref("ReviveCounter"));

        HitBarrier();   // no lives: buying is refused, then close back to the menu
        Assert.True(OnScreen("ContinueScreen/ContinueVideoBtn"));
        // Called directly because that button is hidden; PayNextPurchase is false, so the purchase
        // is refused.
        CountinueScreen.instance.CountinueLivesBtnClick();
        // Single also shows that the refused tap made only one purchase attempt.
        Assert.Single(Lines, l => l.StartsWith("[billing] purchase refused: com.torberen.firedots3d.lives10"));
        int mark = Lines.Count;
        // The wait lets the interstitial show and the menu come back.
        Run("press NoThanksBtn", "wait 0.5");
        Assert.False(OnScreen("ContinueScreen"));
        Assert.True(Menu.instance.gameObject.activeSelf && MapScreen.instance.gameObject.activeSelf);
        // The score returns to zero once the run has ended.
        Assert.Equal(0, GameManager.instance.score);
        Assert.Contains("[ads] interstitial shown", Lines.Skip(mark));
    }

    /// <summary>
    /// Shoots the first barrier collider that is active in the scene, then waits 2.5 s so the
    /// cannon's blast and the continue screen can follow.
    /// </summary>
    void HitBarrier()
    {
        Shoot(All<Collider>().First(c => c.tag == "Border" && c.gameObject.activeInHierarchy));
        Run("wait 2.5");
    }

    [Fact]
    public void HittingTheGemAddsOneAndTheTankDrivesToTheNextTower()
    {
        Play();
        // Knocking down the tower switches off its base collider, leaving the gem as the only
        // target.
        KnockDownTower();
        Assert.True(BaseManager.instance.BaseArray[0].StaticCollider.gameObject.activeSelf == false);
        Shoot(BaseManager.instance.GemList[0].GetComponent<Collider>());
        Assert.Equal(1, Pref("Gem"));
        Assert.Equal("1", Shown("HUD/Gems"));
        // Four seconds covers the tank's drive and the next tower rising.
        Run("wait 4");
        Assert.Equal(1, LevelManager.instance.currentPatternNo);
        var tankPos = BaseManager.instance.BaseArray[1].TankPos.position;
        // The tank is expected at the next base's TankPos, held at height -1.65, to within 0.01.
        Assert.InRange(Vector3.Distance(TankAnimation.instance.transform.position, new Vector3(tankPos.x, -1.65f, tankPos.z)), 0, 0.01f);
        Assert.Equal(LevelManager.instance.HitValuesArray[1], StackManager.instance.stackList.Count);
        Assert.True(StackManager.instance.isStackOut);
        Assert.True(BaseManager.instance.BaseArray[1].StaticCollider.gameObject.activeSelf);
        Assert.NotNull(BallsManager.instance.thisUpdate);
    }

    [Fact]
    public void TheChestOpensTheLevelClearScreenAndNextOpensLevelTwoOnTheMap()
    {
        Play();
        KnockDownTower();
        Shoot(BaseManager.instance.GemList[0].GetComponent<Collider>());
        Run("wait 4");
        // Level 1 has two sub-levels, so the second tower is the last one and its reward is the
        // chest.
        KnockDownTower();
        var chest = BaseManager.instance.GemList[1];
        Assert.Equal("TreasureBox", chest.tag);
        float rest = chest.transform.localPosition.y;
        // Twenty shots, one for each of the chest's 20 hits.
        for (int i = 0; i < 20; i++) Shoot(chest.GetComponent<Collider>());
        Run("wait 0.5");
        chest.GetComponent<Gem>().Hit();   // a ball still in flight: the chest's clear does not start again
        Run("wait 3.5");
        Assert.Equal(rest, chest.transform.localPosition.y);
        // One gem came from the first sub-level; the chest adds between 5 and 9.
        Assert.InRange(Pref("Gem"), 1 + 5, 1 + 9);
        Assert.True(OnScreen("LevelClearScreen"));
        Assert.Equal("LEVEL 1 CLEARED!", Shown("LevelClearScreen/LevelClearText"));
        // The level has already moved on when the clear screen shows.
        Assert.Equal(2, Pref("CurrentLevel"));

        Run("press NextBtn");
        var marker = MapScreen.instance.AllWorldsArray[0].AllBase[0];
        Assert.True(MapScreen.instance.gameObject.activeSelf);
        // NextBtn opens the map with the menu hidden until the map's own animation has run.
        Assert.False(Menu.instance.gameObject.activeSelf);
        Run("wait 4");
        // The first dot stands for cleared level 1, so it gets its flag and green circle.
        Assert.True(marker.Flag.activeSelf && marker.GreenCircle.activeSelf);
        Assert.True(Menu.instance.gameObject.activeSelf);
        Assert.Equal("LEVEL 2", MapScreen.instance.CurrentLevelText.text);
        Assert.Equal("2", Shown("Dot0/LevelText"));
        Assert.Equal(0, LevelManager.instance.currentPatternNo);
        // Level 2 is built fresh, with its first tower standing.
        Assert.Equal(LevelManager.instance.HitValuesArray[0], StackManager.instance.stackList.Count);
    }

    [Fact]
    public void DraggingScrollsTheMapWithinItsLimitsAndWrapsTheWorlds()
    {
        Run("wait 1");
        var cam = MapCamera.instance.transform;
        var ms = MapScreen.instance;
        var start = cam.position;
        var first = ms.RepositionedWorldsArray[0];
        // The finger moves from y 400 to y 1800 in half a second.
        Run("drag 540 400 540 1800 0.5");   // finger up: back to the first world's limit, and held there
        // If the first repositioned world sits at z 0, this bound is -(0 + 56) = -56.
        float low = -(ms.RepositionedObject(0).localPosition.z + 56);
        Assert.Equal(low, cam.position.z, 2);
        Run("drag 540 400 540 1800 0.5");
        Assert.Equal(low, cam.position.z, 2);
        Run("drag 540 1800 540 400 0.5");   // finger down: on towards the world after the current one
        // A single drag moves the camera 10 to 40 units past the bound.
        Assert.InRange(cam.position.z, low + 10, low + 40);
        for (int i = 0; i < 5; i++) Run("drag 540 1800 540 400 0.5");
        // The camera stops 20 short of the next world's distance; with that world at -56 it would
        // stop at 36.
        Assert.Equal(Mathf.Abs(ms.RepositionedObject(1).localPosition.z) - 20, cam.position.z, 2);
        // Drags move the camera along z only.
        Assert.Equal((start.x, start.y), (cam.position.x, cam.position.y));
        // Crossing onto the next world wrapped the ring: the first world went round to the end, six parts on.
        Assert.True(ms.RepositionedWorldsArray[5] == first);
        Assert.Equal(3, first.LevelThemeNumber);
        // The worlds are numbered 0 to 5 again in their new order.
        Assert.Equal(Enumerable.Range(0, 6), ms.RepositionedWorldsArray.Select(w => w.myNumber));
        Assert.Equal("World1_ChocolateTheme", ms.currentMap.name);

        PlayerPrefs.SetInt("CurrentLevel", 7);   // last touched two worlds on, then a clear into the next world and a drag there
        Reload();
        Run("wait 1", "drag 540 1800 540 400 0.5", "drag 540 1800 540 400 0.5", "drag 540 1910 540 1900 0.1");
        GameManager.instance.LevelClear();
        Run("wait 1.5", "press NextBtn", "wait 4", "drag 540 1800 540 400 0.5");
        // After the clear the map still lays out a part beyond the current one.
        Assert.NotNull(MapScreen.instance.RepositionedObject(MapScreen.instance.currentPartNumber + 1));
    }

    [Fact]
    public void TheCharactersCarouselUnlocksAndSelectsSkins()
    {
        Run("wait 1", "press SkinsBtn", "wait 0.5");
        Assert.True(CannonSelectionScreen.instance.gameObject.activeSelf);
        Assert.False(OnScreen("Canvas/Menu"));
        Run("center 1", "wait 1");
        var items = CannonSelectionScreen.instance.CannonElementsArray;
        // The centred item is at full scale while its neighbours shrink below half.
        Assert.Equal(1f, items[1].transform.localScale.x, 2);
        Assert.True(items[0].transform.localScale.x < 0.5f && items[2].transform.localScale.x < 0.5f);
        Assert.Equal("X 100", Shown("GemUnlockBtn/GemText"));
        Run("press GemUnlockBtn");   // no gems: a shake
        // Tapping without gems only shakes the character camera.
        Assert.True(Find("CharUICamera").GetComponent<ShakeEffect>().enabled);
        PlayerPrefs.SetInt("Gem", 150);
        // 150 gems meet Pony's rule of more than 100, and 100 are taken.
        Run("press GemUnlockBtn");
        Assert.Equal(50, Pref("Gem"));
        Assert.Equal(1, Pref("Unlock_Cannon_Pony"));
        Assert.True(OnScreen("SelectBtn"));

        Run("center 2");   // an achievement
        Assert.True(OnScreen("LockBtn"));
        // The locked item's text states what it needs, and that text contains a 3.
        Assert.Contains("3", Shown("AchivementText"));
        // A watched video unlocks Frog at once.
        Run("center 9", "press VideoUnlockBtn");   // a video
        Assert.Equal(1, Pref("Unlock_Cannon_Frog"));
        Run("center 10", "press PromoUnlockBtn");   // the cross-promo popup
        Assert.True(OnScreen("Popup/CrossPromoPanel/CrossPromo"));
        Run("press CrossPromoPlay");
        Assert.Equal(1, Pref("Unlock_Cannon_Bee"));
        // The short wait lets the popup close before the carousel moves.
        Run("press CrossPromoClose", "wait 0.1", "center 6", "press PackUnlockBtn");   // the special pack
        Assert.True(OnScreen("SpecialPack"));
        Run("press CloseSpecialPack", "center 1", "press SelectBtn", "wait 0.5");
        Assert.Equal("Pony", PlayerPrefs.GetString("SelectedCannon"));
        // Selecting saves the name and swaps the tank in place.
        Assert.Equal("Pony", TankAnimation.instance.CurrentTank.myName);
        Assert.True(TankAnimation.instance.CurrentTank.gameObject.activeSelf);
        Assert.False(CannonSelectionScreen.instance.gameObject.activeSelf);
        Assert.True(OnScreen("Canvas/Menu"));
    }

    [Fact]
    public void TowerSkinsGoLeftRightAndBack()
    {
        Run("wait 2", "press TowersBtn", "wait 1.5");
        var towers = StackManager.instance.StackTowerArray;
        // The skin preview tower always has 10 pieces, whatever the level's hits.
        Assert.Equal(10, StackManager.instance.stackList.Count);
        Assert.False(OnScreen("TowerLeftBtn"));
        Run("press TowerRightBtn", "wait 1.5");
        // Shape's name is compared with the tower's StackType name to see which skin is showing.
        Assert.Equal(towers[1].StackType.ToString(), Shape());
        Assert.True(OnScreen("TowerLeftBtn") && OnScreen("TowerRightBtn"));
        Run("press TowerLeftBtn", "wait 1.5");
        Assert.Equal(towers[0].StackType.ToString(), Shape());
        Assert.False(OnScreen("TowerLeftBtn"));
        Run("press TowerBackBtn", "wait 2.5");
        Assert.False(SkinScreen.instance.gameObject.activeSelf);
        Assert.True(Menu.instance.gameObject.activeSelf);
        // Going back rebuilds the level's tower with HitValuesArray[0] pieces.
        Assert.Equal(LevelManager.instance.HitValuesArray[0], StackManager.instance.stackList.Count);
        Play();   // the rebuilt tower still carries the sub-level's gem
        KnockDownTower();
        Shoot(BaseManager.instance.GemList[0]);
        Assert.Equal(1, Pref("Gem"));
    }

    /// <summary>
    /// Reads the name of the active child of the first piece of the standing tower.
    /// </summary>
    static string Shape() => StackManager.instance.stackList[0].GetComponent<StackElement>().CurrentActiveChild.name;

    [Fact]
    public void TheShopsOffersAreRefusedUnpaidAndAPaidSpecialPackGrantsItsContents()
    {
        Run("wait 1");
        // The pack button shows during the first day after the first start.
        Assert.True(OnScreen("Menu/SpecialPackBtn"));
        Run("press SpecialPackBtn");
        Assert.True(OnScreen("SpecialPack"));
        Run("press CloseSpecialPack", "press CartBtn");
        Assert.True(OnScreen("CartScreen"));
        Assert.False(Menu.instance.gameObject.activeSelf);
        Run("press RemoveAdsOffer", "press SpecialPackOffer", "press RestoreBtn");
        // Skip(1) passes over the first billing line of the run, which comes before these three
        // presses.
        Assert.Equal(new[] {
            "[billing] purchase refused: com.torberen.firedots3d.removeads (PaymentDeclined)",
            "[billing] purchase refused: com.torberen.firedots3d.specialpack (PaymentDeclined)",
            "[billing] restore: nothing to restore" }, Device("billing").Skip(1));
        // A refused purchase grants nothing.
        Assert.Equal(0, Pref("Gem"));

        // The flag is set just before the tap, so that purchase is the one that is paid.
        VoodooSauce.PayNextPurchase = true;
        Run("press SpecialPackOffer");
        Assert.Equal(new[] { 20, 500, 1, 1, 1 }, new[] { "Lives", "Gem", "Unlock_Cannon_Pony", "Unlock_Cannon_Rendeer", "PremiumPackPurchase" }.Select(k => Pref(k)));
        Assert.False(OnScreen("CartScreen"));
        Assert.False(OnScreen("Menu/SpecialPackBtn"));
        Assert.True(OnScreen("Popup/PurchaseSuccess"));
        Assert.Equal("500", Shown("HUD/Gems"));
        Assert.Contains("[ads] premium: no more interstitials or banner", Lines);
        Run("press OkBtnPurchase");
        Assert.False(OnScreen("Popup"));
        // The pack-locked skin is looked up rather than given a fixed index.
        int pack = Array.FindIndex(CannonSelectionScreen.instance.CannonElementsArray, e => e.currentObj.lockBase == UnlockValues.LockBased.SpecialPackage);
        Run("press SkinsBtn", "wait 0.5", "center " + pack);   // the skin behind the pack's lock is open now
        Assert.True(OnScreen("SelectBtn") && !OnScreen("PackUnlockBtn"));

        Run("press CharBackBtn", "wait 0.5");   // remove ads, paid: premium again, and Rendeer
        // Clearing Rendeer shows that the paid remove-ads offer grants it again.
        PlayerPrefs.SetInt("Unlock_Cannon_Rendeer", 0);
        int mark = Lines.Count;
        VoodooSauce.PayNextPurchase = true;
        Run("press CartBtn", "press RemoveAdsOffer");
        // Only the premium line is printed, with no interstitial or banner line.
        Assert.Equal(new[] { "[ads] premium: no more interstitials or banner" }, Device("ads", mark));
        Assert.Equal(1, Pref("Unlock_Cannon_Rendeer"));
        Assert.True(OnScreen("Popup/PurchaseSuccess"));
    }

    [Fact]
    public void ARewardedVideoGivesFiftyGems()
    {
        Run("wait 1", "press CartBtn", "press FreeGemsOffer");
        Assert.Contains("[ads] rewarded video shown, watched to the end", Lines);
        // A fresh prefs file starts at zero gems, so the reward is exactly 50.
        Assert.Equal(50, Pref("Gem"));
        Assert.Equal("50", Shown("HUD/Gems"));
    }

    [Fact]
    public void TheLevelArrowsRebuildTheGame()
    {
        Run("wait 1");
        var first = LevelManager.instance.SelectedPatterns;
        Run("press NextLevelBtn", "wait 0.5");
        Assert.Equal(2, Pref("CurrentLevel"));
        Assert.Equal("LEVEL 2", Shown("CurrentLevelText"));
        // The previous level's pattern objects are destroyed by the rebuild, so each compares
        // equal to null.
        Assert.True(first.All(p => p == null));
        Assert.Contains("[analytics] event Progression:Start:Level_2", Lines);
        Run("press PrevLevelBtn", "wait 0.5");
        Assert.Equal(1, Pref("CurrentLevel"));
        int mark = Lines.Count;
        Run("press PrevLevelBtn", "wait 0.5");   // not below level 1, and nothing rebuilt
        Assert.Equal(1, Pref("CurrentLevel"));
        // No analytics line is printed, so no level start was sent and nothing was rebuilt.
        Assert.Empty(Device("analytics", mark));
    }

    [Fact]
    public void TheABTestScreenSavesItsTogglesAndReloadsTheScene()
    {
        Run("wait 1");
        Assert.False(OnScreen("Menu/ABTestBtn"));
        // The development identifier makes the button appear after the reload.
        Host.Identifier = "com.TorbeRen.FireDots3D.dev";
        Reload();
        Run("wait 1", "press ABTestBtn");
        Assert.True(OnScreen("ABTestScreen"));
        var oldMenu = Menu.instance;
        // HomeBtnToggle is pressed twice, so it ends up off.
        Run("press NewSkinsToggle", "press HomeBtnToggle", "press HomeBtnToggle");   // a toggle is tapped like a button
        Assert.Equal("New skins: on", Shown("NewSkinsToggle/Label"));
        Run("press SaveABTest", "wait 1");
        // Saving reloads the scene, so the old menu compares equal to null.
        Assert.True(oldMenu == null);
        Assert.Equal(1, Pref("NewSkinsToggle"));
        Assert.Equal(0, Pref("HomeBtnToggle"));
        Assert.True(MapScreen.instance.gameObject.activeSelf);
        Run("press ABTestBtn");
        // Opened again after the reload, the toggle reads its state back from prefs.
        Assert.True(Find("ABTestScreen/NewSkinsToggle").GetComponent<Toggle>().isOn);
        Assert.Equal("New skins: on", Shown("NewSkinsToggle/Label"));
        Assert.Equal("Map as main menu: off", Shown("AsMainMenuToggle/Label"));
    }

    [Fact]
    public void FirstStartTimeStreakAndTheUnlockAlert()
    {
        Run("wait 1");
        string first = PlayerPrefs.GetString("FirstDateTime");
        // The saved start time is parsed under the current culture and must fall within the last
        // minute.
        Assert.InRange((DateTime.Now - Convert.ToDateTime(first)).TotalMinutes, 0, 1);
        Assert.False(OnScreen("SkinsBtn/ExclamationMark"));

        // A last start one day back with two days saved makes a streak of three.
        PlayerPrefs.SetString("LastDateTime", DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.SetInt("PlayDaysInRow", 2);
        Boot();
        Run("wait 1");
        Assert.Equal(3, Pref("PlayDaysInRow"));   // three days in a row opens Seahorse
        Assert.Equal(first, PlayerPrefs.GetString("FirstDateTime"));
        Assert.True(OnScreen("SkinsBtn/ExclamationMark"));
        Assert.Equal(1, Pref("Unlock_Cannon_Seahorse"));

        var culture = CultureInfo.CurrentCulture;   // the device's language and region change between two starts
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
            Boot();
            Run("wait 1");
            // Errors are checked here as well as in Dispose so that a failure points at the start
            // under the other culture.
            Assert.Empty(Host.Errors);
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Boot();
            Run("wait 1");
        }
        finally { CultureInfo.CurrentCulture = culture; }
        // Starts on the same day do not add to the streak.
        Assert.Equal(3, Pref("PlayDaysInRow"));
        Assert.True(OnScreen("Menu/SpecialPackBtn"));
    }

    [Fact]
    public void RateGdprBannerCrossPromoInterstitialsAndTheLeaderboard()
    {
        // The wait of 1.5 s lets the banner and the cross-promo show before the buttons are
        // pressed.
        Run("wait 1.5", "press SettingsBtn", "press RateBtn", "press PrivacyBtn");
        Assert.Equal(new[] { "[gdpr] applies", "[gdpr] settings shown" }, Device("gdpr"));
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.TorbeRen.FireDots3D", Lines);
        Assert.Contains("[ads] banner shown", Lines);
        Assert.Contains("[crosspromo] shown", Lines);
        Assert.False(OnScreen("LeaderboardBtn"));

        GameManager.instance.LevelClear();
        Run("wait 1.5");
        // The cleared level, 1, is reported and refused because no player is signed in.
        Assert.Contains("[leaderboard] report 1 to level_reached refused: not signed in", Lines);
        int mark = Lines.Count;
        Run("press NextBtn");
        // Exactly one interstitial line follows NextBtn.
        Assert.Equal(new[] { "[ads] interstitial shown" }, Device("ads", mark));
    }

    [Fact]
    public void ThePerformanceCheckSetsTheQualityAndTurnsHapticsOffOnSlowFrames()
    {
        // Seven seconds at 60 frames a second let the performance check finish.
        Run("wait 7");
        Assert.Equal(2, Pref("QualityControl"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Contains(Lines, l => l.StartsWith("Increasing Quality"));
        Assert.Equal(1, Pref("Haptic", 1));

        Boot();
        // Set after Boot, because Boot resets the frame time to 1/60.
        Host.FrameTime = 1 / 30f;
        Run("wait 7");
        Assert.Equal(1, Pref("QualityControl"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(0, Pref("Haptic", 1));
        int mark = Lines.Count;
        Run("press PlayBtn", "wait 2");
        // With haptics switched off by the check, playing gives no haptic.
        Assert.Empty(Device("haptic", mark));
    }

    [Fact]
    public void ThemesRocksPalettesLightFogRingMeshesShakeBlinkAndFps()
    {
        Run("wait 1", "press PlayBtn", "wait 3");   // the worlds' themes and rocks: ThemeManager_EachWorldHasItsTerrainRockAndBalls
        var palette = ColorManager.instance.CurrentColorObj;
        var ca = All<ColorAssigner>().Single();
        Assert.Equal((Color)palette.BaseColor, ca.BaseMat.color);
        // The collider material has a fixed colour, whatever the palette.
        Assert.Equal((Color)new Color32(240, 44, 44, 255), ca.ColliderMat.color);
        Assert.Equal((Color)palette.LightColor, ca.DirectionalLight.color);
        Assert.Equal((Color)palette.FogColor, RenderSettings.fogColor);
        Assert.Equal((Color)palette.FogColor, Camera.main.backgroundColor);
        Assert.True(ca.DirectionalLight.gameObject.activeSelf);
        Assert.False(MapScreen.instance.MapLight.gameObject.activeSelf);

        // Ring parts are RingObjects below a ring, not the manager's direct children.
        var parts = RingsManager.instance.GetComponentsInChildren<RingObject>().Where(r => r.transform.parent != RingsManager.instance.transform).ToList();
        Assert.NotEmpty(parts);
        Assert.All(parts, p => Assert.True(p.slice > 0 && p.GetComponent<MeshFilter>().sharedMesh.vertexCount > 0));

        var shake = CameraManager.instance.GetComponent<ShakeEffect>();
        var rest = shake.transform.localPosition;
        shake.EnableShake_Small();
        // One frame is enough for the shake to move the camera.
        Host.Frame();
        Assert.NotEqual(rest, shake.transform.localPosition);
        Run("wait 0.3");
        Assert.Equal(rest, shake.transform.localPosition);
        // The shake switches itself off when it ends.
        Assert.False(shake.enabled);
        shake.EnableShake();   // the camera's parent is offset: it comes back to its own place
        Run("wait 0.6");
        Assert.Equal(rest, shake.transform.localPosition);

        BlinkEffect.instance.ActivateBlinkEffect(Color.white);
        Assert.True(BlinkEffect.instance.gameObject.activeSelf);
        Run("wait 1.1");
        Assert.False(BlinkEffect.instance.gameObject.activeSelf);
        // The blink fades to zero alpha before the object is switched off.
        Assert.Equal(0f, BlinkEffect.instance.BG.color.a);

        // A frame time of 1/60 shows as "60".
        Assert.Equal("60", All<FPSCounter>().Single().FPSText.text);
    }
}

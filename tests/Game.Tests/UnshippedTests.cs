// What the shipped flags never open, each created or opened directly as the scene would have it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UnshippedTests : GameTest
{
    [Fact]
    public void LevelFailScreenShowsScoreAndBestThenReplaysToTheMenu()
    {
        // A second of play runs before anything is created, so the test starts from a running
        // scene.
        Run("wait 1");
        // The screen is created inactive, yet it is already registered as the static instance.
        var screen = NewLevelFailScreen();
        var go = screen.gameObject;
        Assert.False(go.activeSelf);
        Assert.True(LevelFailScreen.instance == screen);

        // A score of 42 is set so the screen has a known value to show as both score and best.
        GameManager.instance.score = 42;
        GameManager.instance.multiplier = 3;
        screen.EnableObj(true);
        Assert.Equal("42", Shown("LevelFailScreen/Score"));
        Assert.Equal("BEST : 42", Shown("LevelFailScreen/BestScore"));
        // After the texts are filled, EnableObj has reset the score to 0 and the multiplier to 1,
        // so the next game starts clean.
        Assert.Equal(0, GameManager.instance.score);
        Assert.Equal(1, GameManager.instance.multiplier);
        // The leaderboard button on this screen stays hidden.
        Assert.False(OnScreen("LevelFailScreen/LeaderboardBtnFail"));
        Run("press RateBtnFail");
        // The rate button logs a store link as a url line instead of opening anything.
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.TorbeRen.FireDots3D", Lines);

        // The menu is hidden first, so its being active afterwards can only come from the replay.
        Menu.instance.EnableObj(false);
        screen.ReplayBtn();
        // The half-second wait gives the replay time to close the screen and show an interstitial.
        Run("wait 0.5");
        Assert.False(go.activeSelf);
        Assert.True(Menu.instance.gameObject.activeSelf);
        Assert.Contains("[ads] interstitial shown", Lines);
    }

    [Fact]
    public void GoldenFeverFiresFifteenBallsAndTheSwallowFeverEndsWithFewBallsLeft()
    {
        Play();
        var gm = GameManager.instance;
        var balls = BallsManager.instance;
        // Fever is switched on and set to the golden-ball mode, which fires a fixed count.
        gm.isV112_NoFever = false;
        gm.isV110_FeverMode_GoldenBallFixedCount = true;
        Run("hold 1.75");   // the hold fires balls until the bar is full, and the fever goes on from there
        // The count before the fever starts is the baseline for the fever's own shots.
        int fired = balls.counter;
        Run("wait 1.5");
        // The fever fires fifteen balls, and the range from ten allows for shots that fall past
        // the end of the wait.
        Assert.InRange(balls.counter, fired + 10, fired + 15);
        // thisUpdate is a delegate, and its method name shows that control has gone back to
        // reading input.
        Assert.Equal("GetInput", balls.thisUpdate.Method.Name);

        gm.isV110_FeverMode_GoldenBallFixedCount = false;
        gm.isV112_SwallowFever = true;
        balls.counter = balls.BallsList.Count - 3;   // eight pieces to swallow, three balls left
        long score = gm.score;
        balls.ActivateFireBtn(true, false);
        Run("wait 1.5");
        // Each swallowed piece scores one point, so eight pieces raise the score by exactly 8.
        Assert.Equal(score + 8, gm.score);
        // Once the swallow fever ends, the counter has been brought back up to the full list
        // count.
        Assert.Equal(balls.BallsList.Count, balls.counter);
        Assert.Equal("GetInput", balls.thisUpdate.Method.Name);
    }

    [Fact]
    public void ComingSoonScreenOpensFromTheSkinsButtonWithoutAnimalSkinsAndClosesItself()
    {
        Run("wait 1");
        // The screen is built bare with only its component, and the frame lets it hide itself.
        var screen = new GameObject("ComingSoonScreen").AddComponent<ComingSoonScreen>();
        Host.Frame();
        Assert.False(screen.gameObject.activeSelf);
        GameManager.instance.isV17_AnimalSkins = false;
        // With animal skins off, the skins button opens this screen instead of the cannon
        // selection.
        Run("press SkinsBtn");
        Assert.True(screen.gameObject.activeSelf);
        Assert.False(CannonSelectionScreen.instance.gameObject.activeSelf);
        // Only lines logged after this mark are checked, so earlier output cannot match.
        int mark = Lines.Count;
        Run("wait 1");
        Assert.False(screen.gameObject.activeSelf);
        // When it closes itself after a second, the screen logs exactly one cross-promo line.
        Assert.Equal(new[] { "[crosspromo] shown" }, Device("crosspromo", mark));
    }

    [Fact]
    public void LivesPopupOffersTenLivesAndAPaidPurchaseGivesThem()
    {
        Run("wait 1");
        Popup.instance.EnableObj(true, Popup.PopUpEnum.BuyLives);
        Assert.Equal("BUY 10", Shown("BuyLivesBtn/Label"));
        Assert.False(OnScreen("Popup/PurchaseSuccess"));
        // An unpaid press grants nothing, and the lives pref stays at 0.
        Run("press BuyLivesBtn");
        Assert.Equal(0, Pref("Lives"));
        // The next purchase is flagged as paid, so the second press succeeds.
        VoodooSauce.PayNextPurchase = true;
        Run("press BuyLivesBtn");
        Assert.Equal(10, Pref("Lives"));
        Assert.True(OnScreen("Popup/PurchaseSuccess"));
        // On success the buy page is swapped for the success page inside the same popup.
        Assert.False(OnScreen("Popup/BuyLives"));
        Run("press OkBtnPurchase");
        Assert.False(Popup.instance.gameObject.activeSelf);
    }

    [Fact]
    public void BossPopupShowsOnTheLastSubLevelWithStartAdsAndFightsAfterAnInterstitial()
    {
        Run("wait 1");
        GameManager.instance.isV17_FSAds = true;
        // On an ordinary sub-level no popup appears.
        GameManager.instance.StartSubLevel();
        Assert.False(Popup.instance.gameObject.activeSelf);
        // This is the last pattern index; with five sub-levels it would be 4.
        LevelManager.instance.currentPatternNo = LevelManager.instance.subLevelCount - 1;
        GameManager.instance.StartSubLevel();
        Assert.True(OnScreen("Popup/ReadyForBoss"));
        // The title text is only filled one frame after the popup opens.
        Host.Frame();
        Assert.Equal("READY FOR THE BOSS?", Shown("ReadyForBoss/Title"));
        int mark = Lines.Count;
        Run("press BossFightBtn");
        Assert.False(Popup.instance.gameObject.activeSelf);
        // The fight starts after exactly one interstitial.
        Assert.Equal(new[] { "[ads] interstitial shown" }, Device("ads", mark));
    }

    [Fact]
    public void SmoothFollowClosesOnItsTargetAtAFixedPitch()
    {
        var target = new GameObject("Target").transform;
        target.position = new Vector3(10, 0, 0);
        var cam = new GameObject("Follower");
        var follow = cam.AddComponent<SmoothFollowCSharp>();
        follow.target = target;
        // Converts the offset of height up and distance along the target's local axes into the
        // world point the follower aims for.
        var wanted = target.TransformPoint(0, follow.height, follow.distance);
        Host.Frame();
        float first = Vector3.Distance(cam.transform.position, wanted);
        // The camera starts at the origin, so the first gap equals wanted.magnitude, and 11/12,
        // about 0.917, of it lies in the range.
        Assert.InRange(first, 0.9f * wanted.magnitude, 0.95f * wanted.magnitude);   // a twelfth of the gap per frame
        Run("wait 2");
        Assert.InRange(Vector3.Distance(cam.transform.position, wanted), 0, 0.01f);
        // Once it has settled, the follower's pitch holds at 35 degrees.
        Assert.InRange(Mathf.Abs(Turned(35f, cam.transform.localEulerAngles.x)), 0, 0.01f);

        // With smooth rotation off, a single frame turns the camera straight at the target.
        follow.smoothRotation = false;
        Host.Frame();
        Assert.InRange(Vector3.Angle(cam.transform.forward, target.position - cam.transform.position), 0, 0.1f);
    }

    [Fact]
    public void TiltWindowLeansTowardsThePointerWithinItsRange()
    {
        var window = new GameObject("Window").AddComponent<TiltWindow>();
        Host.SetPointer(false, new Vector2(1080, 960));   // right edge, middle height
        Run("wait 3");
        var e = window.transform.localEulerAngles;
        // A pointer at the right edge leans the window the full 5 degrees of yaw, with no pitch.
        Assert.Equal(5f, e.y, 2);
        Assert.Equal(0f, Turned(0, e.x), 2);
        Host.SetPointer(false, new Vector2(540, 1920));   // top middle
        Run("wait 3");
        e = window.transform.localEulerAngles;
        // A pointer at the top edge gives the full 3 degrees of pitch in the negative direction,
        // with no yaw.
        Assert.Equal(-3f, Turned(0, e.x), 2);
        Assert.Equal(0f, Turned(0, e.y), 2);
    }

    [Fact]
    public void ColourPickerTesterAndImageFollowThePicker()
    {
        var picker = new GameObject("Picker").AddComponent<ColorPicker>();
        picker.CurrentColor = Color.green;
        var tester = new GameObject("Tester");
        // Both objects stay inactive until their fields are wired, so their start-up code sees the
        // picker.
        tester.SetActive(false);
        var t = tester.AddComponent<ColorPickerTester>();
        t.renderer = tester.AddComponent<MeshRenderer>();
        t.renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        t.picker = picker;
        var image = new GameObject("Swatch");
        image.SetActive(false);
        image.AddComponent<Image>();
        image.AddComponent<ColorImage>().picker = picker;
        tester.SetActive(true);
        image.SetActive(true);
        Host.Frame();
        Assert.Equal(Color.red, picker.CurrentColor);   // the tester's colour wins at start
        Assert.Equal(Color.red, t.renderer.material.color);
        Assert.Equal(Color.red, image.GetComponent<Image>().color);

        picker.CurrentColor = Color.blue;
        // A change on the picker reaches the tester and the image at once, without waiting a
        // frame.
        Assert.Equal(Color.blue, t.Color);
        Assert.Equal(Color.blue, t.renderer.material.color);
        Assert.Equal(Color.blue, image.GetComponent<Image>().color);

        // A reference to the Image is kept so its colour can still be read after the object is
        // destroyed.
        var swatch = image.GetComponent<Image>();
        Object.Destroy(image);
        // Destroy takes effect at the end of the frame, so one frame is run first.
        Host.Frame();
        picker.CurrentColor = Color.yellow;   // a destroyed image is no longer called
        Assert.Equal(Color.blue, swatch.color);
        Assert.Equal(Color.yellow, t.Color);
    }
}

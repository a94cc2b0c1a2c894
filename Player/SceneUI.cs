// The game's scene, UI part (see Scene.cs): the localization manager, created first of all so labels find their
// table, and, built last, the screens: HUD with its progression bars, menu, level clear, continue, popups, cart,
// A/B test and special pack. Each button is wired to its handler as the scene's OnClick did,
// so `press NAME` reaches every handler where its screen shows it. Being built last, this part also sets every
// reference between its screens and the world and map objects. Art is a blank placeholder (an empty Image).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static partial class Scene
{
    internal static LocalizationManager localizationManager;
    internal static GetSystemLanguage getSystemLanguage;
    internal static GameObject uiRoot, uiCanvas;
    internal static HUD_Manager hud;
    internal static ProgressionBar[] progressionBars;
    internal static Menu menu;
    internal static LevelClearScreen levelClearScreen;
    internal static CountinueScreen countinueScreen;
    internal static Popup popup;
    internal static CartScreen cartScreen;
    internal static ABTestScreen abTestScreen;
    internal static GameObject specialPackPopup;
    internal static BaseCircleAnimation baseCircleAnimation;

    static void BuildLocalization()
    {
        var go = Obj("Localization");
        localizationManager = go.AddComponent<LocalizationManager>();
        getSystemLanguage = go.AddComponent<GetSystemLanguage>();
    }

    static void BuildUI()
    {
        uiRoot = Obj("UI");
        Add<EventSystem>("EventSystem", uiRoot.transform);  // the scene's event system (EventSystem.current)
        // The canvas holds the HUD and the menu; the characters and tower skins screens hide it while they show.
        uiCanvas = Obj("Canvas", uiRoot.transform);
        BuildHUD(uiCanvas.transform);
        BuildMenu(uiCanvas.transform);
        BuildSpecialPack(uiRoot.transform);
        BuildCart(uiRoot.transform);
        BuildLevelClear(uiRoot.transform);
        BuildContinue(uiRoot.transform);
        BuildPopup(uiRoot.transform);
        BuildABTest(uiRoot.transform);

        // References from the map part's screens to this part's objects.
        skinScreen.CanvasObj = uiCanvas;
        skinScreen.HudManager = hud.gameObject;
    }

    // ---- shapes

    // A blank image (art placeholder).
    static Image Img(string name, Transform parent, bool active = true, Vector3 pos = default)
    {
        var img = Add<Image>(name, parent, pos);
        img.gameObject.SetActive(active);
        return img;
    }

    // A text; with a key, a LocalizedText fills it from the table when it starts.
    static Text Label(string name, Transform parent, string key = null, string text = "", Vector3 pos = default)
    {
        var t = Add<Text>(name, parent, pos);
        t.text = text;
        if (key != null) t.gameObject.AddComponent<LocalizedText>().key = key;
        return t;
    }

    // A button with a blank image, its click wired to the handler, and a label (localized by key, or a plain text).
    static Button Btn(string name, Transform parent, UnityAction onClick, string key = null, string text = null, bool active = true)
    {
        var b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        b.onClick.AddListener(onClick);
        if (key != null || text != null) Label("Label", b.transform, key, text ?? "");
        b.gameObject.SetActive(active);
        return b;
    }

    // An empty holder object, active or not.
    static GameObject Group(string name, Transform parent, bool active = true, Vector3 pos = default)
    {
        var go = Obj(name, parent, pos);
        go.SetActive(active);
        return go;
    }

    // A skins button: opens the characters screen; its "ExclamationMark" child is the unlock alert.
    static Button SkinsButton(string name, Transform parent)
    {
        var b = Btn(name, parent, menu.BallSkinBtn, "CHARACTERS");
        Label("Label", Img("ExclamationMark", b.transform, false).transform, text: "!");   // a placeholder, so that show lists it
        return b;
    }

    // A settings panel (hidden until the settings button opens it): sound and haptics switches, each with the
    // cross that marks it off, privacy (GDPR), leaderboard and rate.
    static GameObject SettingsPanel(string name, string sfx, Transform parent, out Image soundOff, out Image hapticsOff,
        out Button gdpr, out Button leaderboard)
    {
        var p = Group(name, parent).transform;
        soundOff = Img("SoundOff", Btn("SoundBtn" + sfx, p, menu.VolumeBtn, "SOUND").transform, false);
        hapticsOff = Img("HapticsOff", Btn("HapticsBtn" + sfx, p, menu.HapticBtn, "VIBRATION").transform, false);
        Label("Label", soundOff.transform, "OFF");
        Label("Label", hapticsOff.transform, "OFF");
        gdpr = Btn("PrivacyBtn" + sfx, p, menu.GDPRBtn, "PRIVACY");
        leaderboard = Btn("LeaderboardBtn" + sfx, p, menu.LeaderboardBtn, "LEADERBOARD");
        Btn("RateBtn" + sfx, p, menu.RateBtn, "RATE");
        p.gameObject.SetActive(false);
        return p.gameObject;
    }

    // ---- HUD: score, gems, fever, fire ball bar, the new UI's level number, the base circle, the progression bars

    static void BuildHUD(Transform parent)
    {
        hud = Add<HUD_Manager>("HUD", parent);
        var t = hud.transform;
        hud.scoreText = Label("Score", t, null, "0", new Vector3(0, 760));
        Img("GemIcon", t, true, new Vector3(400, 880));
        hud.gemText = Label("Gems", t, null, "0", new Vector3(460, 880));
        hud.FeverText = Label("FeverText", t, "FEVER", "", new Vector3(0, 500));
        hud.FeverText.gameObject.SetActive(false);
        hud.FeverTextStartColor = new Color32(255, 220, 0, 255);
        hud.FeverTextEndColor = new Color32(255, 60, 0, 255);
        hud.FeverAnimCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        hud.FireBallBarObj = Group("FireBallBar", t, false, new Vector3(-540, -600));
        Img("FireBallIcon", hud.FireBallBarObj.transform);
        hud.NewUILevelNumberText = Label("LevelNumber", Group("LevelNumberNew", t, false, new Vector3(0, 820)).transform);
        baseCircleAnimation = Add<BaseCircleAnimation>("BaseCircle", t, new Vector3(0, -700));
        baseCircleAnimation.gameObject.AddComponent<Image>();

        // Bars of each type the HUD chooses from (index 3 is type C, the one the shipped flags use).
        hud.DotParent = Obj("Progression", t, new Vector3(0, 840));
        var types = new[] { ProgressionBar.ProgressionBarTypes.Default, ProgressionBar.ProgressionBarTypes.A,
            ProgressionBar.ProgressionBarTypes.B, ProgressionBar.ProgressionBarTypes.C };
        progressionBars = new ProgressionBar[types.Length];
        for (int i = 0; i < types.Length; i++)
            progressionBars[i] = Bar("ProgressionBar" + (i == 0 ? "" : types[i].ToString()), hud.DotParent.transform, types[i]);
        hud.ProgressionBarArray = progressionBars;
        // The near-miss popup (the world part's prefab), which the HUD instantiates over itself.
        hud.NearMissPrefab = nearMissEffect.gameObject;
    }

    // A progression bar: five dots (a sub-level each, up to five), each with its "Background" and its "Forground"
    // that fills as the tower goes down; six circles (between and after the dots) with "Chest" and "Gem" icons;
    // the current and next level numbers, each in a holder with its image.
    static ProgressionBar Bar(string name, Transform parent, ProgressionBar.ProgressionBarTypes type)
    {
        var b = Add<ProgressionBar>(name, parent);
        b.progressionBarType = type;
        b.CurrentLevelColor = new Color32(255, 196, 0, 255);
        b.NextLevelColor = new Color32(255, 255, 255, 128);
        b.DotsList = new List<GameObject>();
        b.CirclesList = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            var dot = Img("Dot" + i, b.transform);
            Img("Background", dot.transform);
            Img("Forground", dot.transform).fillAmount = 0;
            b.DotsList.Add(dot.gameObject);
        }
        for (int i = 0; i < 6; i++)
        {
            var circle = Img("Circle" + i, b.transform);
            Img("Chest", circle.transform, false);
            Img("Gem", circle.transform, false);
            b.CirclesList.Add(circle.gameObject);
        }
        b.CurrentLevelImage = Img("Current", b.transform, true, new Vector3(-60, 0));
        b.LevelText = Label("LevelText", b.CurrentLevelImage.transform, null, "1");
        b.NextLevelImage = Img("Next", b.transform, true, new Vector3(60, 0));
        b.NextLevelText = Label("NextLevelText", b.NextLevelImage.transform, null, "2");
        return b;
    }

    // ---- the menu (over the map, which is the main menu)

    static void BuildMenu(Transform parent)
    {
        var m = menu = Add<Menu>("Menu", parent);
        var t = m.transform;
        m.CanvasObj = parent.gameObject;

        // The play area: a full-screen tap whose trigger starts the game on touch down (Start may swap it for a click).
        m.PlayBtnObj = Img("PlayBtn", t).gameObject;
        var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        entry.callback.AddListener(data => m.PlayBtn());
        m.PlayBtnObj.AddComponent<EventTrigger>().triggers.Add(entry);

        // The first layout's buttons, in groups the new main menu UI hides.
        m.OldUIPlayBtnObj = Label("TapToPlay", t, "TAPTOPLAY", "", new Vector3(0, -500)).gameObject;
        m.OldUISettingsBtnObj = Btn("SettingsBtn", t, m.SettingsBtn, "SETTINGS").gameObject;
        var skins = Obj("SkinButtons", t).transform;
        m.OldUISkinBtnObj = skins.gameObject;
        m.SkinsBtnObjAB = SkinsButton("SkinsBtn", skins);
        m.SkinsBtnObj = SkinsButton("SkinsBtnV1", skins);
        Btn("TowersBtn", skins, m.SkinBtn, "TOWERS");
        var shop = Obj("ShopButtons", t).transform;
        m.OldUIShopBtnObj = shop.gameObject;
        m.CartBtnObj = Btn("CartBtn", shop, m.CartBtnClick, "SHOP");
        m.RemoveAdsBtnObj = Btn("NoAdsBtn", shop, m.NoAdsBtn, "NOADS");
        m.HeartBtnObj = Btn("HeartBtn", shop, m.HeartBtn, "LIVES").gameObject;

        // Settings: the button positions in use (AB) and the earlier ones, and the new UI's pair.
        Image off1, off2; Button gdpr, board;
        m.SettingsPanelAB = SettingsPanel("SettingsPanel", "", t, out off1, out off2, out gdpr, out board);
        m.VolumeCrossAB = off1; m.HapticCrossAB = off2; m.GDPRBtnObjAB = gdpr; m.LeaderboardBtnObjAB = board;
        m.SettingsPanel = SettingsPanel("SettingsPanelV1", "V1", t, out off1, out off2, out gdpr, out board);
        m.VolumeCross = off1; m.HapticCross = off2; m.GDPRBtnObj = gdpr; m.LeaderboardBtnObj = board;
        m.NewUISettingsPanelAB = SettingsPanel("SettingsPanelNew", "New", t, out off1, out off2, out gdpr, out board);
        m.NewUISettingsPanel = SettingsPanel("SettingsPanelNewV1", "NewV1", t, out off1, out off2, out gdpr, out board);

        // The new main menu UI.
        m.NewUIPlayBtnObj = Btn("PlayBtnNew", t, m.PlayBtn, "PLAY").gameObject;
        m.NewUISettingsBtnObj = Btn("SettingsBtnNew", t, m.SettingsBtn, "SETTINGS").gameObject;
        m.NewUISkinBtnObj = SkinsButton("SkinsBtnNew", t).gameObject;
        m.NewUIShopBtnObj = Btn("ShopBtnNew", t, m.CartBtnClick, "SHOP").gameObject;
        m.WhiteGradientObj = Img("WhiteGradient", t).gameObject;

        // The rest: starter pack (24 h), map, A/B test (development builds), level arrows, the remove-ads popup.
        m.SpecialPackBtnObj = Btn("SpecialPackBtn", t, m.EnableSpecialPack, "SPECIALPACK").gameObject;
        m.MapBtn = Btn("MapBtn", t, m.MapScreenBtn, "MAP");
        m.ABTestBtn = Btn("ABTestBtn", t, m.ABTestBtnClick, null, "A/B");
        Btn("PrevLevelBtn", t, m.LeftBtnClick, null, "<");
        Btn("NextLevelBtn", t, m.RightBtnClick, null, ">");
        m.BuyPopupObj = Group("NoAdsPopup", t);
        Label("Title", m.BuyPopupObj.transform, "REMOVEADS");
        Btn("NoAdsBuy", m.BuyPopupObj.transform, m.BuyBtnBuyPopUp, "BUY");
        Btn("NoAdsCancel", m.BuyPopupObj.transform, m.CancelBtnBuyPopUp, "CANCEL");
        m.BuyPopupObj.SetActive(false);
        m.ExclimationObj = m.SkinsBtnObjAB.transform.Find("ExclamationMark").gameObject;
    }

    // The starter pack popup: outside the canvas, since the characters screen (which hides the canvas) opens it too.
    static void BuildSpecialPack(Transform parent)
    {
        var p = menu.SpecialPackObj = specialPackPopup = Group("SpecialPack", parent);
        Label("Title", p.transform, "SPECIALPACK");
        Label("Contents", p.transform, "SPECIALPACKINFO");
        Btn("BuySpecialPack", p.transform, menu.BuySpecialPackBtn, "BUY");
        Btn("CloseSpecialPack", p.transform, menu.CloseSpecialPack, "NOTHANKS");
        p.SetActive(false);
    }

    // ---- the cart: its offers call the menu's buy, restore and video handlers

    static void BuildCart(Transform parent)
    {
        var c = cartScreen = Add<CartScreen>("CartScreen", parent);
        var t = c.transform;
        Label("Title", t, "SHOP");
        Btn("RemoveAdsOffer", t, menu.BuyBtnBuyPopUp, "NOADS");
        Btn("SpecialPackOffer", t, menu.BuySpecialPackBtn, "SPECIALPACK");
        var gems = Btn("FreeGemsOffer", t, menu.ShowRewardedVideoAdForGems, "FREEGEMS");
        Label("Amount", gems.transform, null, "+50");
        Btn("RestoreBtn", t, menu.RestoreBtn, "RESTORE");
        Btn("BackBtnCart", t, c.BackBtnClick, "BACK");
    }

    // ---- level clear: title, score, best, next, rate, leaderboard, menu

    static void BuildLevelClear(Transform parent)
    {
        var s = levelClearScreen = Add<LevelClearScreen>("LevelClearScreen", parent);
        var t = s.transform;
        s.LevelClearText = Label("LevelClearText", t, null, "", new Vector3(0, 500));
        s.scoreText = Label("Score", t, null, "", new Vector3(0, 300));
        s.BestScoreText = Label("BestScore", t, null, "", new Vector3(0, 200));
        Btn("NextBtn", t, s.NextLevelBtn, "NEXT");
        s.RateBtn = Btn("RateBtnClear", t, s.RateBtnClick, "RATE");
        s.LeaderboardBtn = Btn("LeaderboardBtnClear", t, menu.LeaderboardBtn, "LEADERBOARD");
        Btn("MenuBtnClear", t, s.MainMenuBtn, "MENU");
    }

    // ---- continue after a fail: countdown ring, video, lives (buy or use, with pulsing hearts), score, close

    static void BuildContinue(Transform parent)
    {
        var s = countinueScreen = Add<CountinueScreen>("ContinueScreen", parent);
        var t = s.transform;
        Label("Title", t, "CONTINUE", "", new Vector3(0, 500));
        s.CircleFill = Img("Countdown", t);
        s.scoreText = Label("Score", t, null, "", new Vector3(0, 300));
        s.BestScoreText = Label("BestScore", t, null, "", new Vector3(0, 200));
        s.VideoAdObj = Btn("ContinueVideoBtn", t, s.CountinueBtnClick, "FREE").gameObject;
        var lives = Btn("ContinueLivesBtn", t, s.CountinueLivesBtnClick).transform;
        s.LivesObj = lives.gameObject;
        s.BuyObj = Obj("Buy", lives);
        s.BuyText = Label("BuyText", s.BuyObj.transform);
        s.UseLivesObj = Obj("Use", lives);
        s.UseText = Label("UseText", s.UseLivesObj.transform);
        s.HeartText = Label("HeartText", s.UseLivesObj.transform);
        s.HeartIcon = new[] { Img("Heart", s.BuyObj.transform), Img("Heart", s.UseLivesObj.transform) };
        Btn("NoThanksBtn", t, s.CloseBtn, "NOTHANKS");
    }

    // ---- popups: buy lives, purchase success, boss level, cross-promo (in its own panel, with the SDK's widget)

    static void BuildPopup(Transform parent)
    {
        var p = popup = Add<Popup>("Popup", parent);
        var t = p.transform;
        p.BuyLivesObj = Obj("BuyLives", t);
        Label("Title", p.BuyLivesObj.transform, "LIVES");
        p.BuyLivesText = Label("Label", Btn("BuyLivesBtn", p.BuyLivesObj.transform, p.BuyLivesBtn).transform);
        Btn("CancelLivesBtn", p.BuyLivesObj.transform, p.CancelBuyLivesBtn, "CANCEL");
        p.PurchaseSuccessObj = Obj("PurchaseSuccess", t);
        Label("Title", p.PurchaseSuccessObj.transform, "PURCHASED");
        Btn("OkBtnPurchase", p.PurchaseSuccessObj.transform, p.OkBtn, "OK");
        p.ReadyBossObj = Obj("ReadyForBoss", t);
        Label("Title", p.ReadyBossObj.transform, "BOSSREADY");
        Btn("BossFightBtn", p.ReadyBossObj.transform, p.BossLevelBtnClick, "FIGHT");
        var panel = Obj("CrossPromoPanel", t).transform;
        p.CrossPromoObj = Obj("CrossPromo", panel);
        Label("Title", p.CrossPromoObj.transform, "CROSSPROMO");
        Btn("CrossPromoPlay", p.CrossPromoObj.transform, p.CrossPromoBtnClick, "PLAYNOW");
        Btn("CrossPromoClose", p.CrossPromoObj.transform, p.DisableCrossPromoPopup, "CLOSE");
        p.voodooCrossPromo_Obj = Obj("VoodooCrossPromo", panel).AddComponent<RectTransform>();
    }

    // ---- A/B test (development builds): five switches, saved, then the scene reloads

    static void BuildABTest(Transform parent)
    {
        var s = abTestScreen = Add<ABTestScreen>("ABTestScreen", parent);
        var t = s.transform;
        Label("Title", t, null, "A/B TEST");
        s.HomeBtnToggle = Switch("HomeBtnToggle", t, "Map: home button");
        s.AsMainMenuToggle = Switch("AsMainMenuToggle", t, "Map as main menu");
        s.CloudAnimToggle = Switch("CloudAnimToggle", t, "Map: cloud animation");
        s.FirstWorldToggle = Switch("FirstWorldToggle", t, "Map: complete first world");
        s.NewSkinsToggle = Switch("NewSkinsToggle", t, "New skins");
        Btn("SaveABTest", t, s.SaveBtnClick, null, "SAVE");
    }

    // A toggle with its label, which shows its state; its button flips it, as a tap on a toggle does.
    static Toggle Switch(string name, Transform parent, string caption)
    {
        var tg = Add<Toggle>(name, parent);
        tg.gameObject.AddComponent<Button>().onClick.AddListener(() => tg.isOn = !tg.isOn);
        var label = Label("Label", tg.transform, null, caption + ": off");
        tg.onValueChanged.AddListener(on => label.text = caption + (on ? ": on" : ": off"));
        return tg;
    }
}

// Part of the game's scene built in code (stands in for the map and skins screens of the Unity scene file):
// the map (MapScreen, six MapScreen_World of seven MapScreen_BaseElement, MapCamera, cloud, lights,
// current-level particle), the tower skins screen (SkinScreen) and the character carousel
// (CannonSelectionScreen over NGUI's UIPanel and UICenterOnChild). Art is a blank placeholder.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LockBased = UnlockValues.LockBased;

public static partial class Scene
{
    internal static MapScreen mapScreen;
    internal static MapCamera mapCamera;
    internal static Light mapLight;
    internal static SkinScreen skinScreen;
    internal static CannonSelectionScreen cannonSelectionScreen;
    internal static GameObject cannonSelectionUiRoot;

    // The map's worlds in the order of GameManager.currentTheme (0 leaves every theme flag off).
    static readonly string[] MapThemes = { "GrassTheme", "ChocolateTheme", "IceTheme", "DesertTheme", "ForestTheme", "SuperBowlTheme" };

    // AchivementTextKeysArray, indexed by UnlockValues.AchvmentArrayNumber; "10" stands for the value.
    static readonly string[] AchievementKeys = {
        "ACH_VIDEO", "ACH_CROSSPROMO", "ACH_SCORE", "ACH_TOWERS", "ACH_PLAYDAYS", "ACH_GEMS", "ACH_LEVEL",
        "ACH_NEARMISS", "ACH_DESTROYED", "ACH_FEVER", "ACH_REVIVE", "ACH_BOSS", "ACH_REACHLEVEL" };

    // Unlock rules of the carousel, in the order the skins show (after DefaultSkin, always unlocked):
    // kind, gems, achievement number, achievement value.
    static readonly (LockBased kind, int gems, int ach, int value)[] UnlockRules = {
        (LockBased.GemBased, 100, 0, 0),
        (LockBased.AchievementBased, 0, 6, 3),      // clear level 3
        (LockBased.AchievementBased, 0, 7, 10),     // 10 near misses
        (LockBased.AchievementBased, 0, 8, 5),      // destroyed 5 times
        (LockBased.AchievementBased, 0, 4, 3),      // 3 days in a row
        (LockBased.SpecialPackage, 0, 0, 0),        // Rendeer, which the special pack unlocks
        (LockBased.AchievementBased, 0, 12, 10),    // 10 levels completed
        (LockBased.AchievementBased, 0, 10, 3),     // 3 revives
        (LockBased.WatchVideo, 0, 0, 0),
        (LockBased.CrossPromo, 0, 1, 0),
        (LockBased.GemOrAchievement, 300, 6, 15),
        (LockBased.GemBased, 250, 0, 0),
        (LockBased.GemBased, 500, 0, 0),
    };

    static void BuildMap()
    {
        BuildMapScreen();
        BuildSkinScreen();
        BuildCannonSelection();
    }

    // ---------------------------------------------------------------- map

    static void BuildMapScreen()
    {
        // The camera first: MapScreen.Start reads MapCamera.instance. x 499 and y 21 are the line
        // MapScreen keeps it on; it looks down onto the worlds, later worlds further up the screen.
        var camGo = Obj("MapCamera", null, new Vector3(499, 21, -10));
        camGo.transform.localEulerAngles = new Vector3(55, 0, 0);
        var cam = camGo.AddComponent<Camera>();
        cam.fieldOfView = 60;
        mapCamera = camGo.AddComponent<MapCamera>();
        mapCamera.thisCamera = cam;

        mapLight = Add<Light>("MapLight");
        mapLight.transform.localEulerAngles = new Vector3(50, -30, 0);
        mapLight.gameObject.SetActive(false);

        // The map is laid out along its local -z and turned half round, so that the worlds' local
        // positions, which MapScreen and MapCamera use as world z, grow up the screen.
        var root = Obj("MapScreen", null, new Vector3(499, 0, 0));
        root.transform.localEulerAngles = new Vector3(0, 180, 0);
        mapScreen = root.AddComponent<MapScreen>();
        mapScreen.NormalColorMat = MapMat();
        mapScreen.BlackWhiteMat = MapMat();
        mapScreen.RingNormalMat = MapMat();
        mapScreen.MapFogColor = new Color32(172, 216, 236, 255);
        mapScreen.MapLight = mapLight;
        mapScreen.DefaultLight = colorAssigner.DirectionalLight;

        mapScreen.AllWorldsArray = new MapScreen_World[MapThemes.Length];
        for (int w = 0; w < MapThemes.Length; w++)
            mapScreen.AllWorldsArray[w] = BuildMapWorld(root.transform, w);

        var cloud = Obj("Cloud", root.transform, new Vector3(0, 6, -20));
        MapRenderer(cloud);
        mapScreen.CloudObj = cloud;

        var particle = Obj("CurrentLevelParticle", root.transform);
        particle.AddComponent<ParticleSystem>();
        particle.SetActive(false);
        mapScreen.CurrentLevelParticleObj = particle.transform;

        // The map's own UI: the level title while it is the main menu, and the home button.
        var canvas = Obj("MapCanvas", root.transform);
        mapScreen.MapScreen_MainMenuObj = Obj("MapMainMenu", canvas.transform);
        mapScreen.CurrentLevelText = Label("CurrentLevelText", mapScreen.MapScreen_MainMenuObj.transform, pos: new Vector3(0, 700, 0));
        mapScreen.MapScreen_HomeBtnObj = Btn("MapHomeBtn", canvas.transform, mapScreen.BackBtnClick, "HOME").gameObject;
        mapScreen.MapScreen_HomeBtnObj.SetActive(false);
    }

    // One world, reaching 56 down the screen from its origin (so MapCamera's limits, the previous
    // world's origin and the next one's less 20, keep the finger on the world they belong to): a
    // "BackgroundMap" collider the map camera drags on, and seven level markers going up the screen.
    static MapScreen_World BuildMapWorld(Transform root, int w)
    {
        var go = Obj("World" + w + "_" + MapThemes[w], root, new Vector3(0, 0, -56 * w));
        var world = go.AddComponent<MapScreen_World>();
        world.themeName = MapThemes[w];

        var bg = Obj("BackgroundMap", go.transform);
        bg.tag = "BackgroundMap";
        var box = bg.AddComponent<BoxCollider>();
        box.center = new Vector3(0, -0.5f, 28);
        box.size = new Vector3(60, 1, 56);
        MapRenderer(bg);

        world.AllBase = new MapScreen_BaseElement[7];
        for (int i = 0; i < 7; i++)
            world.AllBase[i] = BuildMarker(go.transform, i);
        return world;
    }

    // A level marker: base, tower with two rings, flag and green circle.
    static MapScreen_BaseElement BuildMarker(Transform world, int i)
    {
        var go = Obj("Level" + (i + 1), world, new Vector3(i % 2 == 0 ? -3 : 3, 0, 44 - 6 * i));
        var marker = go.AddComponent<MapScreen_BaseElement>();
        marker.Base = Obj("Base", go.transform);
        MapRenderer(marker.Base).sharedMaterials = new[] { MapMat(), MapMat() };
        marker.TowerObj = Obj("Tower", go.transform, new Vector3(0, 0.64f, 0));
        MapRenderer(marker.TowerObj);
        marker.RingsObjsArray = new GameObject[2];
        for (int r = 0; r < 2; r++)
        {
            marker.RingsObjsArray[r] = Obj("Ring" + r, go.transform, new Vector3(0, 0.85f, 0));
            MapRenderer(marker.RingsObjsArray[r]);
        }
        marker.Flag = Obj("Flag", go.transform, new Vector3(0, 1.8f, 0));
        MapRenderer(marker.Flag);
        marker.Flag.SetActive(false);
        marker.GreenCircle = Obj("GreenCircle", go.transform, new Vector3(0, 0.02f, 0));
        MapRenderer(marker.GreenCircle);
        marker.GreenCircle.SetActive(false);
        return marker;
    }

    // ---------------------------------------------------------------- tower skins

    static void BuildSkinScreen()
    {
        var go = Obj("SkinScreen");
        skinScreen = go.AddComponent<SkinScreen>();
        Label("SkinTitle", go.transform, "TOWERS", pos: new Vector3(0, 780, 0));
        skinScreen.LeftBtnObj = Btn("TowerLeftBtn", go.transform, skinScreen.LeftBtn).gameObject;
        skinScreen.RightBtnObj = Btn("TowerRightBtn", go.transform, skinScreen.RightBtn).gameObject;
        Btn("TowerBackBtn", go.transform, skinScreen.BackBtn, "BACK");
        // The world's rings and tank hide while the towers are browsed; the UI part sets CanvasObj
        // (the menu's canvas) and HudManager (the HUD's object).
        skinScreen.RingObj = ringsManager.gameObject;
        skinScreen.TankObj = tankSkins;
    }

    // ---------------------------------------------------------------- characters

    static void BuildCannonSelection()
    {
        // The carousel: UIPanel > grid (UICenterOnChild) > items (coverFlowUnit reads the panel two
        // levels up). CannonSelectionScreen places the items 175 apart and orders them.
        var go = Obj("CannonSelectionScreen");
        var screen = cannonSelectionScreen = go.AddComponent<CannonSelectionScreen>();
        var panel = Add<UIPanel>("CharPanel", go.transform);
        screen.centerOnChild = Add<UICenterOnChild>("CharGrid", panel.transform);

        // One item per skin of the tank, in TankAnimation's full list, as the skin index arrays
        // point into both lists alike.
        var gm = gameManager;
        TankElement[] tanks = tankAnimation.AllTankArray;
        int[] shown = gm.isV112_NewSkins && !gm.isV113_Skins ? tankAnimation.NewSkinsArray : tankAnimation.DefaultSkinsArray;
        screen.CannonElementsArray = new CannonElement_Selection[tanks.Length];
        int next = 0;
        for (int i = 0; i < tanks.Length; i++)
        {
            int pos = System.Array.IndexOf(shown, i);
            var rule = tanks[i].myName == "DefaultSkin" ? (LockBased.GemBased, 0, 0, 0)
                : UnlockRules[(pos >= 0 ? next++ : i) % UnlockRules.Length];
            screen.CannonElementsArray[i] = BuildCharacter(screen.centerOnChild.transform, tanks[i], i, rule);
        }

        // The NGUI root: its camera (shaken when a lock refuses), labels and buttons.
        var ui = cannonSelectionUiRoot = Obj("CharUIRoot");
        screen.UiRootObj = ui;
        screen.shakeCamera = Add<ShakeEffect>("CharUICamera", ui.transform);
        MapNLabel("CharTitle", ui.transform, "CHARACTERS", new Vector3(0, 820, 0));
        screen.TotalGemText = MapNLabel("TotalGemText", ui.transform, null, new Vector3(380, 820, 0));
        screen.AchivementText = MapNLabel("AchivementText", ui.transform, null, new Vector3(0, -480, 0));
        screen.ExplainObj = MapNLabel("ExplainText", ui.transform, "NEWCHARACTER", new Vector3(0, -480, 0)).gameObject;
        screen.Select = MapBtn("SelectBtn", ui.transform, screen.SelectBtnClick, "SELECT");
        screen.Gem = MapBtn("GemUnlockBtn", ui.transform, screen.SelectBtnClick, null);
        screen.GemText = MapNLabel("GemText", screen.Gem.transform, null, Vector3.zero);
        screen.Lock = MapBtn("LockBtn", ui.transform, screen.SelectBtnClick, "LOCKED");
        screen.SpecialPackage = MapBtn("PackUnlockBtn", ui.transform, screen.SelectBtnClick, "SPECIALPACK_UNLOCK");
        screen.WatchVideoObj = MapBtn("VideoUnlockBtn", ui.transform, screen.SelectBtnClick, "WATCHVIDEO");
        screen.CrossPromoBtnObj = MapBtn("PromoUnlockBtn", ui.transform, screen.SelectBtnClick, "PLAYNOW");
        MapBtn("CharBackBtn", ui.transform, screen.BackBtn, "BACK");
        foreach (var o in new[] { screen.Select, screen.Gem, screen.Lock, screen.SpecialPackage, screen.WatchVideoObj, screen.CrossPromoBtnObj, screen.ExplainObj, screen.AchivementText.gameObject })
            o.SetActive(false);
        screen.AchivementTextKeysArray = (string[])AchievementKeys.Clone();
    }

    // A carousel item: the cover-flow unit with its unlock rule, and a copy of the skin's character
    // under a rotator (CannonSelectionScreen sets the character's multiplier and number).
    static CannonElement_Selection BuildCharacter(Transform grid, TankElement skin, int i, (LockBased kind, int gems, int ach, int value) rule)
    {
        var go = Obj("Char_" + skin.myName, grid, new Vector3(175 * i, 0, 0));
        go.AddComponent<coverFlowUnit>().cellWidth = 175;
        var item = go.AddComponent<CannonElement_Selection>();
        item.UnlockValuesArray = new[] { new UnlockValues {
            isActivate = true, lockBase = rule.kind, GemCount = rule.gems, AchvmentArrayNumber = rule.ach, AchvmentValue = rule.value } };
        item.Rotator = Obj("Rotator", go.transform).transform;
        var ch = Obj(skin.myName, item.Rotator);
        MapRenderer(ch);
        var t = item.tankElement = ch.AddComponent<TankElement>();
        t.myName = skin.myName;
        t.MyColor = skin.MyColor;
        t.isAnimated = skin.isAnimated;
        t._characterBehaviour = skin._characterBehaviour;
        t.WheelsArray = new Transform[0];
        return item;
    }

    // ---------------------------------------------------------------- helpers

    static Material MapMat() => new Material(Shader.Find("Standard"));

    static MeshRenderer MapRenderer(GameObject go)
    {
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        var r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = MapMat();
        return r;
    }

    // An NGUI label, translated by LocalizedText when a key is given.
    static UILabel MapNLabel(string name, Transform parent, string key, Vector3 pos)
    {
        var label = Add<UILabel>(name, parent, pos);
        if (key != null) label.gameObject.AddComponent<LocalizedText>().key = key;
        return label;
    }

    // A button wired to its handler, as the scene's OnClick was, with an NGUI label translated by key.
    static GameObject MapBtn(string name, Transform parent, UnityAction onClick, string key)
    {
        var button = Btn(name, parent, onClick);
        if (key != null) MapNLabel("Label", button.transform, key, Vector3.zero);
        return button.gameObject;
    }
}

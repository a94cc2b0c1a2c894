// The world part of the game's scene (Unity's scene file is not in this repo): the managers, the gameplay camera, the
// prefabs and data (barrier patterns, towers, palettes, skins), four bases on the tank's path, themes, rocks, particles
// and sounds. Art is a blank placeholder: a named mesh, a material, a clip. Objects come in the order their Start calls
// need: GameManager first, TankAnimation before BallsManager, the rocks inactive until ThemeManager has started.
//
// Layout (world units, y up): the tower of base k stands at P[k] (y -2), fired at along D[k] (+z, +x, +z, +x); the
// tank waits 7.5 before it (y -1.65, the height TankAnimation keeps), the barrier rings lie between (ring i spans radius
// 3.9 + 0.6 i about the tower), balls fly at y -1.75 (the height BallsManager keeps) into the "Base" collider at the
// tower's foot, then into the gem or chest, which comes down to that height with the last piece. From a cleared tower
// the tank turns toward the next base, whose middle, tank and stack positions lie on one line to its tower.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    // What the map and UI parts read from the world, named after the class.
    internal static GameManager gameManager;
    internal static LevelManager levelManager;
    internal static StackManager stackManager;
    internal static RingsManager ringsManager;
    internal static BallsManager ballsManager;
    internal static BaseManager baseManager;
    internal static TankAnimation tankAnimation;
    internal static GameObject tankSkins;           // the skins' holder under TankAnimation (beside the camera's parent)
    internal static CameraManager cameraManager;
    internal static ShakeEffect shakeEffect;        // on the gameplay camera
    internal static ThemeManager themeManager;
    internal static ColorManager colorManager;
    internal static ColorAssigner colorAssigner;     // .DirectionalLight is the gameplay light
    internal static RockManager rockManager;
    internal static Particles_Manager particles_Manager;
    internal static AudioManager audioManager;
    internal static AudioManager_Pitch audioManager_Pitch;
    internal static CustomHaptic customHaptic;
    internal static Custom_Gameanalytics custom_Gameanalytics;
    internal static Leaderboard leaderboard;
    internal static BlinkEffect blinkEffect;
    internal static FPSCounter fpsCounter;
    internal static NearMissEffect nearMissEffect;   // the near-miss popup prefab, for HUD_Manager.NearMissPrefab

    // The skins in TankAnimation.AllTankArray's order, which its index arrays and the carousel's elements follow:
    // name and behaviour (n no movement, j jumping, f flying; the default cannon is not animated).
    internal static readonly string[] skinNames =
        "DefaultSkin:n Pony:j Whale:j Octopus:j Pig:j Seahorse:f Rendeer:j Penguin:j Chick:j Frog:j Bee:f Unicorn:j Dragon:f Panda:j"
        .Split(' ').Select(s => s.Split(':')[0]).ToArray();
    static readonly string skinKinds = "njjjjfjjjjfjfj";

    // Barrier patterns, one string each: rings inner first, "cells@seconds per turn" (cells of 10 degrees, runs a-b;
    // a negative time turns the other way). The first two easy ones are level 1's.
    static readonly string[] easyPatterns = {
        "10-11,28-29@20", "0-2,18-20@16", "0-2,12-14,24-26@14", "0-3,18-21@12", "0-1,9-10,18-19,27-28@14",
        "0-5@12|18-23@-14", "0-2,18-20@11|9-11,27-29@-13", "0-7@10", "0-2,12-14,24-26@-12",
        "0-4,18-22@13|0-1,12-13,24-25@15", "0-3@10|12-15@-11|24-27@12", "0-1,6-7,12-13,18-19,24-25,30-31@15" };
    static readonly string[] mediumPatterns = {
        "0-3,12-15,24-27@10|6-9,18-21,30-33@-11", "0-8,18-26@9", "0-2,9-11,18-20,27-29@10|4-6,22-24@-9",
        "0-10@9|18-28@-10", "0-4,12-16,24-28@-10|0-2,18-20@9" };
    static readonly string[] hardPatterns = {
        "0-5,12-17,24-29@9|6-11,18-23,30-35@-9|0-2,18-20@8", "0-13@8|18-31@-8", "0-3,9-12,18-21,27-30@8|4-7,22-25@-9|0-8@10" };
    static readonly string[] expertPatterns = {
        "0-4,9-13,18-22,27-31@7|5-8,23-26@-8|0-10@8|18-28@-7", "0-15@7|18-33@-7|0-5,18-23@8" };

    // Tower skins: "shape angleY [x,z offsets...] [x,y,z scales...]" (offsets and scales repeat up the tower).
    static readonly string[] fruitTowers = { "Apple 8", "Strawberry 12 0,0;0.06,0;0,0.06", "Leaf 15 0,0 1,1,1;0.9,1,0.9" };
    static readonly string[] otherTowers = {
        "Cloud 6", "Gear 10", "Plus 15", "Building_1 0 0,0 1,1,1;1,1.1,1", "Dollar 9", "Fish 12", "Fan 20", "Bread 5" };
    static readonly string[] sharpTowers = { "Cutter_1 12", "Cutter_2 -12", "Cutter3 8", "star 18", "Leaf8 22", "Triangle 10" };

    // Palettes: fog base pillar stone water ground light collider colliderParent player playerBall ui | stack colours.
    static readonly string[] palettes = {
        "9fd9f5 f2efe6 5cc3e8 8c8c8c 2fa7df e8d9a8 fff4e0 e84545 ffffff ffcc33 ffffff 2f9fd8|ff6f61 ffd166 06d6a0 118ab2",
        "f7c6a3 fdf0e2 d98c5f 9a7b6a 6b3e26 c98b5a fff0e0 e84545 fdf0e2 ffd166 ffffff b5651d|ffafcc cdb4db a2d2ff bde0fe",
        "dff3ff ffffff 9ad1ff b8c7d6 7fc8ff f0f8ff e8f4ff e84545 ffffff 90e0ef ffffff 4aa3df|caf0f8 90e0ef 00b4d8 0077b6",
        "fbe3b4 fff5e1 e9a03b a0785a f4d35e e6c48a fff1d0 e84545 fff5e1 f95738 ffffff e07a1f|f95738 ee964b f4d35e 0d3b66",
        "cde8c1 f4f9ee 6ba368 7d7d6b 4f9d69 a7c957 f0ffe8 e84545 f4f9ee ffd60a ffffff 38a169|6a994e a7c957 f2e8cf bc4749",
        "c9d6ff f3f5ff 5465ff 8d99ae 3a86ff 9ef01a eef0ff e84545 f3f5ff ff006e ffffff 3a0ca3|ff006e fb5607 ffbe0b 8338ec" };
    static readonly string boostPalette = "ffe0f0 ff4fa3 ff4fa3 8c8c8c 2fa7df e8d9a8 ffffff e84545 ffd1e8 ffcc33 ffffff ff4fa3|ff4fa3 ffd1e8";

    static readonly Vector3[] basePos = { new Vector3(0, 0, 0), new Vector3(14, 0, 0), new Vector3(14, 0, 14), new Vector3(28, 0, 14) };
    static readonly float[] baseYaw = { 0, 90, 0, 90 };   // D[k]: +z, +x, +z, +x

    static void BuildWorld()
    {
        var gm = gameManager = Add<GameManager>("GameManager");
        customHaptic = Add<CustomHaptic>("CustomHaptic");
        custom_Gameanalytics = Add<Custom_Gameanalytics>("Custom_Gameanalytics");
        leaderboard = Add<Leaderboard>("Leaderboard");
        Obj("MyPurchaseDelegate").AddComponent(typeof(GameManager).Assembly.GetType("MyPurchaseDelegate"));   // internal class

        // ---- materials the palette colours (ColorAssigner) ----
        var ca = colorAssigner = Add<ColorAssigner>("ColorAssigner");
        foreach (var f in typeof(ColorAssigner).GetFields().Where(f => f.FieldType == typeof(Material))) f.SetValue(ca, W.Mat(f.Name));
        ca.DirectionalLight = Add<Light>("Directional Light", null, new Vector3(0, 10, 0));
        ca.DirectionalLight.transform.localEulerAngles = new Vector3(50, -30, 0);

        // ---- themes: terrains and water ----
        var tm = themeManager = Add<ThemeManager>("ThemeManager");
        foreach (var n in "SeaTerrain IceTerrain DesertTerrain ForestTerrain SuperBowlTerrain GreenThemeTerrain ChocolateThemeTerrain".Split(' '))
            typeof(ThemeManager).GetField(n).SetValue(tm, W.Model(n, tm.transform, new Vector3(0, -2.2f, 0), n, ca.GroundMat));
        tm.SeaWater = W.Model("SeaWater", tm.transform, new Vector3(0, -2.05f, 0), "Water", ca.WaterMat);
        tm.ChocolateWater = W.Model("ChocolateWater", tm.transform, new Vector3(0, -2.05f, 0), "Water", ca.WaterMat);
        gm.LowPolyWater = tm.SeaWater.AddComponent<LPWAsset.LowPolyWaterScript>();

        // ---- palettes ----
        var cm = colorManager = Add<ColorManager>("ColorManager");
        cm.AllColors = palettes.Select(W.Palette).ToArray();
        cm.ColorIndexes = new[] { 0, 1, 2, 3, 4, 5, 2, 4 };
        cm.BoostTheme = W.Palette(boostPalette);
        cm.BoostLightObj = Add<Light>("BoostLight", cm.transform).gameObject;
        cm.BoostLightObj.SetActive(false);

        // ---- levels: barrier patterns (prefabs) ----
        var lm = levelManager = Add<LevelManager>("LevelManager");
        lm.EasyPatterns = W.Patterns("Easy", easyPatterns);
        lm.MediumPatterns = W.Patterns("Medium", mediumPatterns);
        lm.HardPatterns = W.Patterns("Hard", hardPatterns);
        lm.ExpertPatterns = W.Patterns("Expert", expertPatterns);
        lm.SelectedPatterns = new PresetPattern[0];
        lm.HitValuesArray = lm.RewardHitValuesArray = new int[0];

        // ---- the tower: a piece prefab with one child per shape (child index = StackElementType), the tower skins ----
        var sm = stackManager = Add<StackManager>("StackManager");
        var piece = W.Prefab(Add<StackElement>("StackPiece"));
        piece.ChildsArray = Enum.GetNames(typeof(StackTower.StackElementType))
            .Select(n => { var c = W.Model(n, piece.transform, Vector3.zero, n, null); c.SetActive(false); return c; }).ToArray();
        sm.StackPrefab = piece.gameObject;
        sm.SourceMat = W.Mat("StackMat");
        sm.StackMaterials = new Material[0];
        sm.StackTowerArray = sm.StackTowerArrayV15AB = new StackTower[0];
        sm.StackTowerFruitsArrayV17AB = fruitTowers.Select(W.Tower).ToArray();
        sm.StackTowerOtherArrayV17AB = otherTowers.Select(W.Tower).ToArray();
        sm.StackTowerSharpArrayV17AB = sharpTowers.Select(W.Tower).ToArray();

        // ---- rings: the part (mesh built by RingObject), the barrier collider, TNT ----
        var rm = ringsManager = Add<RingsManager>("RingsManager");
        var part = W.Prefab(Add<RingObject>("RingPart"));
        part.gameObject.AddComponent<MeshFilter>();   // no mesh: RingObject.Awake gives each copy its own
        part.gameObject.AddComponent<MeshRenderer>().sharedMaterial = ca.ColliderMat;
        part.height = 0.5f; part.heightSegments = 1; part.radialMapping = true;
        rm.BorderPartPrefab = part.gameObject;
        var col = W.Prefab(Obj("BarrierCollider"));
        var border = W.Box(Obj("Collider", col.transform), new Vector3(0.4f, 0.5f, 0.8f), Vector3.zero);
        border.gameObject.tag = "Border";
        rm.ColliderPrefab = col;
        var tnt = W.Prefab(W.Model("TNT", null, Vector3.zero, "TNT", W.Mat("TNTMat")));
        var tntCol = Add<SphereCollider>("Collider", tnt.transform);
        tntCol.radius = 0.4f; tntCol.isTrigger = true; tntCol.gameObject.tag = "TNT";
        rm.TNTPrefab = tnt;
        rm.RingParentMat = ca.ColliderParentMat;
        rm.ColliderMat = ca.ColliderMat;
        rm.ColliderGlassMat = W.Mat("ColliderGlassMat");

        // ---- the player: skins, and the gameplay camera riding with it (poses local to the tank) ----
        var ta = tankAnimation = Add<TankAnimation>("TankAnimation", null, new Vector3(0, -1.65f, -7.5f));
        tankSkins = Obj("Skins", ta.transform);
        ta.AllTankArray = skinNames.Select((n, i) => W.Skin(n, skinKinds[i], tankSkins.transform, ca.PlayerMat)).ToArray();
        ta.DefaultSkinsArray = Enumerable.Range(0, skinNames.Length).ToArray();
        ta.NewSkinsArray = new[] { 0, 1, 2, 3, 4, 5, 7, 8, 9, 10, 11, 12, 13 };
        ta.Skins_V13Array = new[] { 0, 1, 2, 3, 4, 5, 6 };
        ta.PonyDefaultArray = ta.WhaleDefaultArray = ta.OctopusDefaultArray = ta.PigDefaultArray = ta.SeahorseDefaultArray = new int[0];
        gm.CameraParent = Obj("CameraParent", ta.transform).transform;
        var cam = Add<Camera>("Main Camera", gm.CameraParent, new Vector3(0, 5.5f, -7));
        cam.gameObject.tag = "MainCamera";
        cam.fieldOfView = 60;
        var cmr = cameraManager = cam.gameObject.AddComponent<CameraManager>();
        cmr.PlayPos = new Vector3(0, 5.5f, -7); cmr.PlayRot = new Vector3(22, 0, 0);
        cmr.ZoomedPos = new Vector3(2.6f, 1.2f, -1.5f); cmr.ZoomedRot = new Vector3(15, -60, 0);   // before the skin posing at -60
        shakeEffect = cam.gameObject.AddComponent<ShakeEffect>();
        var follow = cam.gameObject.AddComponent<SmoothFollowCSharp>();
        follow.target = ta.transform;
        follow.enabled = false;

        // ---- balls: the ball and the rugby ball; the fever bars (off in the shipped flags) ----
        var bm = ballsManager = Add<BallsManager>("BallsManager");
        bm.dotPrefab = W.Ball("Ball", "Sphere", ca.PlayerBallMat);
        bm.RugbyPrefab = W.Ball("RugbyBall", "Rugby", ca.PlayerBallMat);
        bm.V15Canvas = Obj("V15Canvas");
        Add<Image>("Bar", bm.V15Canvas.transform);
        bm.V16Canvas = Obj("V16Canvas");
        ca.BarImage = Add<Image>("Bar", bm.V16Canvas.transform);
        ca.FireBallBtnImage = bm.FireBallBtnImage = Add<Image>("FireBallBtn", bm.V16Canvas.transform, new Vector3(0, -80, 0));
        bm.PercentageText = Add<Text>("Percentage", bm.V16Canvas.transform, new Vector3(0, 40, 0));

        // ---- bases, the gem and the chest ----
        var bsm = baseManager = Add<BaseManager>("BaseManager");
        bsm.BaseArray = basePos.Select((p, k) => W.Base(k, bsm.transform, ca.BaseMat)).ToArray();
        var gem = W.Prefab(W.Model("Gem", null, Vector3.zero, "Gem", W.Mat("GemMat"))).AddComponent<Gem>();
        gem.tag = "Gem"; gem.isGem = true; gem.hitCount = 1; gem.GemsForAnimArray = new GameObject[0];
        var gemCol = gem.gameObject.AddComponent<SphereCollider>();
        gemCol.center = new Vector3(0, 0.35f, 0); gemCol.isTrigger = true;
        bsm.GemPrefab = gem;
        bsm.ChestPrefab = W.Chest();

        // ---- rocks: a pool for the bases and the environment ones (inactive: OnEnable reads ThemeManager) ----
        var rk = rockManager = Add<RockManager>("RockManager");
        rk.RockSmallArray = Enumerable.Range(0, 5).Select(i => W.Rock("Rock" + i, rk.transform, ca.StoneMat)).ToArray();
        rk.EnvironmentRockArray = Enumerable.Range(0, 3).Select(i => W.Rock("EnvironmentRock" + i, rk.transform, ca.StoneMat)).ToArray();

        // ---- particles: a system for each ParticleSystem field; the splashes under a holder the code aims ----
        var pm = particles_Manager = Add<Particles_Manager>("Particles_Manager");
        foreach (var f in typeof(Particles_Manager).GetFields().Where(f => f.FieldType == typeof(ParticleSystem)))
            f.SetValue(pm, W.Particle(f.Name, f.Name.StartsWith("Splash") ? Obj(f.Name + "Holder", pm.transform).transform : pm.transform));
        pm.ConfettiParticles = Enumerable.Range(0, 3).Select(i => W.Particle("Confetti" + i, pm.transform)).ToArray();
        foreach (var c in pm.ConfettiParticles) W.Particle("Bits", c.transform);
        pm.CubeParticleRef = W.Model("CubeParticleRef", pm.transform, Vector3.zero, "Cube", null).transform;
        pm.CubeParticleRef.gameObject.SetActive(false);
        pm.FeverModeParticle = W.Particle("FeverMode", pm.transform).gameObject;
        pm.FeverModeGatherParticle = W.Particle("FeverModeGather", pm.transform).gameObject;
        pm.FeverModeParticle.SetActive(false); pm.FeverModeGatherParticle.SetActive(false);

        // ---- sounds ----
        var am = audioManager = Add<AudioSource>("AudioManager").gameObject.AddComponent<AudioManager>();
        am.FireSound = W.Clip("Fire"); am.LevelFailSound = W.Clip("LevelFail");
        am.LevelClearSound = W.Clip("LevelClear"); am.MapLevelClear = W.Clip("MapLevelClear");
        audioManager_Pitch = Add<AudioSource>("AudioManager_Pitch").gameObject.AddComponent<AudioManager_Pitch>();
        audioManager_Pitch.perfectClips = new[] { "Perfect_C", "Perfect_D", "Perfect_E" }.Select(W.Clip).ToArray();

        // ---- screen effects: the white blink, the frame counter; the near-miss popup prefab ----
        var blink = Add<Image>("Blink", Obj("BlinkCanvas").transform);
        blinkEffect = blink.gameObject.AddComponent<BlinkEffect>();
        blinkEffect.BG = blink;
        fpsCounter = Add<FPSCounter>("FPSCounter");
        fpsCounter.FPSText = Add<Text>("FPSText", fpsCounter.transform, new Vector3(-480, 900, 0));
        var nm = nearMissEffect = W.Prefab(Add<NearMissEffect>("NearMissPopup"));
        nm.text = Add<Text>("NearMissText", nm.transform);
        nm.scoreText = Add<Text>("NearMissScore", nm.transform, new Vector3(0, -50, 0));
        nm.textOutline = nm.text.gameObject.AddComponent<Outline>();
        nm.scoreTextOutline = nm.scoreText.gameObject.AddComponent<Outline>();
    }

    // Helpers for the world's repeated shapes.
    static class W
    {
        internal static T Prefab<T>(T c) where T : Component { Host.Prefab(c.gameObject); return c; }
        internal static GameObject Prefab(GameObject go) { Host.Prefab(go); return go; }
        internal static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };
        internal static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);
        internal static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

        // A placeholder model: a named blank mesh and a material.
        internal static GameObject Model(string name, Transform parent, Vector3 pos, string mesh, Material mat)
        {
            var go = Obj(name, parent, pos);
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = mesh };
            go.AddComponent<MeshRenderer>().sharedMaterial = mat ?? Mat(name + "Mat");
            return go;
        }

        internal static BoxCollider Box(GameObject go, Vector3 size, Vector3 center)
        {
            var b = go.AddComponent<BoxCollider>();
            b.size = size; b.center = center; b.isTrigger = true;
            return b;
        }

        internal static ParticleSystem Particle(string name, Transform parent)
        {
            var ps = Add<ParticleSystem>(name, parent);
            ps.gameObject.AddComponent<ParticleSystemRenderer>().sharedMaterial = Mat(name + "Mat");
            return ps;
        }

        internal static Color32 Hex(string h) => new Color32(Convert.ToByte(h.Substring(0, 2), 16), Convert.ToByte(h.Substring(2, 2), 16), Convert.ToByte(h.Substring(4, 2), 16), 255);

        internal static ColorClass Palette(string spec)
        {
            var halves = spec.Split('|');
            var c = halves[0].Split(' ').Select(Hex).ToArray();
            var p = ScriptableObject.CreateInstance<ColorClass>();
            p.FogColor = c[0]; p.BaseColor = c[1]; p.PillarColor = c[2]; p.StoneColor = c[3]; p.WaterColor = c[4]; p.GroundColor = c[5];
            p.LightColor = c[6]; p.ColliderColor = c[7]; p.ColliderParentColor = c[8]; p.PlayerColor = c[9]; p.PlayerBallColor = c[10]; p.UIColor1 = c[11];
            p.StackArray = halves[1].Split(' ').Select(Hex).ToArray();
            return p;
        }

        internal static PresetPattern[] Patterns(string kind, string[] specs) => specs.Select((spec, i) =>
        {
            var p = Prefab(Add<PresetPattern>(kind + "Pattern" + i));
            foreach (var ring in spec.Split('|'))
            {
                var r = new PresetPattern.Ring();
                var cellsAndTime = ring.Split('@');
                foreach (var run in cellsAndTime[0].Split(','))
                {
                    var ab = run.Split('-').Select(int.Parse).ToArray();
                    for (int c = ab[0]; c <= ab[ab.Length - 1]; c++) r.partArray[c % 36] = 1;
                }
                r.rotationDuration = int.Parse(cellsAndTime[1], System.Globalization.CultureInfo.InvariantCulture);
                p.RingList.Add(r);
            }
            return p;
        }).ToArray();

        internal static StackTower Tower(string spec)
        {
            var w = spec.Split(' ');
            var t = ScriptableObject.CreateInstance<StackTower>();
            t.name = w[0];
            t.StackType = (StackTower.StackElementType)Enum.Parse(typeof(StackTower.StackElementType), w[0]);
            t.AngleY = F(w[1]);
            Vector3[] V(int i) => w.Length <= i ? new Vector3[0] : w[i].Split(';').Select(v => v.Split(',').Select(F).ToArray())
                .Select(a => a.Length == 2 ? new Vector3(a[0], 0, a[1]) : new Vector3(a[0], a[1], a[2])).ToArray();
            t.PositionArray = V(2);
            t.ScaleArray = V(3);
            return t;
        }

        // A skin, facing -z as modelled (play turns it to 180, so FirePos comes 0.8 before the tank at the balls' height).
        internal static TankElement Skin(string name, char kind, Transform parent, Material mat)
        {
            var go = Model(name, parent, Vector3.zero, name, mat);
            var te = go.AddComponent<TankElement>();
            te.myName = name;
            te.isAnimated = kind != 'n';
            te._characterBehaviour = kind == 'j' ? TankElement.CharacterBehaviour.Jumping
                : kind == 'f' ? TankElement.CharacterBehaviour.Flying : TankElement.CharacterBehaviour.NoMovement;
            te.FireNozzle = Model("FireNozzle", go.transform, Vector3.zero, name + "Nozzle", mat).transform;
            te.FirePos = Obj("FirePos", go.transform, new Vector3(0, -0.1f, -0.8f)).transform;
            te.WheelsArray = new Transform[0];
            te.MyColor = Hex(kind == 'n' ? "5a6b7c" : "ffb3c7");
            return te;
        }

        internal static GameObject Ball(string name, string mesh, Material mat)
        {
            var b = Prefab(Model(name, null, Vector3.zero, mesh, mat));
            b.AddComponent<BallElement>().GoldenMat = Mat("GoldenMat");
            b.AddComponent<SphereCollider>().isTrigger = true;
            var rb = b.AddComponent<Rigidbody>();
            rb.isKinematic = true; rb.useGravity = false;
            b.AddComponent<TrailRenderer>().sharedMaterial = mat;
            return b;
        }

        // Base k: the tower at its origin (y -2), the tank 7.5 before it along its forward, the middle of the drive 2 more.
        internal static Base Base(int k, Transform parent, Material mat)
        {
            var b = Model("Base" + k, parent, basePos[k], "Base", mat).AddComponent<Base>();
            b.transform.localEulerAngles = new Vector3(0, baseYaw[k], 0);
            b.StackPos = Obj("StackPos", b.transform, new Vector3(0, -2, 0)).transform;
            b.TankPos = Obj("TankPos", b.transform, new Vector3(0, -1.65f, -7.5f)).transform;
            b.MiddlePos = Obj("MiddlePos", b.transform, new Vector3(0, -1.65f, -9.5f)).transform;
            var sc = Add<SphereCollider>("StaticCollider", b.transform, new Vector3(0, -1.75f, 0));
            sc.radius = 1; sc.isTrigger = true; sc.gameObject.tag = "Base";
            b.StaticCollider = sc.transform;
            var canvas = Obj("Canvas", b.transform, new Vector3(0, 5, 0)).transform;
            b.HitText = Add<Text>("HitText", canvas);
            b.BossLevelText = Add<Text>("BossLevelText", canvas, new Vector3(0, 1.2f, 0));
            b.ArrowsImage = Add<Image>("Arrows", b.transform, new Vector3(0, -1.9f, -4));
            b.ArrowsImage.gameObject.SetActive(false);
            b.Arrow_HighlightColor = new Color32(120, 230, 120, 255);
            b.Arrow_DullColor = new Color32(255, 255, 255, 90);
            b.ConfettiParticlePos = new[] { new Vector3(-2, -1.5f, 1), new Vector3(2, -1.5f, 1), new Vector3(0, -1.5f, 3) }
                .Select((p, i) => Obj("Confetti" + i, b.transform, p).transform).ToArray();
            return b;
        }

        // The chest: body and door (the door swings open), the gems shown inside; 20 hits (BaseManager sets them).
        internal static Gem Chest()
        {
            var chest = Prefab(Obj("Chest")).AddComponent<Gem>();
            chest.tag = "TreasureBox";
            Box(chest.gameObject, new Vector3(1.6f, 1.2f, 1.6f), new Vector3(0, 0.6f, 0));
            chest.BodySkeleton = Model("BodySkeleton", chest.transform, Vector3.zero, "ChestBody", null);
            chest.BodyMiddle = Model("BodyMiddle", chest.transform, Vector3.zero, "ChestBodyMiddle", null);
            chest.DoorSkeleton = Model("DoorSkeleton", chest.transform, new Vector3(0, 1, -0.8f), "ChestDoor", null);
            chest.DoorMiddle = Model("DoorMiddle", chest.DoorSkeleton.transform, Vector3.zero, "ChestDoorMiddle", null);
            chest.DoorInside = Model("DoorInside", chest.DoorSkeleton.transform, Vector3.zero, "ChestDoorInside", null);
            var gems = Obj("Gems", chest.transform, new Vector3(0, 0.8f, 0)).transform;
            chest.GemsForAnimArray = Enumerable.Range(0, 5).Select(i => Model("Gem" + i, gems, new Vector3(0.25f * i - 0.5f, 0, 0), "Gem", null)).ToArray();
            chest.hitCount = 20;
            return chest;
        }

        // A rock with a model for each theme RockParentElement picks from; inactive until a base takes it.
        internal static Transform Rock(string name, Transform parent, Material mat)
        {
            var r = Obj(name, parent).AddComponent<RockParentElement>();
            r.SeaTheme = Model("SeaTheme", r.transform, Vector3.zero, "RockSea", mat);
            r.IceTheme = Model("IceTheme", r.transform, Vector3.zero, "RockIce", mat);
            r.DesertTheme = Model("DesertTheme", r.transform, Vector3.zero, "RockDesert", mat);
            r.ForestTheme = Model("ForestTheme", r.transform, Vector3.zero, "RockForest", mat);
            r.ChocolateTheme = Model("ChocolateTheme", r.transform, Vector3.zero, "RockChocolate", mat);
            r.gameObject.SetActive(false);
            return r.transform;
        }
    }
}

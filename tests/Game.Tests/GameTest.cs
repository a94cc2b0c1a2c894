// The tests' shared base: each test boots the game as Player does, on a fresh PlayerPrefs file, keeps every line
// printed, drives it with Player's commands, and fails when a script exception was printed during its run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly List<string> Lines = new List<string>();
    protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest() => Boot();

    // Starts (again) as Player does, on this test's prefs file.
    protected void Boot(string language = "English")
    {
        Host.Output = Lines.Add;
        Host.FrameTime = 1 / 60f;
        VoodooSauce.PayNextPurchase = VoodooSauce.NoRewardedVideo = false;
        Program.Boot(PrefsFile, language);
    }

    // Loads the scene again, as SceneManager.LoadScene(0) does, and runs a frame (for prefs set by the test).
    protected void Reload()
    {
        Host.LoadScene();
        Host.Frame();
    }

    protected void Run(params string[] commands)
    {
        foreach (var c in commands) Assert.True(Commands.Run(c));
    }

    // The text `show` prints at the path ending in name ("Menu/TapToPlay"), or null when it is not on screen.
    protected string Shown(string name)
    {
        int mark = Lines.Count;
        Run("show");
        return Lines.Skip(mark).Where(l => l.Contains(": ")).Select(l => (path: l.Substring(0, l.IndexOf(": ")), text: l.Substring(l.IndexOf(": ") + 2)))
            .Where(p => p.path == name || p.path.EndsWith("/" + name)).Select(p => p.text).FirstOrDefault();
    }

    protected static GameObject Find(string path) =>
        Host.LiveObjects().FirstOrDefault(g => { var p = PathOf(g); return p == path || p.EndsWith("/" + path); });

    protected static bool OnScreen(string path) => Find(path) is GameObject g && g.activeInHierarchy;

    protected static string PathOf(GameObject go)
    {
        string p = go.name;
        for (var t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
        return p;
    }

    protected static IEnumerable<T> All<T>() where T : Component =>
        Host.LiveObjects().SelectMany(g => g.GetComponents<T>());

    // The shortest turn from one angle to another, in degrees (-180 to 180).
    protected static float Turned(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    protected static int Pref(string key, int fallback = 0) => PlayerPrefs.GetInt(key, fallback);

    // Lines printed since mark that start with the device tag, e.g. "[billing]".
    protected List<string> Device(string tag, int mark = 0) => Lines.Skip(mark).Where(l => l.StartsWith("[" + tag + "] ")).ToList();

    // Taps Play on the map menu and waits for the tower to rise and the camera to settle.
    protected void Play()
    {
        Run("wait 1", "press PlayBtn", "wait 3");
        Assert.True(StackManager.instance.isStackOut);
        Assert.NotNull(BallsManager.instance.thisUpdate);
    }

    // Sends the next unfired ball straight to a point (into a collider), through the engine's trigger physics.
    protected GameObject ShootAt(Vector3 point)
    {
        var balls = BallsManager.instance;
        var ball = balls.BallsList[balls.counter++];
        ball.GetComponent<BallElement>().Fire(0);
        ball.transform.DOKill();
        ball.transform.position = point;
        Host.Frame();
        return ball;
    }

    protected GameObject Shoot(Component target) => ShootAt(target.GetComponent<Collider>() is SphereCollider s
        ? target.transform.TransformPoint(s.center) : target.GetComponent<Collider>() is BoxCollider b ? target.transform.TransformPoint(b.center) : target.transform.position);

    // Knocks down the current tower, a ball into its base for each piece; the rings go down with the last.
    protected void KnockDownTower()
    {
        int n = LevelManager.instance.HitValuesArray[LevelManager.instance.currentPatternNo];
        var target = BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].StaticCollider;
        for (int i = 0; i < n; i++) Shoot(target);
        Assert.Empty(StackManager.instance.stackList);
    }

    // The first level from `from` on whose seeded build has that many sub-levels.
    protected static int LevelWith(int subLevels, int from)
    {
        int level = Enumerable.Range(from, 60).First(l =>
        {
            PlayerPrefs.SetInt("CurrentLevel", l);
            LevelManager.instance.CreateNewLevel();
            return LevelManager.instance.subLevelCount == subLevels;
        });
        PlayerPrefs.SetInt("CurrentLevel", 1);
        return level;
    }

    // The level fail screen as the scene would hold it (the shipped flags never build one): texts and buttons.
    protected static LevelFailScreen NewLevelFailScreen()
    {
        var go = new GameObject("LevelFailScreen");
        go.transform.SetParent(Menu.instance.transform.parent.parent, false);
        var screen = go.AddComponent<LevelFailScreen>();
        GameObject Child(string name) { var c = new GameObject(name); c.transform.SetParent(go.transform, false); return c; }
        screen.scoreText = Child("Score").AddComponent<Text>();
        screen.BestScoreText = Child("BestScore").AddComponent<Text>();
        screen.RateBtn = Child("RateBtnFail").AddComponent<Button>();
        screen.RateBtn.onClick.AddListener(screen.RateBtnClick);
        screen.LeaderboardBtn = Child("LeaderboardBtnFail").AddComponent<Button>();
        Host.Frame();
        return screen;
    }

    public virtual void Dispose()
    {
        var errors = Host.Errors.ToList();
        Host.FrameTime = 1 / 60f;
        VoodooSauce.PayNextPurchase = VoodooSauce.NoRewardedVideo = false;
        Host.Reset();
        Host.Output = Console.WriteLine;
        try { File.Delete(PrefsFile); } catch (IOException) { }
        Assert.True(errors.Count == 0, "script exceptions:\n" + string.Join("\n", errors));
    }
}

// The typed commands of the player, one a line: wait S, hold S, drag X1 Y1 X2 Y2 S, press NAME, center N, show, quit.
// Each is echoed ("> press PlayBtn") before it runs. Screen points are pixels of the 1080 x 1920 portrait screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    const string Usage = "commands: wait S | hold S | drag X1 Y1 X2 Y2 S | press NAME | center N | show | quit";

    /// <summary>Runs one command line; false for quit.</summary>
    public static bool Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        Host.Print("> " + line);
        var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "wait": Host.Run(F(w[1])); break;
                case "hold": Hold(F(w[1])); break;
                case "drag": Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), F(w[5])); break;
                case "press": Press(string.Join(" ", w.Skip(1))); break;
                case "center": Center(int.Parse(w[1], CultureInfo.InvariantCulture)); break;
                case "show": Show(); break;
                case "quit": return false;
                default: Host.Print("unknown command " + w[0] + "; " + Usage); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
        {
            Host.Print("bad arguments: " + line + "; " + Usage);
        }
        return true;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // A finger on the centre of the screen for S seconds, then lifted (the lift shows in the next frames).
    static void Hold(float seconds)
    {
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Host.SetPointer(true, centre);
        Host.Run(seconds);
        Host.SetPointer(false, centre);
        Host.Frame();
        Host.Frame();
    }

    // Down at a, moving evenly to b over S seconds, then up.
    static void Drag(Vector2 a, Vector2 b, float seconds)
    {
        Host.SetPointer(true, a);
        Host.Frame();
        int n = Math.Max(1, (int)Math.Round(seconds / Host.FrameTime));
        for (int i = 1; i <= n; i++)
        {
            Host.SetPointer(true, Vector2.Lerp(a, b, i / (float)n));
            Host.Frame();
        }
        Host.SetPointer(false, b);
        Host.Frame();
    }

    // The object's path in the hierarchy: names joined by '/'.
    static string PathOf(GameObject go)
    {
        string p = go.name;
        for (var t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
        return p;
    }

    // Active, and not shrunk to nothing (a scale of zero, its own or a parent's).
    static bool OnScreen(GameObject go) => go.activeInHierarchy && go.transform.lossyScale.x != 0 && go.transform.lossyScale.y != 0;

    static bool EndsIn(string path, string name) => path == name || path.EndsWith("/" + name);

    // Presses the button (Button and/or EventTrigger) whose path ends in name, if it is on screen, then runs a frame.
    static void Press(string name)
    {
        GameObject hidden = null;
        foreach (var go in Host.LiveObjects())
        {
            var button = go.GetComponent<Button>();
            var trigger = go.GetComponent<EventTrigger>();
            if ((button == null && trigger == null) || !EndsIn(PathOf(go), name)) continue;
            if (!OnScreen(go) || (button != null && !button.IsInteractable())) { hidden = hidden ?? go; continue; }
            // As Unity's event system does, a handler's exception is printed and the game goes on.
            try { if (button != null) button.onClick.Invoke(); } catch (Exception e) { Host.Report(e); }
            try
            {
                if (trigger != null)
                    foreach (var entry in trigger.triggers.ToList()) entry.callback.Invoke(new BaseEventData(EventSystem.current));
            }
            catch (Exception e) { Host.Report(e); }
            Host.Frame();
            return;
        }
        Host.Print(hidden != null ? "press " + name + ": refused, " + PathOf(hidden) + " is not on screen" : "press " + name + ": no such button");
    }

    // Centres item n (0 first) of the skin carousel, as a swipe in NGUI's scroll view does, then runs a frame.
    static void Center(int n)
    {
        var centre = Host.LiveObjects().Select(g => g.GetComponent<UICenterOnChild>()).FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy);
        if (centre == null) { Host.Print("center: refused, the carousel is not on screen"); return; }
        var items = Enumerable.Range(0, centre.transform.childCount).Select(centre.transform.GetChild).Where(t => t.gameObject.activeSelf).ToList();
        if (n < 0 || n >= items.Count) { Host.Print("center: no item " + n + " (0 to " + (items.Count - 1) + ")"); return; }
        centre.CenterOn(items[n]);
        Host.Frame();
    }

    // Prints the screen: every active text (uGUI Text and NGUI UILabel) with its path.
    static void Show()
    {
        foreach (var go in Host.LiveObjects())
        {
            if (!OnScreen(go)) continue;
            foreach (var t in go.GetComponents<Text>()) if (t.enabled) Line(go, t.text);
            foreach (var l in go.GetComponents<UILabel>()) if (l.enabled) Line(go, l.text);
        }
    }

    static void Line(GameObject go, string text) => Host.Print(PathOf(go) + ": " + text.Replace("\r", "").Replace("\n", " "));
}

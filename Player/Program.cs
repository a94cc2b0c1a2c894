// The start: what Unity's player does for the game, headless. Boots the scene (Boot) and then runs the commands
// typed on standard input (Commands) until quit or end of input. Options: --prefs FILE (the PlayerPrefs file, so a
// second start remembers), --language NAME (the device language, a SystemLanguage name), --fps N (the device's frames
// per second, 60 by default).
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = "playerprefs.json", language = "English";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--language" && i + 1 < args.Length) language = args[++i];
            else if (args[i] == "--fps" && i + 1 < args.Length && float.TryParse(args[++i], NumberStyles.Float, CultureInfo.InvariantCulture, out float fps) && fps > 0)
                Host.FrameTime = 1 / fps;
            else
            {
                Console.Error.WriteLine("usage: Player [--prefs FILE] [--language NAME] [--fps N]");
                return 2;
            }
        }
        Boot(prefs, language);
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Commands.Run(line)) break;
        return 0;
    }

    /// <summary>Starts afresh: player settings (ProjectSettings.json beside the program), the PlayerPrefs file, the
    /// device language; registers the scene, loads it and runs one frame.</summary>
    public static void Boot(string prefsFile = "playerprefs.json", string language = "English")
    {
        Host.Reset();
        using (var settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ProjectSettings.json"))))
        {
            Host.Identifier = settings.RootElement.GetProperty("identifier").GetString();
        }
        Host.PrefsFile = prefsFile;
        if (!Enum.TryParse(language, true, out SystemLanguage lang) || !Enum.IsDefined(typeof(SystemLanguage), lang))
        {
            Host.Print("unknown language " + language + ": Unknown");
            lang = SystemLanguage.Unknown;
        }
        Host.Language = lang;
        Host.RegisterScene(Scene.Build);
        Host.LoadScene();
        Host.Frame();
    }
}

using UnityEngine;

/// <summary>
/// Reports the level reached to the platform's leaderboard and opens it, through Unity's Social API.
/// </summary>
public class Leaderboard : MonoBehaviour
{
    public static Leaderboard instance;

    public string leaderboardID = "level_reached";

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void SendScoreLeaderboard(int _level)
    {
        // The service prints its own refusal; only a success is worth a log line here.
        Social.ReportScore(_level, leaderboardID, (bool success) =>
        {
            if (success)
                print("Leaderboard: level " + _level + " reported");
        });
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}

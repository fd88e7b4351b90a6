/*
 * Leaderboards and achievements through UnityEngine.Social. Nothing is sent unless the player is
 * signed in and has not cancelled or logged out of the game service.
 */
using UnityEngine;

public class GameServicesManager
{
    private static GameServicesManager _instance = null;

    public static GameServicesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameServicesManager();
            }
            return _instance;
        }
    }

    private bool canSend()
    {
        return Social.localUser.authenticated && User.Instance.canLoginToGS();
    }

    public void submitScore(string leaderboard, int score)
    {
        if (canSend())
        {
            Social.ReportScore(score, leaderboard, ok => { });
        }
    }

    public void increaseAchievement(string id, int steps)
    {
        if (canSend())
        {
            Social.ReportProgress(id, steps, ok => { });
        }
    }

    public void unlockAchievement(string id)
    {
        if (canSend())
        {
            Social.ReportProgress(id, 100.0, ok => { });
        }
    }
}

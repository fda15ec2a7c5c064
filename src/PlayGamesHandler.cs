/*
 * Wraps the engine's Social API for sign-in, leaderboards and achievements, and persists across
 * scene loads. Authenticate does nothing while the player is signed in or a sign-in is under way,
 * and it relabels the menu's button to SIGN OUT on success. UnlockAchievement reports full
 * progress only when the player is signed in.
 */
using UnityEngine;

/// <summary>
/// Persistent Play Games handler over the engine's Social sign-in. Keeps which continuous-acceleration
/// achievements were reported this session, so a race does not report them again.
/// </summary>
public class PlayGamesHandler : MonoBehaviour
{
    public static PlayGamesHandler Instance;

    public bool COntinueAccelration_100_flag;
    public bool COntinueAccelration_150_flag;
    public bool COntinueAccelration_200_flag;

    public bool Authenticating { get; private set; }
    public bool Authenticated => Social.localUser.authenticated;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Authenticate()
    {
        if (Authenticated || Authenticating)
        {
            return;
        }
        Authenticating = true;
        Social.localUser.Authenticate(success =>
        {
            Authenticating = false;
            if (success && ShowCaseHandler.instance != null)
            {
                ShowCaseHandler.instance.playGames_Sign_inOut_BTntext.text = "SIGN OUT";
            }
        });
    }

    public void SignOut()
    {
        Social.localUser.SignOut();
    }

    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    public void UnlockAchievement(string id)
    {
        if (!Authenticated)
        {
            return;
        }
        Social.ReportProgress(id, 100.0, success =>
        {
            if (success)
            {
                // A successful report sets the flag for whichever of the three speed ids it
                // matches; these flags are never cleared here.
                COntinueAccelration_100_flag |= id == "ACHIEVEMENT_SPEED_100_ID";
                COntinueAccelration_150_flag |= id == "ACHIEVEMENT_SPEED_150_ID";
                COntinueAccelration_200_flag |= id == "ACHIEVEMENT_SPEED_200_ID";
            }
        });
    }
}

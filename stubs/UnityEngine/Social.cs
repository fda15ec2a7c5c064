// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms), the sign-in service behind Play Games:
// it signs in on the next frame, reports achievements while signed in, and logs what it shows.
using System;

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        internal static LocalUser current = new LocalUser();
        public bool authenticated { get; private set; }
        public string userName => authenticated ? "Player" : "";

        public void Authenticate(Action<bool> callback)
        {
            EngineLoop.Later(() =>
            {
                authenticated = true;
                EngineLoop.Report("Social: signed in as " + userName);
                callback(true);
            });
        }

        /// <summary>Not in Unity's interface; Play Games adds sign-out.</summary>
        public void SignOut()
        {
            authenticated = false;
            EngineLoop.Report("Social: signed out");
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static LocalUser localUser => LocalUser.current;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok) EngineLoop.Report("Social: achievement " + achievementID + " " + progress + "%");
            callback(ok);
        }

        public static void ShowAchievementsUI() => EngineLoop.Report("Social: achievements shown");
        public static void ShowLeaderboardUI() => EngineLoop.Report("Social: leaderboard shown");
    }
}

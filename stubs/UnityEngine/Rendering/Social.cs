// Engine stand-in: UnityEngine.Social and UnityEngine.SocialPlatforms. No game-center or play-games
// service stands behind it here: sign-in fails, no scores load and reports fail, as on a device that
// is not signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        }

        private static readonly ILocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }

        public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }

        public static void ShowLeaderboardUI() { Debug.Log("ShowLeaderboardUI: no leaderboard service"); }
    }
}

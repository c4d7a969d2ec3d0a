// Plain stand-in for the GooglePlayGames sign-in and leaderboard service: reaches no server; signing in
// always succeeds and each board keeps its best score in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public ILocalUser localUser { get { return user; } }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            Social.Active = instance;
            return instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }
            if (!best.TryGetValue(board, out long old) || score > old) best[board] = score;
            callback(true);
        }

        /// <summary>
        /// Only logs the best score stored in memory, whereas the real method opens the Google Play
        /// Games leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string board)
        {
            Debug.Log(best.TryGetValue(board, out long score)
                ? "Leaderboard " + board + ": best score " + score
                : "Leaderboard " + board + ": no scores yet");
        }

        public void SignOut() { user.authenticated = false; }
    }
}

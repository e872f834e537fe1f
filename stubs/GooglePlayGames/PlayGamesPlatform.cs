// Stand-in of Google Play Games (a sign-in and leaderboard service that is not rebuilt here): a local
// player signs in at once, each board keeps its best score, and the leaderboard screen is a log line.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated;

            /// <summary>
            /// Sign-in succeeds at once here, with no prompt or server. In Play Games it goes
            /// through the service and can report failure.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        private readonly LocalUser user = new LocalUser();
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        public ILocalUser localUser => user;

        /// <summary>
        /// The configuration argument is ignored here.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
                bestScores[board] = Math.Max(score, bestScores.GetValueOrDefault(board));
            callback(user.authenticated);
        }

        public void ShowLeaderboardUI(string board) =>
            Debug.Log("Leaderboard " + board + ": " + (bestScores.TryGetValue(board, out long best) ? "local player " + best : "no scores"));

        public void SignOut() => user.authenticated = false;
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

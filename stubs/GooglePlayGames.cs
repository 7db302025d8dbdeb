// Stand-in for the Google Play Games plug-in, the sign-in and leaderboards service: sign-in succeeds,
// each leaderboard keeps the best score reported to it, and showing them prints them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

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

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static bool DebugLogEnabled;
        readonly Dictionary<string, long> boards = new Dictionary<string, long>();
        bool authenticated;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();
        public static void Activate() => Social.Active = Instance;
        public bool IsAuthenticated() => authenticated;
        public ILocalUser localUser => this;

        /// <summary>
        /// The callback runs before Authenticate returns, where the plug-in calls back later, once
        /// the service answers.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            boards[board] = Math.Max(score, boards.GetValueOrDefault(board, long.MinValue));
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            foreach (var b in boards)
                Debug.Log("Leaderboard " + b.Key + ": " + b.Value);
        }
    }
}

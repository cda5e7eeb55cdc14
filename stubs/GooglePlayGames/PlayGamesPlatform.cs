// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform (outside code, not available here): the social platform of the
// device's local player (shared with Unity's Local platform); scores reported are kept in memory and loaded back, ranked.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration = PlayGamesClientConfiguration.DefaultConfiguration;

        private PlayGamesPlatform()
        {
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        /// <summary>
        /// The configuration is only stored, and a new instance replaces any earlier one.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
            instance = new PlayGamesPlatform();
        }

        // Makes Google Play Games the active social platform (Social.Active).
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return SocialStore.User; }
        }

        public void SignOut()
        {
            SocialStore.User.authenticated = false;
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            SocialStore.LoadUsers(userIDs, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            SocialStore.ReportProgress(achievementID, progress, callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            SocialStore.ReportScore(score, board, callback);
        }

        /// <summary>
        /// Only writes a log line; the Play Games achievements screen is not shown.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGames ShowAchievementsUI");
        }

        // The board's scores best first; PlayerCentered gives the rowCount rows around the local player.
        // The time span and collection do not narrow the one device's scores.
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            if (callback == null)
            {
                return;
            }
            if (!SocialStore.User.authenticated)
            {
                callback(new LeaderboardScoreData(leaderboardId, ResponseStatus.NotAuthorized));
                return;
            }
            List<IScore> ranked = SocialStore.Ranked(leaderboardId);
            LeaderboardScoreData data = new LeaderboardScoreData(leaderboardId, ResponseStatus.Success);
            data.Title = leaderboardId;
            data.ApproximateCount = (ulong)ranked.Count;

            int playerIndex = ranked.FindIndex(s => s.userID == SocialStore.User.id);
            data.PlayerScore = playerIndex >= 0
                ? ranked[playerIndex]
                : new Score(leaderboardId, 0, SocialStore.User.id, DateTime.MinValue, 0);

            int first = 0;
            if (start == LeaderboardStart.PlayerCentered && playerIndex >= 0)
            {
                first = Math.Max(0, Math.Min(playerIndex - rowCount / 2, ranked.Count - rowCount));
            }
            int count = Math.Max(0, Math.Min(rowCount, ranked.Count - first));
            data.Scores = ranked.GetRange(first, count).ToArray();
            callback(data);
        }
    }
}

// Stand-in for Unity's UnityEngine.SocialPlatforms.Local platform (engine code, not available here): sign-in succeeds as the
// local player (id "local", name "Player"); reported scores and achievement progress are kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.SocialPlatforms
{
    public class Local : ISocialPlatform
    {
        public ILocalUser localUser
        {
            get { return SocialStore.User; }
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

        public void ShowAchievementsUI()
        {
            Debug.Log("Social ShowAchievementsUI");
        }
    }

    internal class LocalUser : ILocalUser
    {
        private Texture2D avatar;

        public string userName
        {
            get { return "Player"; }
        }

        public string id
        {
            get { return "local"; }
        }

        public bool authenticated { get; internal set; }

        // A blank picture, there once signed in.
        public Texture2D image
        {
            get
            {
                if (!authenticated)
                {
                    return null;
                }
                if (avatar == null)
                {
                    avatar = new Texture2D(64, 64);
                }
                return avatar;
            }
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true, null);
            }
        }
    }

    internal class Score : IScore
    {
        public Score(string leaderboardID, long value, string userID, DateTime date, int rank)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
            this.userID = userID;
            this.date = date;
            this.rank = rank;
        }

        public string leaderboardID { get; set; }
        public long value { get; set; }
        public DateTime date { get; private set; }
        public string userID { get; private set; }
        public int rank { get; private set; }

        public string formattedValue
        {
            get { return value.ToString(CultureInfo.InvariantCulture); }
        }
    }

    // The one device's social state, shared by Unity's Local platform and the Google Play Games stand-in.
    internal static class SocialStore
    {
        public static readonly LocalUser User = new LocalUser();

        // Per leaderboard id: user id -> best score and when it was set.
        private static readonly Dictionary<string, Dictionary<string, Score>> boards = new Dictionary<string, Dictionary<string, Score>>();
        private static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static void Reset()
        {
            User.authenticated = false;
            boards.Clear();
            achievements.Clear();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = User.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                Dictionary<string, Score> scores;
                if (!boards.TryGetValue(board, out scores))
                {
                    scores = new Dictionary<string, Score>();
                    boards[board] = scores;
                }
                Score old;
                // As a leaderboard does, the best (highest) score of a player is kept.
                if (!scores.TryGetValue(User.id, out old) || score > old.value)
                {
                    // The stored rank stays 0; only Ranked builds new scores that carry ranks from
                    // 1.
                    scores[User.id] = new Score(board, score, User.id, DateTime.Now, 0);
                }
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = User.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double old;
                if (!achievements.TryGetValue(achievementID, out old) || progress > old)
                {
                    achievements[achievementID] = progress;
                }
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            List<IUserProfile> users = new List<IUserProfile>();
            if (userIDs != null)
            {
                foreach (string userID in userIDs)
                {
                    // Only the local player's id finds a profile. Other ids are dropped, so the
                    // array can be shorter than userIDs or empty.
                    if (userID == User.id)
                    {
                        users.Add(User);
                    }
                }
            }
            if (callback != null)
            {
                callback(users.ToArray());
            }
        }

        // The board's scores, best first, ranked from 1.
        public static List<IScore> Ranked(string board)
        {
            List<Score> sorted = new List<Score>();
            Dictionary<string, Score> scores;
            if (board != null && boards.TryGetValue(board, out scores))
            {
                sorted.AddRange(scores.Values);
            }
            // Higher values come first, and equal values go to the earlier date. For example, 50
            // set before another 50 ranks 1, and the later one ranks 2.
            sorted.Sort((a, b) => b.value != a.value ? b.value.CompareTo(a.value) : a.date.CompareTo(b.date));
            List<IScore> ranked = new List<IScore>();
            for (int i = 0; i < sorted.Count; i++)
            {
                ranked.Add(new Score(board, sorted[i].value, sorted[i].userID, sorted[i].date, i + 1));
            }
            return ranked;
        }
    }
}

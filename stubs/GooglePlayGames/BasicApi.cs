// Stand-in for Google Play Games' GooglePlayGames.BasicApi (outside code, not available here): client configuration, leaderboard enums and data.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public class Builder
        {
            /// <summary>
            /// The stub's builder carries no settings, so this always gives a default
            /// configuration; the plugin's configuration keeps what its builder was given.
            /// </summary>
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        LicenseCheckFailed = -1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5
    }

    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData(string leaderboardId, ResponseStatus status)
        {
            Id = leaderboardId;
            Status = status;
            Scores = new IScore[0];
        }

        public bool Valid
        {
            get { return Status == ResponseStatus.Success || Status == ResponseStatus.SuccessWithStale; }
        }

        public ResponseStatus Status { get; internal set; }
        public string Id { get; internal set; }
        public string Title { get; internal set; }
        public ulong ApproximateCount { get; internal set; }
        public IScore PlayerScore { get; internal set; }
        public IScore[] Scores { get; internal set; }
    }
}

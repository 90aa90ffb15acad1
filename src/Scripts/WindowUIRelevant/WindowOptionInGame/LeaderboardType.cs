/// <summary>The leaderboard's pages.</summary>
public enum LeaderboardType
{
    Power,
    Gold,
    Friend,
}

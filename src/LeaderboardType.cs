/// <summary>
/// Which Steam leaderboard a leaderboard screen shows: the season's or the week's.
/// </summary>
public enum LeaderboardType
{
    Current,
    Weekly
}

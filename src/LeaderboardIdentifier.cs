/// <summary>
/// Leaderboards by name; LeaderboardsIdMap turns WORLD_RANKING into its lowercase string id.
/// </summary>
public enum LeaderboardIdentifier
{
	WORLD_RANKING
}

public static class LeaderboardsIdMap
{
	/// <summary>
	/// WORLD_RANKING gives "leaderboard_world_ranking".
	/// </summary>
	public static string GetLeaderboardId(LeaderboardIdentifier id)
	{
		return "leaderboard_" + id.ToString().ToLower();
	}
}

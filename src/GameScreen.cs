/// <summary>
/// Screens named in analytics events; Log prints each one by its name.
/// </summary>
public enum GameScreen
{
	MainMenu,
	Store,
	GameOver,
	Continue,
	Pause,
	Roulette,
	TournamentLocal,
	TournamentFriends,
	SocialAchievements,
	SocialLeaderboards
}

using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
	static TournamentUIController Tournament(GameObject root)
	{
		TournamentUIController tournament = Menu<TournamentUIController>(root, "Tournament", GameStateType.NONE);
		GameObject go = tournament.gameObject;
		go.AddComponent<GraphicRaycaster>();
		tournament.localLeaderboard = Leaderboard(go, "LocalLeaderboard");
		tournament.friendsLeaderboard = Leaderboard(go, "FriendsLeaderboard");
		tournament.fbConnectPanelPrefab = Prefab("FacebookConnectPanel");
		Button(tournament.fbConnectPanelPrefab, "TournamentConnect", tournament.OnFacebookConnectClick);
		tournament.localTabButton = Button(go, "LocalTab", tournament.ShowLocalLeaderboard);
		tournament.friendsTabButton = Button(go, "FriendsTab", tournament.ShowFriendsLeaderboard);
		Button(go, "Quit", tournament.OnQuitButtonClick);
		Button(go, "RestartTournament", tournament.OnRestartLocalTournamentClick);
		return tournament;
	}

	static LeaderboardViewUI Leaderboard(GameObject parent, string name)
	{
		LeaderboardViewUI board = Add<LeaderboardViewUI>(parent, name);
		board.timerView = Add<LeaderboardTimerViewUI>(board.gameObject, "Timer");
		board.badgesByPosition = Sprites("Badges/", "Gold", "Silver", "Bronze", "Other", "Last");
		GameObject item = Prefab(name + "Item");
		item.AddComponent<Animator>();
		LeaderboardItemViewUI row = item.AddComponent<LeaderboardItemViewUI>();
		row.prizeIconsByPosition = Sprites("Prizes/", "First", "Second", "Third");
		row.positionMarksByPosition = Sprites("Marks/", "First", "Second", "Third");
		row.playerBackgroundsSprite = Sprites("Backgrounds/", "Prize", "NoPrize");
		board.itemPrefab = item;
		board.emptyLeaderboardPrefab = Prefab(name + "Empty");
		board.newChampionshipPanelPrefab = Prefab(name + "NewChampionship");
		board.newChampionshipPanelPrefab.AddComponent<LeaderboardPanelView>();
		board.finishedChampionshipPanelPrefab = Prefab(name + "FinishedChampionship");
		board.finishedChampionshipPanelPrefab.AddComponent<ChampionshipFinishedLeaderboardPanelView>();
		return board;
	}

	static Sprite[] Sprites(string folder, params string[] names)
	{
		return Array.ConvertAll(names, n => Resources.Load<Sprite>(folder + n));
	}
}

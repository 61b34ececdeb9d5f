/*
 * Builds the tournament screen: a menu with its own Show and Hide clips, buttons for the tabs,
 * Facebook connect and quit, two leaderboards, and a prefab for the connect panel. Leaderboard
 * assembles each board's views and also builds its row prefab and two championship panel prefabs.
 * All of these names are derived from the board's name, so the local and friends boards get
 * separate prefabs. Sprite arrays are loaded from resource folders in a fixed order, and the views
 * index into them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
	/// <summary>
	/// The tournament screen: local and friends tabs, each a leaderboard. Its Show clip ends by
	/// showing the current board's content.
	/// </summary>
	static TournamentUIController Tournament(GameObject root)
	{
		// A showTime of 0 makes Menu skip its own clips, so the Show clip can be registered below
		// with an extra event.
		TournamentUIController tournament = Menu<TournamentUIController>(root, "Tournament", GameStateType.NONE, null, 0f);
		GameObject go = tournament.gameObject;
		// Show raises both its completion event and ShowCurrentLeaderboardContent at its end, 0.35
		// seconds in.
		go.GetComponent<Animator>()
			.Clip("Show", 0.35f, ("OnShowAnimationCompleted", 0.35f, null), ("ShowCurrentLeaderboardContent", 0.35f, null))
			.Clip("Hide", 0.35f, ("OnHideAnimationCompleted", 0.35f, null));
		go.AddComponent<GraphicRaycaster>();
		tournament.localTabButton = Button(go, "LocalTab", tournament.ShowLocalLeaderboard);
		tournament.friendsTabButton = Button(go, "FriendsTab", tournament.ShowFriendsLeaderboard);
		// Only the button's GameObject is kept here.
		tournament.buttonFbConnect = Button(go, "FacebookConnect", tournament.OnFacebookConnectClick).gameObject;
		Button(go, "Quit", tournament.OnQuitButtonClick);
		tournament.localLeaderboard = Leaderboard(go, "LocalLeaderboard");
		tournament.friendsLeaderboard = Leaderboard(go, "FriendsLeaderboard");
		// Each connect panel built from this prefab has its own button wired to the same connect
		// handler as the tab screen.
		tournament.fbConnectPanelPrefab = Prefab("FacebookConnectPanel");
		Label(tournament.fbConnectPanelPrefab, "ConnectText", "CONNECT TO PLAY WITH YOUR FRIENDS");
		Button(tournament.fbConnectPanelPrefab, "TournamentConnect", tournament.OnFacebookConnectClick);
		return tournament;
	}

	/// <summary>
	/// A board: title, timer and daily reward over its content (the player's position, the sliding
	/// panel of rows and the panels' place), with the row and panel prefabs.
	/// </summary>
	static LeaderboardViewUI Leaderboard(GameObject parent, string name)
	{
		LeaderboardViewUI board = Add<LeaderboardViewUI>(parent, name);
		GameObject go = board.gameObject;
		board.title = Label(go, "Title", "");
		LeaderboardTimerViewUI timer = Add<LeaderboardTimerViewUI>(go, "Timer");
		timer.animator = timer.gameObject.AddComponent<Animator>();
		// The timer and the daily reward share a single Animator.
		timer.dailyRewardAnimator = timer.animator;
		timer.timerPanel = Go("TimerPanel", timer.gameObject);
		timer.endsInText = Label(timer.timerPanel, "EndsIn", "ENDS IN");
		timer.nextInText = Label(timer.timerPanel, "NextIn", "NEXT IN");
		timer.closedText = Label(timer.timerPanel, "Closed", "CLOSED");
		timer.timer = Label(timer.timerPanel, "Time", "");
		timer.dailyRewardTick = Go("RewardTick", timer.gameObject);
		board.timerView = timer;
		board.dailyRewardPanel = Go("DailyReward", go);
		board.dayNumText = Label(board.dailyRewardPanel, "Day", "");
		board.prizeText = Label(board.dailyRewardPanel, "Prize", "");
		board.content = Go("Content", go);
		board.positionPanel = Go("PlayerPosition", board.content);
		board.badge = Add<Image>(board.positionPanel, "Badge");
		board.positionText = Label(board.positionPanel, "Position", "");
		board.positionPosfix = Label(board.positionPanel, "Posfix", "");
		board.leaderboardPanel = Go("Panel", board.content);
		board.itemsContainer = Go("Items", board.leaderboardPanel);
		board.panelsContainer = Go("Panels", board.content);
		// The five badges load in this order: "Badges/Gold", "Badges/Silver", "Badges/Bronze",
		// "Badges/Other" and "Badges/Last".
		board.badgesByPosition = Sprites("Badges/", "Gold", "Silver", "Bronze", "Other", "Last");

		// Prefab names follow the board's name, for example "LocalLeaderboardItem".
		GameObject item = Prefab(name + "Item");
		LeaderboardItemViewUI row = item.AddComponent<LeaderboardItemViewUI>();
		row.content = Go("Row", item);
		row.position = Label(row.content, "Rank", "");
		row.userName = Label(row.content, "Name", "");
		row.score = Label(row.content, "Score", "");
		row.prizeIconsByPosition = Sprites("Prizes/", "First", "Second", "Third");
		row.positionMarksByPosition = Sprites("Marks/", "First", "Second", "Third");
		row.playerBackgroundsSprite = Sprites("Backgrounds/", "Prize", "NoPrize");
		board.itemPrefab = item;
		// Only the gameObject is stored, for example "LocalLeaderboardNewChampionship".
		board.newChampionshipPanelPrefab = ChampionshipPanel<LeaderboardPanelView>(name + "NewChampionship", "NEW CHAMPIONSHIP").gameObject;
		ChampionshipFinishedLeaderboardPanelView finished = ChampionshipPanel<ChampionshipFinishedLeaderboardPanelView>(name + "FinishedChampionship", "CHAMPIONSHIP WON");
		// The finished panel adds a countdown with its own time label.
		finished.timerView = Add<LeaderboardSimpleTimerViewUI>(finished.gameObject, "NextChampionship");
		finished.timerView.timer = Label(finished.timerView.gameObject, "Time", "");
		board.finishedChampionshipPanelPrefab = finished.gameObject;
		return board;
	}

	/// <summary>
	/// A panel over the board whose Show clip calls back when it ends.
	/// </summary>
	static T ChampionshipPanel<T>(string name, string text) where T : LeaderboardPanelView
	{
		// The Show clip lasts 1 second and fires OnShowAnimationCompleted at its end.
		T panel = Prefab(name).AddComponent<T>();
		panel.animator = panel.gameObject.AddComponent<Animator>().Clip("Show", 1f, ("OnShowAnimationCompleted", 1f, null));
		Label(panel.gameObject, "Text", text);
		return panel;
	}

	/// <summary>
	/// Keeps the order and length of names: ("Prizes/", "First") loads "Prizes/First" into index 0.
	/// </summary>
	static Sprite[] Sprites(string folder, params string[] names)
	{
		return Array.ConvertAll(names, n => Resources.Load<Sprite>(folder + n));
	}
}

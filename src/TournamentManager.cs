/*
 * Manages two tournaments. The friends tournament is built from Facebook friends. The local one
 * holds random rivals taken from a PlayersConfigurationData resource, plus the local player. Init
 * must run first: it loads the configuration, then restores each tournament from JSON in
 * GameStatePrefs or creates it new, and reattaches sprites. RestartTournament builds a new local
 * tournament, with the day advancing after a win, then saves it and sends a notification.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TournamentManager {
	// data
	private Tournament friendsTournament = null;
	private Tournament localTournament = null;
	private PlayersConfigurationData localPlayersData;
	private List<PlayerData> localPlayersList = new List<PlayerData>();
	private List<int> selectedIndexes = new List<int>();
	private List<int> availableIndexes = new List<int>();
	private GameStateInfo gameInfo;
	private PlayerData localTournamentPlayerData;
	private PlayerData friendTournamentPlayerData;
	// methods
	private void LoadPlayersAvatars(PlayerData[] players) {
		for(int i = 0;i < players.Length;++i) {
			PlayerData player = players[i];

			// The avatar is loaded only when missing and a file name is set; players are updated
			// in place.
			if(player.avatar == null && !string.IsNullOrEmpty(player.avatarFilename)) {
				player.avatar = Resources.Load<Sprite>("Tournament/Avatars/" + player.avatarFilename);
			}

			if(player.flag == null) {
				if(string.IsNullOrEmpty(player.flagFilename)) {
					// A missing flag file name falls back to "flag_uy" and is stored on the
					// player.
					player.flagFilename = "flag_uy";
				}
				player.flag = Resources.Load<Sprite>("Tournament/Flags/" + player.flagFilename);
			}

		}
	}

	private void LoadPlayerAvatar(PlayerData player) {
		if(player.avatar == null && !string.IsNullOrEmpty(player.avatarFilename)) {
			player.avatar = Resources.Load<Sprite>("Tournament/Avatars/" + player.avatarFilename);
		}

		if(player.flag == null) {
			if(string.IsNullOrEmpty(player.flagFilename)) {
				player.flagFilename = "flag_uy";
			}
			player.flag = Resources.Load<Sprite>("Tournament/Flags/" + player.flagFilename);
		}
	}

	public void Init(GameStateInfo gameInfo) {
		this.gameInfo = gameInfo;
		// Every later method that picks rivals reads localPlayersData, so this asset must load.
		localPlayersData = (PlayersConfigurationData)Resources.Load("Tournament/LocalPlayersConfigurationData", typeof(PlayersConfigurationData));
		LoadPlayersAvatars(localPlayersData.players);

		// Stands in as the local player until a saved local tournament supplies its isMe entry.
		localTournamentPlayerData = localPlayersData.defaultPlayer;

		// load / create friends tournament
		string json = GameStatePrefs.GetTournamentJson("friends");
		if(!string.IsNullOrEmpty(json)) {
			friendsTournament = JsonUtility.FromJson<Tournament>(json);
			InitFriendTournament();
		}
		else {
			// With no saved JSON, this creates an empty friends tournament.
			GetFriendsTournament();
		}

		// load / create local tournament
		string jsonLocal = GameStatePrefs.GetTournamentJson("local");
		if(!string.IsNullOrEmpty(jsonLocal)) {
			localTournament = JsonUtility.FromJson<Tournament>(jsonLocal);
			// Sprites are not restored by JsonUtility, so avatars and flags of the generated rivals
			// are copied back from the configuration data by matching userId.
			SetLocalTournamentAvatars();
			// This copy must come first, because InitLocalTournament only loads the local player's
			// own sprites.
			InitLocalTournament();
		}
		else {
			GetLocalTournament();
		}
	}
	private void SetLocalTournamentAvatars() {
		// looks for the default players in the tournament and set the avatars and flags
		for(int i = 0; i < localTournament.players.Count; ++i) {
			PlayerData p = localTournament.players[i];
			for(int j = 0; j < localPlayersData.players.Length; ++j) {
				PlayerData data = localPlayersData.players[j];
				// Rivals with no matching userId keep no sprites.
				if(data.userId == p.userId) {
					p.avatar = data.avatar;
					p.flag = data.flag;
				}
			}
		}
	}
	private void InitLocalTournament() {
		for(int i = 0;i < localTournament.players.Count;++i) {
			PlayerData p = localTournament.players[i];
			// If several players are marked isMe, the last one wins.
			if(p.isMe) {
				localTournamentPlayerData = p;
				LoadPlayerAvatar(localTournamentPlayerData);
			}
		}
	}
	private void InitFriendTournament() {
		for(int i = 0;i < friendsTournament.players.Count;++i) {
			PlayerData p = friendsTournament.players[i];
			if(p.isMe) {
				friendTournamentPlayerData = p;
				// Raises the stored highscore to at least the saved friends score.
				gameInfo.Highscore = Mathf.Max(gameInfo.Highscore, friendTournamentPlayerData.score);
			}
		}
		LoadPlayersAvatars(friendsTournament.players.ToArray());
	}

	private Tournament CreateFriendsTournament() {
		Tournament tournament = new Tournament();
		tournament.players = new List<PlayerData>();
		tournament.prices = null;
		tournament.name = "Friends";
		tournament.startDate = DateTime.Now;
		tournament.hasDuration = false;
		return tournament;
	}
	public Tournament GetFriendsTournament() {
		if(friendsTournament == null) {
			friendsTournament = CreateFriendsTournament();
		}

		if(FacebookManager.Instance.IsLoggedIn()) {
			// Only when logged in are the players replaced by the friends list; otherwise the
			// existing players stay.
			friendsTournament.players = FacebookManager.Instance.GetFriends();
		}

		InitFriendTournament();
		// During Init the local tournament does not exist yet, so this copy only takes effect on
		// later calls.
		UpdatePlayerDataByFb();
		return friendsTournament;
	}

	// get a random selection of players from the default data
	private List<PlayerData> GetRandomLocalPlayerList(int playerCount) {
		// The returned list is shared and reused, so callers copy it.
		localPlayersList.Clear();
		selectedIndexes.Clear();
		availableIndexes.Clear();

		for(int i = 0;i < localPlayersData.players.Length;++i) {
			availableIndexes.Add(i);
		}

		playerCount = Math.Min(playerCount, availableIndexes.Count);
		
		while(selectedIndexes.Count < playerCount) {
			// Each pick removes its index from the pool, so no player is chosen twice; asking for
			// 6 from 10 gives 6 distinct players, and from 4 gives all 4.
			int rand = UnityEngine.Random.Range(0, availableIndexes.Count);
			selectedIndexes.Add(availableIndexes[rand]);
			availableIndexes.RemoveAt(rand);
		}

		for(int i=0; i<selectedIndexes.Count; i++) {
			int index = selectedIndexes[i];
			localPlayersList.Add(localPlayersData.players[index]);
		}

		selectedIndexes.Clear();
		
		
		
		return localPlayersList;
	}

	private int[] GetTournamentPrices(Tournament tournament) {
		int price = Constants.TOURNAMENT_LOCAL_DAILY_REWARDS[0];
		// We substract one day from the current tournament day to get prizes (prizes didnt get updated after each finished tournament)
		if (tournament != null && tournament.dayNumber > 0) {
			// Day 3 takes REWARDS[2], and any day beyond the table takes the last entry.
			price = (tournament.dayNumber > Constants.TOURNAMENT_LOCAL_DAILY_REWARDS.Length) ? Constants.TOURNAMENT_LOCAL_DAILY_REWARDS[Constants.TOURNAMENT_LOCAL_DAILY_REWARDS.Length-1] : Constants.TOURNAMENT_LOCAL_DAILY_REWARDS[tournament.dayNumber -1];
		}
		// The second prize is 5% of the first, rounded down, and at least 5: 200 gives 10, and 60
		// gives 5.
		return new int[2] {
			price,
			Mathf.Max (5, Mathf.FloorToInt(price*0.05f))
		};
	}

	private Tournament CreateLocalTournament(Tournament prev) {
		Tournament tournament = new Tournament();

		tournament.players = new List<PlayerData>(GetRandomLocalPlayerList(6));
		
		// The day count keeps growing only while the player won the previous tournament; otherwise
		// it goes back to 1.
		if (prev!=null && prev.PlayerWon() && prev.dayNumber>0) {
			tournament.dayNumber = prev.dayNumber+1;	
		}
		else {
			tournament.dayNumber = 1;			
		}
		
		// The top score follows the same day lookup, with days past the table using its last
		// entry.
		int topScore = (tournament.dayNumber>0) ? ((tournament.dayNumber>Constants.TOURNAMENT_LOCAL_DAILY_MAXSCORES.Length) ? Constants.TOURNAMENT_LOCAL_DAILY_MAXSCORES[Constants.TOURNAMENT_LOCAL_DAILY_MAXSCORES.Length-1] : Constants.TOURNAMENT_LOCAL_DAILY_MAXSCORES[tournament.dayNumber-1] ) : Constants.TOURNAMENT_LOCAL_DAILY_MAXSCORES[0];
		
		for(int i = 0, c = tournament.players.Count;i < c;++i) {
			PlayerData p = tournament.players[i];
			p.score = UnityEngine.Random.Range(1, topScore);
		}

		// now we make sure that score range is distributed evenly on players, first is first, last is last
		int range = topScore / tournament.players.Count;
		int minimum = range / 2;
		for(int i = 0, c = tournament.players.Count;i < c;++i) {
			PlayerData p = tournament.players[i];
			p.score = minimum + UnityEngine.Random.Range(0, range);

			// Scores are raised to at least 5, and otherwise the first rival is redrawn from 4 to
			// 9.
			if(p.score < 5) {
				p.score = 5;
			}
			else if(i == 0) {
				p.score = UnityEngine.Random.Range(4, 10);
			}
			minimum += range;
		}

		// The local player joins last with score 0, and it is the same object that score reports
		// update.
		tournament.players.Add(localTournamentPlayerData);
		localTournamentPlayerData.score = 0;
		
		// Calculate price so we only do it here and not after updating every race
		
		tournament.prices = GetTournamentPrices(tournament);

		tournament.name = "Local";
		tournament.startDate = DateTime.Now;
		tournament.duration = Constants.TOURNAMENT_LOCAL_DURATION;
		tournament.hasDuration = true;

		return tournament;
	}

	public Tournament GetLocalTournament(bool restartIfCompleted = false) {
		// Restarts when there is no tournament, or when restartIfCompleted is set and the
		// tournament is completed with no time remaining.
		if (localTournament==null || (restartIfCompleted && localTournament.IsCompleted() && localTournament.RemainingTime.Ticks <= 0)) {	
			RestartTournament();
		}
		UpdatePlayerDataByFb();

		return localTournament;

	}

	public Tournament RestartTournament() {
		// The old tournament is passed in so a winning streak can carry the day number forward.
		localTournament = CreateLocalTournament(localTournament);
		InitLocalTournament();
		SaveLocalTournament();

		NotificationManager.SendNewChampionshipNotification(localTournament.duration);
		
		if (localTournament!= null) {
			AnalyticsManager.TournamentStart (localTournament.dayNumber);
		}
		
		return localTournament;
	}

	/// <summary>
	/// Copies the Facebook identity and avatar from the friends tournament's player to the local
	/// tournament's player, only when both tournaments and both players exist.
	/// </summary>
	private void UpdatePlayerDataByFb() {
		if(friendsTournament != null && localTournament != null) {
			PlayerData fbPlayer = friendsTournament.GetPlayerData();
			PlayerData localPlayer = localTournament.GetPlayerData();

			if(fbPlayer != null && localPlayer != null) {
				localPlayer.facebookUserId = fbPlayer.facebookUserId;
				localPlayer.facebookUserName = fbPlayer.facebookUserName;
				localPlayer.avatarUrl = fbPlayer.avatarUrl;
				localPlayer.avatarFilename = fbPlayer.avatarFilename;
				localPlayer.avatar = fbPlayer.avatar;
				localPlayer.userName = fbPlayer.userName;
			}
		}	
	}

	public void ReportLocalTournamentPlayerScore(int score) {
		if(localTournamentPlayerData == null) return;
		// newScore never drops below the stored score; score itself is not changed here.
		localTournamentPlayerData.newScore = Mathf.Max(localTournamentPlayerData.score, score);
	}
	
	public void ReportFriendTournamentPlayerScore(int score) {
		if(friendTournamentPlayerData == null) return;
		friendTournamentPlayerData.newScore = Mathf.Max(friendTournamentPlayerData.score, score);
	}

	// saving / loading
	public void SaveFriendsTournament() {

		// An empty friends tournament is not saved, so any earlier save is kept.
		if(friendsTournament.players.Count <= 0) {
			return;
		}

		string json = string.Empty;
		if(friendsTournament != null) {
			json = JsonUtility.ToJson(friendsTournament);
		}
		
		GameStatePrefs.SaveTournamentJson("friends", json);
	}
	public void SaveLocalTournament() {
		string json = string.Empty;
		if(localTournament != null) {
			json = JsonUtility.ToJson(localTournament);
		}
		
		// With no local tournament an empty string is saved, which Init treats as no save and
		// replaces with a new tournament.
		GameStatePrefs.SaveTournamentJson("local", json);
	}
	public void SaveTournament (Tournament t)
	{
		// The match is by reference, so a tournament this manager does not hold is not saved.
		if (t == this.localTournament) {
			SaveLocalTournament(); 
		}  
	
		if (t == this.friendsTournament){
			SaveFriendsTournament();
		}
	}
}

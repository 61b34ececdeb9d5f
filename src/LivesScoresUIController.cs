/*
 * Shows one live score target during a run: the nearest listed player whose score is still above
 * the current score. Init loads the candidates and subscribes once to score changes. Each change
 * updates the remaining points, showing the item when the gap is within
 * LIVESCORES_REMAINING_MAX_SCORE_TO_SHOW and hiding it after a delay when it is not. At zero the
 * item is completed, and once it reports that its hide has finished, the next target is chosen. A
 * single pooled item is reused.
 */
using System.Collections.Generic;
using UnityEngine;

public class LivesScoresUIController : MonoBehaviour
{
	public GameObject scoreItemPrefab;

	public GameObject itemsContainer;

	private List<PlayerData> friendsToShow = new List<PlayerData>();

	private List<LivesScoresItemUIScript> items;

	private LivesScoresItemUIScript currentViewInstance;

	private List<PlayerData> players = new List<PlayerData>();

	private GameStateInfo gameInfo;

	private bool init;

	private System.Action showCallback;

	private bool viewVisible;

	private bool completed;

	private PlayerData myItemData = new PlayerData();

	private int delayToHideTweenId = -1;

	private Coroutine createItemsCoroutine;

	public bool IsViewVisible => viewVisible;

	private void LoadPlayers()
	{
		this.players.Clear();
		TournamentManager tournamentManager = GameStateManager.Instance.GetTournamentManager();
		// Local players at or above my stored score are kept, my own entry included; if no entry
		// is marked as me, myScore stays 0.
		List<PlayerData> localPlayers = tournamentManager.GetLocalTournament(false).players;
		int myScore = 0;
		for (int i = 0; i < localPlayers.Count; i++)
		{
			PlayerData playerData = localPlayers[i];
			if (playerData.isMe)
			{
				myScore = playerData.score;
				break;
			}
		}
		for (int j = 0; j < localPlayers.Count; j++)
		{
			PlayerData localPlayer = localPlayers[j];
			if (localPlayer.score >= myScore)
			{
				this.players.Add(localPlayer);
			}
		}
		List<PlayerData> friends = tournamentManager.GetFriendsTournament().players;
		for (int k = 0; k < friends.Count; k++)
		{
			PlayerData friend = friends[k];
			// Friends are added only if they beat the current highscore; my own entry is taken
			// from the local list alone.
			if (!friend.isMe && friend.score > gameInfo.Highscore)
			{
				this.players.Add(friend);
			}
		}
		for (int l = 0; l < this.players.Count; l++)
		{
			PlayerData player = this.players[l];
			if (player.isMe)
			{
				// My entry is replaced by myItemData with score 0, which HandleScoreChanged then
				// keeps equal to the live score.
				myItemData.CopyFrom(player);
				myItemData.score = 0;
				this.players[l] = myItemData;
			}
		}
	}

	private void SortFriends()
	{
		players.Sort(delegate(PlayerData x, PlayerData y)
		{
			if (x.score == y.score)
			{
				// Sorts descending by score; on a tie, the entry marked as me goes after the
				// others.
				return (!x.isMe) ? ((!y.isMe) ? 0 : (-1)) : 1;
			}
			return y.score.CompareTo(x.score);
		});
	}

	private void LoadFriendsToShow(bool showAllPlayers)
	{
		if (createItemsCoroutine != null)
		{
			StopCoroutine(createItemsCoroutine);
		}
		createItemsCoroutine = null;
		SortFriends();
		friendsToShow.Clear();
		if (showAllPlayers)
		{
			for (int i = 0; i < players.Count; i++)
			{
				PlayerData item = players[i];
				friendsToShow.Add(item);
			}
			return;
		}
		// Scans from the lowest score upward and keeps the first other player above the current
		// score: with scores 500, 300 and 120 and a current score of 150, the target is 300.
		for (int i = players.Count - 1; i >= 0; i--)
		{
			PlayerData playerData = players[i];
			if (!playerData.isMe && playerData.score > gameInfo.Score)
			{
				friendsToShow.Add(playerData);
				break;
			}
		}
	}

	private void DestroyView()
	{
		if (currentViewInstance != null)
		{
			currentViewInstance.EventHideCompleteCompleted -= HandleViewHideCompleteCompleted;
			PoolManager2.ReturnToPoolOrDestroy(currentViewInstance.gameObject);
			currentViewInstance.transform.SetParent(null);
		}
		currentViewInstance = null;
	}

	private void CancelDelayToHide()
	{
		if (delayToHideTweenId >= 0)
		{
			LeanTween.cancel(delayToHideTweenId);
			delayToHideTweenId = -1;
		}
	}

	private void HandleViewHideCompleteCompleted(LivesScoresItemUIScript item)
	{
		completed = false;
		SortFriends();
		CreateView();
	}

	private void HideView(float delay)
	{
		viewVisible = false;
		CancelDelayToHide();
		if (currentViewInstance != null)
		{
			// Marks the view hidden at once but hides the item only after the delay; the tween id
			// is kept so that ShowView or a completion can cancel the pending hide.
			delayToHideTweenId = LeanTween.delayedCall(gameObject, delay, delegate(object obj)
			{
				LivesScoresUIController livesScoresUIController = (LivesScoresUIController)obj;
				livesScoresUIController.HideView();
				livesScoresUIController.delayToHideTweenId = -1;
			}).setOnCompleteParam(this).uniqueId;
		}
	}

	private void HandleScoreChanged(GameStateInfo gameInfo)
	{
		if (myItemData != null)
		{
			myItemData.score = gameInfo.Score;
		}
		if (!completed)
		{
			OnScoreChanged();
		}
	}

	private void OnScoreChanged()
	{
		if (currentViewInstance != null)
		{
			currentViewInstance.Data.remainingScore = currentViewInstance.Data.score - gameInfo.Score;
			if (currentViewInstance.Data.remainingScore > 0)
			{
				currentViewInstance.UpdateScore();
				if (currentViewInstance.Data.remainingScore <= Constants.LIVESCORES_REMAINING_MAX_SCORE_TO_SHOW && !viewVisible)
				{
					ShowView();
				}
				else if (currentViewInstance.Data.remainingScore > Constants.LIVESCORES_REMAINING_MAX_SCORE_TO_SHOW && viewVisible)
				{
					HideView(4f);
				}
			}
			else if (!completed)
			{
				// Runs once per target, because the completed flag blocks repeated Complete calls.
				CancelDelayToHide();
				completed = true;
				currentViewInstance.Complete();
			}
		}
	}

	public void Init()
	{
		// Subscribes only once; later calls just reload the players.
		if (!init)
		{
			gameInfo = GameStateManager.Instance.GetGameInfo();
			gameInfo.EventOnScoreChange += HandleScoreChanged;
			init = true;
		}
		LoadPlayers();
	}

	public void ShowView()
	{
		CancelDelayToHide();
		completed = false;
		if (players.Count > 0)
		{
			CreateView();
		}
	}

	public void HideView()
	{
		CancelDelayToHide();
		if (currentViewInstance != null)
		{
			currentViewInstance.Hide();
		}
		viewVisible = false;
	}

	private void CreateView()
	{
		LoadFriendsToShow(showAllPlayers: false);
		if (friendsToShow.Count > 0)
		{
			PlayerData playerData = friendsToShow[0];
			playerData.remainingScore = playerData.score - gameInfo.Score;
			if (currentViewInstance == null)
			{
				currentViewInstance = PoolManager2.Spawn(scoreItemPrefab).GetComponent<LivesScoresItemUIScript>();
				currentViewInstance.EventHideCompleteCompleted += HandleViewHideCompleteCompleted;
			}
			currentViewInstance.Configure(playerData);
			currentViewInstance.transform.SetParent(itemsContainer.transform);
			currentViewInstance.transform.localScale = Vector3.one;
			currentViewInstance.Show();
			viewVisible = true;
			// A target that is still far away is shown briefly and then hidden after 4 seconds.
			if (playerData.remainingScore > Constants.LIVESCORES_REMAINING_MAX_SCORE_TO_SHOW)
			{
				HideView(4f);
			}
		}
		else
		{
			DestroyView();
		}
	}
}

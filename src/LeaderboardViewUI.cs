/*
 * Shows a tournament leaderboard and animates how the local player's rank changes, paying coins
 * for ranks gained and switching to a new championship when the tournament ends. SetTournament
 * builds one pooled row per player. ShowContent slides the panel in and either finishes at once or
 * calls Reorder, whose coroutine moves the player's row up while the rows it passes step down one
 * slot each. Both paths end in OnShowContentCompleted, which pays rewards, checks for a win or
 * timeout and turns input back on. The methods share playerPositionIndex, prevPlayerPositionIndex,
 * the order of itemInstances and the order of tournament.players, which several methods re-sort in
 * place. Input is turned off through tournamentController while animations run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardViewUI : MonoBehaviour
{
    public GameObject itemPrefab;
    public GameObject itemsContainer;
	
	/// <summary>
	/// The tournament on screen. Its players list is re-sorted in place by the sort helpers, so its
	/// order depends on which sort ran last.
	/// </summary>
	private Tournament tournament;
	/// <summary>
	/// Holds the tournament returned by the tournament manager's restart until the new-championship
	/// panel's callback passes it to SetTournament.
	/// </summary>
	private Tournament newTournament;

	/// <summary>
	/// One row per displayed player. After SortItemInstances its order matches the rank order, so
	/// list indices are used as zero-based ranks.
	/// </summary>
	private List<LeaderboardItemViewUI> itemInstances = new List<LeaderboardItemViewUI>();
    /// <summary>
    /// Row of the player whose data has isMe set. It is set only when a row is created and is not
    /// cleared by DestroyItems, so the restart callback can still reach the previous tournament's
    /// row.
    /// </summary>
    private LeaderboardItemViewUI playerItem;
    
    public Text title;
    public LeaderboardTimerViewUI timerView;        
    
    public GameObject positionPanel;
    public Image badge;
    public Text positionText;
    public Text positionPosfix;
    public Sprite[] badgesByPosition;

    public List<Image> disabledSprites;
    public Material disabledMaterial;

    public GameObject content;
    public GameObject leaderboardPanel;
    private LeaderboardPanelView leaderboardPanelScript;

    public GameObject emptyLeaderboardPrefab;
    public GameObject panelsContainer;
    private GameObject emptyLeaderboardObject;

    public GameObject newChampionshipPanelPrefab;
    private LeaderboardPanelView newChampionshipPanel;
    
    public GameObject finishedChampionshipPanelPrefab;
    private LeaderboardPanelView finishedChampionshipPanel;

    [NonSerialized]
    public TournamentUIController tournamentController;

    private bool contentVisible = false;

    public GameObject dailyRewardPanel;
    public Text prizeText;
    public Text dayNumText;

    /// <summary>
    /// Duration of each panel slide. It is also the delay before position marks appear, so they
    /// show once the panel has arrived.
    /// </summary>
    private const float showContentAnimationTime = 0.35f;
    /// <summary>
    /// Number of rows that fit without scrolling. At or below this count the scroll is pinned to
    /// the top.
    /// </summary>
    private const int visibleItemsView = 7;
    
    /// <summary>
    /// Zero-based rank of the local player, or -1 when unknown. prevPlayerPositionIndex is the rank
    /// before the latest reorder, and the gap between the two sets the reward and the number of
    /// animation steps.
    /// </summary>
    private int playerPositionIndex = -1;
    private int prevPlayerPositionIndex = -1;
    /// <summary>
    /// Sign of the slide-in start offset: -1 starts the panel at x = -800 (left), 1 starts it at x
    /// = 800 (right), which is used after a new championship.
    /// </summary>
    private int showLeaderboardDirection = -1;

    /// <summary>
    /// Stored until the new-championship panel reports that its show animation has finished.
    /// </summary>
    private Action showNewChampionshipCallback = null;

    /// <summary>
    /// LeanTween id of the pending delayed crowd-sound stop, or -1 when none is pending. It is
    /// cancelled before each new fade so an older stop cannot cut off a newer sound.
    /// </summary>
    private int fadeCrowdTweenId = -1;
    /// <summary>
    /// Time.time when the crowd sound last started. A value of 0 lets PlayCrowdSound start it
    /// immediately.
    /// </summary>
    private float timeLastCrowdSoundPlayed = 0;
    private PlaySoundResult crowdSoundResult;

    /// <summary>
    /// Time per rank step in the reorder animation. The total is capped at 1 s, however many steps
    /// there are.
    /// </summary>
    private float stepAnimationTime = 0.3f;
    private int totalSteps = 1;

    public Tournament GetTournament()
    {
        return tournament;
    }

    /// <summary>
    /// Sorts the players in place by their pending score and returns the 1-based rank. It returns 0
    /// when no player has isMe, because the -1 from UpdatePlayerPosition plus 1 is 0.
    /// </summary>
    public int GetPlayerPosition()
    {
        SortPlayersByNewScore();
        return UpdatePlayerPosition(false) + 1;
    }

	void Awake() {
		// From here on, a timeout from the header timer can trigger Timeout, but OnTimeoutReached
		// filters the event first.
		timerView.EventTimeout += OnTimeoutReached;
	}

    public void SetEmptyContentVisible(bool isEmpty)
    {
        // Does nothing when the requested state already holds, so repeated calls neither create a
        // second placeholder nor destroy a missing one.
        if(emptyLeaderboardObject != null && isEmpty)
            return;

        if(emptyLeaderboardObject == null && !isEmpty)
            return;

        if(isEmpty)
        {
            emptyLeaderboardObject = Instantiate(emptyLeaderboardPrefab);
            emptyLeaderboardObject.transform.SetParent(panelsContainer.transform);
            emptyLeaderboardObject.transform.localPosition = Vector3.zero;
            emptyLeaderboardObject.transform.localScale = Vector3.one;
        }
        else
        {
            Destroy(emptyLeaderboardObject);
            emptyLeaderboardObject = null;
        }
    }

	public void SetTournament(Tournament tournament)
    {
		// Passing the same tournament object keeps the existing rows and only adds rows for new
		// players. A different object gets a full rebuild.
		if(this.tournament == tournament) {
			Refresh();
			return;
		}

		this.tournament = tournament;

		title.text = tournament.name;
		timerView.Configure(this.tournament);

		// Old rows go back to the pool first so CreateLeaderboard(true) starts from an empty list.
		DestroyItems();
		CreateLeaderboard(true);
        UpdateDailyReward();
	}

	public void Refresh()
    {
		CreateLeaderboard(false);
	}

    private void UpdateDailyReward()
    {
        // A day number of 0 hides the daily reward. Any other value shows the first entry of
        // prices, so prices needs at least one entry in that case.
        if(tournament.dayNumber == 0)
        {
            dailyRewardPanel.SetActive(false);
        }
        else
        {
            dailyRewardPanel.SetActive(true);
            dayNumText.text = tournament.dayNumber.ToString();
            prizeText.text = tournament.prices[0].ToString();
        }
    }

    private void SetDisabled(bool completed)
    {
        foreach(var sprite in disabledSprites)
        {
            // A null material puts each image back on the default UI material.
            sprite.material = completed ? disabledMaterial : null;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
		content.SetActive(false);

        // Puts the panel at x = -800 with no animation and resets the saturation, so a later
        // ShowContent slides it in from off-screen.
        HideItems();
        ResetDisabled(disabledMaterial);
        
		// The player has won and time remains: the timer shows its closed state.
		if(tournament != null && tournament.PlayerWon() && !tournament.Timeout()) {
			timerView.PlayClosed();
		}
    }

    public void HideContent(bool animate)
    {
        if(animate)
        {
            HideContentAnimation(true);
        }
        else
        {
            content.SetActive(false);
        }

        // While this is false, OnTimeoutReached ignores timer events until OnShowContentCompleted
        // sets it again.
        contentVisible = false;
    }

    public void ShowContent()
    {
        content.SetActive(true);

        // Slides in from the left (x = -800).
        showLeaderboardDirection = -1;
        StartCoroutine(ShowLeaderboardCoroutine());
    }

    private void HideItems()
    {
        HideContentAnimation(false);
    }

    private void UpdatePlayerScore()
    {
        if(playerItem != null)
        {
            // A newScore above 0 is a pending score that gets committed. A pending value of 0
            // leaves the committed score as it is, and the pending score is always cleared
            // afterwards.
            if(playerItem.PlayerData.newScore > 0)
            {
                playerItem.PlayerData.score = playerItem.PlayerData.newScore;
            }

            playerItem.PlayerData.newScore = 0;
            playerItem.UpdateScore();
        }
    }

    private IEnumerator ShowLeaderboardCoroutine(float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        // PositionChanged also re-sorts tournament.players by pending score as a side effect.
        var orderChanged = PositionChanged();

        // A winner whose time has run out with no rank change skips the slide-in and goes straight
        // to the next championship, without a flash.
        if(!orderChanged && tournament.PlayerWon() && tournament.Timeout())
        {
            RestartTournament(false);
            yield break;
        }

        // Without a reorder, the score and badge are updated here. With a reorder,
        // ReorderCoroutine updates them after the rows have moved.
        if(!orderChanged)
        {
            if(tournament.PlayerWon() && !tournament.Timeout()) {
			    ShowFinishedChampionshipPanel(false);
		    }

            UpdatePlayerScore();
            UpdatePositionDependentData();

            if(!timerView.Paused)
                timerView.UpdateState();
        }
        
        ShowLeaderboardAnimation(true);
        // The wait covers the 0.35 s slide, so the reorder starts on a panel that is already in
        // place.
        yield return new WaitForSeconds(0.60f);

        if(orderChanged)
        {
            Reorder();
        }
        else
        {
            OnShowContentCompleted();
        }
    }

    private bool GiveReward(Action callback)
    {
        // A positive difference means the rank index went down, which is a climb. For example,
        // prev 5 and now 2 gives 3. A drop or no change pays nothing.
        int positionDiff = prevPlayerPositionIndex - playerPositionIndex;
        
        if(positionDiff > 0)
        {
            StartCoroutine(GiveRewardCoroutine(callback));
            return true;
        }

        return false;
    }

    private IEnumerator GiveRewardCoroutine(Action callback)
    {
        var position = playerPositionIndex + 1;

        int price = 0;
        // Adds the prize of each index from the new rank up to, but not including, the old one,
        // skipping index 0. For example, prev 4 and now 0 adds indices 1, 2 and 3, and index 0 is
        // paid separately as finalPrice.
        for(int i = playerPositionIndex; i < prevPlayerPositionIndex; i++)
        {
            if(i > 0)
                price += tournament.GetPositionPrice(i);
        }

        int finalPrice = 0;
        if(position == 1)
        {
            finalPrice = tournament.GetPositionPrice(0);
        }

        // When both amounts are 0, the callback runs at once without a pause.
        if(price > 0 || finalPrice > 0)
        {
            yield return new WaitForSeconds(0.15f);

            if(price > 0)
            {
                // The two coin popups are chained: the first-place prize is given in the
                // completion of the step payout, and only then does the callback run.
                SkinMenuUIController.Instance.coinsPopup.GiveCoins(price, GameResourceItemId.Tournament, delegate {
                    if(finalPrice > 0)
                    {
                        timerView.SetRewardTick(position == 1);
                        SkinMenuUIController.Instance.coinsPopup.GiveCoins(finalPrice, GameResourceItemId.Tournament, callback, false, true, true);
                    }
                    else
                    {
                        callback();
                    }
                }, false, true, true);
            }
            else
            {
                timerView.SetRewardTick(position == 1);
                SkinMenuUIController.Instance.coinsPopup.GiveCoins(finalPrice, GameResourceItemId.Tournament, callback, false, true, true);
            }
        }
        else
        {
            callback();
        }

        // This runs once the popups have been started, not when they finish. Matching the indices
        // means a later GiveReward call does not pay the same climb again.
        prevPlayerPositionIndex = playerPositionIndex;
    }

    /// <summary>
    /// Shared end point of the show and reorder paths. It either hands control to the reward, win
    /// or timeout flows, or turns input back on.
    /// </summary>
    public void OnShowContentCompleted()
    {
        contentVisible = true;

        if(tournament == null)
        {
            return;
        }

        // Show first the reward panel, rather than the position end panel
        if(tournament.hasDuration && finishedChampionshipPanel == null)
        {
            // A true result means the reward coroutine now drives the flow, and
            // CheckFinishedChampionship runs after the coins are given. This happens only for
            // timed tournaments with no finished panel.
            if(GiveReward(CheckFinishedChampionship))
            {
                return;
            }
        }

        // When the time has run out, Timeout takes over and input stays off here.
        if(tournament != null && CheckTimeout())
        {
            return;
        }

        tournamentController.SetInputEnabled(true);
    }

    private void CheckFinishedChampionship()
    {
        // Check if the player won
        if(GetPlayerPosition() == 1)
        {
            // Analytics are reported only for tournaments that have a duration.
            if(tournament != null && tournament.hasDuration)
            {
                AnalyticsManager.TournamentFinished(tournament.dayNumber, tournament.GetPlayerData().position);
            }

            // Input is not turned on here. OnShowFinishedChampionshipPanelCompleted turns it on
            // once the panel is shown.
            ShowFinishedChampionshipAnimation();
            return;
        }

        if(CheckTimeout())
        {
            return;
        }

        tournamentController.SetInputEnabled(true);
    }

    private bool CheckTimeout()
    {
        if(tournament.hasDuration)
        {
            // A check of `<= 0` also catches a negative remaining time.
            if(tournament.RemainingTime.Ticks <= 0)
            {
                Timeout();
                return true;
            }
        }

        return false;
    }

    private void ShowPositionMarks(bool animate, float delay)
    {
        for(var i = 0; i < itemInstances.Count; i++)
        {
            var item = itemInstances[i];
            if(item.HasPositionMark())
                item.ShowPositionMark(animate, delay);
        }
    }

    private void HidePositionMarks(bool animate, float delay)
    {
        for(var i = 0; i < itemInstances.Count; i++)
        {
            var item = itemInstances[i];
            if(item.HasPositionMark())
                item.HidePositionMark(animate, delay);
        }
    }

	private void ShowLeaderboardAnimation(bool animate)
    {
        // Looked up on every show and may be null, which is why the panel callbacks check for null
        // first.
        leaderboardPanelScript = leaderboardPanel.GetComponentInChildren<LeaderboardPanelView>();

        // Stops any slide still running on the panel so two tweens do not move it at once.
        LeanTween.cancel(leaderboardPanel.gameObject);

        if(animate)
        {
            OnShowLeaderPanelAnimationStart();

            // No open sound is played while the empty-leaderboard placeholder is shown.
            if(emptyLeaderboardObject == null)
            {
                MasterAudio.PlaySound("dialog_open_sound");
            }

            // With the direction at -1 the panel starts at -800; with 1 it starts at 800.
            SetLeaderboardPanelLocalPosition(showLeaderboardDirection * 800);
            // The view is passed as the completion parameter and cast back inside the delegate,
            // instead of being captured.
            LeanTween.moveLocalX(leaderboardPanel.gameObject, 0, showContentAnimationTime).setEase(LeanTweenType.easeOutQuart).setOnComplete(delegate(object obj) {
                var leaderboardView = (LeaderboardViewUI)obj;
                leaderboardView.OnShowLeaderPanelAnimationCompleted();
            }).setOnCompleteParam(this);

            // Halfway through the 0.35 s slide, the timer refreshes its state and plays its
            // restart animation if it is paused.
            LeanTween.delayedCall(leaderboardPanel.gameObject, 0.175f, delegate(object obj) {
                var leaderboardView = (LeaderboardViewUI)obj;
                leaderboardView.timerView.UpdateState();

                if(leaderboardView.timerView.Paused)
                    leaderboardView.timerView.PlayRestart();
            }).setOnCompleteParam(this);
        }
        else
        {
            SetLeaderboardPanelLocalPosition(0);
        }

        // Marks wait for the slide time before appearing.
        ShowPositionMarks(animate, showContentAnimationTime);

        // The scroll jumps straight to the player's row with no animation.
        SetScrollPositionToPlayer(false);
	}

    private void OnShowLeaderPanelAnimationStart()
    {
        if(leaderboardPanelScript != null)
        {
            leaderboardPanelScript.OnShowStart();
        }
    }

    private void OnShowLeaderPanelAnimationCompleted()
    {
        if(leaderboardPanelScript != null)
        {
            leaderboardPanelScript.OnShowCompleted();
        }
    }

    private void OnHideLeaderPanelAnimationStart()
    {
        if(leaderboardPanelScript != null)
        {
            leaderboardPanelScript.OnHideStart();
        }
    }

    private void HideContentAnimation(bool animate)
    {
        // Marks are hidden with no delay, before the panel starts moving.
        HidePositionMarks(animate, 0);
        OnHideLeaderPanelAnimationStart();

        LeanTween.cancel(leaderboardPanel.gameObject);
        
        if(animate)
        {
            SetLeaderboardPanelLocalPosition(0);
            // Slides the panel off to the left with an ease-in over the same 0.35 s.
            LeanTween.moveLocalX(leaderboardPanel.gameObject, -800, showContentAnimationTime).setEase(LeanTweenType.easeInQuart).setDelay(0f);
        }
        else
        {
            SetLeaderboardPanelLocalPosition(-800);
        }
    }

    private void SetLeaderboardPanelLocalPosition(int x)
    {
        var position = leaderboardPanel.transform.localPosition;
        position.x = x;
        leaderboardPanel.transform.localPosition = position;
    }

    /// <summary>
    /// The crowd sound is faded to silence over 0.5 s but not stopped. OnCloseParentView fades it
    /// and also stops it.
    /// </summary>
    public void Hide() {
		gameObject.SetActive(false);
		contentVisible = false;
		FadeCrowdSound(0f, 0.5f);
	}

	public void OnCloseParentView() {
		FadeCrowdSound(0f, 0.5f, true);
	}

	private void FadeCrowdSound(float volume, float time, bool stopSoundOnCompleted = false) {
		// Cancels a pending stop so an earlier fade cannot stop a sound that was restarted after
		// it.
		if(fadeCrowdTweenId >= 0) {
			LeanTween.cancel(gameObject, fadeCrowdTweenId);
		}

		if(crowdSoundResult != null) {
			crowdSoundResult.ActingVariation.FadeToVolume(volume, time);
		}

		if(stopSoundOnCompleted) {
			// Resets the timestamp so the next PlayCrowdSound starts the sound at once.
			timeLastCrowdSoundPlayed = 0;

			// After the fade time has passed, stops and drops the sound and clears the tween id.
			fadeCrowdTweenId = LeanTween.delayedCall(gameObject, time, delegate(object obj) {
				LeaderboardViewUI leaderboard = (LeaderboardViewUI)obj;
				if(leaderboard.crowdSoundResult != null) {
					leaderboard.crowdSoundResult.ActingVariation.Stop();
					leaderboard.crowdSoundResult = null;
				}

				leaderboard.fadeCrowdTweenId = -1;
			}).setOnCompleteParam(this).uniqueId;
		}
	}

    /// <summary>
    /// Scans the current order of players, so the caller must sort first. It can write 1-based
    /// positions and returns the isMe index, or -1 if no player has isMe.
    /// </summary>
    private int UpdatePlayerPosition(bool updatePositions)
    {
        int playerPosition = -1;

        for(int i = 0; i < tournament.players.Count; i++)
        {
            var playerData = tournament.players[i];
            if(updatePositions)
            {
                playerData.position = i + 1;
            }

            if(playerData.isMe)
            {
                playerPosition = i;
            }
        }

        return playerPosition;
    }

    private void UpdatePositionDependentData()
    {
        // With no known rank the position panel is hidden.
        if(playerPositionIndex < 0)
        {
            positionPanel.SetActive(false);
        }
        else
        {
            if(!positionPanel.activeSelf)
            {
                positionPanel.SetActive(true);
            }

            badge.sprite = GetPositionIcon(playerPositionIndex + 1);
            badge.SetNativeSize();

            positionText.text = (playerPositionIndex + 1).ToString();
            positionPosfix.text = Localization.GetPositionPosfix(playerPositionIndex + 1);
        }
    }

    /// <summary>
    /// Positions 1 to 3 use the first three sprites, the last place uses the final sprite, and any
    /// other rank uses index 3. For example, with 10 players, rank 5 gets index 3 and rank 10 gets
    /// the last sprite. Ranks 1 to 3 are checked first, so with 3 players the last place still gets
    /// index 2.
    /// </summary>
    public Sprite GetPositionIcon(int position)
    {
        if(position <= 0)
        {
            return null;
        }

        if(position <= 3)
        {
            return badgesByPosition[position - 1];
        }

        if(position == tournament.players.Count)
        {
            return badgesByPosition[badgesByPosition.Length - 1];
        }

        return badgesByPosition[3];
    }

    public void Reorder()
    {
        // Input stays off until the rank check below or the end of the reorder flow turns it on.
        tournamentController.SetInputEnabled(false);
        
        SortPlayersByNewScore();

        // The old rank is saved before the new one is computed and written into every player's
        // position.
        prevPlayerPositionIndex = playerPositionIndex;
        playerPositionIndex = UpdatePlayerPosition(true);

        // When the rank did not change there is no animation, so input is turned back on here.
        if(playerPositionIndex == prevPlayerPositionIndex)
        {
            tournamentController.SetInputEnabled(true);
            return;
        }

        StartCoroutine(ReorderCoroutine());
    }

    /// <summary>
    /// True when the rank would change or a timed tournament has run out, either of which leads to
    /// an animation when the leaderboard is shown.
    /// </summary>
    public bool HasAnimationsToShow()
    {
        if(PositionChanged())
            return true;
        
        if(tournament.hasDuration)
        {
            if(tournament.RemainingTime.Ticks <= 0)
            {
                return true;
            }
        }

        return false;
    }

    public void SkipPositionAnimations()
    {
        SortPlayersByNewScore();
        // Resetting to -1 first makes prevPlayerPositionIndex -1, so GiveReward sees no climb and pays
        // nothing for skipped animations.
        playerPositionIndex = -1;
        prevPlayerPositionIndex = playerPositionIndex;
        playerPositionIndex = UpdatePlayerPosition(true);
        UpdatePlayerScore();
        UpdatePositionDependentData();
        // Rows snap to their final slots with no animation.
        SetFinalPositions();
        SortItemInstances();
    }

    /// <summary>
    /// Re-sorts the players by pending score. The result is true only when both ranks are known and
    /// they differ. For example, 3 to 1 gives true, but right after a restart the rank is -1, so
    /// the result is false.
    /// </summary>
    public bool PositionChanged()
    {
        SortPlayersByNewScore();
        var oldPosition = playerPositionIndex;
        var newPosition = UpdatePlayerPosition(false);
        return oldPosition >= 0 && newPosition >= 0 && oldPosition != newPosition;
    }

    /// <summary>
    /// Gives the local player's row a pending score 3 above the committed score of the first row,
    /// unless that row is already first, and then reorders.
    /// </summary>
    public void TestReorder()
    {
        for(int i = 0; i < itemInstances.Count; i++)
        {
            var item = itemInstances[i];
            if(!item.PlayerData.isMe)
                continue;

            if(i == 0)
                continue;

            item.PlayerData.newScore = itemInstances[0].PlayerData.score + 3;
        }

        Reorder();
    }

    public void Timeout()
    {
        tournamentController.SetInputEnabled(false);
        
		// When the finished-championship panel is already shown, a timeout restarts straight away
		// with a flash.
		if(finishedChampionshipPanel != null) {
            RestartTournament(true);
            return;
        }

		// Sets the tournament's duration to zero.
		tournament.duration = new TimeSpan(0);

        SetDisabled(true);

        for(int i = 0; i < itemInstances.Count; i++)
        {
            var item = itemInstances[i];

            item.SetDisabled(true);
        }

        timerView.PlayTimeout();

        var fadeAnimationTime = 0.75f;
        var fadeDelay = 0.5f;

        // Cancels every LeanTween tween bound to this object, such as scroll tweens or a pending
        // crowd-sound stop, before the fade starts.
        LeanTween.cancel(gameObject);
        // Saturation goes back to 0.5 first so the fade always starts from the same value.
        ResetDisabled(disabledMaterial);
        FadeToDisabled(gameObject, disabledMaterial, fadeAnimationTime, fadeDelay);

        // The restart is scheduled 2.0 s out (0.75 + 1.25), with the same 0.5 s delay as the fade,
        // so it follows the grey-out.
        var animationDuration = fadeAnimationTime + 1.25f;
        LeanTween.delayedCall(gameObject, animationDuration, delegate(object obj) {
            var view = (LeaderboardViewUI)obj;
            view.RestartTournament();
        }).setOnCompleteParam(this).setDelay(fadeDelay);
    }

    private static void ResetDisabled(Material material)
    {
        // The material is shared by every image given it, so this saturation applies to all of
        // them at once. 0.5 is the start value that FadeToDisabled tweens down to 0.
        material.SetFloat("_Saturation", 0.5f);
    }

    private static void FadeToDisabled(GameObject gameObject, Material material, float animationTime, float delay)
    {
        // Tweens the saturation from 0.5 down to 0. The timeout sound plays when the tween starts,
        // after the delay.
        LeanTween.value(gameObject, 0.5f, 0, animationTime).setOnUpdate((float val, object materialObject) => {
            var m = (Material)materialObject;
            m.SetFloat("_Saturation", val );
        }).setOnUpdateParam(material).setOnStart(() => {
            MasterAudio.PlaySound("leaderboard_timeout_start_sound");
        }).setDelay(delay);
    }

    public void WinAnimation()
    {
    }

    /// <summary>
    /// Parameterless overload for the timeout's delayed callback. It always flashes.
    /// </summary>
    private void RestartTournament()
    {
        RestartTournament(true);
    }

    private void RestartTournament(bool flash)
    {
        if(tournament != null && tournament.hasDuration)
        {
            AnalyticsManager.TournamentFinished(tournament.dayNumber, tournament.GetPlayerData().position);
        }

        var tournamentManager = GameStateManager.Instance.GetTournamentManager();
        // When the manager returns no tournament, nothing further happens here.
        newTournament = tournamentManager.RestartTournament();

        if(newTournament != null)
        {
            // Resetting both ranks to -1 makes PositionChanged false on the first show of the new
            // tournament, and makes GiveReward see no climb.
            prevPlayerPositionIndex = -1;
            playerPositionIndex = -1;

            StartCoroutine(ShowNewChampionshipAnimationCoroutine(flash));
        }
    }

    private IEnumerator ShowNewChampionshipAnimationCoroutine(bool flash)
    {
        tournamentController.SetInputEnabled(false);

        if(flash)
        {
            FlashUIController.Instance.Flash();
            MasterAudio.PlaySound("leaderboard_flash_sound");

            yield return new WaitForSeconds(0.15f);
        }

        timerView.PlayClosed();
        // Once the new-championship panel has shown, the old player row's scores are zeroed, the
        // new tournament is fully rebuilt (a different object), and the leaderboard slides in from
        // the right.
        ShowNewChampionshipAnimation(delegate {
            playerItem.PlayerData.score = 0;
            playerItem.PlayerData.newScore = 0;

            SetTournament(newTournament);

            showLeaderboardDirection = 1;
            StartCoroutine(ShowLeaderboardCoroutine());
        });
    }

    /// <summary>
    /// Only the row's first child moves, to the y of the target sibling converted into the row's
    /// local space. Sibling order is fixed later by SetFinalPositions.
    /// </summary>
    private void AnimateItemToPosition(int from, int to, float time, LeanTweenType easing)
    {
        var item = itemsContainer.transform.GetChild(from);
        var newPositionParent = itemsContainer.transform.GetChild(to);

        LeanTween.moveLocalY(item.GetChild(0).gameObject, item.GetChild(0).InverseTransformPoint(newPositionParent.position).y, time).setEase(easing);

        MasterAudio.PlaySound("leaderboard_reorder_item_sound");
    }

    /// <summary>
    /// Puts each row's content back at local zero and sets its sibling index from its 1-based
    /// position, so the layout order matches the ranks.
    /// </summary>
    private void SetFinalPositions()
    {
        for(int i = 0; i < itemInstances.Count; i++)
        {
            var item = itemInstances[i];
            item.UpdatePosition();
            item.content.transform.localPosition = Vector3.zero;
            item.transform.SetSiblingIndex(item.PlayerData.position - 1);
        }
    }

    private IEnumerator ReorderCoroutine()
    {
        UpdatePlayerScore();

        // For example, climbing from index 5 to 1 gives 4 steps: the total is min(1.2, 1) = 1 s,
        // each step takes 0.25 s, and a new step starts every 0.2125 s.
        totalSteps = Mathf.Abs(prevPlayerPositionIndex - playerPositionIndex);

        var totalAnimationTime = Mathf.Min(stepAnimationTime * totalSteps, 1f);
        var animationTime = totalAnimationTime / totalSteps;

        // A single step uses the stronger quart ease. Longer climbs use quad.
        var easing = totalSteps == 1 ? LeanTweenType.easeOutQuart : LeanTweenType.easeOutQuad;

        // The player's row covers the whole distance over the total time, while the rows it passes
        // step down one slot each.
        AnimateItemToPosition(prevPlayerPositionIndex, playerPositionIndex, totalAnimationTime, easing);
        AnimateScrollPositionTo(playerPositionIndex, true, totalAnimationTime, easing);

        var remainingTime = totalAnimationTime;

        var delayPerTransition = animationTime * 0.85f;

        // Starting just above the old rank, each row between the new and old ranks shifts down one
        // slot. The loop body runs only when the index has gone down.
        for(int i = prevPlayerPositionIndex; i > playerPositionIndex; i--)
        {
            AnimateItemToPosition(i-1, i, animationTime, easing);
            yield return new WaitForSeconds(delayPerTransition);
            remainingTime -= delayPerTransition;
        }

        // Waits out what the staggered steps left over. In the 4-step example that is 1 - 4 ×
        // 0.2125 = 0.15 s.
        if(remainingTime > 0)
        {
            yield return new WaitForSeconds(remainingTime);
        }

        UpdatePositionDependentData();
        SetFinalPositions();
        SortItemInstances();

        OnShowContentCompleted();

        // Saved after the positions are final and the score has been committed.
        GameStateManager.Instance.GetTournamentManager().SaveTournament(tournament);
    }

    private GameObject GetItemObjectByPlayerId(string userId)
    {
        for(int i = 0; i < itemInstances.Count; i++)
        {
            var item = itemInstances[i];
            if(item.PlayerData.userId == userId)
            {
                return item.gameObject;
            }
        }

        return null;
    }

    public void RefreshPlayerInfo()
    {
        var playerData = tournament.GetPlayerData();
        var item = GetItemObjectByPlayerId(playerData.userId);
        if(item != null)
        {
            item.GetComponent<LeaderboardItemViewUI>().Configure(playerData);
        }
    }

    /// <summary>
    /// Sorts by committed score and reuses rows by userId unless recreate is set. Only newly
    /// created rows get a position, a configuration and a place in itemInstances, and only they can
    /// set the player's rank.
    /// </summary>
    private void CreateLeaderboard(bool recreate)
    {
        ResetDisabled(disabledMaterial);
        SortPlayersByOldScore();

        SetDisabled(false);

        for(int i = 0; i < tournament.players.Count; i++)
        {
            PlayerData playerData = tournament.players[i];
            GameObject existingLeaderboardItem = GetItemObjectByPlayerId(playerData.userId);

            // Without recreate, existing rows are only re-parented and re-scaled, keeping their
            // current setup.
            bool createLeaderboardItem = recreate || existingLeaderboardItem == null;

            GameObject leaderboardItemObject = createLeaderboardItem ? PoolManager2.Spawn(itemPrefab) : existingLeaderboardItem;
            LeaderboardItemViewUI leaderboardItem = leaderboardItemObject.GetComponent<LeaderboardItemViewUI>();

            leaderboardItemObject.transform.SetParent(itemsContainer.transform);
            leaderboardItemObject.transform.localScale = Vector3.one;

            if(createLeaderboardItem)
            {
                playerData.position = i + 1;

                // Rows show a prize slot only when the tournament has a non-empty prices array.
                leaderboardItem.hasPrize = tournament.prices != null && tournament.prices.Length > 0;
                leaderboardItem.disabledMaterial = disabledMaterial;
                leaderboardItem.Configure(playerData);

                itemInstances.Add(leaderboardItem);

                if(playerData.isMe)
                {
                    playerPositionIndex = i;
                    playerItem = leaderboardItem;
                }

                leaderboardItem.SetDisabled(false);
            }
        }

        // Rows are ready but the panel sits off-screen at -800 until it is shown.
        HideContentAnimation(false);

        if(recreate)
        {
            // Without recreate, new rows are appended in the order they were created, without
            // sorting.
            SortItemInstances();
        }
    }
        
    private void SetScrollPositionToPlayer(bool animate)
    {
        // No scrolling is needed when every row fits.
        if(itemInstances.Count <= visibleItemsView)
            return;

        int playerPos = 0;
        for(int i = 0; i < itemInstances.Count; i++)
        {
            var item = itemInstances[i];
            if(item.PlayerData.isMe)
            {
                playerPos = i;
                break;
            }
        }
        
        AnimateScrollPositionTo(playerPos, animate);
    }

    private void AnimateScrollPositionTo(int itemPosition, bool animate, float time = 0.5f, LeanTweenType easing = LeanTweenType.linear)
    {
        RectTransform container = itemsContainer.GetComponent<RectTransform>();

        if(itemInstances.Count <= visibleItemsView)
        {
            var anchoredPosition = container.anchoredPosition;
            anchoredPosition.y = 0;
            container.anchoredPosition = anchoredPosition;
            return;
        }

        float y = GetScrollPositionByItemPosition(itemPosition);

        // The time scales with distance: min(time, |dy| × time). A move of 0 gives 0 s, so the
        // position is set directly.
        time = Mathf.Min(time, Mathf.Abs(y - container.anchoredPosition.y) * time);

        if(animate && time > 0)
        {
            LeanTween.value(gameObject, (float scrollY, object containerObject) => {
                RectTransform c = (RectTransform)containerObject;
                var anchoredPos = c.anchoredPosition;
                anchoredPos.y = scrollY;
                c.anchoredPosition = anchoredPos;
            }, container.anchoredPosition.y, y, time).setOnUpdateParam(container).setEase(easing);
        }
        else
        {
            var anchoredPosition = container.anchoredPosition;
            anchoredPosition.y = y;
            container.anchoredPosition = anchoredPosition;
        }
    }

    /// <summary>
    /// Rows are 84 units tall. For an index above 7, the view is kept while its y stays in the
    /// window from (index - 7) × 84 + 42 to index × 84 - 42, and otherwise moves to the lower
    /// bound. For example, index 10 gives a window of 294 to 798. Any index up to 7 scrolls to 0.
    /// </summary>
    private float GetScrollPositionByItemPosition(int itemPosition)
    {
        RectTransform container = itemsContainer.GetComponent<RectTransform>();
        var itemHeight = 84;

        float min = 0;
        if(itemPosition > visibleItemsView)
        {
            min = (itemPosition - visibleItemsView) * itemHeight + itemHeight * 0.5f;

            var max = itemPosition * itemHeight - itemHeight * 0.5f;
            if(container.anchoredPosition.y <= max && container.anchoredPosition.y >= min)
            {
                return container.anchoredPosition.y;
            }
        }

        return min;
    }

    /// <summary>
    /// Returns each row to the pool, detaches it and empties the list. playerItem still points at
    /// the old row afterwards.
    /// </summary>
    private void DestroyItems()
    {
        for(int i = 0; i < itemInstances.Count; i++)
        {
            var leaderboardObject = itemInstances[i];
            PoolManager2.ReturnToPoolOrDestroy(leaderboardObject.gameObject);
            leaderboardObject.transform.SetParent(null);
        }

        itemInstances.Clear();
    }

    /// <summary>
    /// Keeps only the local player's row in the list and hides its mark and prize icons. Every
    /// other row goes back to the pool.
    /// </summary>
    private void DestroyAllItemsExceptPlayer()
    {
        LeaderboardItemViewUI playerItem = null;

        for(int i = 0; i < itemInstances.Count; i++)
        {
            var leaderboardObject = itemInstances[i];

            if(!leaderboardObject.PlayerData.isMe)
            {
                PoolManager2.ReturnToPoolOrDestroy(leaderboardObject.gameObject);
                leaderboardObject.transform.SetParent(null);
            }
            else
            {
                playerItem = leaderboardObject;
            }             
        }

        itemInstances.Clear();

        if(playerItem != null)
        {
            itemInstances.Add(playerItem);

            playerItem.positionMarkIcon.enabled = false;
            playerItem.prizeIcon.enabled = false;
        }
    }

    /// <summary>
    /// Uses the pending score when it is above 0, otherwise the committed score, and sorts from
    /// highest to lowest. On a tie the local player goes after the others, and other ties sort by
    /// name. For example, two players on 50 put the other player above the local one.
    /// </summary>
    private int PlayerNewScoreComparer(PlayerData x, PlayerData y)
    {
        int xScore = x.newScore > 0 ? x.newScore : x.score;
        int yScore = y.newScore > 0 ? y.newScore : y.score;

        int comparison = 0;

        if(xScore == yScore)
        {
            if(x.isMe)
            {
                comparison = 1;
            }
            else if(y.isMe)
            {
                comparison = -1;
            }
            else
            {
                comparison = x.userName.CompareTo(y.userName);
            }
        }
        else
        {
            comparison = yScore.CompareTo(xScore);
        }

        return comparison;
    }

    /// <summary>
    /// Same ordering as the comparer above but using only committed scores, so pending scores do
    /// not affect the order.
    /// </summary>
    private int PlayerScoreComparer(PlayerData x, PlayerData y)
    {
        int comparison = 0;

        if(x.score == y.score)
        {
            if(x.isMe)
            {
                comparison = 1;
            }
            else if(y.isMe)
            {
                comparison = -1;
            }
            else
            {
                comparison = x.userName.CompareTo(y.userName);
            }
        }
        else
        {
            comparison = y.score.CompareTo(x.score);
        }

        return comparison;
    }

    private void SortPlayersByNewScore()
    {
        tournament.players.Sort(PlayerNewScoreComparer);
    }

    private void SortPlayersByOldScore()
    {
        tournament.players.Sort(PlayerScoreComparer);
    }

    /// <summary>
    /// Uses the committed-score order, so it matches the ranks once UpdatePlayerScore has committed
    /// the pending score.
    /// </summary>
    private void SortItemInstances()
    {
        itemInstances.Sort(delegate(LeaderboardItemViewUI x, LeaderboardItemViewUI y) {
            return PlayerScoreComparer(x.PlayerData, y.PlayerData);
        });
    }

    /// <summary>
    /// Unsubscribes the panel's timer before destroying the panel, then fades the crowd sound over
    /// 1 s and stops it.
    /// </summary>
    private void DestroyFinishedChampionshipPanel()
    {
        if(finishedChampionshipPanel.timerView != null) {
			finishedChampionshipPanel.timerView.EventTimeout -= OnTimeoutReached;
        }
        Destroy(finishedChampionshipPanel.gameObject);
        finishedChampionshipPanel = null;

        FadeCrowdSound(0f, 1f, true);
    }

    /// <summary>
    /// Clears the finished panel and all rows, creates the new-championship panel if there is none,
    /// and shows it. The callback runs from OnShowNewChampionshipCompleted.
    /// </summary>
    private void ShowNewChampionshipAnimation(Action callback)
    {
        if(finishedChampionshipPanel != null)
        {
            DestroyFinishedChampionshipPanel();
        }
		
        ResetDisabled(disabledMaterial);
        timerView.PlayReady();

        DestroyItems();

        if(newChampionshipPanel == null)
        {
            newChampionshipPanel = Instantiate(newChampionshipPanelPrefab).GetComponent<LeaderboardPanelView>();
            newChampionshipPanel.transform.SetParent(panelsContainer.transform);
            newChampionshipPanel.transform.localPosition = new Vector3(0, 12, 0);
            newChampionshipPanel.transform.localScale = Vector3.one;
        }

        MasterAudio.PlaySound("leaderboard_new_championship_sound");
        newChampionshipPanel.Show(true, OnShowNewChampionshipCompleted);
        showNewChampionshipCallback = callback;
    }

    /// <summary>
    /// Runs the stored callback once and clears it, then slides the panel out, destroys it and
    /// turns input back on.
    /// </summary>
    private void OnShowNewChampionshipCompleted()
    {
        if(showNewChampionshipCallback != null)
        {
            showNewChampionshipCallback();
        }

        showNewChampionshipCallback = null;

        HidePanelAndDestroy(newChampionshipPanel);
        newChampionshipPanel = null;

        MasterAudio.PlaySound("leaderboard_new_championship_positive_sound");

        tournamentController.SetInputEnabled(true);
    }

    /// <summary>
    /// Called by the delayed call with the view as its parameter: flashes, plays the flash sound
    /// and shows the finished panel with animation.
    /// </summary>
    private void ShowFinishedChampionshipCallback(object obj)
    {
        var leaderboardView = (LeaderboardViewUI)obj;

        FlashUIController.Instance.Flash();
        MasterAudio.PlaySound("leaderboard_flash_sound");

        leaderboardView.ShowFinishedChampionshipPanel(true);
    }

    private void ShowFinishedChampionshipAnimation()
    {
        LeanTween.delayedCall(gameObject, 0.5f, ShowFinishedChampionshipCallback).setOnCompleteParam(this);
    }

    /// <summary>
    /// Removes the rows and shows the finished panel in their place. The panel is parented under
    /// leaderboardPanel so it slides with it, and its own timer raises the same timeout handler.
    /// </summary>
    private void ShowFinishedChampionshipPanel(bool animate)
    {
        ResetDisabled(disabledMaterial);
        timerView.PlayClosed();

        DestroyItems();

        if(finishedChampionshipPanel == null)
        {
            finishedChampionshipPanel = Instantiate(finishedChampionshipPanelPrefab).GetComponent<LeaderboardPanelView>();
            finishedChampionshipPanel.transform.SetParent(leaderboardPanel.transform);
            finishedChampionshipPanel.transform.localPosition = new Vector3(0, 12, 0);
            finishedChampionshipPanel.transform.localScale = Vector3.one;

			if(finishedChampionshipPanel.timerView != null) {
				finishedChampionshipPanel.timerView.Configure(tournament);
				finishedChampionshipPanel.timerView.EventTimeout += OnTimeoutReached;
			}
        }

        if(animate)
        {
            finishedChampionshipPanel.Show(animate, delegate {
                MasterAudio.PlaySound("leaderboard_championship_won_sound");
                MasterAudio.PlaySound("leaderboard_championship_crowd_sound");

                // Resetting the timestamp lets PlayCrowdSound start the sound right away.
                this.timeLastCrowdSoundPlayed = 0;
                OnShowFinishedChampionshipPanelCompleted();
            });
        }
        else
        {
            OnShowFinishedChampionshipPanelCompleted();
        }
    }

    private void OnShowFinishedChampionshipPanelCompleted()
    {
        tournamentController.SetInputEnabled(true);
        PlayCrowdSound();
    }

    private void PlayCrowdSound()
    {
        // Plays when the sound has never played (timestamp at or below 0) or more than 5 s have
        // passed, replacing any sound already playing and fading it to full volume over 0.1 s.
        bool canPlaySound = Time.time - timeLastCrowdSoundPlayed > 5;
        if(timeLastCrowdSoundPlayed <= 0 || canPlaySound)
        {
            if(crowdSoundResult != null)
            {
                crowdSoundResult.ActingVariation.Stop();
            }

            crowdSoundResult = MasterAudio.PlaySound("leaderboard_championship_fireworks_sound");
            FadeCrowdSound(1, 0.1f);
            timeLastCrowdSoundPlayed = Time.time;
        }
    }

    /// <summary>
    /// Slides the panel off to the left and destroys its GameObject when the slide completes.
    /// </summary>
    private void HidePanelAndDestroy(LeaderboardPanelView panel)
    {
        LeanTween.moveLocalX(panel.gameObject, -800, showContentAnimationTime).setEase(LeanTweenType.easeOutQuart).setOnComplete(delegate(object obj) {
            Destroy((GameObject)obj);
        }).setOnCompleteParam(panel.gameObject);
    }

	private void OnTimeoutReached() {
        // Timer events are ignored while the view is inactive or its content has not finished
        // showing.
        if(!gameObject.activeInHierarchy || !contentVisible)
            return;
		
		Timeout();
	}
}

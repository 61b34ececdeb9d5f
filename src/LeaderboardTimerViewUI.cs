/*
 * Drives a leaderboard tournament's timer panel on top of the simple timer view. It chooses among
 * the ends-in, next-in and closed labels from the tournament's completion and win state, and plays
 * matching states on the main and daily-reward animators. PlayReady pauses the per-frame update
 * until PlayRestart or PlayDefault clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class LeaderboardTimerViewUI : LeaderboardSimpleTimerViewUI
{
    public GameObject timerPanel;
    public Text endsInText;
    public Text nextInText;
    public Text closedText;
    public Animator animator;
    private bool paused;
    public Animator dailyRewardAnimator;
    public GameObject dailyRewardTick;

    public bool Paused { get => paused; }

    public void UpdateState()
    {
        bool completed = tournament.IsCompleted();
        bool playerWon = tournament.PlayerWon();

        // A running tournament shows ends-in and a completed one shows next-in. A won tournament
        // shows neither, so the closed label appears instead.
        endsInText.gameObject.SetActive(!completed && !playerWon);
        nextInText.gameObject.SetActive(completed && !playerWon);

        bool isTimerDisplayed = endsInText.gameObject.activeSelf || nextInText.gameObject.activeSelf;
        closedText.gameObject.SetActive(!isTimerDisplayed);
        timer.gameObject.SetActive(isTimerDisplayed);
        // The panel's visibility follows only hasDuration, separately from the label choice above.
        timerPanel.SetActive(tournament.hasDuration);
        UpdateTimerText();
    }

    override protected void Update()
    {
        if (paused)
            return;

        // This skips the base timer update while the panel or any ancestor is inactive, such as
        // when hasDuration is false.
        if (!timerPanel.activeInHierarchy)
            return;

        base.Update();
    }

    public void PlayTimeout()
    {
        animator.Play("Timeout");
    }

    public void PlayRestart()
    {
        paused = false;
        animator.Play("Restart");
        dailyRewardAnimator.Play("Restart");
        UpdateTimerText();
        dailyRewardTick.SetActive(false);
    }

    public void SetRewardTick(bool isActive)
    {
        this.dailyRewardTick.SetActive(isActive);
    }

    public void PlayDefault()
    {
        paused = false;
        animator.Play("Idle");
        dailyRewardAnimator.Play("Idle");
        UpdateTimerText();
    }

    public void PlayReady()
    {
        // The timer text stays frozen at its last value because it is not refreshed here.
        paused = true;
        animator.Play("Ready");
        dailyRewardAnimator.Play("Ready");
    }

    public void PlayClosed()
    {
        endsInText.gameObject.SetActive(false);
        nextInText.gameObject.SetActive(false);
        closedText.gameObject.SetActive(true);
        timer.gameObject.SetActive(false);
        // The panel is forced on even when hasDuration is false.
        timerPanel.SetActive(true);
        this.dailyRewardTick.SetActive(true);
    }

    public void PlayTimeoutTickSound()
    {
        MasterAudio.PlaySound("leaderboard_timeout_tick_sound");
    }
}

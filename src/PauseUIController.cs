/*
 * Pause overlay that pauses time when shown and, when hidden, runs a 3-2-1 countdown before
 * resuming. Show and Hide are each guarded so repeated calls do nothing while the overlay is
 * visible or counting down. The countdown coroutine uses real-time waits because game time is
 * paused, then plays the hide animation, unpauses, runs the caller's callback and deactivates the
 * object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PauseUIController : MonoBehaviour
{
    public Animator animator;
    public FloatingTextScript pauseText;
    public Text countdownText;

    Action hideCallback;
    bool visible;
    bool doingCountdown;
    CanvasGroup canvasGroup;
    Coroutine coroutine;

    void Awake () {
        this.canvasGroup = this.GetComponent<CanvasGroup> ();
    }

    public void Show () {
        // Ignores repeated calls so the show animation and analytics fire only once per pause.
        if (this.visible) {
            return;
        }

        this.gameObject.SetActive (true);
        this.visible = true;
        this.animator.enabled = true;
        this.animator.Play ("ShowPause");
        this.pauseText.PlayAnimation ();

        TimeController.Instance.Paused = true;

        this.doingCountdown = false;

        AnalyticsManager.ScreenVisited (GameScreen.Pause);
    }

    public void Hide (Action callback) {
        // A second Hide during the countdown is dropped, so the first callback is kept.
        if (doingCountdown) {
            return;
        }

        hideCallback = callback;

        // Stops any earlier countdown so two coroutines never drive the animator at once.
        if (this.coroutine != null) {
            this.StopCoroutine (this.coroutine);
        }

        this.doingCountdown = true;
        this.coroutine = this.StartCoroutine (this.DoCountdown ());
    }

    IEnumerator DoCountdown () {
        const float countDelay = 0.4f;

        this.pauseText.StopAnimation ();
        this.animator.Play ("CountdownStart");

        // Total time from Hide to resume is 0.15 + 3 × 0.4 + 0.25 = 1.6 seconds of real time.
        yield return new WaitForSecondsRealtime (0.15f);

        this.countdownText.text = "3";
        // Normalized time 0 restarts the same animation for each digit.
        this.animator.Play ("Countdown", -1, 0);

        yield return new WaitForSecondsRealtime (countDelay);

        this.countdownText.text = "2";
        this.animator.Play ("Countdown", -1, 0);

        yield return new WaitForSecondsRealtime (countDelay);

        this.countdownText.text = "1";
        this.animator.Play ("Countdown", -1, 0);

        yield return new WaitForSecondsRealtime (countDelay);

        this.OnCountDownCompleted ();

        yield return new WaitForSecondsRealtime (0.25f);

        this.OnHidePauseCompleted ();
    }

    void OnCountDownCompleted () {
        this.animator.Play ("HidePause");
    }

    void OnHidePauseCompleted () {
        this.visible = false;
        TimeController.Instance.Paused = false;

        this.animator.enabled = false;

        // Runs after time is unpaused, so the callback sees the game running.
        if (this.hideCallback != null) {
            this.hideCallback ();
        }

        this.hideCallback = null;
        this.gameObject.SetActive (false);
    }

    public bool IsPaused () {
        // Also requires the canvas group to be interactable, not just visible.
        return this.visible && this.canvasGroup.interactable;
    }
}

/*
 * Plays the Show animation and runs a one-shot callback when it ends. Animated shows wait for
 * OnShowAnimationCompleted to be called when the animation finishes. Instant shows jump to the end
 * and call it at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanelView : MonoBehaviour{
    private Action showAnimationCallback;

    public Animator animator;
    public LeaderboardSimpleTimerViewUI timerView;

    public void Show(bool animate, Action callback) {
        if(animate){
            showAnimationCallback = callback;
            animator.Play("Show");
        } else {
            // Normalized time 1 jumps to the last frame of Show on the default layer.
            animator.Play("Show", - 1, 1);
            showAnimationCallback = callback;
            OnShowAnimationCompleted();    
        }
    }

    public void OnShowAnimationCompleted() {
        if(showAnimationCallback != null){
            showAnimationCallback();
        }
        // Clearing the callback after it runs means it fires only once per Show.
        showAnimationCallback = null;
    }

    public virtual void OnShowStart() {}

    public virtual void OnShowCompleted() {}

    public virtual void OnHideStart() {}
}

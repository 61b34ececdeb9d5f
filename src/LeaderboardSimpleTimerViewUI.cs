/*
 * Shows a tournament's remaining time and raises EventTimeout once when it runs out. Configure
 * must be called first; until then, OnEnable and Update do nothing. OnEnable checks without
 * firing, so a tournament already over when the view appears raises no event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardSimpleTimerViewUI : MonoBehaviour
{
    public Text timer;

    protected Tournament tournament;
    protected bool timeoutReached;

    public event Action EventTimeout;

    public virtual void Configure(Tournament tournament){
        this.tournament = tournament;
    }

    public virtual void UpdateTimerText(){
        if(!tournament.hasDuration){
            return;
        }
        timer.text = tournament.RemainingTimeString;
    }

    void OnEnable() {
        if(tournament == null){
            return;
        }
        UpdateTimeoutEvent(false);
    }

    protected virtual void Update() {
        if(tournament == null){
            return;
        }
        UpdateTimerText();
        UpdateTimeoutEvent(true);
    }

    private void UpdateTimeoutEvent(bool fireEvent) {
        if(tournament.hasDuration){
            // timeoutReached latches so the event fires once per expiry, and it resets if
            // remaining time becomes positive again.
            if(tournament.RemainingTime.Ticks <= 0 && !timeoutReached){
                timeoutReached = true;
                if(fireEvent){
                    if(EventTimeout != null){
                        EventTimeout.Invoke();
                    }
                }
            } else if(tournament.RemainingTime.Ticks > 0 && timeoutReached){
                timeoutReached = false;
            }
        }
    }
}

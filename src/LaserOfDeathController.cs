/*
 * Cycles a laser through idle, charging and active phases on a countdown driven by
 * TimeController's delta time, and plays the matching animator state for each phase. Enabling the
 * object restarts the cycle in idle after a random delay. The optional floating movement gets that
 * same delay before its Init. It runs while the laser charges and is stopped while it is active.
 */
using UnityEngine;

public class LaserOfDeathController : MonoBehaviour {
    public float onTime = 1f;
    public float offTime = 1f;
    public float turningOnTime = 0.5f;
    public float randomMinDelay;
    public float randomMaxDelay = 1f;
    public float timeMultiplier = 1f;

    private bool isActive = true;

    private float currentTime;
    private bool isOn;
    private bool turningOn;
    public FloatingMov floatingMov;
    public Animator animator;

    private void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        // The first idle phase lasts a random time between randomMinDelay and randomMaxDelay.
        currentTime = Random.Range(randomMinDelay, randomMaxDelay);
        if (floatingMov != null)
        {
            floatingMov.delay = currentTime;
            floatingMov.Init();
        }
        TurnOff();
    }

    private void TurningOn()
    {
        turningOn = true;
        isOn = false;
        animator.Play("Load");
        if (floatingMov != null) {
            floatingMov.stopped = false;
        }
    }
    private void TurnOn()
    {
        turningOn = false;
        isOn = true;
        animator.Play("Active");
        if (floatingMov != null) {
            floatingMov.stopped = true;
        }
    }
    private void TurnOff()
    {
        turningOn = false;
        isOn = false;
        animator.Play("Idle");
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }
        currentTime -= TimeController.Instance.DeltaTime;
        // Phases run idle, then charging (turningOnTime), then active (onTime), then idle again
        // (offTime × timeMultiplier); only idle is scaled. With the defaults and a multiplier of
        // 2, they last 0.5, 1 and 2 seconds. Any overshoot below zero is dropped, because each
        // phase sets the timer rather than adding to it.
        if (currentTime <= 0)
        {
            if (isOn)
            {
                TurnOff();
                currentTime = offTime*timeMultiplier;
            } else if (turningOn)
            {
                TurnOn();
                currentTime = onTime;
            } else
            {
                TurningOn();
                currentTime = turningOnTime;
            }
        }
    }
}

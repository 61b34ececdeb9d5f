/*
 * Drives the random-skin progress bar, which fills as coins approach the unlock cost, along with a
 * charging overlay and a particle emitter that follows the fill edge. Init must run first, because
 * it caches the game info that every later update reads. UpdateRandomBarProgress either snaps the
 * bar to its value or starts a delayed fill tween plus an overlay fade-in. The fill tween's
 * completion calls OnBarAnimationCompleted, which fades the overlay out, stops the particles and
 * raises EventOnBarAnimationCompleted. All tweens are keyed on the bar's GameObject, so a new
 * animated update cancels whatever is still running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoinsBarUIController : MonoBehaviour 
{
    public Image randomSkinBar;
    public Image randomSkinBarCurrent;
    public Image randomSkinBarCharging;
    public Text randomSkinBarText;
    public Button randomSkinButton;
    public Animator randomSkinBarAnimator;
    /// <summary>
    /// Cached by Init; UpdateRandomBarProgress and OnBarAnimationCompleted read TotalCoins from it,
    /// so calling either before Init dereferences null.
    /// </summary>
    private GameStateInfo gameInfo;
    /// <summary>
    /// Raised as the overlay fade-out begins, not after it ends, once per finished fill animation.
    /// </summary>
    public Action EventOnBarAnimationCompleted;
    public ParticleSystem loadingParticles;

    /// <summary>
    /// World-space endpoints; the particle x position is interpolated between this and
    /// particlesEndRef by the charging fill, from 0 at the start to 1 at the end.
    /// </summary>
    public Transform particlesStartRef;
    public Transform particlesEndRef;

    /// <summary>
    /// Seconds that every animated update waits before both the fill tween and the overlay fade-in
    /// begin.
    /// </summary>
    private float animationDelay = 0.4f;


    /// <summary>
    /// Makes the particle object active with emission off, then snaps the bar to the current coin
    /// count without animating.
    /// </summary>
    public void Init()
    {
        gameInfo = GameStateManager.Instance.GetGameInfo();
        
        loadingParticles.gameObject.SetActive(true);
        SetParticlesEmission(false);
        UpdateRandomBarProgress(false);
    }

    /// <summary>
    /// Reading emission returns a module struct that forwards to the particle system, so it is
    /// copied to a local before enabled is set; the early return skips the write when the state
    /// already matches.
    /// </summary>
    private void SetParticlesEmission(bool enabled)
    {
        if (loadingParticles.emission.enabled == enabled) return;

        var emission = loadingParticles.emission;

        emission.enabled = enabled;
    }

    private void OnBarAnimationCompleted()
    {
        SetParticlesEmission(false);

        // Fades the charging overlay from 0.3 to 0 alpha over 0.5s; when the fade completes, both
        // overlay images are hidden and the particles stop.
        LeanTween.value(randomSkinBar.gameObject, (alpha, obj) =>
        {
            CoinsBarUIController argThis = (CoinsBarUIController)obj;
            argThis.randomSkinBarCharging.color = Utils.SetAlpha(argThis.randomSkinBarCharging.color, alpha);
        }, 
            0.3f, 0f, 0.5f).setOnUpdateParam(this).setEase(LeanTweenType.easeOutQuart).setOnComplete(obj =>
            {
                CoinsBarUIController argThis = (CoinsBarUIController)obj;

                argThis.randomSkinBarCharging.enabled = false;
                argThis.randomSkinBarCurrent.enabled = false;
                argThis.loadingParticles.Stop();
                SetParticlesEmission(false);
            }).setOnCompleteParam(this);
        
        // The event fires immediately, while the fade is still running.
        if (EventOnBarAnimationCompleted != null) EventOnBarAnimationCompleted();

        // Replaces the tweened count with the real total, which can exceed the cost while the bar
        // stays clamped full, e.g. 150/100.
        randomSkinBarText.text = string.Format("{0}/{1}", gameInfo.TotalCoins, Constants.UNLOCK_SKIN_RANDOM_COST);
    }

    /// <summary>
    /// Returns whether the displayed fill differs from the target, whether or not it animates, so
    /// callers get true even when animate is false and the bar was simply snapped.
    /// </summary>
    public bool UpdateRandomBarProgress(bool animate)
    {
        // Clamped to 1 so surplus coins never overfill the bar: with a cost of 100, 50 coins give
        // 0.5 and 250 coins give 1.
        float percentage = Mathf.Min(1, (float)gameInfo.TotalCoins / Constants.UNLOCK_SKIN_RANDOM_COST);
        
        // Since && binds tighter than ||, this is true when the target is full but the bar is not,
        // or when the gap is at least 0.01; a full bar with a target of 1 gives false.
        bool barIsUpdating = percentage >= 1 && randomSkinBar.fillAmount < 1 ||
                             Mathf.Abs(percentage - randomSkinBar.fillAmount) >= 0.01f;
        
        if (animate && barIsUpdating)
        {
            // Duration is twice the larger of 0.3 and 1.5 times the gap: going from 0.2 to 0.5
            // takes 2×0.45 = 0.9s, while a gap of 0.1 or a negative gap (coins spent) bottoms out
            // at 2×0.3 = 0.6s.
            float timeToAnim = 2f*Mathf.Max(0.3f, 1.5f * (percentage - randomSkinBar.fillAmount));

            var onCompleteAnim = new Action(OnBarAnimationCompleted);

            // Both overlays start at the old fill, so the animation grows from where the bar
            // currently sits.
            randomSkinBarCurrent.enabled = true;
            randomSkinBarCurrent.fillAmount = randomSkinBar.fillAmount;

            randomSkinBarCharging.enabled = true;
            randomSkinBarCharging.fillAmount = randomSkinBar.fillAmount;
            loadingParticles.Stop();
            SetParticlesEmission(false);

            UpdateLoadingParticlesPosition();

            // Cancels any earlier fill, fade-in or fade-out tween on this GameObject so they don't
            // fight over fill and alpha.
            LeanTween.cancel(randomSkinBar.gameObject);
            LeanTween.value(randomSkinBar.gameObject, (fill, obj) =>
            {
                    CoinsBarUIController argThis = (CoinsBarUIController)obj;
                    argThis.randomSkinBar.fillAmount = fill;
                    argThis.randomSkinBarCharging.fillAmount = fill;

                    // The label counts up with the fill: with a cost of 100, a fill of 0.415 gives
                    // ceil(41.5) = 42, shown as 42/100.
                    int coinsFilled = Mathf.CeilToInt(Mathf.Lerp(0,Constants.UNLOCK_SKIN_RANDOM_COST,randomSkinBar.fillAmount));
                    
                    randomSkinBarText.text = string.Format("{0}/{1}", coinsFilled, Constants.UNLOCK_SKIN_RANDOM_COST);
                    // Re-evaluated on every update, so the button becomes interactable the moment
                    // the fill reaches 1.
                    argThis.UpdateRandomSkinButton();

                    // Particles start on the first tween update, after the delay, and then track
                    // the fill edge.
                    if(!argThis.loadingParticles.isPlaying)
                        argThis.loadingParticles.Play();
                    argThis.SetParticlesEmission(true);
                    argThis.UpdateLoadingParticlesPosition();
            }, 
                randomSkinBar.fillAmount, percentage, timeToAnim).setOnUpdateParam(this).setDelay(animationDelay).setEase(LeanTweenType.easeOutQuad).setOnComplete(onCompleteAnim);
            
            // The overlay starts invisible and fades up to 0.35 alpha over 35% of the fill
            // duration, with the same delay as the fill.
            randomSkinBarCharging.color = Utils.SetAlpha(randomSkinBarCharging.color, 0f);
            
            LeanTween.value(randomSkinBar.gameObject, (alpha, obj) =>
            {
                    CoinsBarUIController argThis = (CoinsBarUIController)obj;
                    argThis.randomSkinBarCharging.color = Utils.SetAlpha(argThis.randomSkinBarCharging.color, alpha);
            }, 
                0f, 0.35f,  timeToAnim * 0.35f).setOnUpdateParam(this).setEase(LeanTweenType.linear).setDelay(animationDelay);
        }
        else
        {
            // Non-animated path: snaps the fill and text, hides both overlays and turns emission
            // off.
            randomSkinBar.fillAmount = percentage;
            randomSkinBarText.text = string.Format("{0}/{1}", gameInfo.TotalCoins, Constants.UNLOCK_SKIN_RANDOM_COST);

            randomSkinBarCurrent.enabled = false;
            randomSkinBarCharging.enabled = false;

            UpdateRandomSkinButton();

            SetParticlesEmission(false);
        }

        return barIsUpdating;
    }

    public void UpdateRandomSkinButton()
    {
        // The assignment both sets interactable and supplies the condition; the animator plays
        // "Full" when the bar is full and "Default" otherwise.
        if (randomSkinButton.interactable = (randomSkinBar.fillAmount >= 1))
        {
            randomSkinBarAnimator.Play("Full");
        }
        else
        {
            randomSkinBarAnimator.Play("Default");
        }
    }

    private void UpdateLoadingParticlesPosition()
    {
        // Only x moves; y and z keep the emitter's current position.
        float x = Mathf.Lerp(particlesStartRef.position.x, particlesEndRef.position.x,
            randomSkinBarCharging.fillAmount);
        Vector3 pos = loadingParticles.gameObject.transform.position; 
        pos.x = x;
        loadingParticles.gameObject.transform.position = pos;
    }
    
}

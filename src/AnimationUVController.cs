/*
 * Plays named sequences on top of AnimatedTextureUV. PlayAnimation looks up a Sequence by name,
 * and the enum overloads pass the enum's ToString. It then copies the sequence's frame order into
 * the base class and resets the timing. When a non-looping sequence ends, FinishAnimation raises
 * onAnimationFinished with the sequence name and falls back to defaulAnimation, which Start also
 * plays.
 */
using UnityEngine;


public class AnimationUVController : AnimatedTextureUV
{

    public delegate void OnAnimationFinishedDelegate(string name);
    public OnAnimationFinishedDelegate onAnimationFinished;

    public Sequence[] animations;
    private Sequence currentAnim;
    public AnimationType defaulAnimation = AnimationType.IDLE;

    public override void Start()
    {
        base.Start();
        if (defaulAnimation != AnimationType.NONE)
        {
            PlayAnimation(defaulAnimation, true);
        }
    }


    public override void Update()
    {
        base.Update();
    }

    public float PlayAnimation(AnimationType anim, bool pLoop)
    {
        return PlayAnimation(anim.ToString(), pLoop);
    }

    public float PlayAnimation(AnimationType anim, bool pLoop, bool forcePlay)
    {
        return PlayAnimation(anim.ToString(), pLoop, forcePlay);
    }

    public float PlayAnimation(string name, bool pLoop)
    {
        return PlayAnimation(name, pLoop, false);
    }

    /// <summary>
    /// Returns the seconds a non-looping sequence lasts, without the delay; for example 12 frames
    /// at 10 fps gives 1.2. A looping sequence returns 0.
    /// </summary>
    public float PlayAnimation(string name, bool pLoop, bool forcePlay)
    {
        float timeToPlay = 0;
        // if we are already in the same animation return
        if (!forcePlay)
        {
            // Without forcePlay, asking for the sequence already playing does nothing, and a
            // different sequence is refused while the current one does not loop, so a one-shot
            // plays to its end.
            if (currentAnim != null)
            {
                if (name != currentAnim.seqName)
                {
                    if (loop == false)
                        return timeToPlay;
                }
                else
                    return timeToPlay;
            }
        }

        // An unknown name leaves currentAnim null and the base animation unchanged, so the next
        // request passes the checks above.
        currentAnim = GetAnimationSeq(name);
        if (currentAnim != null)
        {
            order = currentAnim.order;
            // Forces the next Update to write the first frame's offset.
            _lastIndex = -1;

            currentDelay = delay;
            time = 0;
            finished = false;
            loop = pLoop;
            if (!loop)
            {
                timeToPlay = currentAnim.order.Length / (float)_fps;
            }
        }
        return timeToPlay;
    }

    protected override void FinishAnimation()
    {
        if (onAnimationFinished != null)
            onAnimationFinished(currentAnim.seqName);
        base.FinishAnimation();
        // Cleared first so the default animation below is not refused by the checks in
        // PlayAnimation.
        currentAnim = null;
        if (defaulAnimation != AnimationType.NONE)
        {
            PlayAnimation(defaulAnimation, true);
        }
    }

    /// <summary>
    /// Returns the first sequence whose name matches.
    /// </summary>
    private Sequence GetAnimationSeq(string name)
    {
        foreach (Sequence s in animations)
        {
            if (s.seqName == name)
                return s;
        }
        return null;
    }
}

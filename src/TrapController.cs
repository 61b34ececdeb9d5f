/*
 * Activate tweens this object to finalPosition's world position after delay, using the chosen
 * easing, over time multiplied by timeMultiplier; for example, 1 × 0.5 takes half a second.
 */
using UnityEngine;

public class TrapController : MonoBehaviour
{
    public Transform finalPosition;
    public float delay;
    public float time = 1;
    public LeanTweenType ease = LeanTweenType.easeInCubic;

    [System.NonSerialized]
    public float timeMultiplier = 1;

    public void Init()
    {
        
    }

    public void Activate()
    {
        LeanTween.move(this.gameObject, finalPosition.position, time * timeMultiplier).setEase(ease).setDelay(delay);
    }
}

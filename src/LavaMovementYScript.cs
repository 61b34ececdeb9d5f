/*
 * Moves the object up and down in local Y, from its current height to maxMovement above it, with
 * an endlessly ping-ponging LeanTween. The tween starts on enable and is cancelled on disable.
 */
using UnityEngine;

public class LavaMovementYScript : MonoBehaviour
{

    public float maxMovement = 0.2f;
    public float time = 0.5f;
    public LeanTweenType easeType = LeanTweenType.easeInOutCirc;

    void OnEnable()
    {
        Play();
    }

    void OnDisable()
    {
        LeanTween.cancel(this.gameObject);
    }

    void Play()
    {
        LeanTween.moveLocalY(this.gameObject, transform.localPosition.y + maxMovement, time)
                    .setLoopPingPong(-1)
                    .setEase(easeType);
    }

}

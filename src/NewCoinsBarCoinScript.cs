/*
 * A coin that appears in a coins bar at a random scale, flies its model to a target with easing,
 * then bursts its particles and deactivates. While the coin is in flight, a delayed hit sound
 * plays at a pitch shared with the coins controller that rises with each coin, and a final coin
 * also gets an extra sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class NewCoinsBarCoinScript : MonoBehaviour
{
    public Animator animator;
    public GameObject model;
    public UnityEngine.UI.Image image;
    public ParticleSystem particles;

    bool isFinal;

    void Reset () {
        // Random scale between 0.6 and 1 of full size.
        this.transform.localScale = Random.Range (0.6f, 1f) * Vector3.one;
        // MoveTo moves the model rather than the root, so the model is brought back to the root
        // before reuse.
        this.model.transform.localPosition = Vector3.zero;
    }

    public  void Show () {
        MasterAudio.PlaySound ("skin_bar_coin_appear_sound");

        this.Reset ();
        this.gameObject.SetActive (true);
        this.image.enabled = true;
        this.animator.Play ("Show");
    }

    public void Hide () {
        this.gameObject.SetActive (false);
    }

    void HideAnimated () {
        this.particles.Play ();
        this.image.enabled = false;
        // The image is hidden at once, but the object stays active for 0.5 seconds so the particle
        // burst can play.
        LeanTween.delayedCall (this.gameObject, 0.5f, delegate (object obj) {
            ((GameObject)obj).SetActive (false);
        }).setOnCompleteParam (this.gameObject);
    }

    public void MoveTo (Vector3 position, bool isFinal, float time = 0.4f) {
        MasterAudio.PlaySound ("skin_bar_coin_travel_sound");

        this.isFinal = isFinal;

        LeanTween.move (model, position, time).setEase (LeanTweenType.easeInOutSine).setOnCompleteParam (this).setOnComplete (delegate (object obj) {
            NewCoinsBarCoinScript c = (NewCoinsBarCoinScript)obj;

            c.HideAnimated ();
        });

        LeanTween.delayedCall (model, time * 0.6f, delegate (object obj) {
            MasterAudio.PlaySound ("skin_bar_coin_hit_sound", 0.5f, pitch: NewCoinsBarCoinsController.COIN_HIT_PITCH);
            // The shared pitch rises by 0.025 per hit, so with three coins the third plays 0.05
            // higher than the first.
            NewCoinsBarCoinsController.COIN_HIT_PITCH += 0.025f;
        });

        if (isFinal) {
            LeanTween.delayedCall (model, time * 0.8f, delegate (object obj) {
                MasterAudio.PlaySound ("skin_bar_coin_final_hit_sound");
            });
        }
    }
}

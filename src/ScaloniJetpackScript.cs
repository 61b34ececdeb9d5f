/*
 * Shows or hides the jetpack and switches the jetpack movement on the same object on or off. While
 * the jetpack is active, the movement controller's movie clip is cleared and the player clip is
 * stopped on its air sequence. ExplodeJetpackLogic restores the clip saved in Awake, turns the
 * jetpack off and plays an explosion that hides itself when it stops.
 */
using UnityEngine;

public class ScaloniJetpackScript : MonoBehaviour {

    public GameObject jetpackObject;
    public GameObject jetpackExplosion;
    public ScaloniMovementController movementController;

    public GAF.Core.GAFMovieClip playerClip;

    GAF.Core.GAFMovieClip savedClip;
    ScaloniJetpackMovementScript movement;

    public bool jetpackReady = true;

    private void Awake() {
        movement = GetComponent<ScaloniJetpackMovementScript>();
        // Saved before ActivateJetpack clears the controller's clip, so that an explosion can put
        // it back.
        savedClip = movementController.movieClip;

        if (!jetpackReady) {
            DeactivateJetpack();
        } else {
            ActivateJetpack();
        }
    }

    public void ExplodeJetpackLogic() {
        movementController.movieClip = savedClip;

        DeactivateJetpack();

        jetpackExplosion.SetActive(true);

        jetpackExplosion.GetComponent<GAF.Core.GAFMovieClip>().setSequence("Default", true);
        // Removed before it is added, so one handler hides the explosion however often the
        // jetpack explodes.
        jetpackExplosion.GetComponent<GAF.Core.GAFMovieClip>().on_stop_play -= HideExplosion;
        jetpackExplosion.GetComponent<GAF.Core.GAFMovieClip>().on_stop_play += HideExplosion;
    }

    void HideExplosion(GAFInternal.Core.IGAFMovieClip obj) {
        jetpackExplosion.SetActive(false);
    }

    public void ActivateJetpack() {
        jetpackReady = true;
        jetpackObject.SetActive(true);
        movementController.movieClip = null;
        playerClip.setSequence("air", true);
        // Stopped right after the sequence is set, so the player keeps the air pose while flying.
        playerClip.stop();
        movement.moving = true;
    }

    public void DeactivateJetpack() {
        jetpackReady = false;

        jetpackObject.SetActive(false);

        movement.moving = false;
    }
}

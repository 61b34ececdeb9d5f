/*
 * Turns a mecha on or off around the player's movement controller. Start saves the controller's
 * movie clip and applies mechaReady. Exploding restores that clip and hides the mecha. It also
 * plays the death sound and an explosion that hides itself when it stops, and disables the box
 * collider for 0.1 seconds until ReactivateBoxCollider turns it back on.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ScaloniMechaScript : MonoBehaviour {

    public GameObject mechaObject;
    public GameObject mechaExplosion;
    public ScaloniMovementController movementController;
    public BoxCollider2D boxCollider;

    public GAF.Core.GAFMovieClip playerClip;

    GAF.Core.GAFMovieClip savedClip;

    public bool mechaReady = true;

    private void Start() {
        // Read before ActivateMecha clears the controller's clip; the explosion restores this
        // value.
        savedClip = movementController.movieClip;

        if (!mechaReady) {
            DeactivateMecha();
        }
        else {
            ActivateMecha();
        }
    }

    public void ExplodeMechaLogic() {
        movementController.movieClip = savedClip;

        
        boxCollider.enabled = false;
        DeactivateMecha();
        // Invoke looks the method up by its name string, so renaming ReactivateBoxCollider would
        // leave the collider disabled.
        Invoke("ReactivateBoxCollider", .1f);

        mechaExplosion.SetActive(true);

        mechaExplosion.GetComponent<GAF.Core.GAFMovieClip>().setSequence("Default", true);
        // Removed before it is added, so one handler hides the explosion however often the
        // mecha explodes.
        mechaExplosion.GetComponent<GAF.Core.GAFMovieClip>().on_stop_play -= HideExplosion;
        mechaExplosion.GetComponent<GAF.Core.GAFMovieClip>().on_stop_play += HideExplosion;

        MasterAudio.PlaySound("death");
    }

    void HideExplosion(GAFInternal.Core.IGAFMovieClip obj) {
        mechaExplosion.SetActive(false);
    }

    public void ActivateMecha() {
        mechaReady = true;
        mechaObject.SetActive(true);
        movementController.movieClip = null;
        playerClip.setSequence("air", true);
        playerClip.stop();
    }

    public void DeactivateMecha() {
        mechaReady = false;

        mechaObject.SetActive(false);
    }

    public void ReactivateBoxCollider() {
        boxCollider.enabled = true;
    }
}

/*
 * Handles the player's jump. While the game is not paused, a mouse press, Z or Up arrow pushes the
 * rigidbody upward, but only when the player is grounded. Any collision grounds the player again
 * and notifies the touched tile. It also keeps the Idle animation looping.
 */
using DarkTonic.MasterAudio;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

public class ZoiMovementController : MonoBehaviour
{
    public float jumpDistance;
    private Rigidbody2D rigidBody;
    private Vector3 direction = Vector3.up;
    public iTween.EaseType jumpEaseType = iTween.EaseType.linear;
    public bool isOnFloor = true;
    public GAFMovieClip movieClip;

    private void Awake()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        if (movieClip != null)
        {
            movieClip.on_stop_play += this.AnimationEnded;
        }
    }


    /// <summary>
    /// Restarts Idle whenever it stops, so it loops; other sequences are left as they ended.
    /// </summary>
    public void AnimationEnded(IGAFMovieClip obj)
    {
        if (movieClip != null && movieClip.currentSequence.name == "Idle")
        {
            movieClip.setSequence("Idle", true);
        }
    }

    private void Update()
    {
        if (TimeController.Instance.Paused)
        {
            return;
        }
        DoMovement();
    }
    
    private void DoMovement()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            Jump();
        } 
    }

    private void Jump()
    {
        if(!isOnFloor)
        {
            return;
        }
        
        isOnFloor = false;
        if (movieClip != null)
        {
            movieClip.setSequence("Up", true); 
        }
        // Cancels tweens on the player, such as the centring slide a platform starts on landing,
        // before the jump force is applied.
        LeanTween.cancel(gameObject);
        rigidBody.AddForce(direction * jumpDistance);
    }

    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        // Any 2D collision counts as a landing. The tile is looked up on the parent of the
        // collided object.
        isOnFloor = true;
        if (movieClip != null)
        {
            movieClip.setSequence("Idle", true);
        }
        ZoiTileScript tile = collisionInfo.gameObject.transform.parent.GetComponent<ZoiTileScript>();
        if (tile != null)
        {
            tile.OnPlayerJumpOn(gameObject);
        }
    }
}

/*
 * Plays an optional explosion animation. Halfway through that animation, or at once if there is
 * none, it spawns a death-clip prefab at a chosen position, can shake the camera and destroy
 * itself, and then raises onExplosionCompletedEvent. Explode() passes -1, which uses the object's
 * own position; a valid index picks an entry from positions.
 */
using UnityEngine;
using System.Collections;

public class ExplosionController : MonoBehaviour {

	public delegate void ExplosionCompletedHandler();
	
	public event ExplosionCompletedHandler onExplosionCompletedEvent;
	
	public Transform explosionPrefab;
	
	public float shakeQ = 1.2f;
	
	public bool shakeCamera = false;
	
	public bool destroyOnFinish = true;
	
	public Enums.ExplosionType type;
	
	public bool playSound = false;
	
	public Transform[] positions;
	
	public Animation explosionAnimation;
	
	public Vector3 positionOffset;
	
	public ParticleSystem particles;

	public GameObject newDeathClipPrefab;

	public void Explode(){
		Explode (-1);
	}
	
	public IEnumerator ExplodeWithAnimation(int pos){
		CameraController.Instance.HitAnimation ();

		explosionAnimation.Play ();
		// Example: with a 0.8 s clip, the death clip spawns after 0.4 s while the animation is
		// still playing.
		yield return new WaitForSeconds(explosionAnimation.clip.length * 0.5f);
		InternalExplode (pos);
	}
	
	public void Explode(int pos){
		
		if (explosionAnimation != null) {
			StartCoroutine(ExplodeWithAnimation(pos));
		} else {
			InternalExplode(pos);
		}
	}

	/// <summary>
	/// This needs explosionAnimation to be assigned.
	/// </summary>
	public float GetExplosionTime(){
		return explosionAnimation.clip.length;
	}
	
	
	private void InternalExplode(int pos){

		if (newDeathClipPrefab != null) {

			Vector3 position = transform.position;
			// A negative or out-of-range index falls back to transform.position.
			if(pos >= 0 && positions.Length > 0 && pos < positions.Length){
				position = positions[pos].position;
			}
			
			position += positionOffset;

			GameObject deathClip = Instantiate(newDeathClipPrefab);

			// The z value is always set to -40, whatever the source position's z is.
			deathClip.transform.position = new Vector3(position.x, position.y, -40f);

			if (shakeCamera) {
				CameraController cameraController = Camera.main.gameObject.GetComponent<CameraController>();
				cameraController.ShakeCamera(shakeQ);
			}

			// Unity defers Destroy until the end of the frame, so the completion event below still
			// fires on this instance.
			if (destroyOnFinish)
				Destroy (gameObject);

			if (playSound) {
			}
		}
		
		// Raised even when no newDeathClipPrefab is set and nothing was spawned.
		if (onExplosionCompletedEvent != null) {
			onExplosionCompletedEvent();
		}
	}
}

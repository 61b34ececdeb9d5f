/*
 * A pooled pickup that, while activated, reacts to trigger contact with the Player or Ground
 * layers. Touching the player spawns a collect effect, awards coins, score or a bonus box
 * depending on type, plays a sound and can shake the camera. Touching the ground spawns a destroy
 * effect when destroyAtGround is set. Either way it deactivates and returns itself to the pool.
 * Start and OnSpawned set activated, which gates every trigger callback, and OnPooled clears it.
 * FollowTarget marks the item as homing, which makes it ignore the ground.
 */
using UnityEngine;
using System.Collections;

public class Collectable : MonoBehaviour, Poolable{

	public Transform collectPrefab;
	public Transform destroyPrefab;

	public int scoreMultiplier = 1;
	public int scoreBonus;

	public int nextItemPlusMultiplier;


	public CollectableType type;
	public bool shakeCamera;
	/// <summary>
	/// Both trigger callbacks check this flag; it is cleared after a handled player or ground
	/// contact so the item reacts once per spawn.
	/// </summary>
	protected bool activated = false;


	public bool destroyAtGround = true;

	public Transform shadow;

	public bool allowsShowMutliplier = false;
	public bool allowsShowHelp = true;

	public GameObject model;

	protected virtual void Awake(){
		straightMov = GetComponent<StraightMov2>();	
	}

	private float currentDelayToBeAttracted;

	/// <summary>
	/// Ground is skipped here, so an item resting on the ground is handled only by the entry
	/// callback, not on every frame it overlaps.
	/// </summary>
	private void OnTriggerStay2D(Collider2D collisionInfo){
		
		if (!activated)
			return;
		
		if (collisionInfo.gameObject.layer == LayerMask.NameToLayer ("Ground"))
			return;
		
		HandleCollision (collisionInfo);
	}
	
	private void OnTriggerEnter2D(Collider2D collisionInfo){
		if (!activated)
			return;
		
		HandleCollision (collisionInfo);
	}

	private bool isBonus = false;

	protected virtual void HandleCollision(Collider2D collisionInfo){
		

		bool isOnPlayer = collisionInfo.gameObject.layer == LayerMask.NameToLayer ("Player");
		bool isOnGround = collisionInfo.gameObject.layer == LayerMask.NameToLayer ("Ground");

		// Contacts on any other layer, and ground contacts when destroyAtGround is false, return
		// before activated is cleared, so the item stays live.
		if ((!isOnPlayer && !isOnGround) || ( isOnGround && !destroyAtGround))
			return;
		
		// A homing item passes through the ground instead of being destroyed by it.
		if (IsFollowingTarget () && isOnGround)
			return;

		if (isOnPlayer && collectPrefab != null) {
			// While homing, the collect effect spawns only if FollowTarget was called with explode
			// set to true.
			if (!IsFollowingTarget () || explodeOnTargetCollision) {
				GameObject collectEffect = PoolManager2.Spawn (collectPrefab.gameObject, transform.position);
				// The effect is moved to the player's position rather than left at the item's
				// position.
				collectEffect.transform.position = collisionInfo.gameObject.transform.position;
			}
		} else if (isOnGround && destroyPrefab != null) {
			GameObject destroyEffect = PoolManager2.Spawn (destroyPrefab.gameObject, transform.position);
			destroyEffect.transform.position = transform.position;
		}


		if (isOnPlayer) {

			if (scoreBonus > 0) {

				if (type == CollectableType.COIN) {
					// Example: scoreBonus 5 with a coins multiplier of 2 grants 10 coins, and the
					// last argument is true because the multiplier is above 1.
					RewardAnimationScript.GiveReward (scoreBonus * GameStateManager.Instance.GetCoinsMultiplier (), collisionInfo.gameObject.transform.position, GameStateManager.Instance.GetCoinsMultiplier () > 1);
					DarkTonic.MasterAudio.MasterAudio.PlaySound ("coin_ingame");
				} else if (type == CollectableType.DEFAULT) {
					// DEFAULT items add a fixed 1 to the score whatever the value of scoreBonus,
					// as long as it is positive.
					GameStateManager.Instance.AddScore (1, new CollectableInfo (type, collisionInfo.gameObject.transform.position));
				}
			}

			if (type == CollectableType.BONUS_BOX) {
				GameStateManager.Instance.AddBonusBox (1);
			}

			PlaySound ();

			// DEFAULT items do not report to Collect and do not run the OnCollected hook that
			// subclasses can override.
			if (type != CollectableType.DEFAULT) {
				GameStateManager.Instance.Collect (new CollectableInfo (type, transform.position));
				OnCollected ();
			}

			if (shakeCamera) {

				CameraController.Instance.ShakeCamera (1.5f);
			}
		}

		// Cleared before the object goes back to the pool so that any trigger callbacks still
		// queued for it are ignored.
		activated = false;

		PoolManager2.ReturnToPoolOrDestroy (gameObject);
	}

	private void ForceDestroy(){
		PoolManager2.ReturnToPoolOrDestroy(gameObject);
	}

	IEnumerator DelayedDestroy(float delay){
		yield return new WaitForSeconds(delay);
		PoolManager2.ReturnToPoolOrDestroy(gameObject);
	}

	protected virtual void PlaySound(){
		AudioController.Instance.PlayItemCollectSound(type);
	}

	protected virtual void OnCollected(){
		
	}

	private void OnDestroy(){
		if (type == CollectableType.DEFAULT) {
			activated = false;	
		}
	}

	public bool IsFollowingTarget(){
		// An item counts as homing if it has a target from FollowTarget or if followingTarget is
		// set.
		return targetToFollow != null || followingTarget == true;
	}

	public bool CanBeAttracted(){
		return currentDelayToBeAttracted <= 0;
	}

	/** FOLLOW LOGIC **/

	private StraightMov2 straightMov;
	private Transform targetToFollow;
	private bool followingTarget;

	private bool explodeOnTargetCollision;
	public void FollowTarget(Transform target, bool explode){
		targetToFollow = target;
		explodeOnTargetCollision = explode;
	}

	private void Start(){
		activated = true;
	}

	#region Poolable implementation

	public void OnSpawned ()
	{
		activated = true;
	}

	/// <summary>
	/// Clears the follow state and stops the StraightMov2, so a reused instance starts neither
	/// homing nor moving.
	/// </summary>
	public void OnPooled ()
	{
		activated = false;

		targetToFollow = null;
		followingTarget = false;

		if(straightMov != null)
			straightMov.enabled = false;
	}

	#endregion
}

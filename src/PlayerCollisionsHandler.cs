using UnityEngine;

/// <summary>
/// Kills the player on touching anything on the "Death" layer (lava, fires, lasers, traps) or on
/// falling below the view, unless in god mode.
/// </summary>
public class PlayerCollisionsHandler : MonoBehaviour
{
	[System.NonSerialized]
	public bool godMode;

	HealthScript health;

	void Awake()
	{
		health = GetComponent<HealthScript>();
	}

	void OnTriggerEnter2D(Collider2D collisionInfo)
	{
		if (collisionInfo.gameObject.layer == LayerMask.NameToLayer("Death"))
			Kill();
	}

	void Update()
	{
		if (CameraController.Instance.cam.WorldToViewportPoint(transform.position).y < 0f)
			Kill();
	}

	void Kill()
	{
		if (godMode || !health.active || !health.IsAlive || GameStateManager.Instance.GetGameInfo().CurrentState != GameStateType.PLAYING)
			return;
		transform.SetParent(null);
		health.Destroy(true);
		GameStateManager.Instance.PlayerDeath();
	}
}

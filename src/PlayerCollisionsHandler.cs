using UnityEngine;

/// <summary>
/// Kills the player on touching the lava or a deadly obstacle (tagged "Death": fires, traps, laser
/// beams while on), as the reaper platform does, unless in god mode (the jetpack's flight).
/// </summary>
public class PlayerCollisionsHandler : MonoBehaviour
{
	[System.NonSerialized]
	public bool godMode;

	void OnTriggerEnter2D(Collider2D collisionInfo)
	{
		HealthScript health = GetComponent<HealthScript>();
		if (godMode || !health.IsAlive || (collisionInfo.GetComponent<LavaController>() == null && collisionInfo.gameObject.tag != "Death"))
			return;
		transform.SetParent(null);
		health.Destroy(true);
		GameStateManager.Instance.PlayerDeath();
	}
}

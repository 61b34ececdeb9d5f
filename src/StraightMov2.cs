using UnityEngine;

/// <summary>
/// Moves the transform along direction at speed units a second while moving and not paused.
/// </summary>
public class StraightMov2 : MonoBehaviour
{
	public float speed = 1f;
	public Vector3 direction = Vector3.up;
	public UpdateMode updateMode = UpdateMode.UPDATE;
	public bool moving = true;
	public bool paused;
	public Camera cam;

	protected virtual void Awake()
	{
	}

	void Update()
	{
		if (updateMode == UpdateMode.UPDATE && moving && !paused)
			ApplyMovement(speed, TimeController.Instance.DeltaTime);
	}

	void FixedUpdate()
	{
		if (updateMode == UpdateMode.FIXED_UPDATE && moving && !paused)
			ApplyMovement(speed, TimeController.Instance.FixedDeltaTime);
	}

	protected virtual void ApplyMovement(float speed, float deltaTime)
	{
		transform.position += direction * speed * deltaTime;
	}
}

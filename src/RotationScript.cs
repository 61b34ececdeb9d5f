using UnityEngine;

/// <summary>
/// Turns the transform around axis at speed degrees a second times speedMultiplier.
/// </summary>
public class RotationScript : MonoBehaviour
{
	public Vector3 axis = Vector3.forward;
	public float speed = 90f;
	public float speedMultiplier = 1f;

	void Update()
	{
		transform.RotateAround(transform.position, axis, speed * speedMultiplier * TimeController.Instance.DeltaTime);
	}
}

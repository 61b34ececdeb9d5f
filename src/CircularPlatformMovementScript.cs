using UnityEngine;

/// <summary>
/// Moves the target around this transform at radius, speed turns a second, from startAngle.
/// </summary>
public class CircularPlatformMovementScript : PlatformMovementScript
{
	public float radius = 1f;
	public float startAngle;

	float angle;

	protected override void ResetPath()
	{
		angle = startAngle;
	}

	protected override bool Advance(float amount, out Vector3 position)
	{
		angle = (angle + sign * amount * 360f) % 360f;
		float rad = angle * Mathf.Deg2Rad;
		position = transform.position + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f) * radius;
		return true;
	}
}

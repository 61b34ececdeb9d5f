using UnityEngine;

/// <summary>
/// Moves between startPosition and endPosition at speed units a second, turning at the ends when
/// pingPong, else jumping back to the start when looped, else stopping at the end.
/// </summary>
public class LinearPlatformMovementScript : PlatformMovementScript
{
	public Transform startPosition;
	public Transform endPosition;

	float progress;

	protected override void ResetPath()
	{
		progress = 0f;
	}

	protected override bool Advance(float amount, out Vector3 position)
	{
		position = Vector3.zero;
		if (startPosition == null || endPosition == null)
			return false;
		Vector3 from = startPosition.position;
		Vector3 to = endPosition.position;
		float distance = Vector3.Distance(from, to);
		if (distance > 0f)
			progress += sign * amount / distance;
		while (progress > 1f || progress < 0f)
		{
			int end = progress > 1f ? 1 : 0;
			if (pingPong)
			{
				progress = 2 * end - progress;
				sign = -sign;
			}
			else if (looped)
				progress += 1 - 2 * end;
			else
				progress = end;
		}
		position = Vector3.Lerp(from, to, progress);
		return true;
	}
}

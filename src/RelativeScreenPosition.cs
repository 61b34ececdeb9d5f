using UnityEngine;

/// <summary>
/// Keeps the transform at a point of the main camera's view given in viewport units.
/// </summary>
public class RelativeScreenPosition : MonoBehaviour
{
	public Vector2 viewportPosition = new Vector2(0.5f, 0.3f);

	public void UpdatePosition()
	{
		Vector3 position = CameraController.Instance.cam.ViewportToWorldPoint(new Vector3(viewportPosition.x, viewportPosition.y, 0f));
		position.z = transform.position.z;
		transform.position = position;
	}
}

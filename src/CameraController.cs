/*
 * Moves the camera each LateUpdate from an unshaken base position plus a shake offset. Follow,
 * ZoomAnimation, ShakeCamera and Flash only set state, which LateUpdate or the zoom coroutine then
 * applies.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Main camera: follows its target upward only, keeping it at targetViewportY of the screen
/// height, and adds shake, zoom and a fading flash.
/// </summary>
public class CameraController : MonoBehaviour
{
	static CameraController instance;

	public static CameraController Instance
	{
		get
		{
			if (instance == null)
				instance = Camera.main.GetComponent<CameraController>();
			return instance;
		}
	}

	public Camera cam;
	public float targetViewportY = 0.3f;
	public float shakeTime = 0.4f;

	Transform target;
	Vector3 startPosition;
	Vector3 position;
	float defaultSize;
	float shake;
	float flash;
	float flashTime;
	Coroutine zoom;

	public float DefaultCameraSize
	{
		get { return defaultSize; }
	}

	void Awake()
	{
		instance = this;
		if (cam == null)
			cam = GetComponent<Camera>();
		startPosition = position = transform.position;
		defaultSize = cam.orthographicSize;
	}

	float TargetY()
	{
		// Gives the camera y that puts the target at targetViewportY of the view height: size 5
		// and 0.3 give target.y + 0.2 × 10 = target.y + 2.
		return target.position.y + (0.5f - targetViewportY) * 2f * cam.orthographicSize;
	}

	/// <summary>
	/// Jumps to the target at once, so a respawn lower down is in view.
	/// </summary>
	public void Follow(Transform target)
	{
		this.target = target;
		position.y = TargetY();
	}

	public void ResetPosition()
	{
		target = null;
		position = startPosition;
		transform.position = position;
	}

	public void ZoomAnimation(float size, float time, float delay)
	{
		if (zoom != null)
			StopCoroutine(zoom);
		zoom = StartCoroutine(Zoom(size, time, delay));
	}

	IEnumerator Zoom(float size, float time, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		float from = cam.orthographicSize;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			cam.orthographicSize = Mathf.Lerp(from, size, t / time);
			yield return null;
		}
		// The loop ends before t reaches time, so the exact size is set here; a time of 0 sets it
		// at once.
		cam.orthographicSize = size;
		zoom = null;
	}

	public void ResetZoom()
	{
		if (zoom != null)
			StopCoroutine(zoom);
		zoom = null;
		cam.orthographicSize = defaultSize;
	}

	public void Flash(float alpha, float time)
	{
		flash = alpha;
		flashTime = time;
	}

	public void ShakeCamera(float amount)
	{
		shake = Mathf.Max(shake, amount);
	}

	public void HitAnimation()
	{
		ShakeCamera(0.5f);
	}

	void LateUpdate()
	{
		float dt = Time.deltaTime;
		if (target != null)
			position.y = Mathf.Max(position.y, TargetY());
		// Flash and flashTime fall together, so the fade is linear: alpha 0.5 over 1 s with dt 0.1
		// gives 0.45 with 0.9 s left, reaching 0 as the time runs out.
		flash = flashTime > 0f ? Mathf.MoveTowards(flash, 0f, flash * dt / flashTime) : 0f;
		flashTime -= dt;
		shake = Mathf.MoveTowards(shake, 0f, dt / shakeTime);
		// The shake offset, at most 0.1 per axis, goes on the transform only, so the base position
		// never drifts.
		transform.position = position + new Vector3(Mathf.Sin(Time.time * 50f), Mathf.Cos(Time.time * 40f), 0f) * shake * 0.1f;
	}
}

using System;
using UnityEngine;

/// <summary>
/// Moves a target platform along a path; subclasses say where a step of the path leads.
/// </summary>
public abstract class PlatformMovementScript : MonoBehaviour
{
	public float speed = 1f;
	public float speedMultiplier = 1f;
	public bool pingPong = true;
	public bool looped = true;
	public bool paused;
	public event Action<Vector3> EventPositionChanged;

	protected Transform target;
	protected int sign = 1;

	public void Init(Transform target)
	{
		this.target = target;
		ResetPath();
		Move(0f);
	}

	/// <summary>
	/// Puts the target back on its path after the settings changed.
	/// </summary>
	public void UpdateMovementSettings()
	{
		Move(0f);
	}

	/// <summary>
	/// Places the target where it would be after moving for the given time from the path start.
	/// </summary>
	public void SetMovementTime(float time)
	{
		ResetPath();
		Move(time);
	}

	public void SetSign(int sign)
	{
		this.sign = sign < 0 ? -1 : 1;
	}

	public int GetSign()
	{
		return sign;
	}

	public void ToggleDirection()
	{
		sign = -sign;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	void Update()
	{
		if (!paused)
			Move(TimeController.Instance.DeltaTime);
	}

	void Move(float deltaTime)
	{
		Vector3 position;
		if (target == null || !Advance(deltaTime * speed * speedMultiplier, out position))
			return;
		position.z = target.position.z;
		target.position = position;
		if (EventPositionChanged != null)
			EventPositionChanged(position);
	}

	protected abstract void ResetPath();

	/// <summary>
	/// Moves by the given amount in the current direction; false when there is no path.
	/// </summary>
	protected abstract bool Advance(float amount, out Vector3 position);
}

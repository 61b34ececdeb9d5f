/*
 * Holds an Animator disabled for a delay, optionally random, and then enables it so the animation
 * starts late. Init runs once from Awake, and the init flag keeps it from running again. Update
 * counts down on TimeController's clock and re-enables the animator when the delay expires.
 * OnPooled clears the flag and the delay, so a later Init call rolls a fresh delay.
 */
using UnityEngine;

public class DelayToPlayAnimationScript : MonoBehaviour, Poolable 
{
	public float delay;
	private float currentDelay;
	
	public float CurrentDelay
	{
		get 
		{
			return currentDelay;
		}
	}
	
	private Animator animator;
	public bool random;
	
	private bool init;
	
	private void Awake()
	{
		Init();
	}

	// Use this for initialization
	public void Init() 
	{
		// Init only picks a delay when none is pending, so a value set earlier through SetDelay is
		// kept.
		if(init)
			return;
			
		if(animator == null)
			animator = GetComponent<Animator>();
		
		if(currentDelay <= 0)
		{
			// With random set and delay 2, the wait is anywhere from 0 to 2 seconds. A result of 0
			// leaves the animator running immediately.
			currentDelay = random ? Random.Range(0, delay) : delay;
			
			if(currentDelay > 0)
				animator.enabled = false;
		}
		
		init = true;
	}
	
	public void SetDelay(float newDelay)
	{
		currentDelay = newDelay;
		if(animator.enabled && currentDelay > 0)
			animator.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A delay of zero or less means the countdown is idle and the animator's state is left
		// alone.
		if(currentDelay <= 0)
			return;
			
		currentDelay -= TimeController.Instance.DeltaTime;
		
		if(currentDelay <= 0)
			animator.enabled = true;
	}

	#region Poolable implementation

	public void OnSpawned ()
	{
	}

	public void OnPooled ()
	{
		// Resetting both fields lets the next Init pick a new delay instead of returning early.
		init = false;
		currentDelay = 0;
	}

	#endregion
}

/*
 * Flickers a neon sprite. Roughly every 0.03 seconds on TimeController's clock, it randomly drops
 * the alpha to half or restores it to full.
 */
using UnityEngine;

public class JimmyNeonScript : MonoBehaviour {
	public SpriteRenderer neon;
	
	private float currentCooldown = 0f;
	private float totalCooldown = 0.03f;
	
	private float offProbability = 0.125f;
	private float offOpacity = 0.5f;
	
	// Update is called once per frame
	void Update () 
	{
		currentCooldown -= TimeController.Instance.DeltaTime;
		
		// The check is strictly below zero. The cooldown starts at 0, so the first flicker happens
		// on the second frame.
		if(currentCooldown < 0)
		{
			UpdateNeon();
			
			currentCooldown = totalCooldown;
		}
	}
	
	private void UpdateNeon()
	{
		Color c = neon.color;
		
		// Each tick has a 12.5% chance of showing the dim state, and the dim never carries over
		// from the previous tick.
		if(Random.value < offProbability)
		{
			c.a = offOpacity;
		}
		else
		{
			c.a = 1f;
		}
		
		neon.color = c;
	}
}

/*
 * Forwards an animation event's string to EventAnimation subscribers, if there are any.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
	public event System.Action<string> EventAnimation;

	public void OnAnimationEvent(string completed)
	{
		if (this.EventAnimation != null)
		{
			this.EventAnimation(completed);
		}
	}
}

/*
 * Left-to-right block prefab whose platforms move together: when the player leaves any platform,
 * all registered controllers stop, and a landing on any of them resumes them all. Controllers are
 * collected from each spawned block and kept in one list for the prefab's lifetime.
 */
using System.Collections.Generic;
using UnityEngine;

public class InlineBlockPrefabScript : LeftToRightBlockPrefabScript
{
	private List<PlatformController> platformControllers = new List<PlatformController>();

	/// <summary>
	/// The null checks skip controllers whose objects have been destroyed since they were
	/// registered.
	/// </summary>
	private void HandleOnPlayerLeavesPlatform(PlatformController obj)
	{
		for (int i = 0; i < platformControllers.Count; i++)
		{
			PlatformController platformController = platformControllers[i];
			if (platformController != null)
			{
				platformController.StopMovement();
			}
		}
	}

	/// <summary>
	/// Separate from the base class handler of the same name, which takes a ZoiTileScript.
	/// </summary>
	private void HandleOnPlayerJumpOnPlatform(PlatformController obj)
	{
		for (int i = 0; i < platformControllers.Count; i++)
		{
			PlatformController platformController = platformControllers[i];
			if (platformController != null)
			{
				platformController.ResumeMovement();
			}
		}
	}

	protected override void InitPlatforms(BlockInstanceScript container)
	{
		base.InitPlatforms(container);
		PlatformController[] controllers = container.GetComponentsInChildren<PlatformController>();
		for (int i = 0; i < controllers.Length; i++)
		{
			PlatformController platformController = controllers[i];
			if (platformController != null)
			{
				platformController.EventOnPlayerLeaves += HandleOnPlayerLeavesPlatform;
				platformController.EventOnPlayerJumpOn += HandleOnPlayerJumpOnPlatform;
			}
		}
		platformControllers.AddRange(controllers);
	}
}

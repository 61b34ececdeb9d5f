/*
 * Base block prefab that reports where the next block should start and passes on player landings.
 * Init scans this object's children for platform scripts and subscribes to each one's jump-on
 * event, so a landing on any of them reaches EventOnPlayerJumpOnPlatform. Subclasses extend
 * Configure, GetEndPosition and the platform hooks.
 */
using UnityEngine;

public class BlockPrefabScript : MonoBehaviour
{
	public Transform endPosition;

	[System.NonSerialized]
	public string configurationKey;

	[System.NonSerialized]
	public int blockNumber;

	public SpeedBlockConfigurator speedBlockConfigurator;

	public System.Action<ZoiTileScript> EventOnPlayerJumpOnPlatform;

	public virtual void Configure(float distanceBetweenBlocks)
	{
	}

	public virtual Vector3 GetEndPosition()
	{
		return endPosition.transform.position;
	}

	protected virtual void HandleOnPlayerJumpOnPlatform(ZoiTileScript obj)
	{
		if (this.EventOnPlayerJumpOnPlatform != null)
		{
			this.EventOnPlayerJumpOnPlatform(obj);
		}
	}

	public virtual void Init()
	{
		InitPlatforms(base.gameObject);
	}

	protected virtual void InitPlatforms(BlockInstanceScript container)
	{
		InitPlatforms(container.gameObject);
	}

	/// <summary>
	/// Null entries are skipped; the BlockInstanceScript overload above only routes to this one.
	/// </summary>
	protected virtual void InitPlatforms(GameObject container)
	{
		PlatformScript[] platforms = container.GetComponentsInChildren<PlatformScript>();
		foreach (PlatformScript platformScript in platforms)
		{
			if (platformScript != null)
			{
				InitPlatform(platformScript);
			}
		}
	}

	protected virtual void InitPlatform(PlatformScript platform)
	{
		platform.EventOnPlayerJumpOn += HandleOnPlayerJumpOnPlatform;
	}
}

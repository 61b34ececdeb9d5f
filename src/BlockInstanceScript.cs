/*
 * Base for block instances: it holds platform controllers plus the configuration key and index
 * that a spawner assigns, and Init stores the block number.
 */
using UnityEngine;

public class BlockInstanceScript : MonoBehaviour
{
	public PlatformController platformController;

	public PlatformController[] platformsController;

	[System.NonSerialized]
	public string configurationKey;

	[System.NonSerialized]
	protected int blockNumber;

	[System.NonSerialized]
	public int index;

	public virtual void Init(int blockNumber)
	{
		this.blockNumber = blockNumber;
	}
}

/*
 * Pairs a collectable's type with its world position as a value type.
 */
using UnityEngine;

public struct CollectableInfo
{
	public CollectableType type;
	public Vector3 position;

	public CollectableInfo(CollectableType type, Vector3 position)
	{
		this.type = type;
		this.position = position;
	}
}

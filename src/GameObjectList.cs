/*
 * Wraps a GameObject array in a serializable class, so that Unity can serialize lists of lists.
 */
using UnityEngine;

[System.Serializable]
public class GameObjectList
{
	public GameObject[] list;
}

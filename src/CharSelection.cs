/*
 * Holds two public lists of game objects, filled from the inspector; its Awake does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharSelection : MonoBehaviour {

    public List<GameObject> charList = new List<GameObject>();
    public List<GameObject> accesoriesList = new List<GameObject>();

    public void Awake()
	{
	}   
}

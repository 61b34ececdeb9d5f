/*
 * Exposes one public method, SelectCharacter, whose body performs no action.
 */
using UnityEngine;

public class CharacterSkinScript : MonoBehaviour 
{
	public void SelectCharacter()
	{
	}
}

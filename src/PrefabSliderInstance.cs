/*
 * Base for slider prefab components; records whether its slider item currently selects it.
 */
using UnityEngine;

public class PrefabSliderInstance : MonoBehaviour
{
	protected bool selected;

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}
	
	public virtual void OnSelect()
	{
		selected = true;
	}

	public virtual void OnUnselect()
	{
		selected = false;
	}
}

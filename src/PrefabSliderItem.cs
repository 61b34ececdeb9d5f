/*
 * Slider item that spawns the item's prefab, parents it under prefabContainer (or itself) and
 * forwards selection changes to the prefab's PrefabSliderInstance.
 */
using UnityEngine;

public class PrefabSliderItem : SliderItem
{
	public GameObject prefab;
	protected PrefabSliderInstance prefabInstance;
	public Transform prefabContainer;

	public override void Init(IItemToBuy iItemToBuy)
	{
		prefab = iItemToBuy.GetPrefab();

		// Later Init calls reuse the existing instance instead of spawning another.
		if (prefabInstance == null)
		{
			prefabInstance = Instantiate(prefab).GetComponent<PrefabSliderInstance>();
			prefabInstance.transform.SetParent(prefabContainer != null ? prefabContainer : transform);
			prefabInstance.transform.localPosition = Vector3.zero;
			Utils.SetLayerRecursively(prefabInstance.gameObject, gameObject.layer);
		}
		// Base Init runs after spawning because it calls Refresh and SetSelected(false), which
		// reach the instance.
		base.Init(iItemToBuy);
	}

	public override void SetSelected(bool selected)
	{
		base.SetSelected(selected);

		if (prefabInstance == null) return;
		if (selected)
			prefabInstance.OnSelect();
		else
			prefabInstance.OnUnselect();
	}
}

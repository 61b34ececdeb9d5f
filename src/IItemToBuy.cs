using UnityEngine;

/// <summary>
/// An item shown in the slider (a skin or a coins pack).
/// </summary>
public interface IItemToBuy
{
	GameObject GetPrefab();
	string GetID();
	bool IsLocked();
	bool IsNew();
	bool IsBought();
}

using UnityEngine;

/// <summary>
/// One skin, a child of SkinsManager.skinsContainer. SkinsManager decides when it is new, unlocked
/// or selected and saves that; the skin keeps the state and the rules to unlock it.
/// </summary>
public class Skin : MonoBehaviour, IItemToBuy
{
	public int ID;
	public string nameKey;
	public GameObject prefab;
	public Material skinMaterial;
	public Sprite whiteSprite;
	public float price;

	public bool locked = true;
	// Unlock rules: a highscore or total score to reach (0 = none), or a Facebook sign-in.
	public int scoreToUnlock;
	public int totalScoreToUnlock;
	public bool isFacebook;
	// The random skin stands for a random pick among the unlocked ones.
	public bool isRandom;
	// Can be given by a gift or unlocked with coins; isFirstRandom is preferred for the first one.
	public bool isGift;
	public bool isFirstRandom;
	public bool basicSkin;

	// A locked skin whose rule is met is new until it is got (Unlock).
	[System.NonSerialized] public bool isNew;
	[System.NonSerialized] public bool unlockedAnimationShown;
	[System.NonSerialized] public SkinUnlockedBy unlockedBy;
	[System.NonSerialized] public bool selected;

	public void Unlock()
	{
		locked = false;
		isNew = false;
	}

	public void Select()
	{
		selected = true;
	}

	public void Deselect()
	{
		selected = false;
	}

	public GameObject GetPrefab()
	{
		return prefab;
	}

	public string GetID()
	{
		return ID.ToString();
	}

	public string GetName()
	{
		return Localization.GetText(nameKey, true);
	}

	public float GetPrice()
	{
		return price;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public bool IsNew()
	{
		return isNew;
	}

	/// <summary>
	/// A skin is owned once it is unlocked.
	/// </summary>
	public bool IsBought()
	{
		return !locked;
	}
}

/// <summary>
/// Represents a buyable item defined only by a coin amount: the amount becomes its ID, its name is
/// the fixed key "COINS", and most other item queries return neutral values (null, empty, zero or
/// false), so it never reports itself as locked, new, bought or disabled.
/// </summary>
public class CoinsPack : IItemToBuy {

    public int amount;

    public CoinsPack(int amount)
    {
        this.amount = amount;
    }


    public UnityEngine.GameObject GetPrefab ()
    {
        return null;
    }

    /// <summary>
    /// The ID is the amount as text, so two packs with the same amount share an ID; for example,
    /// 500 gives "500".
    /// </summary>
    public string GetID ()
    {
        return amount.ToString();
    }

    public string GetName ()
    {
        return "COINS";
    }

    /// <summary>
    /// Looks up the same "COINS" key that GetName returns.
    /// </summary>
    public string GetLocalizedName ()
    {
        return Localization.GetText("COINS", true);
    }

    public string GetDescription ()
    {
        return string.Empty;
    }

    public UnityEngine.Sprite GetSprite ()
    {
        return null;
    }

    public int GetCost ()
    {
        return 0;
    }

    public bool IsLocked ()
    {
        return false;
    }

    public bool IsNew ()
    {
        return false;
    }

    public bool IsBought ()
    {
        return false;
    }

    public bool IsDisabled ()
    {
        return false;
    }

    public long GetRemainingDisableTime ()
    {
        return 0;
    }

    public int GetCount ()
    {
        return 0;
    }

    public UnityEngine.Material GetTitleMaterial ()
    {
        return null;
    }

    public string GetLockDescription ()
    {
        return string.Empty;
    }

    public object[] GetLockDescriptionParams()
    {
        return null;
    }

    public UnityEngine.Vector3 GetPositionOffset ()
    {
        return UnityEngine.Vector3.zero;
    }

    public string GetButtonText ()
    {
        return string.Empty;
    }

    public string GetCurrencyCode ()
    {
        return string.Empty;
    }

    /// <summary>
    /// Does nothing, since every query here reads only the amount field.
    /// </summary>
    public void Refresh ()
    {

    }
}

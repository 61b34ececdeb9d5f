/// <summary>
/// Collectable kinds; AudioController builds sound names from them, e.g. COIN gives
/// "item_collect_coin".
/// </summary>
public enum CollectableType
{
	DEFAULT,
	COIN,
	BONUS_BOX
}

/// <summary>
/// Kinds of coin transactions; CoinsPopupController reports its payouts as Reward.
/// </summary>
public enum GameResourceItemType
{
	Ingame,
	Skin,
	Reward
}

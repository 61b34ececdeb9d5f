/// <summary>
/// Sources of coin gains and spends, passed to AnalyticsManager.CoinsGained and CoinsSpent.
/// </summary>
public enum GameResourceItemId
{
	Ingame,
	MultiplyIngameCoins,
	Gift,
	Roulette,
	Tournament,
	RandomSkin
}

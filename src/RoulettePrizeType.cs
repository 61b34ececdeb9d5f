/// <summary>
/// The kinds of prize that RoulettePrize.type can take.
/// </summary>
public enum RoulettePrizeType
{
	COINS,
	SKIN,
	TRY_AGAIN
}

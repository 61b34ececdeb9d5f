/// <summary>
/// Why a skin was unlocked. Saved as int with the unlocked skins, so the order must stay.
/// </summary>
public enum SkinUnlockedBy
{
	NONE,
	SCORE,
	TOTAL_SCORE,
	FACEBOOK
}

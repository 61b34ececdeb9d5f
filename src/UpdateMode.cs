/// <summary>
/// Selects whether StraightMov2 moves in Update or in FixedUpdate.
/// </summary>
public enum UpdateMode
{
	UPDATE,
	FIXED_UPDATE
}

/// <summary>
/// Enumerates animated position types; LEFT is its only value.
/// </summary>
public enum AnimatePositionType
{
	LEFT
}

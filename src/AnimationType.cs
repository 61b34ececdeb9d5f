/// <summary>
/// Animation types, with exactly two values: IDLE and NONE.
/// </summary>
public enum AnimationType
{
	IDLE,
	NONE
}

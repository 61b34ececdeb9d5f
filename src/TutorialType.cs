/// <summary>
/// A tutorial type enum whose only value is NONE.
/// </summary>
public enum TutorialType
{
	NONE
}

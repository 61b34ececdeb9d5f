/// <summary>
/// Party kinds; DEFAULT is its only value.
/// </summary>
public enum PartyType
{
	DEFAULT
}

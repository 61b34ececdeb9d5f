/// <summary>
/// Holds nested enums; ExplosionType names the explosion sound, with PLAYER giving
/// "explosion_player".
/// </summary>
public static class Enums
{
	public enum ExplosionType
	{
		PLAYER
	}
}

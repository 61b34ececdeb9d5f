/// <summary>
/// Left-to-right block prefab that adds no behaviour of its own.
/// </summary>
public class FireJumpBlockPrefabScript : LeftToRightBlockPrefabScript
{
}

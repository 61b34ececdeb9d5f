/// <summary>
/// Pairs a name with an ordered array of ints, kept serializable.
/// </summary>
[System.Serializable]
public class Sequence
{
	public string seqName;
	public int[] order;
}

/// <summary>
/// An empty class whose only member is a public parameterless constructor.
/// </summary>
public class Strings {
	public Strings () {}
}

// Stand-in for TextMesh Pro (namespace TMPro), not the real one. The game's scripts only import the
// namespace; its UI text is the plain UI Text here.
namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Text { }
}

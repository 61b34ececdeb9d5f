// Stand-in for Unity's scene management (UnityEngine.SceneManagement), not the real one: a scene is a build function
// that the host registers with Engine.RegisterScene; loads and unloads take effect at the start of the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static readonly List<SceneData> loaded = new List<SceneData>();
		internal static readonly SceneData ddol = new SceneData { name = "DontDestroyOnLoad" };
		internal static SceneData active, loading;
		static readonly List<(AsyncOperation op, string name, LoadSceneMode mode, bool load)> pending = new List<(AsyncOperation, string, LoadSceneMode, bool)>();

		public static Scene GetActiveScene() => new Scene { name = active?.name };

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!Engine.scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			var op = new AsyncOperation();
			pending.Add((op, sceneName, mode, true));
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			// Unloading the last loaded scene goes ahead here and leaves no active scene; Unity
			// refuses to unload the last loaded scene.
			if (!loaded.Any(s => s.name == sceneName))
			{
				Debug.LogError("Scene to unload is invalid: " + sceneName);
				return null;
			}
			var op = new AsyncOperation();
			pending.Add((op, sceneName, LoadSceneMode.Single, false));
			return op;
		}

		internal static void Process()
		{
			int n = pending.FindIndex(p => !p.op.allowSceneActivation);
			var ops = pending.Take(n < 0 ? pending.Count : n).ToArray();
			pending.RemoveRange(0, ops.Length);
			foreach (var (op, name, mode, load) in ops)
			{
				if (load)
					Load(name, mode);
				else if (loaded.FirstOrDefault(s => s.name == name) is SceneData d)
					Unload(d);
				op.isDone = true;
			}
		}

		// Objects made while the scene builds belong to it; they wake up together once it is built.
		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (SceneData s in loaded.ToArray())
					Unload(s);
			var d = new SceneData { name = name };
			loaded.Add(d);
			if (mode == LoadSceneMode.Single || active == null)
				active = d;
			loading = d;
			try
			{
				Engine.scenes[name]();
			}
			finally
			{
				loading = null;
			}
			foreach (GameObject g in Engine.objects.ToArray())
				if (g.transform.parent == null)
					Engine.Activate(g);
		}

		static void Unload(SceneData d)
		{
			foreach (GameObject g in Engine.objects.ToArray())
				if (!g._destroyed && g.transform.parent == null && g.scene == d)
					Engine.DestroyNow(g);
			loaded.Remove(d);
			if (active == d)
				active = loaded.FirstOrDefault();
		}

		internal static void Clear()
		{
			loaded.Clear();
			pending.Clear();
			active = loading = null;
		}
	}
}

namespace UnityEngine
{
	internal class SceneData
	{
		public string name;
	}
}

// Stand-in for the Unity engine (UnityEngine): input, screen, player prefs, resources, asset bundles and WWW.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		H
	}

	// Set by the host and the tests.
	public static class Input
	{
		static Touch[] list = new Touch[0];
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static Touch[] touches { get { return (Touch[])list.Clone(); } set { list = value ?? new Touch[0]; } }
		public static int touchCount { get { return list.Length; } }
		public static Touch GetTouch(int index) { return list[index]; }
		public static Vector3 acceleration { get; set; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		// GetKeyDown(key) is true during the next Step.
		public static void PressKey(KeyCode key) { pressed.Add(key); }
		internal static void BeginStep() { down.UnionWith(pressed); pressed.Clear(); }
		internal static void EndStep() { down.Clear(); }
		internal static void Reset() { list = new Touch[0]; acceleration = Vector3.zero; pressed.Clear(); down.Clear(); }
	}

	public enum ScreenOrientation { LandscapeLeft }
	public static class Screen
	{
		public static int width { get { return 1366; } }
		public static int height { get { return 768; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
	}

	// In memory, for the life of the process.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
	}

	// Prefabs by name, filled by the host.
	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> registry = new Dictionary<string, GameObject>();
		// The prefab (and its children) leaves the scene: no messages; Resources.Load finds it.
		public static void Register(string name, GameObject prefab)
		{
			prefab.asset = true;
			registry[name] = prefab;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!registry.TryGetValue(path, out GameObject g) || !g) return null;
			if (systemTypeInstance.IsInstanceOfType(g)) return g;
			return typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// Plain: made from text, one asset name a line; each asset is a blank GameObject of that name.
	public class AssetBundle : Object
	{
		readonly List<string> names = new List<string>();
		readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
		internal AssetBundle(string text)
		{
			foreach (string line in (text ?? "").Split('\n'))
				if (line.Trim().Length > 0) names.Add(line.Trim());
		}
		public Object LoadAsset(string name)
		{
			if (name == null || !names.Contains(name)) return null;
			if (!loaded.TryGetValue(name, out GameObject g) || !g)
			{
				loaded[name] = g = new GameObject(name);
				g.asset = true;
			}
			return g;
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (GameObject g in loaded.Values) Destroy(g);
			loaded.Clear();
			destroyed = true;
		}
		// The first asset of the bundle.
		public Object mainAsset { get { return names.Count > 0 ? LoadAsset(names[0]) : null; } }
	}

	// A real HTTP GET, started in the constructor; a coroutine that yields it resumes once it is done.
	[Obsolete("Use UnityWebRequest, a fully featured replacement which is more efficient and has additional features")]
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<(byte[], string)> task;
		AssetBundle bundle;
		static int pending;
		// Downloads not finished yet: the host and the tests wait for them so game time does not outrun a local server.
		public static int inFlight { get { return pending; } }
		public WWW(string url)
		{
			Interlocked.Increment(ref pending);
			task = Fetch(url);
		}
		static async Task<(byte[], string)> Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false))
				{
					byte[] b = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					return (b, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
				}
			}
			catch (Exception ex) { return (new byte[0], ex.GetBaseException().Message); }
			finally { Interlocked.Decrement(ref pending); }
		}
		public bool isDone { get { return task.IsCompleted; } }
		// Reading before the download is done waits for it.
		public byte[] bytes { get { return task.Result.Item1; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public string error { get { return task.Result.Item2; } }
		public AssetBundle assetBundle { get { return bundle ?? (bundle = error == null ? new AssetBundle(text) : null); } }
		public void Dispose() { }
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}

// Stand-in for the Unity engine, written for this project: Resources loading from a folder on disk with
// placeholders for missing assets, holding only the members the game calls plus the host's hooks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() { data = new byte[0]; }
		internal TextAsset(byte[] bytes) { data = bytes; }

		public byte[] bytes => data;
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// Folder holding the assets: <app dir>/Resources.
		static string root => Path.Combine(AppContext.BaseDirectory, "Resources");

		// Called with (path, prefab) for every placeholder prefab after its default parts are made; it may add the
		// game's scripts (tobira, kousi, warp, ...). Returning false makes the load return null.
		public static Func<string, GameObject, bool> PrefabFactory;

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			if (cache.TryGetValue(path, out Object hit) && !IsNull(hit) && type.IsInstanceOfType(hit)) return hit;
			Object o = LoadFile(path, type);
			if (IsNull(o)) o = Placeholder(path, type);
			if (IsNull(o) || !type.IsInstanceOfType(o)) return null;
			cache[path] = o;
			return o;
		}

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		internal static void ClearCache() => cache.Clear();

		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		static string FindFile(string path, string[] exts)
		{
			string full = Path.Combine(root, path);
			foreach (string e in exts)
				if (File.Exists(full + e)) return full + e;
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
				foreach (string e in exts)
					if (string.Equals(Path.GetFileName(f), name + e, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		static readonly string[] textExts = { ".bytes", ".txt", ".json", ".xml", ".csv" };

		static Object LoadFile(string path, Type type)
		{
			string f;
			if (type.IsAssignableFrom(typeof(TextAsset)) && (f = FindFile(path, textExts)) != null)
				return new TextAsset(File.ReadAllBytes(f)) { name = LastSegment(path) };
			return null;
		}

		static string LastSegment(string path) => path.Substring(path.LastIndexOf('/') + 1);

		static float DefaultClipLength(string path) => path.StartsWith("v/") ? 2f : 120f;

		static bool IsPrefabPath(string path) =>
			path == "bgm00" || path.StartsWith("map/") || path.StartsWith("obj/") || path.StartsWith("efect/");

		static Object Placeholder(string path, Type type)
		{
			bool any = type == typeof(Object);
			if (type == typeof(GameObject) || (any && IsPrefabPath(path))) return MakePrefab(path);
			if (type.IsAssignableFrom(typeof(Texture2D)) && (!any || path.StartsWith("img/")))
				return new Texture2D(64, 64) { name = path };
			if (type.IsAssignableFrom(typeof(AudioClip)) && (!any || path.StartsWith("bgm") || path.StartsWith("v/")))
				return new AudioClip { name = path, length = DefaultClipLength(path) };
			return null;
		}

		// bgm00: an AudioSource. map/...: a floor object with child "hit" carrying a large, deep BoxCollider whose top is y=0,
		// and a disabled 25.6x10x25.6 map box on the root.
		// obj/...: a unit BoxCollider; warp also an Animator, kousi a disabled one whose state holds it slid open by 1 in x
		// (as its own slide opens it); tobira_N/tobita0 instead two thin panels "dr" and "dl"
		// that close a doorway 1.2 wide.
		// efect/... and others: empty.
		static GameObject MakePrefab(string path)
		{
			string last = LastSegment(path);
			GameObject go = new GameObject(last, true);
			if (path == "bgm00") go.AddComponent<AudioSource>();
			else if (path.StartsWith("map/"))
			{
				GameObject hit = new GameObject("hit");
				hit.transform.parent = go.transform;
				BoxCollider bc = hit.AddComponent<BoxCollider>();
				bc.center = new Vector3(0, -50f, 0);
				bc.size = new Vector3(1000, 100, 1000);
				// The map box the code keeps as m_nMapBc (mini-map bounds): the area objects can be placed in, no collisions.
				BoxCollider box = go.AddComponent<BoxCollider>();
				box.size = new Vector3(25.6f, 10, 25.6f);
				box.enabled = false;
			}
			else if (path.StartsWith("obj/"))
			{
				if (last.StartsWith("warp")) go.AddComponent<Animator>();
				if (last.StartsWith("kousi"))
				{
					Animator a = go.AddComponent<Animator>();
					a.enabled = false;
					a.move = new Vector3(1, 0, 0);
				}
				if (last.StartsWith("tobira") || last.StartsWith("tobita"))
				{
					// The two panels are the door's solid part: hinged at the doorway's sides, each closing its half,
					// so a door slid or swung open leaves the way through.
					foreach (float x in new[] { 0.6f, -0.6f })
					{
						GameObject panel = new GameObject(x > 0 ? "dr" : "dl");
						panel.transform.parent = go.transform;
						panel.transform.localPosition = new Vector3(x, 0, 0);
						panel.AddComponent<BoxCollider>().center = new Vector3(-x / 2, 0, 0);
						panel.GetComponent<BoxCollider>().size = new Vector3(0.6f, 1, 0.1f);
					}
				}
				else go.AddComponent<BoxCollider>();
			}
			if (PrefabFactory != null && !PrefabFactory(path, go))
			{
				go.destroyed = true;
				return null;
			}
			return go;
		}
	}
}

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
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }

		public byte[] bytes => data;
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
		public float progress => 1f;
	}

	public static class Resources
	{
		static string rootOverride;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// Folder holding the assets: the value set here, else env UNITY_RESOURCES_PATH, else <app dir>/Resources.
		public static string root
		{
			get
			{
				if (rootOverride != null) return rootOverride;
				string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
				return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Resources") : env;
			}
			set => rootOverride = value;
		}

		// Consulted first for every load: (path, requested type) -> asset, or null to go on with files and placeholders.
		public static Func<string, Type, Object> AssetFactory;

		// Called with (path, prefab) for every placeholder prefab after its default parts are made; it may add the
		// game's scripts (tobira, kousi, warp, ...). Returning false makes the load return null.
		public static Func<string, GameObject, bool> PrefabFactory;

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			if (cache.TryGetValue(path, out Object hit) && !IsNull(hit) && type.IsInstanceOfType(hit)) return hit;
			Object o = AssetFactory?.Invoke(path, type);
			if (IsNull(o)) o = LoadFile(path, type);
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
		static readonly string[] imageExts = { ".png", ".jpg", ".jpeg" };
		static readonly string[] audioExts = { ".wav", ".ogg", ".mp3" };

		static Object LoadFile(string path, Type type)
		{
			string f;
			if (type.IsAssignableFrom(typeof(TextAsset)) && (f = FindFile(path, textExts)) != null)
				return new TextAsset(File.ReadAllBytes(f)) { name = LastSegment(path) };
			if (type.IsAssignableFrom(typeof(Texture2D)) && (f = FindFile(path, imageExts)) != null)
			{
				ImageSize(File.ReadAllBytes(f), out int w, out int h);
				return new Texture2D(w, h) { name = path };
			}
			if (type.IsAssignableFrom(typeof(AudioClip)) && (f = FindFile(path, audioExts)) != null)
				return new AudioClip { name = path, length = AudioLength(File.ReadAllBytes(f), DefaultClipLength(path)) };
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
		// obj/...: a unit BoxCollider; warp/kousi also an Animator; tobira_N/tobita0 instead two half-box panels "dr" and "dl".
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
				if (last.StartsWith("warp") || last.StartsWith("kousi")) go.AddComponent<Animator>();
				if (last.StartsWith("tobira") || last.StartsWith("tobita"))
				{
					// The two panels are the door's solid part: hinged at the box's sides, each closing its half,
					// so a door slid or swung open leaves the way through.
					foreach (float x in new[] { 0.5f, -0.5f })
					{
						GameObject panel = new GameObject(x > 0 ? "dr" : "dl");
						panel.transform.parent = go.transform;
						panel.transform.localPosition = new Vector3(x, 0, 0);
						panel.AddComponent<BoxCollider>().center = new Vector3(-x / 2, 0, 0);
						panel.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1, 1);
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

		static int BE(byte[] b, int i, int n) { int v = 0; for (int k = 0; k < n; k++) v = (v << 8) | b[i + k]; return v; }

		// PNG IHDR or JPEG SOFn size; 64x64 when unreadable.
		static void ImageSize(byte[] b, out int w, out int h)
		{
			w = h = 64;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = BE(b, 16, 4);
				h = BE(b, 20, 4);
				return;
			}
			if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return;
			int i = 2;
			while (i + 9 < b.Length)
			{
				if (b[i] != 0xFF) { i++; continue; }
				int m = b[i + 1];
				if (m == 0xFF) { i++; continue; }
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = BE(b, i + 5, 2);
					w = BE(b, i + 7, 2);
					return;
				}
				if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
				i += 2 + BE(b, i + 2, 2);
			}
		}

		// WAV: data size / byte rate. Ogg Vorbis: last granule position / sample rate. Otherwise the fallback.
		static float AudioLength(byte[] b, float fallback)
		{
			try
			{
				if (b.Length > 12 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
				{
					int byteRate = 0, i = 12;
					while (i + 8 <= b.Length)
					{
						string id = Encoding.ASCII.GetString(b, i, 4);
						int size = BitConverter.ToInt32(b, i + 4);
						if (id == "fmt ") byteRate = BitConverter.ToInt32(b, i + 16);
						if (id == "data" && byteRate > 0) return (float)size / byteRate;
						i += 8 + size + (size & 1);
					}
				}
				if (b.Length > 64 && Encoding.ASCII.GetString(b, 0, 4) == "OggS")
				{
					int v = IndexOf(b, Encoding.ASCII.GetBytes("\u0001vorbis"), 0);
					int last = -1;
					for (int i = b.Length - 14; i >= 0; i--)
						if (b[i] == 'O' && b[i + 1] == 'g' && b[i + 2] == 'g' && b[i + 3] == 'S') { last = i; break; }
					if (v >= 0 && last >= 0)
					{
						int rate = BitConverter.ToInt32(b, v + 12);
						long granule = BitConverter.ToInt64(b, last + 6);
						if (rate > 0 && granule > 0) return (float)granule / rate;
					}
				}
			}
			catch (Exception) { }
			return fallback;
		}

		static int IndexOf(byte[] b, byte[] pat, int from)
		{
			for (int i = from; i + pat.Length <= b.Length; i++)
			{
				int k = 0;
				while (k < pat.Length && b[i + k] == pat[k]) k++;
				if (k == pat.Length) return i;
			}
			return -1;
		}
	}
}

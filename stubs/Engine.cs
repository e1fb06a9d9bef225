// Stand-in for the Unity engine, written for this project: the player loop the host drives (Engine), plus Time,
// Application, SystemInfo and the platform enums, holding only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; set; }
		public static float deltaTime { get; set; } = 0.02f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; set; }
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

	public static class Application
	{
		// Set by Quit(); the host ends its loop when it sees it.
		public static bool quitRequested { get; set; }
		public static void Quit() { quitRequested = true; }

		public static RuntimePlatform platform =>
			OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static SystemLanguage systemLanguage =>
			(Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Japanese : SystemLanguage.English;

		// UNITY_PERSISTENT_DATA_PATH if set, else ~/.local/share/unity-standin/persistentData (temp if home is unusable).
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
				{
					string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					p = string.IsNullOrEmpty(home) ? Path.Combine(Path.GetTempPath(), "unity-standin", "persistentData")
						: Path.Combine(home, ".local", "share", "unity-standin", "persistentData");
				}
				try { Directory.CreateDirectory(p); }
				catch (Exception)
				{
					p = Path.Combine(Path.GetTempPath(), "unity-standin", "persistentData");
					Directory.CreateDirectory(p);
				}
				return p;
			}
		}

		// App version (the Android versionName): env APP_VERSION_NAME, else "1.0.0".
		public static string version =>
			string.IsNullOrEmpty(Environment.GetEnvironmentVariable("APP_VERSION_NAME")) ? "1.0.0" : Environment.GetEnvironmentVariable("APP_VERSION_NAME");
	}

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
	}

	// Host-side player loop. Typical use: build the scene with new GameObject / AddComponent, set inspector fields,
	// AwakeAndStart(), then Frame(dt) per frame after feeding Input; read GUI.draws, AudioSource.events,
	// Application.quitRequested. Reset() between scenes.
	public static class Engine
	{
		internal static readonly List<GameObject> allObjects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static float fixedAccum;

		public static int errorCount;
		public static Exception lastError;

		// Live GameObjects in the scene (Resources assets excluded), in creation order.
		public static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in allObjects)
				if (g.inScene) list.Add(g);
			return list;
		}

		public static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in SceneObjects())
				foreach (Component c in g.components)
					if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
			return list;
		}

		public static void Reset()
		{
			foreach (GameObject g in allObjects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			allObjects.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			fixedAccum = 0;
			errorCount = 0;
			lastError = null;
			Time.time = 0;
			Time.deltaTime = 0.02f;
			Time.fixedDeltaTime = 0.02f;
			Time.frameCount = 0;
			Screen.width = 1200;
			Screen.height = 720;
			Input.Reset();
			GUI.Reset();
			RenderSettings.Reset();
			Random.InitState(0);
			Application.quitRequested = false;
			Resources.ClearCache();
			Physics.Reset();
			AudioSource.events.Clear();
		}

		// Awake on every scene behaviour not awoken yet (disabled ones too).
		public static void RunAwake()
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.awoken || b.destroyed) continue;
				b.awoken = true;
				Invoke(b, "Awake", null);
			}
		}

		// Awake for newcomers, then Start on every enabled behaviour not started yet.
		public static void RunStart()
		{
			RunAwake();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started || !b.enabled || b.destroyed) continue;
				b.started = true;
				Invoke(b, "Start", null);
			}
		}

		public static void AwakeAndStart() => RunStart();

		// Calls a message on every enabled, started scene behaviour; an exception is logged and the loop goes on.
		public static void CallAll(string message, params object[] args)
		{
			RunStart();
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && b.started && !b.destroyed && b.go.inScene) Invoke(b, message, args == null || args.Length == 0 ? null : args);
		}

		public static void BeginFrame(float dt)
		{
			Time.frameCount++;
			Time.time += dt;
			Time.deltaTime = dt;
		}

		// One fixed step: FixedUpdate with deltaTime = fixedDeltaTime, then the physics step and its messages.
		public static void FixedUpdate()
		{
			float dt = Time.deltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			CallAll("FixedUpdate");
			Physics.Simulate(Time.fixedDeltaTime);
			Time.deltaTime = dt;
		}

		public static void Update() => CallAll("Update");
		public static void LateUpdate() => CallAll("LateUpdate");

		// Clears GUI.draws, resets GUI.color/matrix, then OnGUI once.
		public static void OnGUI()
		{
			GUI.BeginPass();
			CallAll("OnGUI");
		}

		// A whole frame: time, Start, fixed steps (accumulated; dt = fixedDeltaTime gives exactly one), Update,
		// coroutines, animators, LateUpdate, OnGUI, end-of-frame destroys.
		public static void Frame(float dt)
		{
			BeginFrame(dt);
			RunStart();
			fixedAccum += dt;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccum -= Time.fixedDeltaTime;
				FixedUpdate();
			}
			Update();
			StepCoroutines();
			foreach (GameObject g in SceneObjects())
				foreach (Component c in g.components)
					if (c is Animator a && !a.destroyed) a.Evaluate();
			LateUpdate();
			OnGUI();
			EndOfFrame();
		}

		// Carries out pending Destroy calls; destroying a GameObject destroys its children.
		public static void EndOfFrame()
		{
			Object[] list = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in list)
			{
				if (o.destroyed) continue;
				if (o is GameObject g)
				{
					g.transform.parentT?.children.Remove(g.transform);
					DestroyTree(g);
				}
				else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
				else if (o is Component c)
				{
					c.go?.components.Remove(c);
					c.destroyed = true;
				}
				else o.destroyed = true;
			}
			allObjects.RemoveAll(g => g.destroyed);
		}

		static void DestroyTree(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children) DestroyTree(t.go);
		}

		// Resumes coroutines: yield null -> next frame; WaitForSeconds -> when Time.time >= start + t; Coroutine -> when it ends.
		public static void StepCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (Object.IsNull(co.owner) || co.owner.go == null || co.owner.go.destroyed) { co.done = true; continue; }
				if (co.lastFrame >= Time.frameCount) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (Time.time + 1e-4f < co.resumeTime) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			co.waitFor = null;
			co.resumeTime = 0;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					co.stack.Clear();
					break;
				}
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				else if (y is Coroutine c && c != co) co.waitFor = c;
				return;
			}
			co.done = true;
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && Invoke(b, name, hasValue ? new[] { value } : null)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Calls the named method (private too) with the args, or with none if it takes none; an IEnumerator result is
		// started as a coroutine. Returns false when the behaviour has no such method.
		internal static bool Invoke(MonoBehaviour b, string name, object[] args)
		{
			MethodInfo pick = null;
			object[] callArgs = null;
			foreach (MethodInfo m in Methods(b.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (args != null && ps.Length == args.Length && Convertible(ps, args, out callArgs)) { pick = m; break; }
				if (ps.Length == 0 && pick == null) { pick = m; callArgs = null; if (args == null) break; }
			}
			if (pick == null) return false;
			try
			{
				object r = pick.Invoke(b, callArgs);
				if (r is IEnumerator e) StartCoroutine(b, e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		static bool Convertible(ParameterInfo[] ps, object[] args, out object[] converted)
		{
			converted = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				object a = args[i];
				if (a == null ? !pt.IsValueType : pt.IsInstanceOfType(a)) { converted[i] = a; continue; }
				if (a is IConvertible && pt.IsPrimitive)
				{
					try { converted[i] = Convert.ChangeType(a, pt); continue; } catch (Exception) { }
				}
				converted = null;
				return false;
			}
			return true;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
			found = list.ToArray();
			methodCache[(type, name)] = found;
			return found;
		}

		// Deep copy of a GameObject tree: components are shallow-copied, then references to objects and components inside
		// the copied tree (also inside arrays) are pointed at the copies. Awake runs on the copies at once.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(original, null, map, made);
			root.name = original.name + "(Clone)";
			if (original.transform.parentT != null)
			{
				root.transform.position = original.transform.position;
				root.transform.rotation = original.transform.rotation;
				root.transform.localScale = original.transform.lossyScale;
			}
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform)) Remap(c, map);
			foreach (GameObject g in made)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
					{
						b.awoken = true;
						Invoke(b, "Awake", null);
					}
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			made.Add(g);
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			if (parent != null)
			{
				g.transform.parentT = parent;
				parent.children.Add(g.transform);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)c.CloneShallow();
				copy.go = g;
				copy.destroyed = false;
				copy.OnCloned();
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				if (!child.destroyed) CloneTree(child.go, g.transform, map, made);
			return g;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType == typeof(Component)) continue;
					if (typeof(Object).IsAssignableFrom(f.FieldType))
					{
						if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object nv)) f.SetValue(c, nv);
					}
					else if (f.FieldType.IsArray && f.GetValue(c) is Array arr)
					{
						Array copy = (Array)arr.Clone();
						if (arr.Rank == 1 && !f.FieldType.GetElementType().IsValueType)
							for (int i = 0; i < copy.Length; i++)
								if (copy.GetValue(i) is Object v && map.TryGetValue(v, out Object nv)) copy.SetValue(nv, i);
						f.SetValue(c, copy);
					}
				}
		}
	}
}

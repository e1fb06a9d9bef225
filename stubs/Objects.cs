// Stand-in for the Unity engine, written for this project: scene objects, components, messages and coroutines,
// holding only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => objectName;
		internal virtual void SetName(string value) { objectName = value; }

		internal static bool IsNull(Object o) => (object)o == null || o.destroyed;
		internal Object CloneShallow() => (Object)MemberwiseClone();

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			if (other is Object o && o.destroyed && destroyed) return true;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// Deferred to the end of the frame (Engine.EndOfFrame); null and already destroyed objects are ignored.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.pendingDestroy.Add(obj);
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g) return Engine.Clone(g);
			if (original is Component c)
			{
				GameObject cg = Engine.Clone(c.gameObject);
				return cg.components[c.gameObject.components.IndexOf(c)];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		Transform t;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			t = new Transform();
			t.go = this;
			components.Add(t);
			Engine.allObjects.Add(this);
		}

		internal GameObject(string name, bool asset) : this(name) { isAsset = asset; }

		public Transform transform => t;

		// In the scene = alive and its root is not a Resources asset.
		internal bool inScene => !destroyed && !t.root.go.isAsset;

		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// Adds the components named by [RequireComponent] first, then creates the component with gameObject already set
		// and runs its constructor. Awake is left to Engine.RunAwake (or Instantiate).
		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
				throw new ArgumentException("AddComponent: bad component type " + type);
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && rt != type && GetComponent(rt) == null && !rt.IsAbstract) AddComponent(rt);
			}
			Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.go = this;
			components.Add(c);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try { ctor?.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			c.go = this;
			// Unity runs Awake inside AddComponent when the object is active, so there a caller
			// gets an already awoken component back; this stub returns it not yet awoken.
			return c;
		}

		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		// "/A/B": root object A, then its direct child B. "A/B": any object A, then child B. "A": any object named A.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (g.name != parts[0]) continue;
				if (rootOnly && g.transform.parent != null) continue;
				Transform cur = g.transform;
				for (int i = 1; i < parts.Length && cur != null; i++) cur = cur.Find(parts[i]);
				if (cur != null) return cur.gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that no scene object carries gives null here, and nothing checks that the tag is
		/// defined; Unity throws a UnityException for a tag missing from its tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.SceneObjects())
				if (g.tag == tag) return g;
			return null;
		}

		public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);
	}

	public class Component : Object
	{
		internal GameObject go;

		// Resets engine-side state on a copy made by Instantiate.
		internal virtual void OnCloned() { }

		public GameObject gameObject => go;
		public Transform transform => go?.transform;

		internal override string GetName() => go != null ? go.name : base.GetName();
		internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

		public Camera camera => go.camera;
		public AudioSource audio => go.audio;
		public Collider collider => go.collider;
		public Rigidbody rigidbody => go.rigidbody;

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);

		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain flag: changing it calls no OnEnable or OnDisable, which Unity invokes when a
		/// behaviour on an active object is toggled.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public MonoBehaviour() { }

		internal override void OnCloned() { awoken = false; started = false; }

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeTime;
		internal Coroutine waitFor;
		internal int lastFrame;
		internal bool done;
	}

	public class Transform : Component
	{
		Vector3 lpos;
		Quaternion lrot = Quaternion.identity;
		Vector3 lscale = Vector3.one;
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lpos; set => lpos = value; }
		public Quaternion localRotation { get => lrot; set => lrot = value; }
		public Vector3 localScale { get => lscale; set => lscale = value; }

		public Vector3 position
		{
			get => parentT == null ? lpos : parentT.TransformPoint(lpos);
			set => lpos = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentT == null ? lrot : parentT.rotation * lrot;
			set => lrot = parentT == null ? Quaternion.Normalized(value) : Quaternion.Inverse(parentT.rotation) * Quaternion.Normalized(value);
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		internal Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);

		internal Transform root { get { Transform r = this; while (r.parentT != null) r = r.parentT; return r; } }

		// Keeps the world pose, as Unity's parent setter does.
		public Transform parent
		{
			get => parentT;
			set
			{
				if (value == this) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				parentT?.children.Add(this);
				position = p;
				rotation = r;
				if (parentT != null)
				{
					Vector3 ps = parentT.lossyScale;
					lscale = new Vector3(ps.x != 0 ? s.x / ps.x : s.x, ps.y != 0 ? s.y / ps.y : s.y, ps.z != 0 ? s.z / ps.z : s.z);
				}
				else lscale = s;
			}
		}

		internal Vector3 TransformPoint(Vector3 v)
		{
			Vector3 p = lpos + lrot * Vector3.Scale(lscale, v);
			return parentT == null ? p : parentT.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 p = parentT == null ? w : parentT.InverseTransformPoint(w);
			Vector3 l = Quaternion.Inverse(lrot) * (p - lpos);
			return new Vector3(lscale.x != 0 ? l.x / lscale.x : l.x, lscale.y != 0 ? l.y / lscale.y : l.y, lscale.z != 0 ? l.z / lscale.z : l.z);
		}

		public int childCount => children.Count;
		/// <summary>
		/// An out-of-range index throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException instead.
		/// </summary>
		public Transform GetChild(int index) => children[index];

		// Direct child by name; a path "a/b" walks down.
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.children)
					if (!c.destroyed && c.go.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public bool IsChildOf(Transform parent)
		{
			if ((object)parent == null) return false;
			for (Transform t = this; t != null; t = t.parentT)
				if (ReferenceEquals(t, parent)) return true;
			return false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

		public static void LogException(Exception e)
		{
			Engine.errorCount++;
			Engine.lastError = e;
			Console.Error.WriteLine(e);
		}

		/// <summary>
		/// Draws nothing in this stub; Unity draws the segment in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}

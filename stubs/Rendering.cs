// Stand-in for the Unity engine, written for this project: screen, camera projection, GUI draw recording, textures,
// sprites and animators, holding only the members the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1200;
		public static int height { get; set; } = 720;
	}

	// Perspective camera looking along its transform's +Z; screen pixels have a bottom-left origin and z is the
	// distance along the view direction.
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		void Viewport(out float px, out float py, out float pw, out float ph, out float f)
		{
			float x0 = Mathf.Clamp01(rect.x), y0 = Mathf.Clamp01(rect.y);
			float x1 = Mathf.Clamp01(rect.x + rect.width), y1 = Mathf.Clamp01(rect.y + rect.height);
			px = x0 * Screen.width;
			py = y0 * Screen.height;
			pw = Math.Max((x1 - x0) * Screen.width, 1e-4f);
			ph = Math.Max((y1 - y0) * Screen.height, 1e-4f);
			f = (float)(1.0 / Math.Tan(fieldOfView * Math.PI / 360.0));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Viewport(out float px, out float py, out float pw, out float ph, out float f);
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float d = Math.Abs(l.z) < 1e-6f ? (l.z < 0 ? -1e-6f : 1e-6f) : l.z;
			float nx = l.x * f / (pw / ph) / d, ny = l.y * f / d;
			return new Vector3(px + (nx + 1) * 0.5f * pw, py + (ny + 1) * 0.5f * ph, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Viewport(out float px, out float py, out float pw, out float ph, out float f);
			float nx = (position.x - px) / pw * 2 - 1, ny = (position.y - py) / ph * 2 - 1;
			Vector3 l = new Vector3(nx * (pw / ph) * position.z / f, ny * position.z / f, position.z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1));
			return new Ray(near, far - near);
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
		public static float fogEndDistance { get; set; }

		internal static void Reset()
		{
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogEndDistance = 300;
		}
	}

	// One recorded GUI draw: GUI-pixel rect (top-left origin), texture, UV rect (bottom-left origin), tint and matrix.
	public struct GUIDraw
	{
		public string kind;
		public Rect rect;
		public Texture texture;
		public Rect texCoords;
		public Color color;
		public Matrix4x4 matrix;

		public override string ToString() => kind + " " + rect + " " + (texture == null ? "null" : texture.name) + " uv" + texCoords + " " + color;
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		// Draws of the current OnGUI pass, in order (cleared by Engine.OnGUI). The host and draw helpers may add their own.
		public static readonly List<GUIDraw> draws = new List<GUIDraw>();

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) =>
			Record("DrawTextureWithTexCoords", position, image, texCoords);

		// Adds a draw with the current GUI.color and GUI.matrix.
		public static void Record(string kind, Rect rect, Texture texture, Rect texCoords) =>
			draws.Add(new GUIDraw { kind = kind, rect = rect, texture = texture, texCoords = texCoords, color = color, matrix = matrix });

		internal static void BeginPass()
		{
			draws.Clear();
			color = Color.white;
			matrix = Matrix4x4.identity;
		}

		internal static void Reset() => BeginPass();
	}

	public class GUIContent
	{
		public string text { get; set; }
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	// Plays no clip. Its one state is the plainest: while enabled, it holds the object at the local position it had
	// when enabled, moved by `move` (the placeholder prefab's end pose), as a clip that ends there would.
	public class Animator : Behaviour
	{
		public Vector3 move;
		Vector3? pose;

		public void SetBool(string name, bool value) { }

		// After Update, as Unity evaluates its animators (Engine.Frame).
		internal void Evaluate()
		{
			if (!enabled) { pose = null; return; }
			pose ??= transform.localPosition + move;
			transform.localPosition = pose.Value;
		}
	}
}

// The start: does Unity's part for the game and no more. It builds the scene the code expects (Master's
// object and its components with the inspector values Unity would set, the main camera, the player PLR with
// its view camera), runs Awake and Start, then frames: input, FixedUpdate, Update, coroutines, OnGUI and the
// deferred destroys (Engine.Frame). What the screen shows is read back from the recorded GUI draws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class GameHost
{
	public const float FrameTime = 0.02f;

	public Master master;
	public GameObject masterObject;
	public GameObject player;

	// The save password Unity's inspector holds (m_stPass_st): from the environment, else the host's default.
	public static string SavePass => Environment.GetEnvironmentVariable("GAME_SAVE_PASS") ?? "host-save-pass";

	public GameHost()
	{
		Engine.Reset();
		Resources.PrefabFactory = AttachPrefabScripts;

		GameObject cmr = new GameObject("Main Camera");
		cmr.tag = "MainCamera";
		cmr.AddComponent<Camera>();
		cmr.transform.position = new Vector3(0, 6, -8);
		cmr.transform.rotation = Quaternion.Euler(new Vector3(30, 0, 0));

		player = new GameObject("PLR");
		// PlayerController pulls the body down itself and adds its walk as a velocity change each frame: no engine
		// gravity, and a drag that holds the walk near 5 units a second.
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.drag = 1600;
		player.AddComponent<CapsuleCollider>().height = 1;
		PlayerController pc = Icons(player.AddComponent<PlayerController>());
		pc.act = true;
		Child(player, "PLR_view").AddComponent<Camera>();

		masterObject = new GameObject("Master");
		// AddComponent adds the components of Master's RequireComponent list too; the player the code moves is
		// the one on PLR, and the one here stays inactive.
		master = masterObject.AddComponent<Master>();
		master.Bil = masterObject.GetComponent<bil>();
		Icons(masterObject.GetComponent<PlayerController>());

		// Inspector values.
		master.cmr = cmr;
		master.Plr = pc;
		master.m_stPass_st = SavePass;
		master.m_SE = new AudioClip[32];
		for (int i = 0; i < master.m_SE.Length; i++) master.m_SE[i] = new AudioClip { name = "se" + i, length = 0.5f };
		for (int i = 0; i < master.m_nCursor.Length; i++) master.m_nCursor[i] = new CCur();
		for (int i = 0; i < master.f_tex.Length; i++) master.f_tex[i] = new Texture2D(1024, 1024) { name = "font" + i };

		Engine.RunStart();
	}

	static PlayerController Icons(PlayerController pc)
	{
		pc.ico = Child(pc.gameObject, "ico");
		pc.ico.AddComponent<SpriteRenderer>();
		pc.AlertIcon = Child(pc.gameObject, "AlertIcon");
		pc.AlertIcon.AddComponent<SpriteRenderer>();
		pc.FrameSprites = new Sprite[24];
		for (int i = 0; i < 24; i++) pc.FrameSprites[i] = new Sprite { name = "plr" + i };
		return pc;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = Vector3.zero;
		return g;
	}

	// The prefab scripts the code messages, on the placeholders whose names say so (tobira_2 is the swinging door).
	static bool AttachPrefabScripts(string path, GameObject prefab)
	{
		string nm = path.Substring(path.LastIndexOf('/') + 1);
		if (nm == "tobira_2")
		{
			tobita0 t = prefab.AddComponent<tobita0>();
			t.dr = prefab.transform.Find("dr").gameObject;
			t.dl = prefab.transform.Find("dl").gameObject;
		}
		else if (nm.StartsWith("tobira_"))
		{
			tobira t = prefab.AddComponent<tobira>();
			t.dr = prefab.transform.Find("dr").gameObject;
			t.dl = prefab.transform.Find("dl").gameObject;
		}
		else if (nm == "kousi") prefab.AddComponent<kousi>();
		else if (nm == "warp") prefab.AddComponent<warp>();
		else if (nm.StartsWith("block_") || nm == "lay")
		{
			Rigidbody rb = prefab.AddComponent<Rigidbody>();
			rb.useGravity = false;
			rb.drag = 10;
			rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
			prefab.AddComponent<FallingBody>().act = true;
		}
		// The invisible VOID volumes, the warp and the field enemy are stepped on: triggers.
		if (nm == "VOID" || nm == "warp" || nm == "Ene") prefab.GetComponent<BoxCollider>().isTrigger = true;
		return true;
	}

	public int Mode => master.m_nEvent;

	public void Frame() => Engine.Frame(FrameTime);

	public void Wait(int n)
	{
		for (int i = 0; i < n && !Application.quitRequested; i++) Frame();
	}

	// Holds a key for n frames, then releases it for one.
	public void Hold(string key, int n)
	{
		SetKey(key, true);
		Wait(n);
		SetKey(key, false);
		Wait(1);
	}

	public void Press(string key) => Hold(key, 1);

	// A tap at (x, y) in the game's 1200x720 layout: touched for two frames (or n), then released for two.
	public void Tap(float x, float y, int n = 2)
	{
		Input.SetTouches(new Vector2(x * Screen.height / 720f + (Screen.width - Screen.height * 5 / 3f) / 2, Screen.height - y * Screen.height / 720f));
		Wait(n);
		Input.SetTouches();
		Wait(2);
	}

	public static readonly string[] Keys = { "up", "down", "left", "right", "ok", "back", "menu", "escape", "lshift", "rshift" };

	public static void SetKey(string key, bool held)
	{
		switch (key)
		{
			case "up": Input.SetAxis("Vertical", held ? 1 : 0); break;
			case "down": Input.SetAxis("Vertical", held ? -1 : 0); break;
			case "left": Input.SetAxis("Horizontal", held ? -1 : 0); break;
			case "right": Input.SetAxis("Horizontal", held ? 1 : 0); break;
			case "ok": Input.SetButton("Fire1", held); break;
			case "back": case "rshift": Input.SetKey(KeyCode.RightShift, held); break;
			case "lshift": Input.SetKey(KeyCode.LeftShift, held); break;
			case "menu": Input.SetKey(KeyCode.Menu, held); break;
			case "escape": Input.SetKey(KeyCode.Escape, held); break;
			default: throw new ArgumentException("unknown key " + key);
		}
	}

	// The images drawn in the last frame, by resource name, in order.
	public List<string> Images()
	{
		List<string> list = new List<string>();
		foreach (GUIDraw d in GUI.draws)
		{
			if (d.texture is null || IsFont(d.texture)) continue;
			if (!list.Contains(d.texture.name)) list.Add(d.texture.name);
		}
		return list;
	}

	bool IsFont(Texture t) => Array.IndexOf(master.f_tex, t) >= 0;

	// The text of the last frame, read back from the glyph draws through the glyph table, a line a run of
	// glyphs on one centre line (drawAb centres each glyph on it and overlaps neighbours a little); a shadow copy,
	// a little lower and so a run of its own, is dropped when drawn just before its string. The sprite cells
	// SpriteText knows read as text too: a label is a line of its own, the digits of a number (drawn right to left)
	// one line.
	public List<string> Text() => TextAt().ConvertAll(t => t.text);

	// The same lines with the middle of each, in the 1200x720 layout (where a tap on it lands).
	public List<(string text, float x, float y)> TextAt()
	{
		Dictionary<string, char> glyphs = new Dictionary<string, char>();
		object[][] cb;
		try { cb = ab.cb; } catch (Exception) { cb = new object[0][]; }
		foreach (object[] g in cb) glyphs[GlyphKey(Convert.ToInt32(g[1]), Convert.ToSingle(g[6]), 1 - Convert.ToSingle(g[9]))] = ((string)g[0])[0];
		List<(int at, float x, float y, float h, StringBuilder s)> runs = new List<(int, float, float, float, StringBuilder)>();
		List<float> ends = new List<float>();
		List<(int at, Rect r, string s)> words = new List<(int, Rect, string)>(), digits = new List<(int, Rect, string)>();
		float lastX = float.MaxValue, lastY = float.MinValue;
		for (int i = 0; i < GUI.draws.Count; i++)
		{
			GUIDraw d = GUI.draws[i];
			if (d.texture is null) continue;
			if (!IsFont(d.texture))
			{
				string w = SpriteText.Of(d);
				// A lit row's fill drawn on in its colour (drawMat's triangle) is one marker, at the first fill.
				if (w is null || IsShadow(d, i) || i > 0 && d.texture.name == "img/blt" && GUI.draws[i - 1].texture == d.texture && GUI.draws[i - 1].color.Equals(d.color)) continue;
				(SpriteText.InNumber(w) ? digits : words).Add((i, d.rect, w));
				continue;
			}
			int flg = Array.IndexOf(master.f_tex, d.texture);
			if (!glyphs.TryGetValue(GlyphKey(flg, d.texCoords.x, d.texCoords.y), out char c)) c = '?';
			if (runs.Count == 0 || Math.Abs(d.rect.y + d.rect.height / 2 - lastY) > d.rect.height * 0.02f || d.rect.x < lastX - d.rect.height * 0.5f || d.rect.x > lastX + d.rect.height)
			{
				runs.Add((i, d.rect.x, d.rect.y, d.rect.height, new StringBuilder()));
				ends.Add(0);
			}
			runs[runs.Count - 1].s.Append(c);
			ends[runs.Count - 1] = d.rect.x + d.rect.width;
			lastX = d.rect.x + d.rect.width;
			lastY = d.rect.y + d.rect.height / 2;
		}
		List<(int at, Rect r, string s)> lines = new List<(int, Rect, string)>();
		for (int i = 0; i < runs.Count; i++)
		{
			if (i + 1 < runs.Count && runs[i].s.ToString() == runs[i + 1].s.ToString() && Math.Abs(runs[i].y - runs[i + 1].y) <= runs[i].h * 0.2f) continue;
			lines.Add((runs[i].at, new Rect(runs[i].x, runs[i].y, ends[i] - runs[i].x, runs[i].h), runs[i].s.ToString()));
		}
		lines.AddRange(words);
		// Digits side by side on one line make one number, whatever order they were drawn in.
		int first = lines.Count;
		foreach ((int at, Rect r, string s) g in digits.OrderBy(g => g.r.x))
		{
			int k = lines.FindIndex(first, n => Math.Abs(n.r.y + n.r.height / 2 - g.r.y - g.r.height / 2) <= g.r.height / 2 && Math.Abs(n.r.x + n.r.width - g.r.x) <= g.r.height / 2);
			if (k < 0) lines.Add(g);
			else lines[k] = (Math.Min(lines[k].at, g.at), new Rect(lines[k].r.x, lines[k].r.y, g.r.x + g.r.width - lines[k].r.x, lines[k].r.height), lines[k].s + g.s);
		}
		float scale = 720f / UnityEngine.Screen.height, offset = (UnityEngine.Screen.width - UnityEngine.Screen.height * 5 / 3f) / 2;
		return lines.OrderBy(l => l.at).Select(l => (l.s, (l.r.x + l.r.width / 2 - offset) * scale, (l.r.y + l.r.height / 2) * scale)).ToList();
	}

	// A shadow is the same sprite cell drawn just before, a little down and right; a cell another known cell covers next
	// (the stat icon's face over its dot) is dropped too.
	static bool IsShadow(GUIDraw d, int i)
	{
		if (i + 1 >= GUI.draws.Count) return false;
		GUIDraw n = GUI.draws[i + 1];
		return n.texture == d.texture && (n.texCoords.x == d.texCoords.x && n.texCoords.y == d.texCoords.y || SpriteText.Of(n) != null)
			&& Math.Abs(n.rect.x - d.rect.x) < d.rect.height * 0.1f && Math.Abs(n.rect.y - d.rect.y) < d.rect.height * 0.1f;
	}

	static string GlyphKey(int flg, float u, float v) => flg + ":" + Math.Round(u, 4).ToString(CultureInfo.InvariantCulture) + ":" + Math.Round(v, 4).ToString(CultureInfo.InvariantCulture);

	// Where the main camera shows an object, in the 1200x720 layout (nothing when it is behind the camera).
	string OnScreen(GameObject o)
	{
		Vector3 p = master.cmr.GetComponent<Camera>().WorldToScreenPoint(o.transform.position);
		float scale = 720f / Screen.height;
		if (p.z <= 0) return "";
		return " @" + Math.Round((p.x - (Screen.width - Screen.height * 5 / 3f) / 2) * scale) + "," + Math.Round((Screen.height - p.y) * scale);
	}

	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("mode ").Append(Mode.ToString("X8")).Append('\n');
		List<string> img = Images();
		if (img.Count > 0) sb.Append("images ").Append(string.Join(", ", img)).Append('\n');
		// The field's 3D view is not drawn: where the player stands and faces, the alert icon shown over the
		// player when something can be examined, the camera's yaw (the way up walks) and the objects in view (x, z),
		// with where the player and the objects are on the screen (@x,y), stand in for it. The invisible areas
		// (VOID) are listed too: the map's art that would show the ways out is not drawn.
		if ((Mode & 0x0fff0000) == 0x20000)
			sb.Append("player ").Append(player.transform.position.ToString()).Append(" facing ").Append(Math.Round(player.transform.eulerAngles.y))
				.Append(master.Plr.AlertIcon.GetComponent<SpriteRenderer>().enabled ? " (!)" : "").Append(OnScreen(player))
				.Append("  camera ").Append(Math.Round(master.cmr.transform.eulerAngles.y)).Append('\n')
				.Append("objects ").Append(string.Join(", ", Engine.SceneObjects().FindAll(o => o.transform.parent == null && o.name.EndsWith("(Clone)")
					&& !o.name.StartsWith("bgm00") && !o.name.StartsWith("map"))
					.ConvertAll(o => o.name.Replace("(Clone)", "") + " (" + Math.Round(o.transform.position.x, 1) + ", " + Math.Round(o.transform.position.z, 1) + ")" + OnScreen(o)))).Append('\n');
		foreach ((string text, float x, float y) l in TextAt())
			sb.Append("  ").Append(l.text).Append("  @").Append(Math.Round(l.x)).Append(',').Append(Math.Round(l.y)).Append('\n');
		return sb.ToString();
	}
}

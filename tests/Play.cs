// What the tests that play through the host share: the mode, Master's private fields, and the start on fresh data.
using System;
using System.IO;
using System.Reflection;
using Xunit;

public static class Play
{
	public static int State(GameHost h) => h.Mode & 0x0fffffff;

	public static FieldInfo Fld(string n) => typeof(Master).GetField(n, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
	public static T F<T>(Master m, string n) => (T)Fld(n).GetValue(m);
	public static void Set(Master m, string n, object v) => Fld(n).SetValue(m, v);

	// A fresh data folder and English, before the program starts; returns the folder. The opening movie is there as
	// a download of an earlier start left it, unless a test asks for a first start without it.
	public static string Data(bool movie = true)
	{
		string d = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", d);
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		Directory.CreateDirectory(d);
		if (movie) File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "OP_TR_ENG.mp4.bytes"), Path.Combine(d, "OP_TR_ENG.mp4"));
		return d;
	}

	public static GameHost Fresh()
	{
		Data();
		return new GameHost();
	}

	// Plays the start as a new user would: agree on the consent screen, keep the voice, pass the notice and
	// the title animation, until the title menu is up. Returns whether the consent screen was shown.
	public static bool ToTitle(GameHost h)
	{
		bool consent = false;
		for (int i = 0; i < 400 && State(h) != 0x100; i++)
		{
			if (State(h) == 0x70400) { consent = true; h.Tap(900, 642); }
			else if (State(h) == 0x70600 || (State(h) & 0xfff00) == 0x600 || State(h) == 2) h.Press("ok");
			else h.Frame();
		}
		Assert.Equal(0x100, State(h));
		return consent;
	}

	// A fresh start through the consent, notice and title screens to NEW GAME.
	public static GameHost NewGame()
	{
		GameHost h = Fresh();
		ToTitle(h);
		h.Press("ok");
		return h;
	}

	// A fresh start with ok on every screen, through NEW GAME, until the field is up and its script waits.
	public static GameHost ToField()
	{
		GameHost h = Fresh();
		for (int i = 0; i < 2000 && !(State(h) == 0x20000 && F<int>(h.master, "m_byScriptStatus") <= 1); i++)
			if (State(h) == 0x70400) h.Tap(900, 642); else h.Press("ok");
		return h;
	}
}

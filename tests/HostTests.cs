using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

// The host's read-back of the screen: what the game draws as sprites from its atlases reads as text.
public class HostTests
{
	static T F<T>(Master m, string n) => (T)typeof(Master).GetField(n, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(m);

	[Fact]
	public void ABattleScreenShowsTheCommandLabelsAndThePartysHpAsText()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		GameHost h = new GameHost();
		Master m = h.master;
		for (int i = 0; i < 2000 && !((h.Mode & 0x0fffffff) == 0x20000 && F<int>(m, "m_byScriptStatus") <= 1); i++)
			if ((h.Mode & 0x0fffffff) == 0x70400) h.Tap(900, 642); else h.Press("ok");
		CPara[] c = F<CPara[]>(m, "m_nChara");
		int[] file = F<int[]>(m, "m_nFile");
		c[file[0]].hp = 123; // HP no other number on the screen shows
		c[file[1]].hp = 87;
		m.beginScrE(14); // a line, then a battle with a Slime
		m.readScrE();
		for (int i = 0; i < 2000 && (h.Mode & 0x0fffffff) != 0x10401; i++)
			if ((h.Mode & 0x0fff0000) == 0x10000) h.Frame(); else h.Press("ok");
		Assert.Equal(0x10401, h.Mode & 0x0fffffff); // the command menu
		Assert.Subset(new HashSet<string>(h.Text()), new HashSet<string> { "ATTACK", "ITEM", "GUARD", "CHANGE", "SKILL", "EXE", "ESCAPE" });
		Assert.Contains("123", h.Text());
		Assert.Contains("87", h.Text());
	}
}

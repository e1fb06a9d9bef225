using System.Collections.Generic;
using Xunit;
using static Play;

// The host's read-back of the screen: what the game draws as sprites from its atlases reads as text.
public class HostTests
{
	[Fact]
	public void ABattleScreenShowsTheCommandLabelsAndThePartysHpAsText()
	{
		GameHost h = ToField();
		Master m = h.master;
		CPara[] c = F<CPara[]>(m, "m_nChara");
		int[] file = F<int[]>(m, "m_nFile");
		c[file[0]].hp = 123; // HP no other number on the screen shows
		c[file[1]].hp = 87;
		m.beginScrE(14); // a line, then a battle with a Slime
		m.readScrE();
		for (int i = 0; i < 2000 && State(h) != 0x10401; i++)
			if ((h.Mode & 0x0fff0000) == 0x10000) h.Frame(); else h.Press("ok");
		Assert.Equal(0x10401, State(h)); // the command menu
		Assert.Subset(new HashSet<string>(h.Text()), new HashSet<string> { "ATTACK", "ITEM", "GUARD", "CHANGE", "SKILL", "EXE", "ESCAPE" });
		Assert.Contains("123", h.Text());
		Assert.Contains("87", h.Text());
	}

	[Fact]
	public void TheStatusScreenNamesEachStatByItsIcon()
	{
		GameHost h = ToField();
		for (int i = 0; i < 3000 && !(State(h) == 0x20000 && F<int>(h.master, "m_byScriptStatus") == 0); i++) h.Press("ok");
		h.Press("menu");
		h.Wait(5);
		for (int i = 0; i < 3; i++) h.Press("down");
		h.Press("ok");
		h.Wait(2);
		Assert.Equal(0x30500, State(h));
		Assert.Subset(new HashSet<string>(h.Text()), new HashSet<string> { "HP", "MP", "ATK", "MAG", "SPD", "AVD", "CRI" });
		Assert.DoesNotContain("(●)", h.Text());
	}
}

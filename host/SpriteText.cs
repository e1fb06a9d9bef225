// What the sprite cells of the game's image atlases say, for the host's text read-back: the art is blank, so the
// numbers and labels the game draws from these cells are read from where it takes them (texture, texel x, y and
// height; widths vary with stretching). Digits and the signs that go with them join into numbers; any other cell
// is a word of its own. Only cells a player needs to read are here.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SpriteText
{
	static readonly Dictionary<(string, int, int, int), string> cells = new Dictionary<(string, int, int, int), string>();

	static void Add(string tex, int sx, int sy, int sh, string text) => cells[(tex, sx, sy, sh)] = text;

	static SpriteText()
	{
		// The digit strips hold 1..9 then 0 (drawBtlNum: battle, and the menu's; drawMNum: money and time).
		for (int d = 0; d < 10; d++)
		{
			Add("img/battle", 1 + (d + 9) % 10 * 33, 98, 56, d.ToString());
			Add("img/menu", 117 + (d + 9) % 10 * 33, 1, 56, d.ToString());
			Add("img/common", 83 + (d + 9) % 10 * 20, 1, 19, d.ToString());
		}
		Add("img/battle", 331, 98, 56, "%"); // after a rate (skill level cost, EXE power)
		Add("img/common", 102, 21, 19, ":"); // between hours and minutes
		// The battle commands in PC_CmdProc's order (drawBtlCmdMain).
		string[] cmd = { "ATTACK", "ITEM", "GUARD", "CHANGE", "SKILL", "EXE", "ESCAPE" };
		for (int i = 0; i < cmd.Length; i++) Add("img/battle", 1, 176 + i * 36, 35, cmd[i]);
		// The battle pop-ups of drawBNum (setBNum with t -1): no effect, critical hit, skill points gained, level
		// up, instant death.
		Add("img/battle", 150, 376, 35, "MISS");
		Add("img/battle", 150, 340, 35, "CRITICAL");
		Add("img/battle", 973, 1, 30, "SKILL UP");
		Add("img/battle", 973, 32, 30, "LEVEL UP");
		Add("img/battle", 150, 302, 35, "DEATH");
		// Menu screen titles (drawMenuList's t; drawMenu's ((mode >> 8) & 0xff) - 1), the save and load headers
		// (rows 9 and 10 of the label sheet), the level label of the party cards, money and time (drawMT).
		string[] tit = { "MENU", "ITEMS", "EQUIPMENT", "SKILLS", "STATUS", "TITLES" };
		for (int i = 0; i < tit.Length; i++) Add("img/menu", 96, 322 + i * 26, 25, tit[i]);
		Add("img/menu", 5, 361, 39, "SAVE");
		Add("img/menu", 5, 401, 39, "LOAD");
		Add("img/menu", 311, 368, 30, "Lv");
		Add("img/common", 1, 1, 19, "MONEY");
		Add("img/common", 1, 21, 19, "TIME");
		// A save slot (drawSave): its difficulty (counter 6), cleared, empty.
		string[] dif = { "Easy", "Normal", "Hard", "Chaotic" };
		for (int i = 0; i < dif.Length; i++) Add("img/menu", 206, 296 + i * 18, 17, dif[i]);
		Add("img/menu", 207, 668, 30, "CLEAR");
		Add("img/menu", 318, 268, 17, "NO DATA");
		// The cursors: drawCur's arrow (the whole of img/cursor) and the pointer of drawMenuList's row.
		Add("img/cursor", 0, 0, 64, "(cursor)");
		Add("img/menu", 159, 522, 38, "(cursor)");
		// The ring at the point to touch next in the EXE input phase (its ripple, cell 192, is left out).
		Add("img/xl", 96, 0, 96, "(next)");
		// A dot: the knob of a volume slider (drawOption; where it stands is the value, 640 = 0 to 940 = 100).
		Add("img/common", 353, 30, 34, "(●)");
		// The lit button of a yes/no prompt or a choice (drawYN, drawSel), which ok chooses.
		Add("img/common", 1, 200, 126, "(selected)");
		// The title's achievements button (drawTit) while not signed in.
		Add("img/g_80", 0, 0, 80, "(sign in)");
	}

	// drawAIco's stat icon (status, jewel abilities) lays this face over the dot cell; its colour (m_stat_col) is the stat.
	static readonly (float r, float g, string s)[] stat = { (0.937f, 0.737f, "HP"), (0.678f, 0.925f, "MP"), (0.969f, 0.647f, "ATK"),
		(0.635f, 0.996f, "MAG"), (0.961f, 1, "SPD"), (0.557f, 0.78f, "CRI"), (1, 1, "AVD") };

	// The text of a draw's cell, or null: texel x = u * width, y = (1 - v - h) * height (drawTex's UVs inverted).
	public static string Of(GUIDraw d)
	{
		Texture t = d.texture;
		Rect uv = d.texCoords;
		(string, int, int, int) k = (t.name, R(uv.x * t.width), R((1 - uv.y - uv.height) * t.height), R(uv.height * t.height));
		if (k == ("img/common", 318, 30, 34))
			return Array.Find(stat, a => Math.Abs(a.r - d.color.r) + Math.Abs(a.g - d.color.g) < 0.01f).s;
		// A fill (fRect, drawMat: img/blt's white texels) is a list's lit row when its alpha is the clock's pulse, as
		// the game works it out: from 0.6 (the title menu's from 0.75) down by half the second's fraction.
		if (k == ("img/blt", 71, 71, 2))
		{
			float p = Time.time % 1f * 0.5f;
			return d.color.a == 0.6f - p || d.color.a == 0.75f - p ? "(cursor)" : null;
		}
		cells.TryGetValue(k, out string s);
		return s;
	}

	static int R(float v) => (int)Math.Round(v);

	// Digits and their signs join into numbers.
	public static bool InNumber(string s) => s.Length == 1;
}

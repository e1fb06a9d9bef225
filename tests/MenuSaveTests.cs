// The menu, save and load, titles and the chapter save.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

public class MenuSaveTests
{
	/// <summary>
	/// Reads from m_nChara and m_nCursor: the first by reflection, the second directly.
	/// </summary>
	static CPara Chara(GameHost h, int i) => F<CPara[]>(h.master, "m_nChara")[i];
	static CCur Cur(GameHost h, int i) => h.master.m_nCursor[i];

	// Starts the program with a fresh data folder (or the same one, for a restart) up to the title menu.
	static GameHost Title(bool fresh)
	{
		// fresh gives a new data folder; otherwise the restart reads what earlier runs wrote.
		GameHost h = fresh ? Fresh() : new GameHost();
		ToTitle(h);
		return h;
	}

	// Runs the script on with ok until the field is free.
	static GameHost Play(GameHost h)
	{
		// Status 3 or more waits for an answer, so ok is pressed; below that a frame passes. It
		// stops at 0x20000 with status 0, or after 3000 steps.
		for (int i = 0; i < 3000 && !(State(h) == 0x20000 && F<int>(h.master, "m_byScriptStatus") == 0); i++)
			if (F<int>(h.master, "m_byScriptStatus") >= 3) h.Press("ok");
			else h.Frame();
		Assert.Equal(0x20000, State(h));
		return h;
	}

	// The menu key, then entry n of the main menu.
	static void Open(GameHost h, int n)
	{
		// The menu must be up at 0x30100 within five frames, showing string 105.
		h.Press("menu");
		h.Wait(5);
		Assert.Equal(0x30100, State(h));
		Assert.Contains(rstr_en.__rstr__[105], h.Text());
		for (int i = 0; i < n; i++) h.Press("down");
		h.Press("ok");
		h.Wait(2);
	}

	[Fact]
	public void APotionUsedFromTheMenuHealsAndTheCountFalls()
	{
		GameHost h = Play(NewGame());
		CPara c = Chara(h, 0);
		// hp 1 leaves room for the heal: 1 + 100 = 101, capped at mhp.
		c.hp = 1;
		int n = Master.m_nItemHave[0];
		Open(h, 0);
		Assert.Contains(Master.m_nItem[0].nm, h.Text());
		h.Press("ok");
		h.Press("ok");
		Assert.Equal(n - 1, Master.m_nItemHave[0]);
		Assert.Equal(Math.Min(101, c.mhp), c.hp);
		c.hp = c.mhp;
		c.mp = c.mmp;
		// With hp and mp full, this ok uses nothing, and the count stays one below where it
		// started.
		h.Press("ok");
		Assert.Equal(n - 1, Master.m_nItemHave[0]);
		// Three backs leave the item list, then the menu, and return to 0x20000.
		h.Press("back");
		h.Press("back");
		h.Press("back");
		Assert.Equal(0x20000, State(h));
	}

	[Fact]
	public void AnAccessoryPutOnChangesTheStatsAndTakenOffRestoresThem()
	{
		GameHost h = Play(NewGame());
		CPara c = Chara(h, 0);
		Master.m_nItemHave[21] = 1;
		int[] st = Stats(c);
		Open(h, 1);
		// The cursor passes the weapon slots and two more rows to reach the acc1 row.
		for (int i = 0; i < c.wsln + 2; i++) h.Press("down");
		Assert.Equal(-1, c.acc1);
		h.Press("ok");
		Assert.Contains(Master.m_nItem[21].nm, h.Text());
		h.Press("down");
		h.Press("ok");
		// Putting the accessory on moves it from stock to the slot; the next two oks take it off
		// again and put it back in stock.
		Assert.Equal((21, 0), (c.acc1, Master.m_nItemHave[21]));
		Assert.NotEqual(st, Stats(c));
		h.Press("ok");
		h.Press("ok");
		Assert.Equal((-1, 1), (c.acc1, Master.m_nItemHave[21]));
		Assert.Equal(st, Stats(c));
	}

	/// <summary>
	/// The seven getPara values from 0 to 6 are compared element by element.
	/// </summary>
	static int[] Stats(CPara c) => Array.ConvertAll(new[] { 0, 1, 2, 3, 4, 5, 6 }, c.getPara);

	[Fact]
	public void ASaveFromTheMenuLoadsBackAfterARestart()
	{
		GameHost h = Play(NewGame());
		Assert.NotNull(F<SHPara[]>(h.master, "m_nSHdr")[3]);
		// Set and F reach Master's private fields by reflection, by name.
		Set(h.master, "m_nMoney", 1234);
		int map = Master.m_nCounter.Get(1);
		Master.m_byFlags.fSet(123, true);
		Master.m_nCounter.Set(19, 7);
		Master.m_nItemHave[30] = 9;
		Set(h.master, "m_dTime", 3725.5);
		Set(h.master, "m_nSp", 55);
		Set(h.master, "cry0", 90f);
		Chara(h, 2).exp = 500;
		Chara(h, 2).wslot[0] = 34;
		Chara(h, 2).acc1 = 21;
		Chara(h, 2).skl[4] = 9;
		Chara(h, 2).sklp[4] = 12;
		// Entry 5 opens the save screen, 0x30800.
		Open(h, 5);
		Assert.Equal(0x30800, State(h));
		h.Press("ok");
		Assert.Contains(rstr_en.__rstr__[103], h.Text());
		h.Press("ok");
		Assert.Equal(0x30100, State(h));
		SHPara hd = F<SHPara[]>(h.master, "m_nSHdr")[0];
		// Slot 0's header holds t 62, file 1 as 2 with chara 2's level, and file 2 as -1.
		Assert.Equal((62, 2, Chara(h, 2).getLv(), -1), (hd.t, hd.f[1], hd.l[1], hd.f[2]));

		// A restart on the same folder reads the slot headers before the title menu.
		h = Title(false);
		Assert.Contains(Chara(h, 0).nm, F<SHPara[]>(h.master, "m_nSHdr")[0].n);
		// These values are cleared or changed in memory so the checks below pass only if the load
		// puts them back.
		Master.m_byFlags.zero();
		Master.m_nItemHave[30] = 0;
		Chara(h, 2).nm = "x";
		// Down and ok at the title open the load screen, 0x30900.
		h.Press("down");
		h.Press("ok");
		Assert.Equal(0x30900, Cur(h, 0).etc);
		h.Press("ok");
		h.Press("right");
		h.Press("ok");
		h.Wait(20);
		Play(h);
		Assert.Equal(1234, F<int>(h.master, "m_nMoney"));
		Assert.Equal(map, Master.m_nCounter.Get(1));
		// The range makes a copy of the first three entries of m_nFile.
		Assert.Equal(new[] { 0, 2, -1 }, F<int[]>(h.master, "m_nFile")[0..3]);
		Assert.True(Master.m_byFlags.fGet(123));
		Assert.Equal((7, 9), (Master.m_nCounter.Get(19), Master.m_nItemHave[30]));
		Assert.Equal((55, 90f), (F<int>(h.master, "m_nSp"), F<float>(h.master, "cry0")));
		// At least, because time goes on counting after the load.
		Assert.True(F<double>(h.master, "m_dTime") >= 3725.5);
		CPara c = Chara(h, 2);
		Assert.Equal((500, 34, 21, 9, 12), (c.exp, c.wslot[0], c.acc1, c.skl[4], c.sklp[4]));
		// The loaded chara 2's name replaces the "x" set above and is copied to m_stNameList[3].
		Assert.Equal(c.nm, F<string[]>(h.master, "m_stNameList")[3]);
	}

	[Fact]
	public void ATitleIsEarnedOnceAndKeptForTheNextGame()
	{
		GameHost h = Play(NewGame());
		string file = Path.Combine(Application.persistentDataPath, "savet.dat");
		// With these arguments, title 5 is not earned.
		h.master.chkTitGet(5, 299);
		Assert.False(F<bool[]>(h.master, "m_nTitGet")[5]);
		Set(h.master, "m_nMoney", 1000);
		// With m_nMoney at 1000, title 19 is earned.
		h.master.chkTitGet(19);
		Assert.True(F<bool[]>(h.master, "m_nTitGet")[19]);

		// The earned title survives a restart on the same folder, read back from savet.dat.
		h = Title(false);
		Assert.True(F<bool[]>(h.master, "m_nTitGet")[19]);
		h.Press("ok");
		Play(h);
		// With the file deleted, earning title 19 again writes nothing, because it is already
		// held.
		File.Delete(file);
		Set(h.master, "m_nMoney", 1000);
		h.master.chkTitGet(19);
		Assert.False(File.Exists(file));
		Open(h, 3);
		// On menu entry 3, lshift brings up the list that shows title 19's name.
		h.Press("lshift");
		h.Wait(2);
		Assert.Contains(F<TPara[]>(h.master, "m_nTit")[19].nm, h.Text());
	}

	[Fact]
	public void TheChapterSaveWritesASlotAndCanReturnToTheTitle()
	{
		GameHost h = Play(NewGame());
		// Script 17 runs until the mode is 0x60000 with status 0, answering with ok on the way.
		h.master.beginScrE(17);
		h.master.readScrE();
		for (int i = 0; i < 300 && !(State(h) == 0x60000 && F<int>(h.master, "m_byScriptStatus") == 0); i++)
			if (F<int>(h.master, "m_byScriptStatus") >= 3) h.Press("ok");
			else h.Frame();
		// The chapter save uses the same cursor value as the menu's save screen.
		Assert.Equal(0x30800, Cur(h, 0).etc);
		Assert.NotNull(F<SHPara[]>(h.master, "m_nSHdr")[3]);
		// Down picks slot 1, which has no header until the save below writes one.
		h.Press("down");
		h.Press("ok");
		Assert.Contains(rstr_en.__rstr__[103], h.Text());
		h.Press("ok");
		h.Wait(5);
		Assert.NotNull(F<SHPara[]>(h.master, "m_nSHdr")[1]);
		Assert.Equal(0x60000, State(h));
		// Back asks the question in string 49, and right with ok returns to the title at 0x100.
		h.Press("back");
		Assert.Contains(rstr_en.__rstr__[49], h.Text());
		h.Press("right");
		h.Press("ok");
		Assert.Equal(0x100, State(h));
		h.Press("down");
		// Down moves the title cursor to row 1.
		Assert.Equal(1, Cur(h, 0).x);
		h.Press("ok");
		h.Wait(20);
		Assert.Equal(0x20000, h.Mode & 0x0fff0000);
	}

	[Fact]
	public void OnlyTheFieldWorldMapOrTownIsStoredToResume()
	{
		GameHost h = Title(true);
		Master m = h.master;
		// Each tuple is the stored etc, counter 1 and the etc expected after a save and load. For
		// example, 0x20060000 with map 3 loads as 0x20020000, but with no map (-1) it loads as
		// 0x10040000.
		foreach ((int etc, int map, int want) in new[] { (0x20060000, 3, 0x20020000), (0x20060000, -1, 0x10040000), (0x10080100, -1, 0x10040000), (0x10050000, -1, 0x10050000), (0x20020000, 3, 0x20020000) })
		{
			Master.m_nCounter.Set(1, map);
			m.m_nCursor[5].etc = etc;
			m.datSave(0);
			m.datLoad(0);
			Assert.Equal(want, m.m_nCursor[5].etc);
		}
	}

	[Fact]
	public void AnEmptySlotShowsEmptyAndCannotBeLoaded()
	{
		GameHost h = Title(true);
		Assert.Null(F<SHPara[]>(h.master, "m_nSHdr")[0]);
		// Setting the party by hand lets datSave(3) write slot 3 while slot 0 stays empty.
		new[] { 0, 2, -1, -1, -1, -1 }.CopyTo(F<int[]>(h.master, "m_nFile"), 0);
		h.master.datSave(3);
		h = Title(false);
		SHPara[] hdr = F<SHPara[]>(h.master, "m_nSHdr");
		Assert.Null(hdr[0]);
		h.Press("down");
		h.Press("ok");
		Assert.Equal(0x30900, Cur(h, 0).etc);
		// Slot 3's first name appears once on the load screen.
		Assert.Single(h.Text().FindAll(t => t == hdr[3].n[0]));
		// Ok on the empty slot leaves the screen at 0x30900.
		h.Press("ok");
		Assert.Equal(0x30900, Cur(h, 0).etc);
		// Up moves off the empty row, and ok then moves on to 0x30901.
		h.Press("up");
		h.Press("ok");
		Assert.Equal(0x30901, Cur(h, 0).etc);
	}

	[Fact]
	public void TheItemListStaysInBoundsWhenItScrollsAndShrinks()
	{
		GameHost h = Play(NewGame());
		// m_nItem is static, so item 199 is kept and restored in finally for later tests.
		IPara keep = Master.m_nItem[199];
		try
		{
			Master.m_nItem[199] = new IPara { nm = "Tonic", us = 1, skl = 2 };
			Array.Clear(Master.m_nItemHave, 0, 200);
			// Eight kinds in stock, one each, item 199 among them.
			foreach (int i in new[] { 0, 1, 11, 20, 21, 30, 34, 199 }) Master.m_nItemHave[i] = 1;
			Chara(h, 0).hp = 1;
			Open(h, 0);
			CCur c = Cur(h, 2);
			// Eight rows with mx 3, and six rows are shown at a time.
			Assert.Equal((8, 3), (c.my, c.mx));
			for (int i = 0; i < 9; i++) h.Press("down");
			// After nine downs, row y must lie in the shown window from x to x + 6, with x below
			// mx.
			Assert.True(c.y >= c.x && c.y < c.x + 6 && c.x < c.mx);
			// Row 7, the last, is the tonic made above. Using it on the wounded chara empties its
			// stock.
			for (int i = 0; i < 10 && c.y != 7; i++) h.Press("down");
			h.Press("ok");
			h.Press("ok");
			h.Wait(2);
			// The list shrinks to seven rows and two windows, and the cursor moves back to row 6,
			// the new last row.
			Assert.Equal((7, 2, 6), (c.my, c.mx, c.y));
			Assert.True(c.x <= 1 && c.y < c.x + 6);
			Assert.DoesNotContain("Tonic", h.Text());
		}
		finally { Master.m_nItem[199] = keep; }
	}
}

/*
 * Plays the program's start through GameHost and checks the states and screens it reaches: the
 * first-start prompts, the movie download or deletion, the options kept on disk and the way back
 * from the field to the title. The later tests call Master directly for the rules those screens
 * rest on: button reads, text wrapping and typewriter display, record files, and the string
 * tables. Each test sets its own data folder through Data, Fresh or NewGame. A restart is a new
 * GameHost on the same folder, so whatever the first run wrote is what the second one reads.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

// The start, the options and the return to the title, and the input, text and record rules they rest on.
public class BootTests
{
	[Fact]
	public void StartShowsConsentOnceThenTheTitle()
	{
		// Fresh puts the movie in place, so the start skips the download prompt that Data(false)
		// gives in the next test and reaches 0x70400, the state where ToTitle taps.
		GameHost h = Fresh();
		h.Wait(40);
		Assert.Equal(0x70400, State(h));
		Assert.Contains(rstr_en.__rstr__[48], h.Text());
		Assert.True(ToTitle(h));
		Assert.Contains(rstr_en.__rstr__[57], h.Text());
		Assert.Contains("img/title_bg", h.Images());
		// ToTitle's tap at (900, 642) on that screen is what leaves m_nOpt.anal true.
		Assert.True(Master.m_nOpt.anal);

		// The same data folder with no new Data call: the choice made above was kept, so ToTitle
		// never meets 0x70400 and returns false.
		h = new GameHost();
		Assert.False(ToTitle(h));
	}

	[Fact]
	public void AFirstStartDownloadsTheOpeningMovieThatTheTitlePlays()
	{
		string d = Data(false), movie = Path.Combine(d, "OP_TR_ENG.mp4");
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			GameHost h = new GameHost();
			h.Wait(40);
			Assert.Equal(0x70201, State(h));
			// Tapping (600, 564) answers the prompt, and the state becomes 0x70202 while the copy
			// runs.
			h.Tap(600, 564);
			// The copy runs on a worker thread; a frame here takes no time, so each waits a moment as Unity's would.
			for (int i = 0; i < 500 && State(h) == 0x70202; i++) { System.Threading.Thread.Sleep(10); h.Frame(); }
			// The downloaded file must match, byte for byte, the resource that Data copies for
			// other tests.
			Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "OP_TR_ENG.mp4.bytes")), File.ReadAllBytes(movie));
			ToTitle(h);
			Assert.Contains("movie file://" + movie, log.ToString());

			ToTitle(new GameHost()); // no prompt this time
			// Split gives one more piece than there are matches, so 2 means two plays in two
			// starts, and the second start found the file already in place.
			Assert.Equal(2, log.ToString().Split("movie file://").Length - 1);
		}
		finally { Console.SetOut(stdout); }
	}

	[Fact]
	public void ABrokenMovieIsDeletedWhenTheStartAsks()
	{
		string d = Data(false), movie = Path.Combine(d, "OP_TR_ENG.mp4");
		// A zero-length file at the movie path sends the start to 0x70204 instead of the download
		// prompt.
		File.WriteAllBytes(movie, new byte[0]);
		GameHost h = new GameHost();
		h.Wait(40);
		Assert.Equal(0x70204, State(h));
		// The tap at (600, 636) deletes the file, and within two frames the start goes on to the
		// 0x70400 state.
		h.Tap(600, 636);
		h.Wait(2);
		Assert.False(File.Exists(movie));
		Assert.Equal(0x70400, State(h));
	}

	[Fact]
	public void OptionsAreKeptAtTheNextStart()
	{
		string d = Data();
		GameHost h = new GameHost();
		ToTitle(h);
		h.Tap(600, 556);
		// The mask keeps only the middle digits, so any sub-state of the options screen passes.
		Assert.Equal(0x400, State(h) & 0xfff00);
		Assert.Contains(rstr_en.__rstr__[124], h.Text());
		h.Press("right");
		h.Press("down");
		h.Press("left");
		// These presses and the tap change the settings that the restart below reads back: bgm
		// 100, se 60 and str true.
		h.Tap(790, 470);
		Assert.Contains(rstr_en.__rstr__[136], h.Text());
		h.Press("back");
		// Leaving the options with back returns to 0x100, and by then saveo.dat has been written.
		Assert.Equal(0x100, State(h));
		Assert.True(File.Exists(Path.Combine(d, "saveo.dat")));

		h = new GameHost();
		ToTitle(h);
		Assert.Equal(100, Master.m_nOpt.bgm);
		Assert.Equal(60, Master.m_nOpt.se);
		Assert.True(Master.m_nOpt.str);
	}

	[Fact]
	public void EscapeInTheFieldAndYesReturnsToTheTitle()
	{
		GameHost h = Fresh();
		ToTitle(h);
		h.Press("ok");
		// Only the top digits are compared, and up to 100 frames pass until they show 0x20000.
		for (int i = 0; i < 100 && (h.Mode & 0x0fff0000) != 0x20000; i++) h.Frame();
		h.Press("escape");
		Assert.Contains(rstr_en.__rstr__[49], h.Text());
		// Right then ok picks the second answer to the question in string 49, and within 20 frames
		// the top digits are 0.
		h.Press("right");
		h.Press("ok");
		h.Wait(20);
		Assert.Equal(0, h.Mode & 0x0fff0000);
		Assert.Contains("img/title_bg", h.Images());
	}

	/// <summary>
	/// Turns a position measured from the top into Unity's bottom-up screen coordinates for a
	/// 720-pixel height, so Px(100, 100) is (100, 620).
	/// </summary>
	static Vector2 Px(float x, float y) => new Vector2(x, 720 - y);

	[Fact]
	public void ButtonsPressHoldRepeatAndRelease()
	{
		Master m = Fresh().master;
		// Two reads with no touch settle the earlier input, so the touch below counts as new.
		m.getKey();
		m.getKey();
		Input.SetTouches(Px(100, 100));
		m.getKey();
		// setBtn registers the button for the next getKey and answers whether the current touch
		// lies in its area: (100, 100) is in button 3's area and not in button 4's.
		Assert.True(m.setBtn(3, 50, 50, 100, 100, 0));
		Assert.False(m.setBtn(4, 300, 300, 10, 10, 12));
		m.getKey();
		// On a touch's first frame, cBtn0, cBtn1 and cBtn2 are true and cBtn4 is false.
		Assert.True(m.cBtn0(3) && m.cBtn1(3) && m.cBtn2(3) && !m.cBtn4(3));
		for (int i = 2; i <= 11; i++)
		{
			// The button is set again before each read. Through ten more held frames cBtn0 stays
			// false and cBtn1 comes back only on the eleventh, the repeat.
			m.setBtn(3, 50, 50, 100, 100, 0);
			m.getKey();
			Assert.False(m.cBtn0(3));
			Assert.Equal(i == 11, m.cBtn1(3));
		}
		m.setBtn(3, 50, 50, 100, 100, 0);
		// With the touch gone, the read after release reports cBtn4 for a touch that began on the
		// button, and cBtn2 is no longer held.
		Input.SetTouches();
		m.getKey();
		m.setBtn(3, 50, 50, 100, 100, 0);
		m.getKey();
		Assert.True(m.cBtn4(3) && !m.cBtn2(3));

		// A touch that began elsewhere and slid on: held, but no press of its own and no tap on release.
		Input.SetTouches(Px(500, 500));
		m.getKey();
		m.getKey();
		Input.SetTouches(Px(100, 100));
		m.getKey();
		m.setBtn(3, 50, 50, 100, 100, 0);
		m.getKey();
		// A touch that slid on gives cBtn0(3) false but cBtn0(3, false) true.
		Assert.True(m.cBtn2(3) && !m.cBtn0(3) && m.cBtn0(3, false));
		m.setBtn(3, 50, 50, 100, 100, 0);
		Input.SetTouches();
		m.getKey();
		m.getKey();
		Assert.False(m.cBtn4(3));

		// The round button gives the angle, 0 up and clockwise.
		Input.SetTouches(Px(150, 100));
		// The touch at Px(150, 100) is 50 to the right of centre (100, 100), so the angle is 90.
		// The centre at (400, 100) is farther than the radius 80 from it, so setBtn returns -1.
		m.getKey();
		Assert.Equal(90f, m.setBtn(-1, 100, 100, 80), 3);
		Assert.Equal(-1f, m.setBtn(-1, 400, 100, 80));
	}

	[Fact]
	public void TextWrapsAtSpacesBreaksAndWidth()
	{
		Master m = Fresh().master;
		m.setTxtSize(36);
		// At size 36, "three" does not fit in 170 after "one two ", and the space stays on the
		// first line.
		Assert.Equal(new[] { "one two ", "three" }, m.getStrExLines("one two three", 170));
		// "#n" forces a break, and at width 0 the rest stays on one line.
		Assert.Equal(new[] { "one", "two three" }, m.getStrExLines("one#ntwo three", 0));
		// Both "\n" and "#n" count as breaks: "a\nb#nc" gives three lines.
		Assert.Equal(3, m.getStrExLine("a\nb#nc", 1000));
		// A word wider than the width is cut inside the word, and joining the pieces gives back
		// every character.
		string[] cut = m.getStrExLines("abcdefghijklmnop", 100);
		Assert.True(cut.Length > 1);
		Assert.Equal("abcdefghijklmnop", string.Join("", cut));

		// The typewriter shows p glyphs, and cntChar ends the reveal after the last one.
		GUI.draws.Clear();
		// With 3 as the last argument, only a, b and c are drawn, and the break takes no draw of
		// its own.
		m.drawStrEx("ab#ncd", 0, 0, Color.white, new Color(0, 0, 0, 0), 0, 40, 0, 65535, 3);
		Assert.Equal(3, GUI.draws.Count);
		FieldInfo draw = Fld("m_bMsgDraw");
		draw.SetValue(m, true);
		for (int i = 0; i < 3; i++) m.cntChar("ab#ncd");
		Assert.True((bool)draw.GetValue(m));
		m.cntChar("ab#ncd");
		Assert.False((bool)draw.GetValue(m));
	}

	[Fact]
	public void RecordsRoundTripAndMissingFilesReadEmpty()
	{
		string d = Data();
		Master m = new GameHost().master;
		// A missing file reads as an empty stream rather than failing, so loadRecPRIRITEC of an
		// unwritten record gives 0.
		Assert.Equal(0, Master.getFileR("none.dat").BaseStream.Length);
		Assert.Equal(0, m.loadRecPRIRITEC("PRIRITEC_ME"));
		m.saveRecPRIRITEC("PRIRITEC_ME", 5);
		Assert.Equal(5, m.loadRecPRIRITEC("PRIRITEC_ME"));
		m.iCurrent_Point = 1234;
		m.save_CP();
		m.iCurrent_Point = 0;
		m.load_CP();
		Assert.Equal(1234, m.iCurrent_Point);

		// Writes save3.dat by hand in the layout datLoadHdr reads: three ints, four entries of
		// int, string and int, then a bool. t takes the second int, 125; entry 1 gives n "N1" and
		// l 3 + 1 = 4; the bool becomes c.
		BinaryWriter w = Master.getFileW("save3.dat");
		w.Write(2); w.Write(125); w.Write(1);
		for (int i = 0; i < 4; i++) { w.Write(i < 2 ? i : -1); w.Write("N" + i); w.Write(3 + i); }
		w.Write(true);
		w.Close();
		// An empty save1.dat gives a null header, just as the missing save0.dat does.
		File.WriteAllBytes(Path.Combine(d, "save1.dat"), new byte[0]);
		m.datLoadHdr();
		SHPara[] hdr = F<SHPara[]>(m, "m_nSHdr");
		Assert.Null(hdr[0]);
		Assert.Null(hdr[1]);
		Assert.Equal(125, hdr[3].t);
		Assert.Equal("N1", hdr[3].n[1]);
		Assert.Equal(4, hdr[3].l[1]);
		Assert.True(hdr[3].c);
	}

	[Fact]
	public void TamperCheckHoldsOnThisMachine()
	{
		Master m = Fresh().master;
		Assert.True(m.Bil.isClack());
		Assert.EndsWith("a", m.getVer());
	}

	[Fact]
	public void StringTablesHaveTheirGlyphsAndScriptTextDecodes()
	{
		foreach (string[] t in new[] { rstr_en.__rstr__, rstr_ja.__rstr__ })
		{
			// Each table holds at least 280 strings, and every character in them must match the
			// first character of the first element of some ab.cb entry.
			Assert.True(t.Length >= 280);
			foreach (string s in t)
				foreach (char c in s)
					Assert.True(Array.Exists(ab.cb, g => ((string)g[0])[0] == c), "no glyph for " + c);
		}
		// "はい!" is 3 + 3 + 1 = 7 UTF-8 bytes, so the zero at index 7 ends the text, and the decode
		// must stop there without reading the x.
		byte[] run = new byte[16];
		System.Text.Encoding.UTF8.GetBytes("はい!").CopyTo(run, 0);
		run[7] = 0;
		run[8] = (byte)'x';
		Assert.Equal("はい!", toStr.b(run));
	}
}

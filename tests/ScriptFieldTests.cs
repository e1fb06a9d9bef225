// Event scripts, map scripts, the field and the world map.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

public class ScriptFieldTests
{
	// Assembles a script: ints are bytes, "L:" defines label L, "@L" puts its offset as a24, "w" followed by an int
	// puts it as 2 bytes; scripts[n] = the offset of label "Sn".
	static (ByteA, IntA) Asm(params object[] code)
	{
		// Two passes: the first records the offset of every label, and the second writes the bytes
		// with forward references known. In the first pass an unknown label reads as 0. After the
		// leading 0xFF, "S1:" sits at offset 1, so entry 1 is 1.
		Dictionary<string, int> at = new Dictionary<string, int>();
		for (int pass = 0; pass < 2; pass++)
		{
			List<byte> b = new List<byte>();
			for (int i = 0; i < code.Length; i++)
			{
				// An int is cut to its low byte. "w" writes low byte first, so 460 becomes 0xCC,
				// 0x01 and -2 becomes 0xFE, 0xFF.
				if (code[i] is int v) b.Add((byte)v);
				else if ((string)code[i] == "w") { int x = (int)code[++i]; b.Add((byte)x); b.Add((byte)(x >> 8)); }
				else if (((string)code[i]).EndsWith(":")) at[((string)code[i]).TrimEnd(':')] = b.Count;
				else { at.TryGetValue(((string)code[i]).Substring(1), out int a); b.Add((byte)a); b.Add((byte)(a >> 8)); b.Add((byte)(a >> 16)); }
			}
			if (pass == 1)
			{
				IntA e = new IntA(30);
				// All 30 entries are filled, and a script with no "Sn" label gets offset 0.
				for (int n = 0; n < 30; n++) e.Set(n, at.TryGetValue("S" + n, out int a) ? a : 0);
				return (new ByteA(b.Count) { d = b.ToArray() }, e);
			}
		}
		// Reached only if the loop ends without returning, which pass 1 prevents.
		return (null, null);
	}

	/// <summary>
	/// Replaces that blob's bytes and entry table in Master's arrays directly.
	/// </summary>
	static void Load(Master m, int blob, (ByteA d, IntA e) s)
	{
		F<ByteA[]>(m, "m_byScriptData")[blob] = s.d;
		F<IntA[]>(m, "m_nScriptEntry")[blob] = s.e;
	}

	static int Status(Master m) => F<int>(m, "m_byScriptStatus");
	static OPara Obj(GameHost h, int i) => F<OPara[]>(h.master, "m_nObj")[i];
	static Vector3 Pos(GameHost h) => h.master.Plr.transform.position;

	// Runs the script on, answering every message, list and prompt with ok, until the field is free.
	static GameHost Play(GameHost h)
	{
		// The same loop as the menu tests, but it requires status 0 at the end.
		for (int i = 0; i < 3000 && !(State(h) == 0x20000 && Status(h.master) == 0); i++)
			if (Status(h.master) >= 3) h.Press("ok");
			else h.Frame();
		Assert.Equal(0, Status(h.master));
		return h;
	}

	// Puts the player at (x, z) on the floor and lets the physics report what it touches.
	static void Put(GameHost h, float x, float z)
	{
		// y 0.5 rests the one-unit body on the floor's top, and three frames let the physics
		// report contacts.
		h.master.Plr.transform.position = new Vector3(x, 0.5f, z);
		h.Wait(3);
	}

	/// <summary>
	/// The first line of message 0, as drawn before the first "#n".
	/// </summary>
	static string FirstLine(Master m) => F<string[]>(m, "m_stMsg")[0].Split("#n")[0];

	[Fact]
	public void NewGameShowsTheOpeningMessagesAndChoiceThenTheField()
	{
		GameHost h = NewGame();
		// Frames pass until the first message waits at status 3.
		for (int i = 0; i < 200 && Status(h.master) != 3; i++) h.Frame();
		h.Wait(100);
		Assert.Contains(F<string[]>(h.master, "m_stNameList")[1], h.Text());
		Assert.Contains(FirstLine(h.master), h.Text());
		Assert.Contains("img/f/00", h.Images());
		// Ok is pressed until status 4, where both lines of the question are on screen.
		for (int i = 0; i < 20 && Status(h.master) != 4; i++) h.Press("ok");
		string[] msg = F<string[]>(h.master, "m_stMsg");
		Assert.Contains(msg[0], h.Text());
		Assert.Contains(msg[1], h.Text());
		// Right with ok picks the second answer.
		h.Press("right");
		h.Press("ok");
		h.Wait(100);
		Assert.Equal("Wait, something fell. A key?", FirstLine(h.master));
		Play(h);
		Assert.Equal(0x20000, State(h));
		Assert.NotNull(Obj(h, 1).o);
		Assert.Equal(1, Master.m_nItemHave[50]);
		Assert.True(Master.m_byFlags.fGet(102));
	}

	[Fact]
	public void OpcodeFamiliesJumpBranchCountAndFlag()
	{
		GameHost h = new GameHost();
		Master m = h.master;
		Master.m_nCounter.zero();
		Master.m_byFlags.zero();
		// The lines run top to bottom, so every set of counter 9 is jumped over and it stays 0.
		// Flag 460 is set on the L3 line and cleared on the L4 line.
		Load(m, 1, Asm(0xFF,
			"S1:", 0x05, 2, "w", 5, 0x06, 2, "w", -2, 0x07, 3, 2,      // c2 = 5; c2 += -2; c3 = c2
			0x02, 3, "w", 3, "@L1", 0x05, 9, "w", 1,                     // c3 == 3: taken
			"L1:", 0x03, 2, "w", 3, "@BAD", 0x04, 2, "w", 3, "@BAD",     // neither 3 < 3 nor 3 > 3
			0x03, 2, "w", 4, "@L2", 0x05, 9, "w", 2,                     // 3 < 4: taken
			"L2:", 0x04, 2, "w", 2, "@L3", 0x05, 9, "w", 3,              // 3 > 2: taken
			"L3:", 0x08, "w", 460, 0x0A, "w", 460, "@L4", 0x05, 9, "w", 4,
			"L4:", 0x09, "w", 460, 0x0A, "w", 460, "@BAD", 0x0B, "w", 460, "@L5", 0x05, 9, "w", 5,
			"L5:", 0x01, "@L6", 0x05, 9, "w", 6,
			"L6:", 0x0F, 0x62, 0xC5,                                      // other bytes of the families: no operand
			0x34, 7, 1, 5, 0x05, 10, "w", 42,                            // 34 on an empty slot keeps its operands
			0x05, 6, "w", 2, 0xFD, 2, 4, 0xFF, 0xFF,                      // difficulty menu on counter 6
			"BAD:", 0x05, 9, "w", 99, 0xFF));
		m.beginScrE(1);
		m.readScrE();
		// c2 = 5 - 2 = 3, copied to c3; c9 stays 0; c10 is 42, set after the 0x34.
		Assert.Equal(new[] { 3, 3, 0, 42 }, new[] { Master.m_nCounter.Get(2), Master.m_nCounter.Get(3), Master.m_nCounter.Get(9), Master.m_nCounter.Get(10) });
		Assert.False(Master.m_byFlags.fGet(460));
		// The last menu reads counter 6, which is 2, into cursor 5's x and leaves status 5.
		Assert.Equal(5, Status(m));
		Assert.Equal(2, m.m_nCursor[5].x);
	}

	[Fact]
	public void AnOrbSelectionListsEachOrbThatIsOnAndAnswersWithItsSlot()
	{
		GameHost h = Play(NewGame());
		Master m = h.master;
		for (int i = 0; i < 4; i++) Master.m_byFlags.Set(200 + i, 1); // orbs 0-3 can be set
		// Menu type 2 lists the orbs whose flags are on and answers in counter 0.
		Load(m, 1, Asm(0xFF, "S1:", 0xFD, 2, 1, 0, 0xFF));
		Set(m, "m_nNowObjectNo", 2); // examined: the sign
		m.beginScrE(1);
		m.readScrE();
		h.Frame();
		for (int i = 0; i < 5; i++) Assert.Contains(rstr_en.__rstr__[228 + i], h.Text());
		h.Press("left"); // from None round to the last
		h.Press("ok");
		// Left from None wraps to the last orb listed, so its slot, 3, is the answer.
		Assert.Equal(3, Master.m_nCounter.Get(0));
	}

	[Fact]
	public void TextStreamRunsNamesCountersBreaksAndMessageNumbers()
	{
		GameHost h = new GameHost();
		Master m = h.master;
		Master.m_nCounter.zero();
		// Counter 0 is 7, and new options start the message from defaults.
		Master.m_nCounter.Set(0, 7);
		Master.m_nOpt = new COpt();
		string[] names = F<string[]>(m, "m_stNameList");
		names[1] = "Ann";
		// One buffered message, numbered 42, whose text uses #1 and #c.
		Set(m, "MsgBufMax", 1);
		Set(m, "MsgBufIdx", new[] { 42 });
		Set(m, "MsgBuf", new[] { "Hi #1 #c" });
		// The stream builds "Hey#nAnn7" from text, a break, name 1 and counter 0. It then shows
		// message 42.
		Load(m, 1, Asm(0xFF, "S1:", 0xE0, 0xEC, 1, 0xE8, 14, 3, 0x48, 0x65, 0x79, 0xC0, 0xE0, 1, 0x81, 0, 0, 0, 0xD0, 0x92, 0, 0xF0,
			0xE8, 4, 3, 0x5C, 0x34, 0x32, 0xF0, 0xFF));
		m.beginScrE(1);
		m.readScrE();
		string[] msg = F<string[]>(m, "m_stMsg");
		Assert.Equal(3, Status(m));
		// Status 3 waits on the first message, spoken by chara 1.
		Assert.Equal("Hey#nAnn7", msg[0]);
		Assert.Equal(1, F<int[]>(m, "m_byMsgCharaNo")[0]);
		m.readScrE();
		// In message 42, #1 becomes name 1 and #c becomes counter 0, so "Hi #1 #c" reads "Hi Ann
		// 7".
		Assert.Equal("Hi Ann 7", msg[0]);
	}

	[Fact]
	public void WalkingByKeysAndTouchMovesThePlayerAndTheCameraFollowsAndTurns()
	{
		GameHost h = Play(NewGame());
		Vector3 p = Pos(h), c = h.master.cmr.transform.position;
		// Thirty frames held walk more than a unit at y 0.5, and the camera moves the same
		// distance.
		h.Hold("up", 30);
		h.Wait(30);
		Assert.True((Pos(h) - p).magnitude > 1, "walked " + (Pos(h) - p));
		Assert.Equal(0.5f, Pos(h).y, 1);
		Assert.Equal((Pos(h) - p).magnitude, (h.master.cmr.transform.position - c).magnitude, 1);
		p = Pos(h);
		// A touch near the top centre of the screen also walks the player forward.
		Input.SetTouches(new Vector2(Screen.width / 2f, Screen.height - 10));
		h.Wait(30);
		Input.SetTouches();
		h.Wait(2);
		Assert.True((Pos(h) - p).magnitude > 1, "walked " + (Pos(h) - p));

		// The look-around mode: the view turns 45 degrees a press and the player view is switched.
		float y = h.master.cmr.transform.eulerAngles.y;
		// rshift enters look-around, 0x20100, and a second rshift leaves it.
		bool pv = Master.m_nOpt.pv;
		h.Press("rshift");
		Assert.Equal(0x20100, State(h));
		h.Press("left");
		h.Wait(40);
		// Left turns the camera 45 degrees within 40 frames, wrapped into 0 to 360.
		Assert.Equal((y + 45) % 360, h.master.cmr.transform.eulerAngles.y, 1);
		h.Press("ok");
		Assert.NotEqual(pv, Master.m_nOpt.pv);
		h.Press("rshift");
		Assert.Equal(0x20000, State(h));
	}

	[Fact]
	public void ExaminingAnObjectShowsItsMessage()
	{
		GameHost h = Play(NewGame());
		Put(h, 2.5f, 3);
		// At (2.5, 3) the player touches object 2, so ok examines it.
		Assert.True(h.master.Plr.IsContactObject(Obj(h, 2).o));
		h.Press("ok");
		h.Wait(60);
		Assert.Equal(3, Status(h.master));
		Assert.Contains(FirstLine(h.master), h.Text());
		Play(h);
		h.Wait(10);
		// Tapping object 2's position on screen examines it as well, giving status 3 again.
		Vector3 s = h.master.cmr.GetComponent<Camera>().WorldToScreenPoint(Obj(h, 2).o.transform.position);
		Input.SetTouches(new Vector2(s.x, s.y));
		h.Wait(2);
		Input.SetTouches();
		h.Wait(2);
		Assert.Equal(3, Status(h.master));
	}

	[Fact]
	public void ATriggerRunsOnceAndAWarpLoadsTheOtherMap()
	{
		GameHost h = Play(NewGame());
		// Standing at (-2.5, 3.5) starts its message without a key.
		Put(h, -2.5f, 3.5f);
		Assert.Equal(3, Status(h.master));
		Assert.Equal("A cold wind blows from the north...", FirstLine(h.master));
		Play(h);
		h.Wait(10);
		// Staying on the spot does not start it again.
		Assert.Equal(0, Status(h.master));

		// The warp at (0, 10) loads map 1, and the player arrives at object 2's position there.
		Put(h, 0, 10);
		Play(h);
		Assert.Equal(1, Master.m_nCounter.Get(1));
		Assert.Equal(Obj(h, 2).o.transform.position, Pos(h));
		Assert.Equal("crystal_0(Clone)", Obj(h, 4).o.name);
	}

	[Fact]
	public void ADoorAndAChestKeepTheirStateAfterTheMapReloads()
	{
		GameHost h = Play(NewGame());
		Put(h, 1.5f, 6);
		h.Press("ok");
		Play(h);
		// Flag 451 is set once the door's switch has been used.
		Assert.True(Master.m_byFlags.fGet(451));
		Assert.Equal(0xff, Obj(h, 5).e); // the switch is done
		h.Wait(60);
		Assert.Equal(1.1f, Obj(h, 4).o.GetComponent<tobira>().m);
		Put(h, -1.5f, 6);
		h.Press("ok");
		Play(h);
		Assert.Equal(0xff, Obj(h, 6).e);

		// Reloading map 0 runs its map script, which opens the door straight to 1.1 from the flag
		// and leaves chest 6 marked done.
		h.master.beginScrM(0);
		h.master.readScrM();
		h.Wait(1);
		Assert.Equal(1.1f, Obj(h, 4).o.GetComponent<tobira>().m);
		Assert.Equal(0xff, Obj(h, 6).e);
	}

	[Fact]
	public void TheWorldMapMovesBetweenPointsAndEntersOne()
	{
		GameHost h = Play(NewGame());
		Put(h, -4, 2);
		h.Press("ok");
		h.Wait(5);
		h.Press("right");
		h.Press("ok");
		h.Wait(5);
		// The world map is 0x40000. Two downs and ok choose a point, giving 0x40100, and right
		// with ok enters it.
		Assert.Equal(0x40000, State(h));
		Assert.Contains(F<WMPoint[]>(h.master, "m_nWMP")[0].nm, h.Text());
		h.Press("down");
		h.Press("down");
		h.Press("ok");
		Assert.Equal(0x40100, State(h));
		h.Press("right");
		h.Press("ok");
		Play(h);
		// Counter 5 keeps the chosen point, 2, and counter 1 the map loaded, 1.
		Assert.Equal(2, Master.m_nCounter.Get(5));
		Assert.Equal(1, Master.m_nCounter.Get(1));
		Assert.NotNull(Obj(h, 1).o);
		Assert.True(Vector3.Distance(Obj(h, 2).o.transform.position, Pos(h)) < 0.1f); // on the map's arrival spot
	}

	[Fact]
	public void ALooseBlockOfMap1FallsOntoTheFloor()
	{
		GameHost h = Play(NewGame());
		h.master.beginScrM(1);
		h.master.readScrM();
		GameObject b = Obj(h, 7).o;
		// The block starts at y = 3 and within 100 frames falls onto the floor at 0.5, with x kept
		// at -2.
		Assert.Equal(new Vector3(-2, 3, 3), b.transform.position);
		h.Wait(100);
		Assert.Equal(0.5f, b.transform.position.y, 1);
		Assert.Equal(-2, b.transform.position.x, 1);
		Assert.False(b.GetComponent<FallingBody>().fall);
	}

	// Map 1 as the warp from map 0 loads it.
	static GameHost Map1()
	{
		GameHost h = Play(NewGame());
		h.master.beginScrM(1);
		h.master.readScrM();
		h.Wait(2);
		return h;
	}

	// Leaves for map 0 and comes back, as the warps reload the maps.
	static void Reload(GameHost h)
	{
		h.master.beginScrM(0);
		h.master.readScrM();
		h.Wait(2);
		h.master.beginScrM(1);
		h.master.readScrM();
	}

	[Fact]
	public void ALatticeOpensByItsSwitchAndStaysOpenAfterTheMapReloads()
	{
		GameHost h = Map1();
		Assert.Equal("kousi(Clone)", Obj(h, 9).o.name);
		Put(h, -4.5f, 3.5f);
		h.Press("ok");
		Play(h);
		Assert.True(Master.m_byFlags.fGet(452));
		h.Wait(60);
		// The lattice has slid one unit from -3 to -2, so the player can stand where it stood.
		Assert.Equal(-2f, Obj(h, 9).o.transform.position.x, 3);
		Put(h, -3, 6); // where it stood
		Assert.Equal(-3f, Pos(h).x, 1);

		// After the reload, flag 452 leaves it open, and using the switch again does not move it
		// back.
		Reload(h);
		h.Wait(60);
		Assert.Equal(-2f, Obj(h, 9).o.transform.position.x, 3);
		Put(h, -4.5f, 3.5f);
		h.Press("ok");
		Play(h);
		h.Wait(60);
		Assert.Equal(-2f, Obj(h, 9).o.transform.position.x, 3);
	}

	[Fact]
	public void ASwingDoorOpensWhenExaminedAndStandsOpenAfterTheMapReloads()
	{
		GameHost h = Map1();
		tobita0 d = Obj(h, 11).o.GetComponent<tobita0>();
		Put(h, 3, 5.5f);
		h.Press("ok");
		Play(h);
		Assert.True(Master.m_byFlags.fGet(453));
		Assert.Equal(0xff, Obj(h, 11).e);
		h.Wait(60);
		Assert.Equal(90f, d.m);
		Put(h, 3, 6); // in the doorway
		// The open doorway lets the player stand exactly at (3, 0.5, 6).
		Assert.Equal(new Vector3(3, 0.5f, 6), Pos(h));

		Reload(h);
		h.Wait(60);
		Assert.Equal(90f, Obj(h, 11).o.GetComponent<tobita0>().m);
	}

	[Fact]
	public void AFieldEnemyStartsABattleWhenTouchedButNotWithinTwoSecondsOfOne()
	{
		GameHost h = Map1();
		Assert.Equal("Ene(Clone)", Obj(h, 8).o.name);
		// Touching the enemy at (-3, -3) starts a message first.
		Put(h, -3, -3);
		Assert.Equal(3, Status(h.master));
		// Ok is pressed until the top digits reach 0x10000, then until they leave it, with 20000
		// steps as the limit each way.
		for (int i = 0; i < 20000 && (h.Mode & 0x0fff0000) != 0x10000; i++) h.Press("ok");
		for (int i = 0; i < 20000 && (h.Mode & 0x0fff0000) == 0x10000; i++) h.Press("ok");
		Play(h);
		Put(h, -3, -3);
		// Back on the same spot, nothing starts within 75 frames, but by 105 frames status is 3
		// again.
		h.Wait(75);
		Assert.Equal(0, Status(h.master));
		h.Wait(30);
		Assert.Equal(3, Status(h.master));
	}
}

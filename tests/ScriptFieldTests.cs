// Event scripts, map scripts, the field and the world map (issue 5).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScriptFieldTests
{
	static object F(Master m, string name) => typeof(Master).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(m);

	// Assembles a script: ints are bytes, "L:" defines label L, "@L" puts its offset as a24, "w" followed by an int
	// puts it as 2 bytes; scripts[n] = the offset of label "Sn".
	static (ByteA, IntA) Asm(params object[] code)
	{
		Dictionary<string, int> at = new Dictionary<string, int>();
		for (int pass = 0; pass < 2; pass++)
		{
			List<byte> b = new List<byte>();
			for (int i = 0; i < code.Length; i++)
			{
				if (code[i] is int v) b.Add((byte)v);
				else if ((string)code[i] == "w") { int x = (int)code[++i]; b.Add((byte)x); b.Add((byte)(x >> 8)); }
				else if (((string)code[i]).EndsWith(":")) at[((string)code[i]).TrimEnd(':')] = b.Count;
				else { at.TryGetValue(((string)code[i]).Substring(1), out int a); b.Add((byte)a); b.Add((byte)(a >> 8)); b.Add((byte)(a >> 16)); }
			}
			if (pass == 1)
			{
				IntA e = new IntA(30);
				for (int n = 0; n < 30; n++) e.Set(n, at.TryGetValue("S" + n, out int a) ? a : 0);
				return (new ByteA(b.Count) { d = b.ToArray() }, e);
			}
		}
		return (null, null);
	}

	static void Load(Master m, int blob, (ByteA d, IntA e) s)
	{
		((ByteA[])F(m, "m_byScriptData"))[blob] = s.d;
		((IntA[])F(m, "m_nScriptEntry"))[blob] = s.e;
	}

	static int Status(Master m) => (int)F(m, "m_byScriptStatus");

	[Fact]
	public void OpcodeFamiliesJumpBranchCountAndFlag()
	{
		GameHost h = new GameHost();
		Master m = h.master;
		Master.m_nCounter.zero();
		Master.m_byFlags.zero();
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
		Assert.Equal(new[] { 3, 3, 0, 42 }, new[] { Master.m_nCounter.Get(2), Master.m_nCounter.Get(3), Master.m_nCounter.Get(9), Master.m_nCounter.Get(10) });
		Assert.False(Master.m_byFlags.fGet(460));
		Assert.Equal(5, Status(m));
		Assert.Equal(2, m.m_nCursor[5].x);
	}

	[Fact]
	public void TextStreamRunsNamesCountersBreaksAndMessageNumbers()
	{
		GameHost h = new GameHost();
		Master m = h.master;
		Master.m_nCounter.zero();
		Master.m_nCounter.Set(0, 7);
		Master.m_nOpt = new COpt();
		string[] names = (string[])F(m, "m_stNameList");
		names[1] = "Ann";
		typeof(Master).GetField("MsgBufMax", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m, 1);
		typeof(Master).GetField("MsgBufIdx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m, new[] { 42 });
		typeof(Master).GetField("MsgBuf", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m, new[] { "Hi #1 #c" });
		Load(m, 1, Asm(0xFF, "S1:", 0xE0, 0xEC, 1, 0xE8, 14, 3, 0x48, 0x65, 0x79, 0xC0, 0xE0, 1, 0x81, 0, 0, 0, 0xD0, 0x92, 0, 0xF0,
			0xE8, 4, 3, 0x5C, 0x34, 0x32, 0xF0, 0xFF));
		m.beginScrE(1);
		m.readScrE();
		string[] msg = (string[])F(m, "m_stMsg");
		Assert.Equal(3, Status(m));
		Assert.Equal("Hey#nAnn7", msg[0]);
		Assert.Equal(1, ((int[])F(m, "m_byMsgCharaNo"))[0]);
		m.readScrE();
		Assert.Equal("Hi Ann 7", msg[0]);
	}
}

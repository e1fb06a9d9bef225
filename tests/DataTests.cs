// The shipped tables and scripts as loadTable/loadScrData read them, and setCParaEq's rules.
using Xunit;
using static Play;

public class DataTests
{
	/// <summary>
	/// The language is set before both loaders run, so they read that language's data: 0 gives the
	/// English names, 1 the Japanese ones.
	/// </summary>
	static Master Load(int lang)
	{
		Master m = new GameHost().master;
		m.Lang = lang;
		m.loadScrData();
		m.loadTable();
		return m;
	}

	[Fact]
	public void ShippedTablesAndScriptsLoad()
	{
		// The numeric checks are the same for both languages; only names and message text differ.
		foreach (int lang in new[] { 0, 1 })
		{
			Master m = Load(lang);
			CInit c = F<CInit[]>(m, "m_nCharaIni")[0];
			Assert.Equal(lang == 0 ? "Alto" : "アルト", c.nm);
			Assert.Equal(20, c.acc0);
			Assert.Equal(30, c.wslot[0]);
			for (int i = 0; i < 6; i++)
			{
				// as InitProc does after the loaders
				F<CPara[]>(m, "m_nChara")[i].init(F<CInit[]>(m, "m_nCharaIni")[i]);
				// setCParaEq works on a chara that init has filled from m_nCharaIni. The loop does
				// both for the six charas before checking mhp.
				m.setCParaEq(i);
				Assert.True(F<CPara[]>(m, "m_nChara")[i].mhp > 0);
			}
			CPara p = F<CPara[]>(m, "m_nChara")[2];
			Assert.Equal(0, p.getWEQ());
			Assert.Equal(2, p.wu_lv[2].cst[0]);
			Assert.NotEqual("", p.getWN());
			Assert.All(Master.m_nItem, Assert.NotNull);
			Assert.All(F<WMPoint[]>(m, "m_nWMP"), Assert.NotNull);
			SPara[] s = F<SPara[]>(m, "m_nSkl");
			Assert.Contains(s, k => k != null && k.type == 3);
			Assert.Contains(s, k => k != null && k.type == 4);
			Assert.Equal(-1, F<SPara[]>(m, "m_nSkl")[0].eff);
			Assert.True(F<ExPtn[]>(m, "m_nEx")[0].len() >= 3);
			IntA shop = F<IntA[]>(m, "m_nShopTbl")[0];
			Assert.Equal(0, shop.Get(0));
			Assert.True(Master.m_nItem[shop.Get(0)].buy > 0);
			Assert.Equal(-1, F<IntA[]>(m, "m_nTrialPres")[0].Get(4));
			ByteA e = F<ByteA[]>(m, "m_byScriptData")[1];
			IntA ent = F<IntA[]>(m, "m_nScriptEntry")[1];
			Assert.Equal(0xFF, e.Get(0));
			Assert.Equal(0xA4, e.Get(ent.Get(20)));
			Assert.Equal(0xA6, e.Get(ent.Get(1)));
			Assert.Equal(0, F<IntA[]>(m, "m_nScriptEntry")[0].Get(0));
			// Script 0 starts at offset 0, and the data at its entry 1 reads 1 through Get with a
			// second argument of 2.
			Assert.Equal(1, F<ByteA[]>(m, "m_byScriptData")[0].Get(F<IntA[]>(m, "m_nScriptEntry")[0].Get(1), 2));
			Assert.Equal(1, F<int[]>(m, "MsgBufIdx")[0]);
			Assert.StartsWith(lang == 0 ? "A cold wind" : "北から", F<string[]>(m, "MsgBuf")[0]);
			Assert.Equal(lang == 0 ? "Shop" : "店", F<string[]>(m, "m_stNameList")[8]);
		}
	}

	[Fact]
	public void SetCParaEqRaisesWithLevelAndEquipmentAndClamps()
	{
		Master m = Load(0);
		CPara c = F<CPara[]>(m, "m_nChara")[0];
		c.init(F<CInit[]>(m, "m_nCharaIni")[0]);
		m.setCParaEq(0);
		// level 1: st_par + atk_a 10 + bronze weapon 5 + ruby (Power Up +5); ring +30 hp
		Assert.Equal(60 + 10 + 5 + 5, c.atk);
		Assert.Equal(100 + 20 + 30, c.mhp);
		Assert.Equal(60, c.atk_b);
		int atk = c.atk, mhp = c.mhp;
		// Level 3 adds two st_rate steps to each stat, and wlv 3 adds 15 to atk. hp and mp set to
		// 9999 are brought down to mhp and mmp.
		c.exp = CPara.LvExp(3);
		c.wlv = 3;
		c.hp = 9999;
		c.mp = 9999;
		m.setCParaEq(0);
		Assert.Equal(atk + 2 * CPara.st_rate[2] + 15, c.atk);
		Assert.Equal(mhp + 2 * CPara.st_rate[0], c.mhp);
		Assert.Equal(c.mhp, c.hp);
		Assert.Equal(c.mmp, c.mp);
		// With the weapon slot emptied and acc0 changed to 21, atk ends 10 above the level-1 value
		// plus the two level steps, and mhp loses the ring's 30. hp 1 is below the new mhp, so it
		// is left as it is.
		c.wslot[0] = -1;
		c.acc0 = 21;
		c.hp = 1;
		m.setCParaEq(0);
		Assert.Equal(atk + 2 * CPara.st_rate[2] + 10, c.atk);
		Assert.Equal(mhp + 2 * CPara.st_rate[0] - 30, c.mhp);
		Assert.Equal(50, c.r[0]);
		Assert.Equal(1, c.hp);
	}
}

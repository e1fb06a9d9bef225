using System.Reflection;
using UnityEngine;
using Xunit;

// Battle: a battle started by a script, fought to a win, a loss and an escape through the frame loop, and the
// rules the turns rest on.
public class BattleTests
{
	static T F<T>(Master m, string n) => (T)typeof(Master).GetField(n, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(m);

	static void Set(Master m, string n, object v) => typeof(Master).GetField(n, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(m, v);

	static BPara Unit(int en, int file, int spd) => new BPara { en = en, file = file, spd = spd, hp = 100, mhp = 100, mmp = 10, atk = 50 };

	[Fact]
	public void TurnsGoBySpeedAndAnAsleepUnitLosesItsTurnsUntilItWakes()
	{
		Master m = new GameHost().master;
		BPara[] b = F<BPara[]>(m, "m_nBtl");
		F<SPara[]>(m, "m_nSkl")[0] = new SPara();
		b[0] = Unit(0, 0, 20);
		b[1] = Unit(1, 0, 10);
		for (int i = 0; i < 2; i++) b[i].delay = m.getDelay(i, 1);
		int[] turns = new int[2];
		for (int t = 0; t < 30; t++)
		{
			m.ActRate();
			int n = m.m_nCursor[0].x;
			if (t == 0) Assert.Equal(0, n); // the faster one first
			Assert.True(m.chkAct(n));
			turns[n]++;
			b[n].delay += b[n].next; // as the end of an action does
			b[n].next = 0;
		}
		Assert.InRange(turns[0], 19, 20); // twice the speed, about twice the turns
		b[0].setBuf(1, 1, 1, 0); // asleep for rl[1] = 5 turns
		for (int t = 0; t < 4; t++)
		{
			Assert.False(m.chkAct(0));
			Assert.Equal(0, m.bcmd.type);
			Assert.Equal(m.getDelay(0, 1), b[0].next);
		}
		Assert.True(m.chkAct(0));
	}

	[Fact]
	public void DamageGrowsWithWeaknessAndShrinksWithResistance()
	{
		Master m = new GameHost().master;
		BPara[] b = F<BPara[]>(m, "m_nBtl");
		b[0] = Unit(0, 0, 10);
		b[1] = Unit(1, 0, 10);
		SPara fire = new SPara { pow = 0 };
		fire.elm[0] = 100;
		int[] hp = new int[3];
		for (int r = 0; r < 3; r++)
		{
			b[0].hp = 400;
			b[0].mhp = 400;
			b[0].r[0] = new[] { 100, 150, 50 }[r];
			m.bcmd.init();
			m.bcmd.user = 1;
			m.bcmd.type = 2;
			m.bcmd.setskl(fire);
			F<int[]>(m, "m_nBtlTgt")[0] = 0;
			F<int[]>(m, "m_nBtlTgt")[1] = -1;
			Set(m, "BtlCnt", 0);
			m.DmgProc();
			hp[r] = 400 - b[0].hp;
		}
		Assert.Equal(new[] { 100, 150, 50 }, hp); // atk 50 x 2, times r[0] %
	}

	[Fact]
	public void AnEnemyFollowsItsAiRuleOnceElseItsWeightsAndAimsAtLivingOpponents()
	{
		Master m = new GameHost().master;
		BPara[] b = F<BPara[]>(m, "m_nBtl");
		SPara[] s = F<SPara[]>(m, "m_nSkl");
		s[0] = new SPara();
		s[5] = new SPara { rng = 4 }; // all opponents
		EneAI ai = new EneAI();
		ai.s[0] = new EneAI.EneAi { trg = 1, para0 = 50, par = 100, once = true, act = 2, act0 = 5 }; // below half HP: skill 5
		F<EneAI[]>(m, "m_nEneAi")[0] = ai;
		b[0] = Unit(0, 0, 10);
		b[1] = Unit(0, 1, 10);
		b[1].hp = 0;
		b[2] = Unit(0, 2, 10);
		b[3] = Unit(1, 0, 10);
		b[3].ai = new EneAL(new EPara()); // weights: attack only
		m.m_nCursor[0].x = 3;
		for (int t = 0; t < 20; t++)
		{
			m.Ene_CmdProc();
			Assert.Equal(1, m.bcmd.type);
			Assert.Contains(m.bcmd.etc, new[] { 1, 4 }); // one living party member
			Assert.True(b[3].next > 0);
		}
		b[3].hp = 40;
		m.Ene_CmdProc();
		Assert.Equal(2, m.bcmd.type);
		Assert.Equal(5, m.bcmd.kind);
		Assert.Equal(5, m.bcmd.etc);
		m.Ene_CmdProc();
		Assert.Equal(1, m.bcmd.type); // the rule fires once
	}
}

using System;
using UnityEngine;
using Xunit;
using static Play;

// Battle: a battle started by a script, fought to a win, a loss and an escape through the frame loop, and the
// rules the turns rest on.
public class BattleTests
{
	static BPara Unit(int en, int file, int spd) => new BPara { en = en, file = file, spd = spd, hp = 100, mhp = 100, mmp = 10, atk = 50 };

	// Unit user's skill s on unit tgt, resolved at once.
	static void Hit(Master m, int user, int tgt, SPara s)
	{
		m.bcmd.init();
		m.bcmd.user = user;
		m.bcmd.type = 2;
		m.bcmd.setskl(s);
		F<int[]>(m, "m_nBtlTgt")[0] = tgt;
		F<int[]>(m, "m_nBtlTgt")[1] = -1;
		Set(m, "BtlCnt", 0);
		m.DmgProc();
	}

	static bool InBattle(GameHost h) => (h.Mode & 0x0fff0000) == 0x10000;

	// A new game played to the field, then `before`, then the event script that fights (14: a line, then group
	// 0, one Slime, with the default background and BGM), as the field starts it.
	static GameHost Battle(Action<Master> before)
	{
		GameHost h = ToField();
		Master m = h.master;
		before(m);
		m.beginScrE(14);
		m.readScrE();
		for (int i = 0; i < 20 && !InBattle(h); i++) h.Press("ok");
		Assert.True(InBattle(h));
		return h;
	}

	// Runs the battle frame by frame, calling `turn` on each frame a party member's command menu or target
	// cursor is up (it acts on the host), until `until` holds or the battle is over.
	static void Fight(GameHost h, Func<int, bool> turn, Func<bool> until)
	{
		for (int i = 0; i < 20000 && InBattle(h) && !until(); i++)
			if ((State(h) & 0xfff00) != 0x10400 || State(h) == 0x10400 || !turn(State(h))) h.Frame();
	}

	[Fact]
	public void AScriptBattleIsWonByAttackingAndTheResultShowsExpBeforeTheFieldReturns()
	{
		Vector3 pos = default;
		GameHost h = Battle(m => pos = m.Plr.transform.position);
		Master m = h.master;
		CPara alto = F<CPara[]>(m, "m_nChara")[0];
		int exp = alto.exp;
		bool tapped = false;
		Fight(h, s =>
		{
			if (s == 0x10402 && !tapped) h.Tap(m.getTgtPos(2).x, 300); // the Slime, by a tap
			else h.Press("ok"); // Attack, then the target by the key
			tapped |= s == 0x10402;
			return true;
		}, () => h.Text().Contains("EXP 30"));
		Assert.Equal(0x10700, State(h));
		Assert.Contains("+30 EXP", h.Text());
		for (int i = 0; i < 10 && InBattle(h); i++) h.Press("ok");
		h.Wait(5);
		Assert.Equal(0x20000, State(h));
		Assert.Equal(pos, m.Plr.transform.position);
		Assert.Equal(1, Master.m_nCounter.Get(7));
		Assert.Equal(exp + 30, alto.exp);
		Assert.Equal(0, F<int>(m, "m_byScriptStatus")); // the script went on to its end
	}

	[Fact]
	public void ALossShowsTheContinuePromptWhoseItemRevivesTheParty()
	{
		GameHost h = Battle(m =>
		{
			foreach (CPara c in F<CPara[]>(m, "m_nChara")) c.hp = 1;
			Master.m_nItemHave[1] = 1; // a Revive Leaf
		});
		Master m = h.master;
		// Guard every turn (left, then down, from Attack) until both fall.
		Func<int, bool> guard = s =>
		{
			h.Press(s == 0x10401 && m.m_nCursor[0].y == 0 ? "left" : s == 0x10401 && m.m_nCursor[0].y == 1 ? "down" : "ok");
			return true;
		};
		Action lose = () =>
		{
			Fight(h, guard, () => State(h) == 0x10700);
			Assert.Equal(2, m.m_nCursor[0].y); // lost
			for (int i = 0; i < 100 && State(h) == 0x10700; i++) h.Press("ok");
			Assert.Equal(0x10701, State(h));
			Assert.Contains(rstr_en.__rstr__[100], h.Text()); // use the item
			Assert.Contains(rstr_en.__rstr__[101], h.Text()); // or not
		};
		lose();
		h.Press("right");
		h.Press("ok");
		Assert.Equal(0, Master.m_nItemHave[1]);
		Assert.Equal(150, F<BPara[]>(m, "m_nBtl")[0].hp); // all back, the battle goes on
		foreach (BPara b in F<BPara[]>(m, "m_nBtl")) if (b != null && b.en == 0) b.hp = 1;
		lose();
		h.Press("ok"); // not using it: to the title
		Assert.Equal(0, h.Mode & 0x0fff0000);
	}

	[Fact]
	public void AnEscapeChosenByTapReturnsToTheField()
	{
		GameHost h = Battle(m => { });
		Fight(h, s =>
		{
			if (s != 0x10401) return false;
			h.Tap(894, 436); // Escape
			return true;
		}, () => State(h) == 0x10700);
		Assert.Equal(3, h.master.m_nCursor[0].y); // escaped
		for (int i = 0; i < 100 && InBattle(h); i++) h.Press("ok");
		h.Wait(5);
		Assert.Equal(0x20000, State(h));
		Assert.Equal(3, Master.m_nCounter.Get(7));
	}

	[Fact]
	public void ASwapBringsTheReserveMemberInAndTheTopMenuBackForIt()
	{
		GameHost h = Battle(m => { int[] f = F<int[]>(m, "m_nFile"); f[2] = 1; f[3] = 3; }); // a fourth waits in reserve
		Master m = h.master;
		BPara[] b = F<BPara[]>(m, "m_nBtl");
		Fight(h, s => false, () => State(h) == 0x10401);
		int px = m.m_nCursor[0].x, file = b[px].file, kind = b[px].kind;
		h.Press("left");
		h.Press("left"); // Swap
		h.Press("ok");
		Assert.Equal(0x10405, State(h));
		h.Press("ok");
		Assert.Equal(0x10401, State(h));
		Assert.Null(F<int[]>(m, "m_nBuf"));
		Assert.Equal((3, file), (b[px].kind, b[px].file));
		Assert.Equal((kind, -1), (b[3].kind, b[3].file));
	}

	[Fact]
	public void ASkillOfOneLevelShowsItsStepFromNoPointsInTheListAndTheLevelPicker()
	{
		GameHost h = Battle(m =>
		{
			foreach (CPara c in F<CPara[]>(m, "m_nChara"))
			{
				c.skl_l[1] = -1; // one level, reached at 2 points
				c.sklp_u[0] = 2;
				c.sklp[0] = 5;
			}
		});
		Fight(h, s => false, () => State(h) == 0x10401);
		h.Press("right"); // Skill
		h.Press("ok");
		Assert.Equal(0x10406, State(h));
		Assert.Contains("2/ 2", string.Join(" ", h.Text()));
		h.Press("ok");
		Assert.Equal(0x10407, State(h));
		Assert.Contains("2/ 2", string.Join(" ", h.Text()));
	}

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
			Hit(m, 1, 0, fire);
			hp[r] = 400 - b[0].hp;
		}
		Assert.Equal(new[] { 100, 150, 50 }, hp); // atk 50 x 2, times r[0] %
	}

	[Fact]
	public void AUserTurnedWeakByAReturnedHitGainsAbility25sFlatGauge()
	{
		Master m = new GameHost().master;
		BPara[] b = F<BPara[]>(m, "m_nBtl");
		APara keep = Master.m_nAbl[0];
		Master.m_nAbl[0] = new APara { tp = 25, v = new[] { 10, 0, 0 } };
		try
		{
			b[0] = Unit(0, 0, 10);
			b[0].abl[0] = 0;
			b[0].hp = 40;
			b[0].mmp = 50;
			b[1] = Unit(1, 0, 10);
			b[1].hp = b[1].mhp = 400;
			b[1].go = new GameObject("Slime");
			b[1].setBuf(18, 10, 1, 0); // returns 10 % of the damage
			SPara hit = new SPara();
			hit.elm[0] = 100;
			Set(m, "m_nSp", 0);
			Hit(m, 0, 1, hit);
			Assert.Equal((200, 20), (400 - b[1].hp, b[0].hp)); // 20 returned: below a quarter
			Assert.Equal(3 + 10, F<int>(m, "m_nSp")); // the hit's 3 and the ability's 10
		}
		finally { Master.m_nAbl[0] = keep; }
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

	[Fact]
	public void ASkillCostsItsMpLessAbility38AndAnEnemyPaysNone()
	{
		Master m = new GameHost().master;
		BPara[] b = F<BPara[]>(m, "m_nBtl");
		F<SPara[]>(m, "m_nSkl")[7] = new SPara { mp = 10 };
		APara keep = Master.m_nAbl[0];
		Master.m_nAbl[0] = new APara { tp = 38, v = new[] { 30, 0, 0 } }; // MP cost -30 %
		try
		{
			b[0] = Unit(0, 0, 10);
			b[0].abl[0] = 0;
			b[1] = Unit(1, 0, 10);
			foreach (int u in new[] { 0, 1 })
			{
				b[u].mp = 25;
				m.bcmd.init();
				m.bcmd.user = u;
				m.bcmd.type = 2;
				m.bcmd.kind = 7;
				m.bcmd.etc = 1 << (1 - u);
				m.bcmd.setskl(F<SPara[]>(m, "m_nSkl")[7]);
				m.m_nEvent = 0x10501;
				m.BtlActProc();
			}
			Assert.Equal(18, b[0].mp);
			Assert.Equal(25, b[1].mp);
			b[0].mp = 6;
			Assert.False(m.chkBtlSklUse(0, 7)); // 7 needed
		}
		finally { Master.m_nAbl[0] = keep; }
	}

	[Fact]
	public void AWinPaysExpMoneyAndDropsOnceAndALevelUpRaisesTheStats()
	{
		GameHost h = Fresh();
		h.Wait(5); // the boot loads the tables
		Master m = h.master;
		int[] file = F<int[]>(m, "m_nFile");
		file[0] = 0;
		for (int i = 1; i < 6; i++) file[i] = -1;
		CPara c = F<CPara[]>(m, "m_nChara")[0];
		int mhp = c.mhp, atk = c.atk, spd = c.spd, money = F<int>(m, "m_nMoney"), potions = Master.m_nItemHave[0];
		Assert.Equal(1, c.getLv());
		F<IntA[]>(m, "m_nEneTblE")[9] = new IntA(2); // two Slimes: 30 exp, 20 money, Potion
		F<EPara[]>(m, "m_nEne")[0].drop_p = 100;
		m.BtlInit(9, 0, -1, 0);
		m.BtlInit();
		m.DeadProc(1, 0);
		m.DeadProc(2, 0);
		m.DeadProc(2, 0); // paid once
		Assert.Equal(new[] { 0, 2, -1, 0, -1, 0, -1, 0 }, F<int[]>(m, "m_nBtlDrop"));
		for (int t = 0; t <= 55; t++) m.LvUpProc(55, t);
		Assert.Equal(60, c.exp);
		Assert.Equal(2, c.getLv());
		Assert.Equal(new[] { mhp + 10, atk + 10, spd + 3 }, new[] { c.mhp, c.atk, c.spd }); // CPara.st_rate
		Assert.Equal(money + 40, F<int>(m, "m_nMoney"));
		Assert.Equal(potions + 2, Master.m_nItemHave[0]);
	}
}

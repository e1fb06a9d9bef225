using UnityEngine;

public partial class Master
{
	// Method signature: int DmgProc()
	public virtual int DmgProc()
	{
		BPara tgt = null;
		BPara obj = null;
		SPara src = bcmd.skl;
		Vector2 vector = default(Vector2);
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		int num7 = 0;
		int num8 = 0;
		int num9 = 0;
		int num10 = 0;
		int[] array = new int[3];
		bool flag = false;
		bool flag2 = false;
		if (bcmd.type == 0)
		{
			return 1;
		}
		num = 0;
		while (num < 6)
		{
			if (src.elm[num] != 0)
			{
				break;
			}
			num++;
		}
		// The action counts as damaging if any of the six element weights is nonzero or the skill
		// has flat power. Otherwise it is a pure status, heal or utility action, and misses or
		// zero results are treated differently.
		if (num < 6 || src.pow != 0)
		{
			flag = true;
		}
		// BtlCnt below 256 means the effect is resolved in this call, which then sets it to 256.
		// The 256 to 511 range moves straight to 512, and 512 and up waits for the display to
		// finish.
		if (BtlCnt < 256)
		{
			num5 = bcmd.user;
			tgt = m_nBtl[num5];
			array[0] = (array[1] = (array[2] = 0));
			if (bcmd.type == 5)
			{
				// array collects feedback on the user as HP, MP and special-gauge amounts, where
				// positive means a loss. Type 5 subtracts here, which gives the user a recovery of
				// percent-of-max HP and MP plus flat gauge.
				array[0] -= tgt.mhp * tgt.getAblA(9) / 100;
				array[1] -= tgt.mmp * tgt.getAblA(10) / 100;
				array[2] -= tgt.getAblA(11);
			}
			else if (bcmd.type == 6)
			{
				// Type 6 ends resolution at once. An enemy user is removed with no drop. A party
				// flees on a 75-in-100 roll, or always when BtlType is 2, and otherwise shows the
				// failure message.
				BtlCnt = 256;
				if (tgt.en != 0)
				{
					tgt.drop = -1;
					tgt.hp = 0;
					tgt.anm_dst();
				}
				else if (rnd(99) < 75 || BtlType == 2)
				{
					m_nCursor[0].y = 3;
					m_nEvent = 0x10010700;
					BtlCnt = 0;
				}
				else
				{
					setStrBuf((Lang != 0) ? rstr_ja.__rstr__[70] : rstr_en.__rstr__[70], 20);
				}
				return 0;
			}
			if (src.@base == 0)
			{
				// Base 0 scales the user's attack by 200/100, so an attack of 40 gives a raw power
				// of 80. For command type 7, each unit whose bit is set in bcmd.exe (bits 0 to 9)
				// adds its own attack the same way.
				num7 = tgt.getAtk() * 200 / 100;
				if (bcmd.type == 7)
				{
					num = 0;
					while (num < 10)
					{
						if ((bcmd.exe & (1 << num)) != 0)
						{
							num7 += m_nBtl[num].getAtk() * 200 / 100;
						}
						num++;
					}
				}
			}
			else if (src.@base == 1)
			{
				num7 = tgt.getMag() * 200 / 100;
				if (bcmd.type == 7)
				{
					num = 0;
					while (num < 10)
					{
						if ((bcmd.exe & (1 << num)) != 0)
						{
							num7 += m_nBtl[num].getMag() * 200 / 100;
						}
						num++;
					}
				}
			}
			// m_nBtlTgt holds up to 10 target slots, ended by the first negative entry.
			num2 = 0;
			while (num2 < 10)
			{
				num6 = m_nBtlTgt[num2];
				if (num6 < 0)
				{
					break;
				}
				obj = m_nBtl[num6];
				vector = getTgtPos(num6);
				num10 = 0;
				num9 = (num8 = 0);
				if (src.no_h)
				{
					num4 = 100;
				}
				else
				{
					// Hit chance is the user's hit plus the skill's hit minus the target's
					// avoidance. It is halved while user buff 4 is active and then clamped to
					// 0..100. With rnd(99) < num4, a value of 100 always hits.
					num4 = tgt.getHit() + src.hit - obj.getAvd();
					if (tgt.getBuft(4) > 0)
					{
						num4 >>= 1;
					}
					if (num4 > 100)
					{
						num4 = 100;
					}
					if (num4 < 0)
					{
						num4 = 0;
					}
				}
				if (rnd(99) < num4)
				{
					if (flag)
					{
						num10 |= 1;
					}
					if (src.@base == 0 || src.@base == 1)
					{
						num3 = num7;
					}
					else if (src.@base == 2)
					{
						num3 = obj.mhp;
					}
					else if (src.@base == 3)
					{
						num3 = obj.mmp;
					}
					else if (src.@base == 4)
					{
						num3 = 100;
					}
					num4 = src.pow;
					flag2 = false;
					num8 = 0;
					// The first five resistances are reduced by target buff 17, floored at 0, and
					// raised to at least 100 by user ability 36. Slot 5 is instead scaled by user
					// ability 34 for skill type 2. Any value above 100 sets flag2, which gates
					// ability 35. The power sum is pow plus elm·r/100. For example, pow 0 with elm
					// 100 and r 150 gives 150, so the damage is multiplied by 1.5.
					while (num8 < 6)
					{
						num = obj.r[num8];
						if (num8 < 5)
						{
							if (obj.getBuft(17) > 0)
							{
								num -= obj.getBuf(17);
							}
							if (num < 0)
							{
								num = 0;
							}
							if (tgt.chkAbl(36) && num < 100)
							{
								num = 100;
							}
						}
						else if (src.type == 2)
						{
							num = num * (100 + tgt.getAblA(34)) / 100;
						}
						if (num > 100)
						{
							flag2 = true;
						}
						num4 += src.elm[num8] * num / 100;
						num8++;
					}
					// Elemental scaling is applied before defense, criticals and buffs. Changing
					// this order changes the rounding of each integer division.
					num3 = num3 * num4 / 100;
					if (!src.no_a)
					{
						if (!src.no_d)
						{
							if (src.@base == 0)
							{
								num = obj.r[14];
								if (obj.getBuft(15) > 0)
								{
									num -= obj.getBuf(15);
								}
								num -= obj.getAblA(7);
								if (num < 0)
								{
									num = 0;
								}
								num3 = num3 * num / 100;
								if (obj.chkAbl(31) && rnd(99) < obj.getAblT(31, 0))
								{
									num3 -= num3 * obj.getAblT(31, 1) / 100;
								}
							}
							if (src.@base == 1)
							{
								num = obj.r[15];
								if (obj.getBuft(16) > 0)
								{
									num -= obj.getBuf(16);
								}
								num -= obj.getAblA(8);
								if (num < 0)
								{
									num = 0;
								}
								num3 = num3 * num / 100;
								if (obj.chkAbl(32) && rnd(99) < obj.getAblT(32, 0))
								{
									num3 -= num3 * obj.getAblT(32, 1) / 100;
								}
							}
							if (obj.getBuft(12) != 0)
							{
								// Target buff 12 halves the damage and then multiplies it by
								// getAblM(12) percent.
								num3 >>= 1;
								num3 = num3 * obj.getAblM(12) / 100;
							}
						}
						if (obj.getBuft(1) != 0)
						{
							num3 *= 2;
						}
						if (tgt.getBuft(13) != 0)
						{
							if (src.@base == 0 || src.@base == 1)
							{
								num3 += num3 * tgt.getBuf(13) / 100;
							}
						}
						if (tgt.chkAbl(33))
						{
							// Adds the user's missing-HP fraction to the damage. At 25 of 100 HP,
							// damage rises by 75%. This divides by mhp, so mhp must not be 0.
							num3 += num3 * (tgt.mhp - tgt.hp) / tgt.mhp;
						}
						if (flag2 && tgt.chkAbl(35))
						{
							num3 += num3 * tgt.getAblA(35) / 100;
						}
						if (obj.getBuft(19) > 0)
						{
							num3 = 0;
						}
						if (obj.getBuft(20) > 0 && obj.chkWeak())
						{
							num3 = 0;
						}
					}
					num9 = num3;
					if (flag && num9 != 0)
					{
						num4 = tgt.getCri() + src.cri;
						if (rnd(99) < num4)
						{
							// A critical hit gives 1.5x damage plus the user's ability 17 percent.
							// Bit 2 marks it for the popup and for the user feedback at line 590.
							num9 = num9 * 150 / 100;
							num9 += num9 * tgt.getAblA(17) / 100;
							num10 |= 2;
						}
					}
					// This records whether the target was already weak before the hit, so the
					// abilities on the next lines fire only on the transition into weakness.
					num4 = ((!obj.chkWeak()) ? 0 : 1);
					if (src.etc == 3)
					{
						// etc 3 takes a quarter of max HP, but never enough to kill. num9 then
						// becomes a heal scaled by pow. With mhp 400 the cut is 100, and pow 50
						// gives a num9 of -50.
						num4 = obj.mhp / 4;
						num3 = num4;
						if (num3 >= obj.hp)
						{
							num3 = obj.hp - 1;
						}
						num9 = -num3 * 100 * src.pow / num4 / 100;
						obj.hp -= num3;
						setBNum(vector.x, vector.y, 0, num3);
					}
					if (src.to == 0)
					{
						// Draining skills cap the amount at what the target has, so the user
						// cannot drain more than exists.
						if (src.drain > 0 && num9 > obj.hp)
						{
							num9 = obj.hp;
						}
						obj.hp -= num9;
						if (obj.hp < 0)
						{
							obj.hp = 0;
						}
						if (obj.hp > obj.mhp)
						{
							obj.hp = obj.mhp;
						}
					}
					if (src.to == 1)
					{
						if (src.drain > 0 && num9 > obj.mp)
						{
							num9 = obj.mp;
						}
						obj.mp -= num9;
						if (obj.mp < 0)
						{
							obj.mp = 0;
						}
						if (obj.mp > obj.mmp)
						{
							obj.mp = obj.mmp;
						}
					}
					if (src.to == 2)
					{
						addSp(-num9, num6);
					}
					if (num4 == 0 && obj.chkWeak())
					{
						if (obj.chkAbl(24))
						{
							num = obj.mmp * obj.getAblA(24) / 100;
							obj.mp += num;
							if (obj.mp > obj.mmp)
							{
								obj.mp = obj.mmp;
							}
							setBNum(vector.x, vector.y, 2, num, 16);
							num4 = 1;
						}
						if (obj.chkAbl(25))
						{
							num = obj.getAblA(25);
							addSp(num, num6);
						}
					}
					if (src.wait > 0)
					{
						obj.delay += getDelay(num6, src.wait * obj.r[6] / 1000f / 100f);
						num10 |= 8;
					}
					// Status effects apply when the action is non-damaging or dealt nonzero
					// damage. Bits in num10 are 1 for a result to show, 2 for critical, 8 for a
					// hit reaction, 0x10 for instant defeat (buff 5, which also cancels the
					// critical), 0x20 for a removed effect, and 0x40 to keep buff 1.
					if (!flag || num9 != 0)
					{
						num4 = 0;
						while (num4 < 22)
						{
							if (src.stat[num4] != 0)
							{
								num = src.stat_t(num4);
								if (obj.setBuf(num4, src.stat_v(num4), num, src.stat_r(num4)))
								{
									num10 |= 1;
									if (num >= 0)
									{
										if ((num4 >= 0 && num4 <= 5) || (num4 >= 6 && num4 <= 11 && src.stat_v(num4) < 0 && tgt.en != obj.en) || (num4 >= 15 && num4 <= 17 && src.stat_v(num4) > 0 && tgt.en != obj.en))
										{
											num10 |= 8;
										}
										if (num4 == 1)
										{
											num10 |= 0x40;
										}
										if (num4 == 5)
										{
											num10 &= ~2;
											num10 |= 0x10;
										}
									}
									else
									{
										num10 |= 0x20;
									}
								}
							}
							num4++;
						}
						if (src.etc == 1)
						{
							obj.hp = obj.mhp;
							num = obj.mhp;
							if (src.type == 2)
							{
								num = num * (100 + tgt.getAblA(34)) / 100;
							}
							setBNum(vector.x, vector.y, 1, num);
							obj.mp = obj.mmp;
							num = obj.mmp;
							if (src.type == 2)
							{
								num = num * (100 + tgt.getAblA(34)) / 100;
							}
							setBNum(vector.x, vector.y, 2, num, 16);
							num10 |= 1;
						}
						if (src.etc == 2 && obj.en != 0)
						{
							if (obj.steal >= 0)
							{
								num = -1;
								EPara ePara = m_nEne[obj.kind];
								// Steal tries three slots in order: flag-gated, then rare, then
								// common. Each roll adds user ability 45, and the first success
								// wins. A successful steal sets steal to -1, so an enemy can be
								// robbed only once. Held items cap at 99.
								if (ePara.steal_e >= 0 && m_byFlags.fGet(700 + ePara.steal_ef) && rnd(99) < ePara.steal_ep + tgt.getAblA(45))
								{
									num = ePara.steal_e;
								}
								if (num < 0 && ePara.steal_r >= 0 && rnd(99) < ePara.steal_rp + tgt.getAblA(45))
								{
									num = ePara.steal_r;
								}
								if (num < 0 && ePara.steal >= 0 && rnd(99) < ePara.steal_p + tgt.getAblA(45))
								{
									num = ePara.steal;
								}
								if (num >= 0)
								{
									obj.steal = -1;
									if ((m_nItemHave[num] += 1) > 99)
									{
										m_nItemHave[num] = 99;
									}
									string name = (Lang != 0) ? rstr_ja.__rstr__[71] : rstr_en.__rstr__[71];
									m_stNameList[0] = m_nItem[num].nm;
									setStrBuf(fStr(name), 20);
									num10 |= 9;
								}
								else
								{
									setStrBuf((Lang != 0) ? rstr_ja.__rstr__[72] : rstr_en.__rstr__[72], 20);
								}
							}
							else
							{
								setStrBuf((Lang != 0) ? rstr_ja.__rstr__[73] : rstr_en.__rstr__[73], 20);
							}
						}
						if (src.etc == 4)
						{
							string text = (Lang != 0) ? rstr_ja.__rstr__[79] : rstr_en.__rstr__[79];
							num = (num8 = 0);
							while (num < 4)
							{
								if (obj.r[num] > 100)
								{
									text += ((Lang != 0) ? rstr_ja.__rstr__[81 + num] : rstr_en.__rstr__[81 + num]);
									text += " ";
									num8 = 1;
								}
								num++;
							}
							if (num8 == 0)
							{
								text += ((Lang != 0) ? rstr_ja.__rstr__[85] : rstr_en.__rstr__[85]);
							}
							text = text + "\u3000" + ((Lang != 0) ? rstr_ja.__rstr__[80] : rstr_en.__rstr__[80]);
							num = (num8 = 0);
							while (num < 4)
							{
								if (obj.r[num] < 100)
								{
									text += ((Lang != 0) ? rstr_ja.__rstr__[81 + num] : rstr_en.__rstr__[81 + num]);
									text += " ";
									num8 = 1;
								}
								num++;
							}
							if (num8 == 0)
							{
								text += ((Lang != 0) ? rstr_ja.__rstr__[85] : rstr_en.__rstr__[85]);
							}
							setStrBuf(text, -1);
							num10 |= 1;
						}
					}
				}
				// Any bit above 1 implies something happened, so bit 1 is forced. Without it the
				// miss popup would appear.
				if ((num10 & ~1) != 0)
				{
					num10 |= 1;
				}
				if ((num10 & 1) == 0)
				{
					setBNum(vector.x, vector.y, -1, 0);
				}
				else if ((num10 & 0x10) == 0)
				{
					if (!flag)
					{
						if ((num10 & 8) != 0)
						{
							obj.anm_hit();
							vcBtl(num6, rnd(6, 8));
							if (obj.en == 0)
							{
								m_nVibTime = 0.5f;
							}
						}
						else if ((num10 & 0x20) != 0 && num6 != num5 && tgt.en == obj.en && chkCmdable(num6))
						{
							vcBtl(num6, 11);
						}
					}
					else if (num9 >= 0)
					{
						if (src.to != 2)
						{
							setBNum(vector.x, vector.y, 0, num9);
							if ((num10 & 2) != 0)
							{
								setBNum(vector.x, vector.y, -1, 1);
							}
						}
						if (num9 > 0)
						{
							obj.anm_hit();
							vcBtl(num6, rnd(6, 8));
							addSp((obj.en != 0) ? 3 : 2, (obj.en != 0) ? num5 : num6);
						}
						if ((num10 & 0x40) == 0)
						{
							obj.resetBuf(1);
						}
						if (obj.getBuft(18) > 0 && obj.en != tgt.en && src.@base == 0)
						{
							array[0] += num9 * obj.getBuf(18) / 100;
						}
						// A zero-damage hit uses up one charge of buff 19, or clears buff 20 on a
						// weak target. These are the same buffs that zeroed the damage earlier.
						if (num9 == 0)
						{
							if (obj.getBuft(19) > 0)
							{
								if ((obj.stt[19] -= 1) <= 0)
								{
									obj.resetBuf(19);
								}
							}
							else if (obj.getBuft(20) > 0 && obj.chkWeak())
							{
								obj.resetBuf(20);
							}
						}
						if (obj.en == 0)
						{
							m_nVibTime = (((num10 & 2) == 0) ? 0.5f : 1f);
						}
						if (tgt.en == 0)
						{
							chkTitGet(5, num9);
							chkTitGet(36, num9);
						}
					}
					else
					{
						if (src.to != 2)
						{
							setBNum(vector.x, vector.y, (src.to != 0) ? 2 : 1, -num9);
						}
						if (num6 != num5 && chkCmdable(num6))
						{
							vcBtl(num6, 11);
						}
					}
				}
				else
				{
					num9 = 0;
					obj.hp = 0;
					setBNum(vector.x, vector.y, -1, 5);
					obj.anm_hit();
					vcBtl(num6, rnd(6, 8));
					addSp((obj.en != 0) ? 3 : 2, (obj.en != 0) ? num5 : num6);
					if (obj.en == 0)
					{
						m_nVibTime = 1f;
					}
				}
				if ((num10 & 2) != 0)
				{
					array[0] -= tgt.mhp * tgt.getAblA(18) / 100;
					array[1] -= tgt.mmp * tgt.getAblA(19) / 100;
					array[2] -= tgt.getAblA(20);
				}
				if (src.drain > 0)
				{
					// Drain returns a share of the dealt damage to the user's matching resource.
					// It is negative in array, which means a gain.
					array[src.to] += -num9 * src.drain / 100;
				}
				num2++;
			}
			if ((array[0] | array[1] | array[2]) != 0)
			{
				vector = getTgtPos(num5);
				num4 = ((!tgt.chkWeak()) ? 0 : 1);
				tgt.hp -= array[0];
				if (tgt.hp < 0)
				{
					tgt.hp = 0;
				}
				if (tgt.hp > tgt.mhp)
				{
					tgt.hp = tgt.mhp;
				}
				if (num4 == 0 && tgt.chkWeak())
				{
					// When the user turns weak from feedback, abilities 24 and 25 restore MP and
					// gauge, mirroring the target-side handling: MP by mmp percent, gauge flat.
					array[1] -= tgt.mmp * tgt.getAblA(24) / 100;
					array[2] -= tgt.getAblA(25);
				}
				tgt.mp -= array[1];
				if (tgt.mp < 0)
				{
					tgt.mp = 0;
				}
				if (tgt.mp > tgt.mmp)
				{
					tgt.mp = tgt.mmp;
				}
				addSp(-array[2], num5);
				num = (num4 = 0);
				while (num < 3)
				{
					if (array[num] != 0)
					{
						if (array[num] >= 0)
						{
							tgt.anm_hit();
							vcBtl(num5, rnd(6, 8));
							if (num < 2)
							{
								// num4 counts the popups shown so far and offsets each by 16 so
								// they do not overlap.
								setBNum(vector.x, vector.y, 0, array[num], num4 * 16);
							}
						}
						else if (num < 2)
						{
							setBNum(vector.x, vector.y, (num != 0) ? 2 : 1, -array[num], num4 * 16);
						}
						num4++;
					}
					num++;
				}
			}
			BtlCnt = 256;
		}
		else if (BtlCnt >= 256 && BtlCnt < 512)
		{
			BtlCnt = 512;
		}
		if (BtlCnt >= 512)
		{
			num = 1;
			// Type 5 starts 15 ticks in, which shortens its wait. The function returns 1 only
			// after 20 ticks (5 in auto mode) and after messages and effects have finished.
			if (bcmd.type == 5 && BtlCnt < 527)
			{
				BtlCnt = 527;
			}
			if (BtlCnt <= 512 + ((!m_bAuto) ? 20 : 5))
			{
				num = 0;
			}
			if (m_nMsgCnt > 0)
			{
				num = 0;
			}
			if (!(m_nEffTime <= 0f))
			{
				num = 0;
			}
			return num;
		}
		return 0;
	}

	// Method signature: void addSp(int n)
	public virtual void addSp(int n)
	{
		addSp(n, -1);
	}

	// Method signature: void addSp(int n, int u)
	public virtual void addSp(int n, int u)
	{
		if (u >= 0 && !(m_nBtl[u] == null))
		{
			if (m_nBtl[u].en != 0)
			{
				return;
			}
			if (n > 0)
			{
				// The positive gauge gain is boosted by the unit's ability 37. Enemy units never
				// change the gauge, and the total is clamped to 0..100.
				n += n * m_nBtl[u].getAblA(37) / 100;
			}
		}
		m_nSp += n;
		if (m_nSp > 100)
		{
			m_nSp = 100;
		}
		if (m_nSp < 0)
		{
			m_nSp = 0;
		}
	}

	// Method signature: bool DeadProc(int n)
	public virtual bool DeadProc(int n)
	{
		return DeadProc(n, 0);
	}

	// Method signature: bool DeadProc(int n, int a)
	public virtual bool DeadProc(int n, int a)
	{
		BPara bPara = m_nBtl[n];
		bool result = false;
		bPara.hp = 0;
		if (bPara.en != 0)
		{
			// Buff 21 keeps the unit from being cleared and returns true. Enemies that die without
			// it give loot and have their buffs reset.
			if (bPara.getBuft(21) > 0)
			{
				result = true;
			}
			else
			{
				EneDrop(n, a);
				bPara.resetBuf();
			}
			bPara.anm_dst();
		}
		else if (bPara.getBuft(21) > 0)
		{
			result = true;
		}
		else
		{
			bPara.resetBuf();
		}
		vcBtl(n, 9);
		return result;
	}

	// Method signature: void EneDrop(int n)
	public virtual void EneDrop(int n)
	{
		EneDrop(n, 0);
	}

	// Method signature: void EneDrop(int n, int a)
	public virtual void EneDrop(int n, int a)
	{
		BPara bPara = m_nBtl[n];
		if (bPara.en == 0)
		{
			return;
		}
		if (bPara.drop < 0)
		{
			return;
		}
		EPara ePara = m_nEne[bPara.kind];
		int num = 0;
		int num2 = -1;
		// The drop rolls follow the same three-slot priority as stealing, with a bonus of a. drop
		// set to -1 stops a second payout for the same enemy, and a negative drop gives nothing,
		// not even experience.
		if (m_byFlags.fGet(700 + ePara.drap_ef) && rnd(99) < ePara.drap_ep + a)
		{
			num2 = ePara.drap_e;
		}
		if (num2 < 0 && rnd(99) < ePara.drop_rp + a)
		{
			num2 = ePara.drop_r;
		}
		if (num2 < 0 && rnd(99) < ePara.drop_p + a)
		{
			num2 = ePara.drop;
		}
		if (num2 >= 0)
		{
			num = 0;
			// m_nBtlDrop is four (item, count) pairs. A matching item is stacked, or the first
			// empty slot (negative item) is taken. A fifth distinct item is dropped without being
			// recorded.
			while (num < 4)
			{
				if (m_nBtlDrop[num << 1] == num2)
				{
					m_nBtlDrop[(num << 1) | 1]++;
					break;
				}
				if (m_nBtlDrop[num << 1] < 0)
				{
					m_nBtlDrop[num << 1] = num2;
					m_nBtlDrop[(num << 1) | 1] = 1;
					break;
				}
				num++;
			}
		}
		m_nBtlExp += ePara.exp;
		m_nBtlMny += ePara.mny;
		bPara.drop = -1;
	}

	// Method signature: void setND(int n, int t, int k)
	// Sets the wait unit n will take after the command of type t (as bcmd.type) with skill or item
	// k: the skill's delay in thousandths of a turn. Type 0 previews nothing.
	public virtual void setND(int n, int t, int k)
	{
		int num = -1;
		if (t == 1)
		{
			num = m_nBtl[n].skl_atk;
		}
		else if (t == 2)
		{
			num = k;
		}
		else if (t == 3 && k >= 0 && m_nItem[k] != null)
		{
			num = m_nItem[k].skl;
		}
		else if (t == 5 || t == 6)
		{
			// Guard and escape use the first skill of type 3 and 4.
			for (num = 0; num < 400 && (m_nSkl[num] == null || m_nSkl[num].type != t - 2); num++)
			{
			}
		}
		if (num < 0 || num >= 400 || m_nSkl[num] == null)
		{
			m_nBtl[n].next = 0;
			return;
		}
		// Ability 40 scales the attack's wait by its percentage.
		m_nBtl[n].next = getDelay(n, m_nSkl[num].delay / 1000f * ((t != 1) ? 100 : m_nBtl[n].getAblM(40)) / 100f);
	}

	// Method signature: float getDelay(int n, float w)
	// w turns of unit n: one turn is 1000 / (1 + speed), so twice the speed acts twice as often.
	public virtual float getDelay(int n, float w)
	{
		return w * 1000f / (1 + m_nBtl[n].getSpd());
	}
}

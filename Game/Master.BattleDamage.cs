/*
 * Resolves a battle command against its targets and settles what follows from it. DmgProc is
 * called repeatedly and uses BtlCnt as its stage. In the first stage it runs the hit, base value,
 * element, defence and critical steps for each target, changes HP, MP or the shared gauge, and
 * applies status effects, steal or scan. It also sums the user's own HP, MP and gauge changes in
 * fb and applies them once at the end. addSp owns the shared gauge m_nSp, DeadProc and EneDrop
 * settle defeats and collect experience, money and items, and setND with getDelay turn a skill's
 * delay into a unit's wait.
 */
using UnityEngine;

public partial class Master
{
	/// <summary>
	/// Works through the current command bcmd over successive calls, with BtlCnt as the phase.
	/// Below 256 it applies everything at once and moves to 256; the next call moves to 512. From
	/// 512 it returns 1 only after BtlCnt passes 512 plus 20 (5 in auto mode), with no message
	/// counting and no effect time left. Type 0 finishes at once.
	/// </summary>
	public virtual int DmgProc()
	{
		BPara usr = null;
		BPara tgt = null;
		SPara src = bcmd.skl;
		Vector2 pos = default(Vector2);
		int num = 0;
		int i = 0;
		int val = 0;
		int num4 = 0;
		int u = 0;
		int t = 0;
		int raw = 0;
		int num8 = 0;
		int dmg = 0;
		int res = 0;
		int[] fb = new int[3];
		bool harm = false;
		bool weakElm = false;
		if (bcmd.type == 0)
		{
			return 1;
		}
		// harm is set when any of the six element weights or pow is nonzero. Otherwise the skill
		// counts as non-damaging, which changes how results are shown and lets status effects
		// apply whatever the damage.
		num = 0;
		while (num < 6)
		{
			if (src.elm[num] != 0)
			{
				break;
			}
			num++;
		}
		if (num < 6 || src.pow != 0)
		{
			harm = true;
		}
		if (BtlCnt < 256)
		{
			u = bcmd.user;
			usr = m_nBtl[u];
			fb[0] = (fb[1] = (fb[2] = 0));
			if (bcmd.type == 5)
			{
				// fb collects feedback on the user as HP, MP and special-gauge amounts, where
				// positive means a loss. Type 5 subtracts here, which gives the user a recovery of
				// percent-of-max HP and MP plus flat gauge.
				fb[0] -= usr.mhp * usr.getAblA(9) / 100;
				fb[1] -= usr.mmp * usr.getAblA(10) / 100;
				fb[2] -= usr.getAblA(11);
			}
			else if (bcmd.type == 6)
			{
				// Type 6 resolves in one step and returns before any target is processed. An enemy
				// user leaves with no drop. For the party, the rnd check or BtlType 2 hands
				// control to an event and resets BtlCnt, and otherwise only a message is shown.
				BtlCnt = 256;
				if (usr.en != 0)
				{
					usr.drop = -1;
					usr.hp = 0;
					usr.anm_dst();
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
				// Physical and magical bases double the user's stat. Type 7 adds the doubled stat
				// of each unit whose bit, 0 to 9, is set in bcmd.exe, read as an m_nBtl index.
				raw = usr.getAtk() * 200 / 100;
				if (bcmd.type == 7)
				{
					num = 0;
					while (num < 10)
					{
						if ((bcmd.exe & (1 << num)) != 0)
						{
							raw += m_nBtl[num].getAtk() * 200 / 100;
						}
						num++;
					}
				}
			}
			else if (src.@base == 1)
			{
				raw = usr.getMag() * 200 / 100;
				if (bcmd.type == 7)
				{
					num = 0;
					while (num < 10)
					{
						if ((bcmd.exe & (1 << num)) != 0)
						{
							raw += m_nBtl[num].getMag() * 200 / 100;
						}
						num++;
					}
				}
			}
			// m_nBtlTgt lists target indices and ends at the first negative entry or after ten.
			i = 0;
			while (i < 10)
			{
				t = m_nBtlTgt[i];
				if (t < 0)
				{
					break;
				}
				tgt = m_nBtl[t];
				pos = getTgtPos(t);
				res = 0;
				dmg = (num8 = 0);
				if (src.no_h)
				{
					num4 = 100;
				}
				else
				{
					// Example: hit 90 plus skill hit 10 minus avoidance 20 gives 80, user buff 4
					// halves it to 40, and the result is kept within 0 to 100.
					num4 = usr.getHit() + src.hit - tgt.getAvd();
					if (usr.getBuft(4) > 0)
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
					if (harm)
					{
						res |= 1;
					}
					// The base value is the doubled stat, the target's max HP or max MP, or a flat
					// 100 that turns pow into a plain amount.
					if (src.@base == 0 || src.@base == 1)
					{
						val = raw;
					}
					else if (src.@base == 2)
					{
						val = tgt.mhp;
					}
					else if (src.@base == 3)
					{
						val = tgt.mmp;
					}
					else if (src.@base == 4)
					{
						val = 100;
					}
					num4 = src.pow;
					weakElm = false;
					num8 = 0;
					// The first five resistances are reduced by target buff 17, floored at 0, and
					// raised to at least 100 by user ability 36. Slot 5 is instead scaled by user
					// ability 34 for skill type 2. Any value above 100 sets weakElm, which gates
					// ability 35. The power sum is pow plus elm·r/100. For example, pow 0 with elm
					// 100 and r 150 gives 150, so the damage is multiplied by 1.5.
					while (num8 < 6)
					{
						num = tgt.r[num8];
						if (num8 < 5)
						{
							if (tgt.getBuft(17) > 0)
							{
								num -= tgt.getBuf(17);
							}
							if (num < 0)
							{
								num = 0;
							}
							if (usr.chkAbl(36) && num < 100)
							{
								num = 100;
							}
						}
						else if (src.type == 2)
						{
							num = num * (100 + usr.getAblA(34)) / 100;
						}
						if (num > 100)
						{
							weakElm = true;
						}
						num4 += src.elm[num8] * num / 100;
						num8++;
					}
					val = val * num4 / 100;
					// no_a skips every adjustment below, and no_d skips just the defence part.
					// Example for physical: r[14] 80 less target buff 15 of 20 leaves 60, so 300
					// becomes 180.
					if (!src.no_a)
					{
						if (!src.no_d)
						{
							if (src.@base == 0)
							{
								num = tgt.r[14];
								if (tgt.getBuft(15) > 0)
								{
									num -= tgt.getBuf(15);
								}
								num -= tgt.getAblA(7);
								if (num < 0)
								{
									num = 0;
								}
								val = val * num / 100;
								if (tgt.chkAbl(31) && rnd(99) < tgt.getAblT(31, 0))
								{
									val -= val * tgt.getAblT(31, 1) / 100;
								}
							}
							if (src.@base == 1)
							{
								num = tgt.r[15];
								if (tgt.getBuft(16) > 0)
								{
									num -= tgt.getBuf(16);
								}
								num -= tgt.getAblA(8);
								if (num < 0)
								{
									num = 0;
								}
								val = val * num / 100;
								if (tgt.chkAbl(32) && rnd(99) < tgt.getAblT(32, 0))
								{
									val -= val * tgt.getAblT(32, 1) / 100;
								}
							}
							// Target buff 12 halves the value and then applies the target's
							// ability multiplier 12.
							if (tgt.getBuft(12) != 0)
							{
								val >>= 1;
								val = val * tgt.getAblM(12) / 100;
							}
						}
						if (tgt.getBuft(1) != 0)
						{
							val *= 2;
						}
						if (usr.getBuft(13) != 0)
						{
							if (src.@base == 0 || src.@base == 1)
							{
								val += val * usr.getBuf(13) / 100;
							}
						}
						// Ability 33 adds the user's missing share of HP, so at 250 of 1000 HP val
						// rises by 75 percent.
						if (usr.chkAbl(33))
						{
							val += val * (usr.mhp - usr.hp) / usr.mhp;
						}
						if (weakElm && usr.chkAbl(35))
						{
							val += val * usr.getAblA(35) / 100;
						}
						// Target buffs 19 and 20 (the latter only while weak) absorb the whole
						// hit, and a hit absorbed this way uses them up further down.
						if (tgt.getBuft(19) > 0)
						{
							val = 0;
						}
						if (tgt.getBuft(20) > 0 && tgt.chkWeak())
						{
							val = 0;
						}
					}
					dmg = val;
					// The critical roll only happens for damaging skills that still have damage
					// left. Example: 200 becomes 300, and user ability 17 of 10 then makes it 330.
					if (harm && dmg != 0)
					{
						num4 = usr.getCri() + src.cri;
						if (rnd(99) < num4)
						{
							// A critical hit gives 1.5x damage plus the user's ability 17 percent.
							// Bit 2 marks it for the popup and for the user feedback further down.
							dmg = dmg * 150 / 100;
							dmg += dmg * usr.getAblA(17) / 100;
							res |= 2;
						}
					}
					// num4 records whether the target was weak before this hit, so abilities 24
					// and 25 fire only on the change to weak.
					num4 = (!tgt.chkWeak()) ? 0 : 1;
					if (src.etc == 3)
					{
						// etc 3 takes a quarter of max HP, but never enough to kill. dmg then
						// becomes a heal scaled by pow. With mhp 400 the cut is 100, and pow 50
						// gives a dmg of -50.
						num4 = tgt.mhp / 4;
						val = num4;
						if (val >= tgt.hp)
						{
							val = tgt.hp - 1;
						}
						dmg = -val * 100 * src.pow / num4 / 100;
						tgt.hp -= val;
						setBNum(pos.x, pos.y, 0, val);
					}
					// src.to picks the resource: 0 for HP, 1 for MP, 2 for the shared gauge. A
					// negative dmg heals, and the clamps keep the value between 0 and the maximum.
					// With drain, dmg for HP or MP is cut to what the target has, so the user
					// cannot take back more than was there.
					if (src.to == 0)
					{
						if (src.drain > 0 && dmg > tgt.hp)
						{
							dmg = tgt.hp;
						}
						tgt.hp -= dmg;
						if (tgt.hp < 0)
						{
							tgt.hp = 0;
						}
						if (tgt.hp > tgt.mhp)
						{
							tgt.hp = tgt.mhp;
						}
					}
					if (src.to == 1)
					{
						if (src.drain > 0 && dmg > tgt.mp)
						{
							dmg = tgt.mp;
						}
						tgt.mp -= dmg;
						if (tgt.mp < 0)
						{
							tgt.mp = 0;
						}
						if (tgt.mp > tgt.mmp)
						{
							tgt.mp = tgt.mmp;
						}
					}
					if (src.to == 2)
					{
						addSp(-dmg, t);
					}
					if (num4 == 0 && tgt.chkWeak())
					{
						if (tgt.chkAbl(24))
						{
							num = tgt.mmp * tgt.getAblA(24) / 100;
							tgt.mp += num;
							if (tgt.mp > tgt.mmp)
							{
								tgt.mp = tgt.mmp;
							}
							setBNum(pos.x, pos.y, 2, num, 16);
							num4 = 1;
						}
						if (tgt.chkAbl(25))
						{
							num = tgt.getAblA(25);
							addSp(num, t);
						}
					}
					// Wait pushes the target's next action back by src.wait thousandths of a turn,
					// scaled by the target's r[6] percent.
					if (src.wait > 0)
					{
						tgt.delay += getDelay(t, src.wait * tgt.r[6] / 1000f / 100f);
						res |= 8;
					}
					// Status effects apply when the action is non-damaging or dealt nonzero
					// damage. Bits in res are 1 for a result to show, 2 for critical, 8 for a
					// hit reaction, 0x10 for instant defeat (buff 5, which also cancels the
					// critical), 0x20 for a removed effect, and 0x40 to keep buff 1.
					if (!harm || dmg != 0)
					{
						num4 = 0;
						while (num4 < 22)
						{
							if (src.stat[num4] != 0)
							{
								num = src.stat_t(num4);
								if (tgt.setBuf(num4, src.stat_v(num4), num, src.stat_r(num4)))
								{
									res |= 1;
									if (num >= 0)
									{
										// Bit 8 (hit reaction) is set for statuses 0 to 5. Across
										// sides it is also set for statuses 6 to 11 given a
										// negative value and for 15 to 17 given a positive value.
										if ((num4 >= 0 && num4 <= 5) || (num4 >= 6 && num4 <= 11 && src.stat_v(num4) < 0 && usr.en != tgt.en) || (num4 >= 15 && num4 <= 17 && src.stat_v(num4) > 0 && usr.en != tgt.en))
										{
											res |= 8;
										}
										if (num4 == 1)
										{
											res |= 0x40;
										}
										if (num4 == 5)
										{
											res &= ~2;
											res |= 0x10;
										}
									}
									else
									{
										res |= 0x20;
									}
								}
							}
							num4++;
						}
						// etc 1 fully restores HP and MP. For skill type 2, ability 34 scales only
						// the numbers shown, not the amount restored.
						if (src.etc == 1)
						{
							tgt.hp = tgt.mhp;
							num = tgt.mhp;
							if (src.type == 2)
							{
								num = num * (100 + usr.getAblA(34)) / 100;
							}
							setBNum(pos.x, pos.y, 1, num);
							tgt.mp = tgt.mmp;
							num = tgt.mmp;
							if (src.type == 2)
							{
								num = num * (100 + usr.getAblA(34)) / 100;
							}
							setBNum(pos.x, pos.y, 2, num, 16);
							res |= 1;
						}
						// Steal only works on enemies whose steal is not yet used; it becomes -1
						// after a success. Three tiers are tried in turn: the flag-gated item,
						// then steal_r, then the plain item. Each chance is raised by user ability
						// 45, and the count held is capped at 99.
						if (src.etc == 2 && tgt.en != 0)
						{
							if (tgt.steal >= 0)
							{
								num = -1;
								EPara ePara = m_nEne[tgt.kind];
								if (ePara.steal_e >= 0 && m_byFlags.fGet(700 + ePara.steal_ef) && rnd(99) < ePara.steal_ep + usr.getAblA(45))
								{
									num = ePara.steal_e;
								}
								if (num < 0 && ePara.steal_r >= 0 && rnd(99) < ePara.steal_rp + usr.getAblA(45))
								{
									num = ePara.steal_r;
								}
								if (num < 0 && ePara.steal >= 0 && rnd(99) < ePara.steal_p + usr.getAblA(45))
								{
									num = ePara.steal;
								}
								if (num >= 0)
								{
									tgt.steal = -1;
									if ((m_nItemHave[num] += 1) > 99)
									{
										m_nItemHave[num] = 99;
									}
									string fmt = (Lang != 0) ? rstr_ja.__rstr__[71] : rstr_en.__rstr__[71];
									m_stNameList[0] = m_nItem[num].nm;
									setStrBuf(fStr(fmt), 20);
									res |= 9;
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
						// etc 4 builds one message listing elements 0 to 3 whose resistance is
						// above 100, then those below 100, and uses string 85 for an empty group.
						if (src.etc == 4)
						{
							string msg = (Lang != 0) ? rstr_ja.__rstr__[79] : rstr_en.__rstr__[79];
							num = (num8 = 0);
							while (num < 4)
							{
								if (tgt.r[num] > 100)
								{
									msg += (Lang != 0) ? rstr_ja.__rstr__[81 + num] : rstr_en.__rstr__[81 + num];
									msg += " ";
									num8 = 1;
								}
								num++;
							}
							if (num8 == 0)
							{
								msg += (Lang != 0) ? rstr_ja.__rstr__[85] : rstr_en.__rstr__[85];
							}
							msg = msg + "\u3000" + ((Lang != 0) ? rstr_ja.__rstr__[80] : rstr_en.__rstr__[80]);
							num = (num8 = 0);
							while (num < 4)
							{
								if (tgt.r[num] < 100)
								{
									msg += (Lang != 0) ? rstr_ja.__rstr__[81 + num] : rstr_en.__rstr__[81 + num];
									msg += " ";
									num8 = 1;
								}
								num++;
							}
							if (num8 == 0)
							{
								msg += (Lang != 0) ? rstr_ja.__rstr__[85] : rstr_en.__rstr__[85];
							}
							setStrBuf(msg, -1);
							res |= 1;
						}
					}
				}
				// Any other bit implies a shown result. With no bit 1 the target gets the miss
				// popup, and bit 0x10 takes the instant defeat branch.
				if ((res & ~1) != 0)
				{
					res |= 1;
				}
				if ((res & 1) == 0)
				{
					setBNum(pos.x, pos.y, -1, 0);
				}
				else if ((res & 0x10) == 0)
				{
					if (!harm)
					{
						if ((res & 8) != 0)
						{
							tgt.anm_hit();
							vcBtl(t, rnd(6, 8));
							if (tgt.en == 0)
							{
								m_nVibTime = 0.5f;
							}
						}
						else if ((res & 0x20) != 0 && t != u && usr.en == tgt.en && chkCmdable(t))
						{
							vcBtl(t, 11);
						}
					}
					else if (dmg >= 0)
					{
						if (src.to != 2)
						{
							setBNum(pos.x, pos.y, 0, dmg);
							if ((res & 2) != 0)
							{
								setBNum(pos.x, pos.y, -1, 1);
							}
						}
						if (dmg > 0)
						{
							tgt.anm_hit();
							vcBtl(t, rnd(6, 8));
							// Damage dealt to an enemy feeds the gauge by 3 through the user.
							// Damage taken by a party member feeds it by 2 through the target.
							// addSp scales each by that unit's ability 37.
							addSp((tgt.en != 0) ? 3 : 2, (tgt.en != 0) ? u : t);
						}
						// Buff 1 ends on any landed damaging hit unless this same command just
						// applied it.
						if ((res & 0x40) == 0)
						{
							tgt.resetBuf(1);
						}
						// Target buff 18 turns a share of physical damage from an opposing user
						// into feedback damage on that user.
						if (tgt.getBuft(18) > 0 && tgt.en != usr.en && src.@base == 0)
						{
							fb[0] += dmg * tgt.getBuf(18) / 100;
						}
						if (dmg == 0)
						{
							if (tgt.getBuft(19) > 0)
							{
								if ((tgt.stt[19] -= 1) <= 0)
								{
									tgt.resetBuf(19);
								}
							}
							else if (tgt.getBuft(20) > 0 && tgt.chkWeak())
							{
								tgt.resetBuf(20);
							}
						}
						if (tgt.en == 0)
						{
							m_nVibTime = (((res & 2) == 0) ? 0.5f : 1f);
						}
						if (usr.en == 0)
						{
							chkTitGet(5, dmg);
							chkTitGet(36, dmg);
						}
					}
					else
					{
						if (src.to != 2)
						{
							setBNum(pos.x, pos.y, (src.to != 0) ? 2 : 1, -dmg);
						}
						if (t != u && chkCmdable(t))
						{
							vcBtl(t, 11);
						}
					}
				}
				else
				{
					dmg = 0;
					tgt.hp = 0;
					setBNum(pos.x, pos.y, -1, 5);
					tgt.anm_hit();
					vcBtl(t, rnd(6, 8));
					addSp((tgt.en != 0) ? 3 : 2, (tgt.en != 0) ? u : t);
					if (tgt.en == 0)
					{
						m_nVibTime = 1f;
					}
				}
				// A critical gives the user a percent of max HP and max MP by abilities 18 and 19,
				// plus flat gauge by ability 20.
				if ((res & 2) != 0)
				{
					fb[0] -= usr.mhp * usr.getAblA(18) / 100;
					fb[1] -= usr.mmp * usr.getAblA(19) / 100;
					fb[2] -= usr.getAblA(20);
				}
				if (src.drain > 0)
				{
					// Drain returns a share of the dealt damage to the user's matching resource.
					// It is negative in fb, which means a gain.
					fb[src.to] += -dmg * src.drain / 100;
				}
				i++;
			}
			// Feedback is applied once after all targets. HP goes first so that the weak check can
			// still add abilities 24 and 25 to MP and gauge before those are applied.
			if ((fb[0] | fb[1] | fb[2]) != 0)
			{
				pos = getTgtPos(u);
				num4 = ((!usr.chkWeak()) ? 0 : 1);
				usr.hp -= fb[0];
				if (usr.hp < 0)
				{
					usr.hp = 0;
				}
				if (usr.hp > usr.mhp)
				{
					usr.hp = usr.mhp;
				}
				if (num4 == 0 && usr.chkWeak())
				{
					// When the user turns weak from feedback, abilities 24 and 25 restore MP and
					// gauge, mirroring the target-side handling: MP by mmp percent, gauge flat.
					fb[1] -= usr.mmp * usr.getAblA(24) / 100;
					fb[2] -= usr.getAblA(25);
				}
				usr.mp -= fb[1];
				if (usr.mp < 0)
				{
					usr.mp = 0;
				}
				if (usr.mp > usr.mmp)
				{
					usr.mp = usr.mmp;
				}
				addSp(-fb[2], u);
				// Each nonzero entry shows as a loss with a hit reaction or as a gain, stacked 16
				// units apart. Gauge entries get no number but still take a stacking slot.
				num = (num4 = 0);
				while (num < 3)
				{
					if (fb[num] != 0)
					{
						if (fb[num] >= 0)
						{
							usr.anm_hit();
							vcBtl(u, rnd(6, 8));
							if (num < 2)
							{
								setBNum(pos.x, pos.y, 0, fb[num], num4 * 16);
							}
						}
						else if (num < 2)
						{
							setBNum(pos.x, pos.y, (num != 0) ? 2 : 1, -fb[num], num4 * 16);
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
			// Type 5 starts its wait 15 counts later, so it finishes sooner.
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

	public virtual void addSp(int n)
	{
		addSp(n, -1);
	}

	/// <summary>
	/// Changes the shared gauge m_nSp and keeps it within 0 to 100. An enemy unit index changes
	/// nothing. For a party unit, gains grow by its ability 37, so 10 with 50 becomes 15. Index -1
	/// applies n unchanged.
	/// </summary>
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

	public virtual bool DeadProc(int n)
	{
		return DeadProc(n, 0);
	}

	/// <summary>
	/// Sets unit n's HP to 0. With buff 21 it returns true and keeps the unit's buffs and, for an
	/// enemy, its drop. Otherwise buffs are cleared and an enemy also hands out its rewards, with a
	/// added to each drop chance. Enemies play the defeat animation in both cases.
	/// </summary>
	public virtual bool DeadProc(int n, int a)
	{
		BPara btl = m_nBtl[n];
		bool result = false;
		btl.hp = 0;
		if (btl.en != 0)
		{
			if (btl.getBuft(21) > 0)
			{
				result = true;
			}
			else
			{
				EneDrop(n, a);
				btl.resetBuf();
			}
			btl.anm_dst();
		}
		else if (btl.getBuft(21) > 0)
		{
			result = true;
		}
		else
		{
			btl.resetBuf();
		}
		vcBtl(n, 9);
		return result;
	}

	public virtual void EneDrop(int n)
	{
		EneDrop(n, 0);
	}

	/// <summary>
	/// Awards an enemy's rewards once. drop is set to -1 at the end, and a negative drop or a party
	/// unit returns at once. Up to three item tiers are tried in turn, each chance raised by a.
	/// Experience and money are added even when no item drops.
	/// </summary>
	public virtual void EneDrop(int n, int a)
	{
		BPara btl = m_nBtl[n];
		if (btl.en == 0)
		{
			return;
		}
		if (btl.drop < 0)
		{
			return;
		}
		EPara ene = m_nEne[btl.kind];
		int i = 0;
		int itm = -1;
		if (m_byFlags.fGet(700 + ene.drap_ef) && rnd(99) < ene.drap_ep + a)
		{
			itm = ene.drap_e;
		}
		if (itm < 0 && rnd(99) < ene.drop_rp + a)
		{
			itm = ene.drop_r;
		}
		if (itm < 0 && rnd(99) < ene.drop_p + a)
		{
			itm = ene.drop;
		}
		if (itm >= 0)
		{
			// m_nBtlDrop holds four pairs of item and count. A matching item raises its count,
			// otherwise the first slot with a negative item is taken. With all four slots held by
			// other items, the drop is not recorded.
			i = 0;
			while (i < 4)
			{
				if (m_nBtlDrop[i << 1] == itm)
				{
					m_nBtlDrop[(i << 1) | 1]++;
					break;
				}
				if (m_nBtlDrop[i << 1] < 0)
				{
					m_nBtlDrop[i << 1] = itm;
					m_nBtlDrop[(i << 1) | 1] = 1;
					break;
				}
				i++;
			}
		}
		m_nBtlExp += ene.exp;
		m_nBtlMny += ene.mny;
		btl.drop = -1;
	}

	// Sets the wait unit n will take after the command of type t (as bcmd.type) with skill or item
	// k: the skill's delay in thousandths of a turn. Type 0 previews nothing.
	public virtual void setND(int n, int t, int k)
	{
		int s = -1;
		if (t == 1)
		{
			s = m_nBtl[n].skl_atk;
		}
		else if (t == 2)
		{
			s = k;
		}
		else if (t == 3 && k >= 0 && m_nItem[k] != null)
		{
			s = m_nItem[k].skl;
		}
		else if (t == 5 || t == 6)
		{
			// Guard and escape use the first skill of type 3 and 4.
			for (s = 0; s < 400 && (m_nSkl[s] == null || m_nSkl[s].type != t - 2); s++)
			{
			}
		}
		// An unknown command or a missing skill gives no wait. Example: an attack with delay 1000
		// and ability multiplier 80 waits 0.8 turns.
		if (s < 0 || s >= 400 || m_nSkl[s] == null)
		{
			m_nBtl[n].next = 0;
			return;
		}
		// Ability 40 scales the attack's wait by its percentage.
		m_nBtl[n].next = getDelay(n, m_nSkl[s].delay / 1000f * ((t != 1) ? 100 : m_nBtl[n].getAblM(40)) / 100f);
	}

	// w turns of unit n: one turn is 1000 / (1 + speed), so twice the speed acts twice as often.
	public virtual float getDelay(int n, float w)
	{
		// Example: speed 9 makes one turn 100, so w of 0.5 gives 50.
		return w * 1000f / (1 + m_nBtl[n].getSpd());
	}
}

using UnityEngine;

public partial class Master : MonoBehaviour
{
    /// <summary>
    /// Per-frame step of the action phase: each branch handles one state in m_nEvent and either
    /// waits, advances BtlCnt-driven sub-steps, or moves m_nEvent to the next state. BtlCnt is
    /// advanced elsewhere; this method only compares and resets it.
    /// </summary>
    public void BtlActProc()
    {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        CPara cPara = null;
        Vector2 tgtPos;
        tgtPos = default(Vector2);
        // The state is compared on the low 28 bits only, so flag bits above bit 27 do not change
        // which branch runs.
        if ((m_nEvent & 0x0FFFFFFF) == 0x00010501)
        {
            // Setup waits until all pending messages are gone, so the announcement below is not
            // overwritten.
            if (m_nMsgCnt > 0)
                return;
            num = num2 = 0;
            // Unpacks the target bitmask bcmd.etc into a compact list of slot indices. For etc =
            // 0b101 the list becomes {0, 2, -1, -1, ...}.
            while (num < 10)
            {
                if ((bcmd.etc & (1 << (num & 31))) != 0)
                {
                    m_nBtlTgt[num2++] = num;
                }

                num = num + 1;
            }

            // The rest of the list is filled with -1; later loops stop at the first negative
            // entry.
            while (num2 < 10)
            {
                m_nBtlTgt[num2] = -1;
                num2 = num2 + 1;
            }

            // Looks for a target other than the user that is on the user's own side.
            num = 0;
            while (num < 10)
            {
                if (m_nBtlTgt[num] >= 0 && m_nBtlTgt[num] != bcmd.user
                                        && m_nBtl[m_nBtlTgt[num]].en == m_nBtl[bcmd.user].en)
                {
                    break;
                }

                num = num + 1;
            }

            // Only when an ally is targeted does it look for a stat effect with a negative stat_t
            // value, or a nonzero elm[5]; either one triggers voice 10 for the user.
            if (num < 10)
            {
                num2 = 0;
                while (num2 < 22)
                {
                    if (bcmd.skl.stat[num2] != 0 && bcmd.skl.stat_t(num2) < 0)
                    {
                        break;
                    }

                    num2 = num2 + 1;
                }

                if ((bcmd.skl.elm[5] != 0) || (num2 < 22))
                    vcBtl(bcmd.user, 10);
            }

            // Type 1: the user's ability values 13 to 16 are added to elm[0..3]. Side 0 users with
            // an equipped weapon also get that weapon's elm[0..4] added on top.
            if (bcmd.type == 1)
            {
                bcmd.skl.elm[0] = bcmd.skl.elm[0] + m_nBtl[bcmd.user].getAblA(13);
                bcmd.skl.elm[1] = bcmd.skl.elm[1] + m_nBtl[bcmd.user].getAblA(14);
                bcmd.skl.elm[2] = bcmd.skl.elm[2] + m_nBtl[bcmd.user].getAblA(15);
                bcmd.skl.elm[3] = bcmd.skl.elm[3] + m_nBtl[bcmd.user].getAblA(16);
                if (m_nBtl[bcmd.user].en == 0 && m_nChara[m_nBtl[bcmd.user].kind].getWEQ() >= 0)
                {
                    num = 0;
                    while (num < 5)
                    {
                        bcmd.skl.elm[num] = bcmd.skl.elm[num]
                                            + m_nEq[m_nChara[m_nBtl[bcmd.user].kind].getWEQ()].elm[num];
                        num = num + 1;
                    }
                }

                // delay is scaled by a percentage; getAblM(40) = 80 turns a delay of 500 into 400.
                // Integer division truncates.
                bcmd.skl.delay = bcmd.skl.delay * m_nBtl[bcmd.user].getAblM(40) / 100;
                // A roll below getAblA(41) sets skl.etc to 2, so an ability value of 100 or more
                // always triggers it.
                if (rnd(99) < m_nBtl[bcmd.user].getAblA(41))
                    bcmd.skl.etc = 2;
            }
            else if (bcmd.type == 2)
            {
                // Only side 0 pays MP. The result is clamped at zero, so a cost above the current
                // MP still goes ahead.
                if (m_nBtl[bcmd.user].en == 0)
                {
                    m_nBtl[bcmd.user].mp = m_nBtl[bcmd.user].mp - m_nBtl[bcmd.user].getSklMp(bcmd.skl.mp);
                    if (m_nBtl[bcmd.user].mp < 0)
                        m_nBtl[bcmd.user].mp = 0;
                }

                setStrBuf(m_nSkl[bcmd.kind].nm, 20);
            }
            else if (bcmd.type == 3)
            {
                // Only side 0 uses up stock, and the count never drops below zero.
                if (m_nBtl[bcmd.user].en == 0)
                {
                    m_nItemHave[bcmd.kind] = m_nItemHave[bcmd.kind] - 1;
                    if (m_nItemHave[bcmd.kind] < 0)
                        m_nItemHave[bcmd.kind] = 0;
                }

                setStrBuf(m_nItem[bcmd.kind].nm, 20);
            }
            else if (bcmd.type == 7)
            {
                // Type 7 combined move: every slot in bcmd.exe adds a bonus chosen by its kind and
                // by which side the first target is on.
                if (m_nBtl[bcmd.user].en == 0)
                {
                    num = num2 = 0;
                    while (num < 10)
                    {
                        if ((bcmd.exe & (1 << (num & 31))) != 0)
                        {
                            num2++;
                            int num5 = m_nBtl[num].kind * 2;
                            int num6;
                            // num6 is 0 when the first target is on side 1 and 1 otherwise, so
                            // each kind has two variants. Kind 2 with a side-1 target gives index
                            // 4.
                            if (m_nBtl[m_nBtlTgt[0]].en == 1)
                                num6 = 0;
                            else
                                num6 = 1;
                            int num7 = num5 + num6;
                            if (num7 == 0)
                            {
                                bcmd.skl.set_stat(7, bcmd.skl.stat_v(7) - 35, 3, 0);
                                bcmd.skl.set_stat(16, bcmd.skl.stat_v(16) - 35, 3, 0);
                            }
                            else if (num7 == 1)
                            {
                                bcmd.skl.set_stat(7, bcmd.skl.stat_v(7) + 50, 3, 0);
                                bcmd.skl.set_stat(16, bcmd.skl.stat_v(16) + 50, 3, 0);
                            }
                            else if (num7 == 2)
                            {
                                bcmd.skl.elm[0] = bcmd.skl.elm[0] + 10;
                                bcmd.skl.elm[1] = bcmd.skl.elm[1] + 10;
                                bcmd.skl.elm[2] = bcmd.skl.elm[2] + 10;
                                bcmd.skl.elm[3] = bcmd.skl.elm[3] + 10;
                            }
                            else if (num7 == 3)
                                bcmd.skl.set_stat(19, 1, bcmd.skl.stat_t(19) + 1, 0);
                            else if (num7 == 4)
                            {
                                bcmd.skl.set_stat(2, 1, 1, 250);
                                bcmd.skl.set_stat(3, 1, 1, 250);
                                bcmd.skl.set_stat(4, 1, 1, 250);
                            }
                            else if (num7 == 5)
                            {
                                bcmd.skl.set_stat(8, bcmd.skl.stat_v(8) + 40, 3, 0);
                                bcmd.skl.set_stat(9, bcmd.skl.stat_v(9) + 50, 3, 0);
                            }
                            else if (num7 == 6)
                            {
                                bcmd.skl.set_stat(6, bcmd.skl.stat_v(6) - 35, 3, 0);
                                bcmd.skl.set_stat(15, bcmd.skl.stat_v(15) - 35, 3, 0);
                            }
                            else if (num7 == 7)
                            {
                                bcmd.skl.set_stat(6, bcmd.skl.stat_v(6) + 50, 3, 0);
                                bcmd.skl.set_stat(15, bcmd.skl.stat_v(15) + 50, 3, 0);
                            }
                            else if (num7 == 8)
                            {
                                bcmd.skl.set_stat(0, 100, 1, 300);
                                bcmd.skl.set_stat(1, 1, 1, 300);
                            }
                            else if (num7 == 9)
                                bcmd.skl.set_stat(21, bcmd.skl.stat_v(21) + 20, 1, 0);
                            else if (num7 == 10)
                                bcmd.skl.wait = bcmd.skl.wait + 500;
                            else if (num7 == 11)
                                bcmd.skl.set_stat(18, bcmd.skl.stat_v(18) + 75, 3, 0);
                        }

                        num = num + 1;
                    }

                    // SP cost grows with the number of participants: 2 participants cost
                    // -(3)*100/4 = -75.
                    addSp(-(num2 + 1) * 100 / 4, bcmd.user);
                }

                vcExe(bcmd);
                setStrBuf(m_nSkl[bcmd.kind].nm, 20);
            }
            else if (bcmd.type == 5)
            {
                // Type 5 shows a named message only for side 1 users. Type 6 chooses its text by
                // side.
                if (m_nBtl[bcmd.user].en == 1)
                {
                    m_stNameList[0] = m_nBtl[bcmd.user].nm;
                    setStrBuf(fStr(Lang != 0 ? rstr_ja.__rstr__[67] : rstr_en.__rstr__[67]), 20);
                }
            }
            else if (bcmd.type == 6)
            {
                if (m_nBtl[bcmd.user].en == 0)
                {
                    m_stNameList[0] = m_nBtl[bcmd.user].nm;
                    setStrBuf(fStr(Lang != 0 ? rstr_ja.__rstr__[68] : rstr_en.__rstr__[68]), 20);
                }
                else
                {
                    m_stNameList[0] = m_nBtl[bcmd.user].nm;
                    setStrBuf(fStr(Lang != 0 ? rstr_ja.__rstr__[69] : rstr_en.__rstr__[69]), 20);
                }
            }

            m_nEvent = 0x00010502;
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010502)
        {
            // In auto mode the phase moves on once 10 or fewer messages are left, instead of
            // waiting for the queue to empty.
            if (m_nMsgCnt <= (!m_bAuto ? 0 : 10))
            {
                m_nEvent = 0x00010503;
                BtlCnt = 0;
            }
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010503)
        {
            if (BtlCnt == 1)
            {
                num = 0;
                // The mask 142 selects types 1, 2, 3 and 7, which play an attack animation.
                if ((1 << (bcmd.type & 31) & 142) != 0)
                {
                    // skl.type 0 maps to animation 1, skl.type 1 to animation 2, and anything else
                    // to 0.
                    m_nBtl[bcmd.user].anm_atk(bcmd.skl.type != 0 ? bcmd.skl.type != 1 ? 0 : 2 : 1);
                    if (m_nBtl[bcmd.user].en == 1)
                        num = 1;
                    if ((bcmd.skl.rng & 224) < 64)
                        vcBtl(bcmd.user, rnd(2, 4));
                }

                // num stays 0 unless a side 1 attacker animated. BtlCnt then jumps to 11, so the
                // step at 12 comes on the next tick and the wind-up is skipped.
                if (num == 0)
                    BtlCnt = 11;
            }
            else if (BtlCnt == 12)
            {
                m_nEffTime = setEff(bcmd);
                // Type 5 jumps straight to 20, so damage resolves as soon as the effect time is
                // over.
                if (bcmd.type == 5)
                    BtlCnt = 20;
            }
            else if (BtlCnt > 20 && !(m_nEffTime > 0))
            {
                // A DmgProc result of 1 ends the damage step. A result of 2 restarts the
                // sub-sequence, for example for another hit. Any other value keeps waiting.
                num = DmgProc();
                if (num == 1)
                {
                    m_nEvent = 0x00010504;
                    BtlCnt = 0;
                }
                else if (num == 2)
                {
                    BtlCnt = 0;
                }
            }
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010504)
        {
            // bcmd is reused for the follow-up states below, so the original command is saved in
            // bcmd_ first.
            bcmd_.copy(bcmd);
            num2 = 0;
            // num3 sums ability 46 over side 0 and is passed to DeadProc.
            num = num3 = 0;
            while (num < 10)
            {
                if (m_nBtl[num] != null)
                    if (m_nBtl[num].en == 0)
                        num3 += m_nBtl[num].getAblA(46);
                num = num + 1;
            }

            if (m_nBtl[bcmd.user].hp <= 0)
            {
                if (DeadProc(bcmd.user, num3))
                    num2 |= 1 << (bcmd.user & 31);
            }

            // Goes through targets up to the first -1. The user is skipped because it was already
            // handled above.
            num = 0;
            while (num < 10)
            {
                if (m_nBtlTgt[num] < 0)
                    break;
                if (m_nBtlTgt[num] == bcmd.user)
                {
                    num = num + 1;
                    continue;
                }
                if (m_nBtl[m_nBtlTgt[num]].hp <= 0)
                {
                    if (DeadProc(m_nBtlTgt[num], num3))
                        num2 |= 1 << (m_nBtlTgt[num] & 31);
                }

                num = num + 1;
            }

            // Fallen units go to the revival state 0x00010512 with kind 0, which later returns here to
            // 0x00010505.
            if (num2 != 0)
            {
                bcmd.init();
                bcmd.etc = num2;
                bcmd.kind = 0;
                m_nEvent = 0x00010512;
                BtlCnt = 0;
            }
            else
                m_nEvent = 0x00010505;
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010505)
        {
            // Buff 13 lasts two turns here: if its timer is 1 it becomes 2, otherwise it is
            // cleared.
            if (m_nBtl[bcmd_.user].getBuft(13) > 0)
                if (m_nBtl[bcmd_.user].getBuft(13) < 2)
                    m_nBtl[bcmd_.user].stt[13] = 2;
                else
                    m_nBtl[bcmd_.user].resetBuf(13);
            num2 = 0;
            // If the user has buff 0 (damage over time) or buff 14 (regeneration), the user is
            // queued for the per-turn effects in 0x00010510 and 0x00010511.
            if (m_nBtl[bcmd_.user].getBuft(0) > 0 || m_nBtl[bcmd_.user].getBuft(14) > 0)
                num2 |= 1 << (bcmd_.user & 31);
            if (num2 != 0)
            {
                bcmd.init();
                bcmd.etc = num2;
                BtlCnt = 0;
                m_nEvent = 0x00010510;
            }
            else
                m_nEvent = 0x00010506;
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010506)
        {
            // Skill proficiency: the character's 25 skill slots form five lines of five, and sklp
            // holds one counter per line.
            if (bcmd_.type == 2 && m_nBtl[bcmd_.user].en == 0)
            {
                cPara = m_nChara[m_nBtl[bcmd_.user].kind];
                num = 0;
                while (num < 25)
                {
                    if (cPara.skl_l[num] == bcmd_.kind)
                    {
                        num3 = cPara.sklp[num / 5];
                        // Each use gives 1 point plus floor(getAblX(47)/100). Ability 47 = 250
                        // gives 1 + 2 = 3.
                        cPara.sklp[num / 5] = cPara.sklp[num / 5] + 1;
                        cPara.sklp[num / 5] = cPara.sklp[num / 5]
                                              + Mathf.FloorToInt(m_nBtl[bcmd_.user].getAblX(47) / 100);
                        num2 = 0;
                        // num2 becomes the number of filled slots in this line. The counter is
                        // capped at the last filled slot's threshold.
                        while (num2 < 5)
                        {
                            if (cPara.skl_l[num / 5 * 5 + num2] < 0)
                                break;
                            num2 = num2 + 1;
                        }

                        if (cPara.sklp[num / 5] > cPara.sklp_u[num / 5 * 5 + num2 - 1])
                            cPara.sklp[num / 5] = cPara.sklp_u[num / 5 * 5 + num2 - 1];
                        num2 = 0;
                        // num2 now points at the first slot whose threshold is not yet reached.
                        while (num2 < 5)
                        {
                            if (cPara.skl_l[num / 5 * 5 + num2] < 0)
                                break;
                            if (cPara.sklp[num / 5] < cPara.sklp_u[num / 5 * 5 + num2])
                                break;
                            num2 = num2 + 1;
                        }

                        // The proficiency marker is shown only when the value before the gain was
                        // still below the cap. The lookup uses slot num2-1 of the line.
                        if (num3 < cPara.sklp_u[num / 5 * 5 + num2 - 1])
                        {
                            tgtPos = getTgtPos(bcmd_.user);
                            setBNum(tgtPos.x, tgtPos.y, -1, 3);
                        }

                        break;
                    }

                    num = num + 1;
                }

                chkTitGet(7);
            }

            num = 0;
            while (num < 10)
            {
                if (m_nBtl[num] != null)
                    if (m_nBtl[num].hp > 0)
                    {
                        // Each living unit's pending wait moves into its delay and is then
                        // cleared.
                        m_nBtl[num].delay = m_nBtl[num].delay + m_nBtl[num].next;
                        m_nBtl[num].next = 0;
                    }

                num = num + 1;
            }

            delEff();
            // Hands control out of the action phase; the high bit lies outside the 28-bit compare
            // above.
            m_nEvent = 0x10010600;
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010510)
        {
            if (BtlCnt == 1)
            {
                // The +256 keeps this block from running again while BtlCnt counts on toward 280.
                BtlCnt += 256;
                num = 0;
                while (num < 10)
                {
                    if ((bcmd.etc & 1 << (num & 31)) != 0 && m_nBtl[num].getBuft(0) != 0)
                    {
                        break;
                    }

                    num = num + 1;
                }

                if (num >= 10)
                {
                    BtlCnt = 0;
                    m_nEvent = 0x00010511;
                }
                else
                {
                    int num4 = 0;
                    num = 0;
                    while (num < 10)
                    {
                        if ((bcmd.etc & 1 << (num & 31)) != 0 && m_nBtl[num].getBuft(0) != 0)
                        {
                            num3 = !m_nBtl[num].chkWeak() ? 0 : 1;
                            // Damage over time is mhp * rpo * buf / 10000. mhp 1000, rpo 50 and
                            // buf 20 give 100. HP is clamped at zero.
                            num2 = m_nBtl[num].mhp * m_nBtl[num].rpo * m_nBtl[num].getBuf(0) / 10000;
                            m_nBtl[num].hp = m_nBtl[num].hp - num2;
                            if (m_nBtl[num].hp < 0)
                                m_nBtl[num].hp = 0;
                            m_nBtl[num].anm_hit();
                            vcBtl(num, rnd(6, 8));
                            tgtPos = getTgtPos(num);
                            setBNum(tgtPos.x, tgtPos.y, 0, num2);
                            // The ability 24 and 25 bonuses fire only when this tick made the unit
                            // weak, not when it was weak already.
                            if (num3 == 0 && m_nBtl[num].chkWeak())
                            {
                                if (m_nBtl[num].chkAbl(24))
                                {
                                    num2 = m_nBtl[num].mmp * m_nBtl[num].getAblA(24) / 100;
                                    m_nBtl[num].mp = m_nBtl[num].mp + num2;
                                    if (m_nBtl[num].mp > m_nBtl[num].mmp)
                                        m_nBtl[num].mp = m_nBtl[num].mmp;
                                    setBNum(tgtPos.x, tgtPos.y, 2, num2, 16);
                                    num4 |= 1;
                                    num3 = 1;
                                }

                                if (m_nBtl[num].chkAbl(25))
                                {
                                    num2 = m_nBtl[num].getAblA(25);
                                    addSp(num2, num);
                                    num4 |= 2;
                                }
                            }
                        }

                        num = num + 1;
                    }

                    // Shortens the wait before 280 when a bonus showed: num4 of 1 or 3 removes 10
                    // ticks and num4 of 2 removes 20.
                    BtlCnt -= ((num4 ^ num4 >> 1) & (num4 << 1 | 1)) * 10;
                }
            }
            else if (BtlCnt == 280)
            {
                num = num3 = 0;
                while (num < 10)
                {
                    if (m_nBtl[num] != null)
                        if (m_nBtl[num].en == 0)
                            num3 += m_nBtl[num].getAblA(46);
                    num = num + 1;
                }

                // num2 still holds the damage value from the step above and is OR-ed into here.
                // Only units that have buff 0 and have dropped to zero HP go through DeadProc.
                num = 0;
                while (num < 10)
                {
                    if ((bcmd.etc & 1 << (num & 31)) != 0 && m_nBtl[num].getBuft(0) != 0 && m_nBtl[num].hp <= 0)
                    {
                        if (DeadProc(num, num3))
                            num2 |= 1 << (num & 31);
                    }

                    num = num + 1;
                }

                if (num2 != 0)
                {
                    bcmd.init();
                    bcmd.etc = num2;
                    // kind 1 marks that revival came from damage over time, so afterwards
                    // regeneration runs instead of the turn-end check.
                    bcmd.kind = 1;
                    m_nEvent = 0x00010512;
                    BtlCnt = 0;
                }
                else
                {
                    BtlCnt = 0;
                    m_nEvent = 0x00010511;
                }
            }
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010511)
        {
            if (BtlCnt == 1)
            {
                num = 0;
                while (num < 10)
                {
                    if ((bcmd.etc & 1 << (num & 31)) != 0 && m_nBtl[num].getBuft(14) != 0)
                    {
                        break;
                    }

                    num = num + 1;
                }

                if (num >= 10)
                {
                    BtlCnt = 0;
                    m_nEvent = 0x00010506;
                }
                else
                {
                    num = 0;
                    while (num < 10)
                    {
                        if ((bcmd.etc & 1 << (num & 31)) != 0 && m_nBtl[num].getBuft(14) != 0)
                        {
                            // Regeneration heals mhp * buf / 100, capped at mhp. mhp 800 and buf 5
                            // give 40.
                            num2 = m_nBtl[num].mhp * m_nBtl[num].getBuf(14) / 100;
                            m_nBtl[num].hp = m_nBtl[num].hp + num2;
                            if (m_nBtl[num].hp > m_nBtl[num].mhp)
                                m_nBtl[num].hp = m_nBtl[num].mhp;
                            tgtPos = getTgtPos(num);
                            setBNum(tgtPos.x, tgtPos.y, 1, num2);
                        }

                        num = num + 1;
                    }
                }
            }
            else if (BtlCnt == 24)
            {
                BtlCnt = 0;
                m_nEvent = 0x00010506;
            }
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010512)
        {
            if (BtlCnt == 5)
            {
                num = 0;
                while (num < 10)
                {
                    if ((bcmd.etc & 1 << (num & 31)) != 0 && m_nBtl[num].getBuft(21) > 0)
                    {
                        // Revival sets HP to a percentage of maximum instead of adding to it. The
                        // buff's remaining count goes down by one.
                        num2 = m_nBtl[num].mhp * m_nBtl[num].getBuf(21) / 100;
                        m_nBtl[num].hp = num2;
                        if (m_nBtl[num].hp > m_nBtl[num].mhp)
                            m_nBtl[num].hp = m_nBtl[num].mhp;
                        num3 = m_nBtl[num].getBuft(21);
                        if ((num3 = num3 - 1) <= 0)
                            m_nBtl[num].resetBuf(21);
                        else
                            m_nBtl[num].setBuf(21, m_nBtl[num].getBuf(21), num3, 0);
                        num3 = 0;
                        // Clears every buff except 20 and 21, so the revival buff and buff 20
                        // survive.
                        while (num3 < 22)
                        {
                            switch (num3)
                            {
                                case 21:
                                case 20:
                                    num3 = num3 + 1;
                                    continue;
                            }

                            m_nBtl[num].resetBuf(num3);
                            num3 = num3 + 1;
                        }

                        tgtPos = getTgtPos(num);
                        setBNum(tgtPos.x, tgtPos.y, 1, num2);
                    }

                    num = num + 1;
                }
            }
            else if (BtlCnt >= 20)
            {
                if (bcmd.kind == 1)
                {
                    bcmd.init();
                    // The user is queued for regeneration only if buff 14 is still active after
                    // revival.
                    if (m_nBtl[bcmd_.user].getBuft(14) > 0)
                        bcmd.etc = bcmd.etc | 1 << (bcmd_.user & 31);
                    m_nEvent = 0x00010511;
                }
                else
                    m_nEvent = 0x00010505;

                BtlCnt = 0;
            }
        }
    }

    /// <summary>
    /// Starts the effect for command c and returns how long damage must wait, in seconds (dmg_t /
    /// 20). A skill with a negative eff gives 0 with no effect and no sound.
    /// </summary>
    public float setEff(BCmd c)
    {
        // Effects from an earlier command are always removed first, so the 11 slots are empty.
        delEff();
        float result;
        if (c.skl.eff < 0)
            result = 0;
        else
        {
            GameObject obj = (GameObject) Resources.Load(
                "efect/" + effEx[c.skl.eff], typeof(GameObject));
            int num = 0;
            int num2 = 0;
            float num3 = 0;
            num = 0;
            while (num < 3)
            {
                if (c.skl.se[num] >= 0)
                    SendMessage("PlaySndDelay", new SndDlay(c.skl.se[num], c.skl.se_t[num] / 20f),
                        SendMessageOptions.DontRequireReceiver);
                num = num + 1;
            }

            num3 = c.skl.dmg_t / 20f;
            // If the prefab is missing, the sounds and the timing still apply.
            if (obj == null)
            {
                result = num3;
            }
            else
            {
                // Per-target effects apply when eff_p is 1 or the range bits 28 are clear;
                // otherwise one shared effect goes in slot 10.
                if (c.skl.eff_p == 1 || (c.skl.rng & 28) == 0)
                {
                    num = num2 = 0;
                    while (num < 10)
                    {
                        if (m_nBtl[num] != null)
                            if (m_nBtl[num].en == 0 && m_nBtl[num].file >= 0)
                                num2++;
                        num = num + 1;
                    }

                    num = 0;
                    while (num < 10)
                    {
                        if (m_nBtl[num] != null
                            && (c.etc & 1 << (num & 31)) != 0)
                        {
                            m_nEffObj[num] =
                                (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) obj);
                            if (m_nBtl[num].en == 0)
                            {
                                m_nEffObj[num].transform.parent = Plr.transform;
                                m_nEffObj[num].transform.localPosition = new Vector3((num2 - 1) * -0.7f
                                                                                     + m_nBtl[num].file * 1.4f, -0.7f,
                                    4);
                            }
                            else
                            {
                                m_nEffObj[num].transform.parent = m_nBtl[num].go.transform;
                                m_nEffObj[num].transform.localPosition = new Vector3(0,
                                    new float[3] {1.3f, 1.6f, 2}[m_nEne[m_nBtl[num].kind].size], 0);
                            }
                        }

                        num = num + 1;
                    }
                }
                else
                {
                    m_nEffObj[10] =
                        (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) obj);
                    m_nEffObj[10].transform.parent = Plr.transform;
                    m_nEffObj[10].transform.localPosition = new Vector3(0, 0, 7);
                }

                result = num3;
            }
        }

        return result;
    }

    /// <summary>
    /// Goes through all 11 slots, including the shared slot 10, and clears each reference after
    /// destroying it.
    /// </summary>
    public void delEff()
    {
        int num = 0;
        num = 0;
        while (num < 11)
        {
            if (m_nEffObj[num] != null)
            {
                UnityEngine.Object.Destroy(m_nEffObj[num]);
                m_nEffObj[num] = null;
            }

            num = num + 1;
        }
    }

    /// <summary>
    /// Plays clip v of the speaking party member's 14-clip bank (2-4 attack, 6-8 hit, 9 down, 10
    /// support, 11 thanks, 12-13 victory). Enemies have no voice.
    /// </summary>
    public virtual void vcBtl(int n, int v)
    {
        if (m_nBtl[n] != null && m_nBtl[n].en == 0)
            playV(m_nBtl[n].kind * 14 + v);
    }

    /// <summary>
    /// The EXE line of a party user from its 8-clip bank (from index 154): clip 0 alone, clip 1+k
    /// with the partner of character k (the first one set in c.exe).
    /// </summary>
    public virtual void vcExe(BCmd c)
    {
        int num = 0;
        int num2 = 9;
        while (num2 >= 0)
        {
            if ((c.exe & (1 << num2)) != 0)
                num = m_nBtl[num2].kind + 1;
            num2 = num2 - 1;
        }

        if (m_nBtl[c.user].en == 0)
            playV(154 + m_nBtl[c.user].kind * 8 + num);
    }

    /// <summary>
    /// Ability points of type tp character c holds: its slotted jewels' values, plus the threshold
    /// of an ability its weapon or accessories carry.
    /// </summary>
    public virtual int getCAblP(int c, int tp)
    {
        CPara cPara = m_nChara[c];
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        while (num < cPara.wsln)
        {
            if (cPara.wslot[num] >= 0 && m_nItem[cPara.wslot[num]].jem >= 0)
            {
                JPara jPara = m_nJem[m_nItem[cPara.wslot[num]].jem];
                for (num2 = 0; num2 < 3; num2++)
                    if (jPara.tp[num2] == tp)
                        num3 += jPara.v[num2];
            }

            num = num + 1;
        }

        for (num = 0; num < 3; num++)
        {
            num2 = num == 0 ? cPara.getWEQ() : (num == 1 ? cPara.acc0 : cPara.acc1);
            if (num > 0 && num2 >= 0)
                num2 = m_nItem[num2].eq;
            if (num2 >= 0 && m_nEq[num2].abl >= 0 && m_nAbl[m_nEq[num2].abl].tp == tp)
                num3 += m_nAbl[m_nEq[num2].abl].p;
        }

        return num3;
    }

    /// <summary>
    /// The highest threshold p among the abilities of type tp: points above it are wasted.
    /// </summary>
    public virtual int getMAblP(int tp)
    {
        int num = 0;
        int num2 = 0;
        while (num < 200)
        {
            if (m_nAbl[num] != null && m_nAbl[num].tp == tp && m_nAbl[num].p > num2)
                num2 = m_nAbl[num].p;
            num = num + 1;
        }

        return num2;
    }
}

/*
 * Runs one battle action as a state machine over m_nEvent, plus helpers for its effect objects,
 * voice clips and ability points. BtlActProc is called repeatedly, and each call does the work of
 * its current state. It checks BtlCnt against fixed values to time animations, the effect, damage,
 * deaths, revival, damage over time, regeneration and the end-of-turn bookkeeping. The command is
 * held in bcmd and copied to bcmd_ before bcmd is reused for follow-up steps. setEff and delEff
 * create and destroy the effect objects in m_nEffObj: slots 0-9 belong to the units and slot 10
 * holds a whole-field effect.
 */
using UnityEngine;

public partial class Master : MonoBehaviour
{
    /// <summary>
    /// Only the low 28 bits of m_nEvent pick the state. Each state ends by setting the next state
    /// and usually resets BtlCnt to 0 so the next state's timing starts over. The locals i, j and k
    /// are reused for unrelated counters and bitmasks within each state.
    /// </summary>
    public void BtlActProc()
    {
        int i = 0;
        int j = 0;
        int k = 0;
        CPara chara = null;
        Vector2 tgtPos;
        tgtPos = default(Vector2);
        // Preparation state. Nothing happens while any message is still showing; once m_nMsgCnt is
        // 0 the whole setup runs in a single call.
        if ((m_nEvent & 0x0FFFFFFF) == 0x00010501)
        {
            if (m_nMsgCnt > 0)
                return;
            // Unpacks the target bitmask bcmd.etc into m_nBtlTgt in ascending unit order. For
            // example, etc = 0b10100 gives targets 2 and 4, followed by -1 fillers.
            i = j = 0;
            while (i < 10)
            {
                if ((bcmd.etc & (1 << (i & 31))) != 0)
                {
                    m_nBtlTgt[j++] = i;
                }

                i = i + 1;
            }

            // The -1 fillers mark the end of the list. The death check in state 0x00010504 stops
            // at the first -1.
            while (j < 10)
            {
                m_nBtlTgt[j] = -1;
                j = j + 1;
            }

            // Looks for a target other than the user on the user's own side (same en). i stays
            // below 10 only when such an ally is targeted.
            i = 0;
            while (i < 10)
            {
                if (m_nBtlTgt[i] >= 0 && m_nBtlTgt[i] != bcmd.user
                                      && m_nBtl[m_nBtlTgt[i]].en == m_nBtl[bcmd.user].en)
                {
                    break;
                }

                i = i + 1;
            }

            if (i < 10)
            {
                // j stops at the first of the 22 status entries that is set with a negative
                // stat_t; j reaching 22 means no such entry exists.
                j = 0;
                while (j < 22)
                {
                    if (bcmd.skl.stat[j] != 0 && bcmd.skl.stat_t(j) < 0)
                    {
                        break;
                    }

                    j = j + 1;
                }

                // With an ally targeted, the user says support clip 10 if element 5 is nonzero or
                // a status entry with negative stat_t was found.
                if ((bcmd.skl.elm[5] != 0) || (j < 22))
                    vcBtl(bcmd.user, 10);
            }

            // Type 1 adds the user's abilities 13-16 to elements 0-3. A side-0 user with a weapon
            // also adds the weapon's elements 0-4.
            if (bcmd.type == 1)
            {
                bcmd.skl.elm[0] = bcmd.skl.elm[0] + m_nBtl[bcmd.user].getAblA(13);
                bcmd.skl.elm[1] = bcmd.skl.elm[1] + m_nBtl[bcmd.user].getAblA(14);
                bcmd.skl.elm[2] = bcmd.skl.elm[2] + m_nBtl[bcmd.user].getAblA(15);
                bcmd.skl.elm[3] = bcmd.skl.elm[3] + m_nBtl[bcmd.user].getAblA(16);
                if (m_nBtl[bcmd.user].en == 0 && m_nChara[m_nBtl[bcmd.user].kind].getWEQ() >= 0)
                {
                    i = 0;
                    while (i < 5)
                    {
                        bcmd.skl.elm[i] = bcmd.skl.elm[i]
                                          + m_nEq[m_nChara[m_nBtl[bcmd.user].kind].getWEQ()].elm[i];
                        i = i + 1;
                    }
                }

                // Scales the delay by ability 40 as a whole-number percent, for example delay 200
                // with ability 40 at 80 gives 200*80/100 = 160.
                bcmd.skl.delay = bcmd.skl.delay * m_nBtl[bcmd.user].getAblM(40) / 100;
                // When rnd(99) falls below ability 41's value, skl.etc is set to 2.
                if (rnd(99) < m_nBtl[bcmd.user].getAblA(41))
                    bcmd.skl.etc = 2;
            }
            else if (bcmd.type == 2)
            {
                // Only side-0 users pay MP for a skill, and MP is clamped at 0. getSklMp converts
                // the listed cost.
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
                // Only side-0 users consume one of the item, and the count is clamped at 0.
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
                // Type 7 applies one bonus for each partner set in bcmd.exe, chosen from that
                // partner's kind, so several partners stack their bonuses. j counts the partners.
                if (m_nBtl[bcmd.user].en == 0)
                {
                    i = j = 0;
                    while (i < 10)
                    {
                        if ((bcmd.exe & (1 << (i & 31))) != 0)
                        {
                            j++;
                            // Two bonus indices per kind: kind 3 with a target not on side 1 gives
                            // 3*2 + 1 = 7.
                            int kindBase = m_nBtl[i].kind * 2;
                            int variant;
                            // variant is 0 when the first target is on side 1 and 1 otherwise, so
                            // each kind has two variants. Kind 2 with a side-1 target gives index
                            // 4.
                            if (m_nBtl[m_nBtlTgt[0]].en == 1)
                                variant = 0;
                            else
                                variant = 1;
                            int bonus = kindBase + variant;
                            if (bonus == 0)
                            {
                                bcmd.skl.set_stat(7, bcmd.skl.stat_v(7) - 35, 3, 0);
                                bcmd.skl.set_stat(16, bcmd.skl.stat_v(16) - 35, 3, 0);
                            }
                            else if (bonus == 1)
                            {
                                bcmd.skl.set_stat(7, bcmd.skl.stat_v(7) + 50, 3, 0);
                                bcmd.skl.set_stat(16, bcmd.skl.stat_v(16) + 50, 3, 0);
                            }
                            else if (bonus == 2)
                            {
                                bcmd.skl.elm[0] = bcmd.skl.elm[0] + 10;
                                bcmd.skl.elm[1] = bcmd.skl.elm[1] + 10;
                                bcmd.skl.elm[2] = bcmd.skl.elm[2] + 10;
                                bcmd.skl.elm[3] = bcmd.skl.elm[3] + 10;
                            }
                            else if (bonus == 3)
                                bcmd.skl.set_stat(19, 1, bcmd.skl.stat_t(19) + 1, 0);
                            else if (bonus == 4)
                            {
                                bcmd.skl.set_stat(2, 1, 1, 250);
                                bcmd.skl.set_stat(3, 1, 1, 250);
                                bcmd.skl.set_stat(4, 1, 1, 250);
                            }
                            else if (bonus == 5)
                            {
                                bcmd.skl.set_stat(8, bcmd.skl.stat_v(8) + 40, 3, 0);
                                bcmd.skl.set_stat(9, bcmd.skl.stat_v(9) + 50, 3, 0);
                            }
                            else if (bonus == 6)
                            {
                                bcmd.skl.set_stat(6, bcmd.skl.stat_v(6) - 35, 3, 0);
                                bcmd.skl.set_stat(15, bcmd.skl.stat_v(15) - 35, 3, 0);
                            }
                            else if (bonus == 7)
                            {
                                bcmd.skl.set_stat(6, bcmd.skl.stat_v(6) + 50, 3, 0);
                                bcmd.skl.set_stat(15, bcmd.skl.stat_v(15) + 50, 3, 0);
                            }
                            else if (bonus == 8)
                            {
                                bcmd.skl.set_stat(0, 100, 1, 300);
                                bcmd.skl.set_stat(1, 1, 1, 300);
                            }
                            else if (bonus == 9)
                                bcmd.skl.set_stat(21, bcmd.skl.stat_v(21) + 20, 1, 0);
                            else if (bonus == 10)
                                bcmd.skl.wait = bcmd.skl.wait + 500;
                            else if (bonus == 11)
                                bcmd.skl.set_stat(18, bcmd.skl.stat_v(18) + 75, 3, 0);
                        }

                        i = i + 1;
                    }

                    // The SP cost grows with the partner count: -(j+1)*100/4 gives -50 for one
                    // partner and -75 for two.
                    addSp(-(j + 1) * 100 / 4, bcmd.user);
                }

                vcExe(bcmd);
                setStrBuf(m_nSkl[bcmd.kind].nm, 20);
            }
            else if (bcmd.type == 5)
            {
                // Type 5 shows message 67 with the user's name only for side-1 users.
                if (m_nBtl[bcmd.user].en == 1)
                {
                    m_stNameList[0] = m_nBtl[bcmd.user].nm;
                    setStrBuf(fStr(Lang != 0 ? rstr_ja.__rstr__[67] : rstr_en.__rstr__[67]), 20);
                }
            }
            else if (bcmd.type == 6)
            {
                // Type 6 shows message 68 for a side-0 user and 69 for a side-1 user, both with
                // the user's name.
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

            // The cost, stat and message changes above are applied only once, because the state
            // moves on at once.
            m_nEvent = 0x00010502;
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010502)
        {
            // Waits until the messages have cleared; in auto mode it moves on once 10 or fewer
            // remain.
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
                i = 0;
                // 142 is bits 1, 2, 3 and 7, so only command types 1, 2, 3 and 7 play an attack
                // animation.
                if ((1 << (bcmd.type & 31) & 142) != 0)
                {
                    // Maps the skill type to the animation argument: type 0 gives 1, type 1 gives
                    // 2, and any other type gives 0.
                    m_nBtl[bcmd.user].anm_atk(bcmd.skl.type != 0 ? bcmd.skl.type != 1 ? 0 : 2 : 1);
                    if (m_nBtl[bcmd.user].en == 1)
                        i = 1;
                    // The attack voice plays only when the top three bits of rng (mask 224) hold 0
                    // or 1, that is when rng & 224 is 0 or 32.
                    if ((bcmd.skl.rng & 224) < 64)
                        vcBtl(bcmd.user, rnd(2, 4));
                }

                // i stays 0 unless a side 1 attacker animated. BtlCnt then jumps to 11, so the
                // step at 12 comes on the next tick and the wind-up is skipped.
                if (i == 0)
                    BtlCnt = 11;
            }
            else if (BtlCnt == 12)
            {
                // m_nEffTime holds the wait returned by setEff. Type 5 jumps BtlCnt to 20, which
                // brings the damage step closer.
                m_nEffTime = setEff(bcmd);
                if (bcmd.type == 5)
                    BtlCnt = 20;
            }
            else if (BtlCnt > 20 && !(m_nEffTime > 0))
            {
                // Damage runs once BtlCnt passes 20 and the effect wait is no longer positive.
                // Result 1 moves on to the death check, result 2 restarts this state from BtlCnt
                // 0, and any other result calls DmgProc again on the next call.
                i = DmgProc();
                if (i == 1)
                {
                    m_nEvent = 0x00010504;
                    BtlCnt = 0;
                }
                else if (i == 2)
                {
                    BtlCnt = 0;
                }
            }
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010504)
        {
            // bcmd_ keeps this command because bcmd is cleared and refilled for the revival and
            // per-turn states.
            bcmd_.copy(bcmd);
            j = 0;
            // k sums ability 46 over side 0 and is passed to DeadProc.
            i = k = 0;
            while (i < 10)
            {
                if (m_nBtl[i] != null)
                    if (m_nBtl[i].en == 0)
                        k += m_nBtl[i].getAblA(46);
                i = i + 1;
            }

            // The user is checked first. The target loop below skips the user, so DeadProc never
            // runs twice for the same unit.
            if (m_nBtl[bcmd.user].hp <= 0)
            {
                if (DeadProc(bcmd.user, k))
                    j |= 1 << (bcmd.user & 31);
            }

            // Walks the target list up to the first -1 filler. j collects the units for which
            // DeadProc returned true.
            i = 0;
            while (i < 10)
            {
                if (m_nBtlTgt[i] < 0)
                    break;
                if (m_nBtlTgt[i] == bcmd.user)
                {
                    i = i + 1;
                    continue;
                }
                if (m_nBtl[m_nBtlTgt[i]].hp <= 0)
                {
                    if (DeadProc(m_nBtlTgt[i], k))
                        j |= 1 << (m_nBtlTgt[i] & 31);
                }

                i = i + 1;
            }

            // Fallen units go to the revival state 0x00010512 with kind 0, which later returns here to
            // 0x00010505.
            if (j != 0)
            {
                bcmd.init();
                bcmd.etc = j;
                bcmd.kind = 0;
                m_nEvent = 0x00010512;
                BtlCnt = 0;
            }
            else
                m_nEvent = 0x00010505;
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010505)
        {
            // A buff 13 value of exactly 1 has stt[13] set to 2; any value of 2 or more is removed
            // with resetBuf.
            if (m_nBtl[bcmd_.user].getBuft(13) > 0)
                if (m_nBtl[bcmd_.user].getBuft(13) < 2)
                    m_nBtl[bcmd_.user].stt[13] = 2;
                else
                    m_nBtl[bcmd_.user].resetBuf(13);
            j = 0;
            // If the user has buff 0 (damage over time) or buff 14 (regeneration), the user is
            // queued for the per-turn effects in 0x00010510 and 0x00010511.
            if (m_nBtl[bcmd_.user].getBuft(0) > 0 || m_nBtl[bcmd_.user].getBuft(14) > 0)
                j |= 1 << (bcmd_.user & 31);
            if (j != 0)
            {
                bcmd.init();
                bcmd.etc = j;
                BtlCnt = 0;
                m_nEvent = 0x00010510;
            }
            else
                m_nEvent = 0x00010506;
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010506)
        {
            // Skill proficiency applies only to skills used by side-0 users. skl_l holds 5 lines
            // of 5 slots, and i / 5 selects the line counter in sklp.
            if (bcmd_.type == 2 && m_nBtl[bcmd_.user].en == 0)
            {
                chara = m_nChara[m_nBtl[bcmd_.user].kind];
                i = 0;
                while (i < 25)
                {
                    if (chara.skl_l[i] == bcmd_.kind)
                    {
                        // k keeps the counter before the gain so the marker check below can
                        // compare against it.
                        k = chara.sklp[i / 5];
                        chara.sklp[i / 5] = chara.sklp[i / 5] + 1;
                        // The gain is 1 plus the whole hundreds of ability 47, for example 1 +
                        // FloorToInt(150 / 100) = 2.
                        chara.sklp[i / 5] = chara.sklp[i / 5]
                                            + Mathf.FloorToInt(m_nBtl[bcmd_.user].getAblX(47) / 100);
                        j = 0;
                        // j becomes the number of filled slots in this line. The counter is
                        // capped at the last filled slot's threshold.
                        while (j < 5)
                        {
                            if (chara.skl_l[i / 5 * 5 + j] < 0)
                                break;
                            j = j + 1;
                        }

                        // For example, if the line has three filled slots, the counter is capped
                        // at sklp_u of the line's third slot.
                        if (chara.sklp[i / 5] > chara.sklp_u[i / 5 * 5 + j - 1])
                            chara.sklp[i / 5] = chara.sklp_u[i / 5 * 5 + j - 1];
                        j = 0;
                        // j now points at the first slot whose threshold is not yet reached.
                        while (j < 5)
                        {
                            if (chara.skl_l[i / 5 * 5 + j] < 0)
                                break;
                            if (chara.sklp[i / 5] < chara.sklp_u[i / 5 * 5 + j])
                                break;
                            j = j + 1;
                        }

                        // The proficiency marker is shown only when the value before the gain was
                        // still below the cap. The lookup uses slot j-1 of the line.
                        if (k < chara.sklp_u[i / 5 * 5 + j - 1])
                        {
                            tgtPos = getTgtPos(bcmd_.user);
                            setBNum(tgtPos.x, tgtPos.y, -1, 3);
                        }

                        break;
                    }

                    i = i + 1;
                }

                // chkTitGet(7) runs after every skill use by a side-0 user, whether or not the
                // skill was found in skl_l.
                chkTitGet(7);
            }

            // Each living unit adds its pending next value to delay, and next is cleared so it is
            // not counted twice.
            i = 0;
            while (i < 10)
            {
                if (m_nBtl[i] != null)
                    if (m_nBtl[i].hp > 0)
                    {
                        m_nBtl[i].delay = m_nBtl[i].delay + m_nBtl[i].next;
                        m_nBtl[i].next = 0;
                    }

                i = i + 1;
            }

            delEff();
            // The top four bits fall outside the 0x0FFFFFFF mask, so 0x10010600 matches none of
            // the states here and these calls do nothing until m_nEvent changes.
            m_nEvent = 0x10010600;
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010510)
        {
            if (BtlCnt == 1)
            {
                // Raising BtlCnt to 257 puts the state's end at 280, 23 counts after this step.
                BtlCnt += 256;
                i = 0;
                while (i < 10)
                {
                    if ((bcmd.etc & 1 << (i & 31)) != 0 && m_nBtl[i].getBuft(0) != 0)
                    {
                        break;
                    }

                    i = i + 1;
                }

                // If no queued unit has damage over time, the state moves straight to
                // regeneration.
                if (i >= 10)
                {
                    BtlCnt = 0;
                    m_nEvent = 0x00010511;
                }
                else
                {
                    int bonusShown = 0;
                    i = 0;
                    while (i < 10)
                    {
                        if ((bcmd.etc & 1 << (i & 31)) != 0 && m_nBtl[i].getBuft(0) != 0)
                        {
                            k = !m_nBtl[i].chkWeak() ? 0 : 1;
                            // Damage is mhp × rpo × buff 0 value / 10000, for example
                            // 1000*100*10/10000 = 100.
                            j = m_nBtl[i].mhp * m_nBtl[i].rpo * m_nBtl[i].getBuf(0) / 10000;
                            m_nBtl[i].hp = m_nBtl[i].hp - j;
                            if (m_nBtl[i].hp < 0)
                                m_nBtl[i].hp = 0;
                            m_nBtl[i].anm_hit();
                            vcBtl(i, rnd(6, 8));
                            tgtPos = getTgtPos(i);
                            setBNum(tgtPos.x, tgtPos.y, 0, j);
                            // k records whether the unit was already weak before this damage, so
                            // the ability 24 and 25 bonuses fire only when this damage makes it
                            // weak.
                            if (k == 0 && m_nBtl[i].chkWeak())
                            {
                                if (m_nBtl[i].chkAbl(24))
                                {
                                    // Restores a percentage of max MP, for example mmp 200 with
                                    // ability 24 at 25 gives 50, capped at mmp.
                                    j = m_nBtl[i].mmp * m_nBtl[i].getAblA(24) / 100;
                                    m_nBtl[i].mp = m_nBtl[i].mp + j;
                                    if (m_nBtl[i].mp > m_nBtl[i].mmp)
                                        m_nBtl[i].mp = m_nBtl[i].mmp;
                                    setBNum(tgtPos.x, tgtPos.y, 2, j, 16);
                                    bonusShown |= 1;
                                    k = 1;
                                }

                                if (m_nBtl[i].chkAbl(25))
                                {
                                    j = m_nBtl[i].getAblA(25);
                                    // Ability 25 grants its value as SP; bonusShown bit 1 records
                                    // it and bit 0 records the MP gain.
                                    addSp(j, i);
                                    bonusShown |= 2;
                                }
                            }
                        }

                        i = i + 1;
                    }

                    // Shortens the wait before 280 by 10 ticks for each bonus that showed: 10 for
                    // bonusShown 1 or 2, 20 for 3.
                    BtlCnt -= ((bonusShown ^ bonusShown >> 1) & (bonusShown << 1 | 1)) * 10;
                }
            }
            else if (BtlCnt == 280)
            {
                // k is the same side-0 sum of ability 46 that DeadProc receives in state
                // 0x00010504.
                i = k = 0;
                while (i < 10)
                {
                    if (m_nBtl[i] != null)
                        if (m_nBtl[i].en == 0)
                            k += m_nBtl[i].getAblA(46);
                    i = i + 1;
                }

                // j, 0 at every call's start, gathers the units for which DeadProc returns true.
                // Only units that have buff 0 and have dropped to zero HP go through DeadProc.
                i = 0;
                while (i < 10)
                {
                    if ((bcmd.etc & 1 << (i & 31)) != 0 && m_nBtl[i].getBuft(0) != 0 && m_nBtl[i].hp <= 0)
                    {
                        if (DeadProc(i, k))
                            j |= 1 << (i & 31);
                    }

                    i = i + 1;
                }

                // Revival kind 1 marks that this came from damage over time, so the revival state
                // continues to regeneration afterwards.
                if (j != 0)
                {
                    bcmd.init();
                    bcmd.etc = j;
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
                i = 0;
                while (i < 10)
                {
                    // Finds whether any queued unit has regeneration (buff 14); if none does, the
                    // state moves to 0x00010506.
                    if ((bcmd.etc & 1 << (i & 31)) != 0 && m_nBtl[i].getBuft(14) != 0)
                    {
                        break;
                    }

                    i = i + 1;
                }

                if (i >= 10)
                {
                    BtlCnt = 0;
                    m_nEvent = 0x00010506;
                }
                else
                {
                    i = 0;
                    while (i < 10)
                    {
                        if ((bcmd.etc & 1 << (i & 31)) != 0 && m_nBtl[i].getBuft(14) != 0)
                        {
                            // Heals a percentage of max HP, for example mhp 800 with buff 14 at 5
                            // gives 40, capped at mhp.
                            j = m_nBtl[i].mhp * m_nBtl[i].getBuf(14) / 100;
                            m_nBtl[i].hp = m_nBtl[i].hp + j;
                            if (m_nBtl[i].hp > m_nBtl[i].mhp)
                                m_nBtl[i].hp = m_nBtl[i].mhp;
                            tgtPos = getTgtPos(i);
                            setBNum(tgtPos.x, tgtPos.y, 1, j);
                        }

                        i = i + 1;
                    }
                }
            }
            else if (BtlCnt == 24)
            {
                // BtlCnt 24 ends the regeneration display and moves on to 0x00010506.
                BtlCnt = 0;
                m_nEvent = 0x00010506;
            }
        }
        else if ((m_nEvent & 0x0FFFFFFF) == 0x00010512)
        {
            // At BtlCnt 5, each marked unit that has buff 21 comes back. Marked units without buff
            // 21 are left unchanged.
            if (BtlCnt == 5)
            {
                i = 0;
                while (i < 10)
                {
                    if ((bcmd.etc & 1 << (i & 31)) != 0 && m_nBtl[i].getBuft(21) > 0)
                    {
                        // HP is set (not added) to mhp × buff 21 value / 100, for example
                        // 600*50/100 = 300.
                        j = m_nBtl[i].mhp * m_nBtl[i].getBuf(21) / 100;
                        m_nBtl[i].hp = j;
                        if (m_nBtl[i].hp > m_nBtl[i].mhp)
                            m_nBtl[i].hp = m_nBtl[i].mhp;
                        // Each revival uses up one count of buff 21; when the count reaches 0 the
                        // buff is removed.
                        k = m_nBtl[i].getBuft(21);
                        if (--k <= 0)
                            m_nBtl[i].resetBuf(21);
                        else
                            m_nBtl[i].setBuf(21, m_nBtl[i].getBuf(21), k, 0);
                        k = 0;
                        // Clears buffs 0-19 and keeps buffs 20 and 21.
                        while (k < 22)
                        {
                            switch (k)
                            {
                                case 21:
                                case 20:
                                    k = k + 1;
                                    continue;
                            }

                            m_nBtl[i].resetBuf(k);
                            k = k + 1;
                        }

                        tgtPos = getTgtPos(i);
                        setBNum(tgtPos.x, tgtPos.y, 1, j);
                    }

                    i = i + 1;
                }
            }
            else if (BtlCnt >= 20)
            {
                // Kind 1 came from damage over time: bcmd is cleared, and the last user is queued
                // again if it has regeneration, then the state goes to 0x00010511. Kind 0 returns
                // to 0x00010505.
                if (bcmd.kind == 1)
                {
                    bcmd.init();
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
    /// Creates the skill's visual effect, schedules its sounds and returns how long the battle
    /// waits before damage; BtlActProc stores the result in m_nEffTime.
    /// </summary>
    public float setEff(BCmd c)
    {
        // Removes any effect still showing, so only the objects from this call remain in
        // m_nEffObj.
        delEff();
        float result;
        // A negative eff means no effect, no sounds and no wait.
        if (c.skl.eff < 0)
            result = 0;
        else
        {
            // The prefab path is "efect/" followed by the effEx entry for eff.
            GameObject prefab = (GameObject) Resources.Load(
                "efect/" + effEx[c.skl.eff], typeof(GameObject));
            int i = 0;
            int pcnt = 0;
            float wait = 0;
            i = 0;
            // Each of the three sound slots with an id of 0 or more is sent with its delay, se_t
            // divided by 20. DontRequireReceiver means nothing fails when no component handles
            // PlaySndDelay.
            while (i < 3)
            {
                if (c.skl.se[i] >= 0)
                    SendMessage("PlaySndDelay", new SndDlay(c.skl.se[i], c.skl.se_t[i] / 20f),
                        SendMessageOptions.DontRequireReceiver);
                i = i + 1;
            }

            // The wait is dmg_t divided by 20, for example dmg_t 30 gives 1.5.
            wait = c.skl.dmg_t / 20f;
            // A prefab that fails to load still returns the wait, and the sounds have already been
            // sent.
            if (prefab == null)
            {
                result = wait;
            }
            else
            {
                // The effect goes on each target when eff_p is 1 or bits 2-4 of rng (mask 28) are
                // all clear; otherwise a single effect covers the field.
                if (c.skl.eff_p == 1 || (c.skl.rng & 28) == 0)
                {
                    // pcnt counts the side-0 units that have a file slot of 0 or more; the side-0
                    // effects are centered on this row.
                    i = pcnt = 0;
                    while (i < 10)
                    {
                        if (m_nBtl[i] != null)
                            if (m_nBtl[i].en == 0 && m_nBtl[i].file >= 0)
                                pcnt++;
                        i = i + 1;
                    }

                    i = 0;
                    while (i < 10)
                    {
                        if (m_nBtl[i] != null
                            && (c.etc & 1 << (i & 31)) != 0)
                        {
                            m_nEffObj[i] =
                                (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) prefab);
                            if (m_nBtl[i].en == 0)
                            {
                                m_nEffObj[i].transform.parent = Plr.transform;
                                // x = (pcnt-1) × -0.7 + file × 1.4 centers the row: with pcnt 3,
                                // files 0, 1 and 2 sit at -1.4, 0 and 1.4.
                                m_nEffObj[i].transform.localPosition = new Vector3((pcnt - 1) * -0.7f
                                                                                     + m_nBtl[i].file * 1.4f, -0.7f,
                                    4);
                            }
                            else
                            {
                                m_nEffObj[i].transform.parent = m_nBtl[i].go.transform;
                                // Enemy effects are attached to the enemy's object and raised by
                                // the enemy's size: size 0, 1 and 2 give heights 1.3, 1.6 and 2.
                                m_nEffObj[i].transform.localPosition = new Vector3(0,
                                    new float[3] {1.3f, 1.6f, 2}[m_nEne[m_nBtl[i].kind].size], 0);
                            }
                        }

                        i = i + 1;
                    }
                }
                else
                {
                    // Slot 10 holds the single whole-field effect, placed under Plr at depth 7.
                    m_nEffObj[10] =
                        (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) prefab);
                    m_nEffObj[10].transform.parent = Plr.transform;
                    m_nEffObj[10].transform.localPosition = new Vector3(0, 0, 7);
                }

                result = wait;
            }
        }

        return result;
    }

    /// <summary>
    /// Destroys all 11 effect slots, the 10 unit slots and the field slot, and sets each to null,
    /// so a second call finds nothing to destroy.
    /// </summary>
    public void delEff()
    {
        int i = 0;
        i = 0;
        while (i < 11)
        {
            if (m_nEffObj[i] != null)
            {
                UnityEngine.Object.Destroy(m_nEffObj[i]);
                m_nEffObj[i] = null;
            }

            i = i + 1;
        }
    }

    /// <summary>
    /// Plays clip v of the speaking party member's 14-clip bank (2-4 attack, 6-8 hit, 9 down, 10
    /// support, 11 thanks, 12-13 victory). Enemies have no voice.
    /// </summary>
    public virtual void vcBtl(int n, int v)
    {
        // The clip index is kind × 14 + v, for example kind 2 saying clip 10 plays index 38.
        if (m_nBtl[n] != null && m_nBtl[n].en == 0)
            playV(m_nBtl[n].kind * 14 + v);
    }

    /// <summary>
    /// The EXE line of a party user from its 8-clip bank (from index 154): clip 0 alone, clip 1+k
    /// with the partner of character k (the first one set in c.exe).
    /// </summary>
    public virtual void vcExe(BCmd c)
    {
        int clip = 0;
        int i = 9;
        // The scan runs from 9 down to 0, so the last assignment comes from the lowest set bit.
        // For example, with exe bits 3 and 5 set, unit 3's kind decides the clip.
        while (i >= 0)
        {
            if ((c.exe & (1 << i)) != 0)
                clip = m_nBtl[i].kind + 1;
            i = i - 1;
        }

        // Only side-0 users speak, for example user kind 1 with a partner of kind 2 plays 154 + 8
        // + 3 = 165.
        if (m_nBtl[c.user].en == 0)
            playV(154 + m_nBtl[c.user].kind * 8 + clip);
    }

    /// <summary>
    /// Ability points of type tp character c holds: its slotted jewels' values, plus the threshold
    /// of an ability its weapon or accessories carry.
    /// </summary>
    public virtual int getCAblP(int c, int tp)
    {
        // Sums points from two sources: the jewels in the character's wsln weapon slots, then the
        // ability on the weapon and the two accessories.
        CPara ch = m_nChara[c];
        int i = 0;
        int j = 0;
        int pt = 0;
        // A slot counts only if it holds an item that has a jewel (jem of 0 or more); each of the
        // jewel's three entries whose type matches adds its value.
        while (i < ch.wsln)
        {
            if (ch.wslot[i] >= 0 && m_nItem[ch.wslot[i]].jem >= 0)
            {
                JPara jem = m_nJem[m_nItem[ch.wslot[i]].jem];
                for (j = 0; j < 3; j++)
                    if (jem.tp[j] == tp)
                        pt += jem.v[j];
            }

            i = i + 1;
        }

        for (i = 0; i < 3; i++)
        {
            // getWEQ is used as an equipment index directly, while acc0 and acc1 are item indices
            // turned into equipment through m_nItem[].eq. A negative value means nothing is
            // equipped.
            j = i == 0 ? ch.getWEQ() : (i == 1 ? ch.acc0 : ch.acc1);
            if (i > 0 && j >= 0)
                j = m_nItem[j].eq;
            // The equipment must have an ability (abl of 0 or more) of the matching type; its p
            // value is added.
            if (j >= 0 && m_nEq[j].abl >= 0 && m_nAbl[m_nEq[j].abl].tp == tp)
                pt += m_nAbl[m_nEq[j].abl].p;
        }

        return pt;
    }

    /// <summary>
    /// The highest threshold p among the abilities of type tp: points above it are wasted.
    /// </summary>
    public virtual int getMAblP(int tp)
    {
        int i = 0;
        int max = 0;
        // Scans all 200 ability entries, skipping nulls. The result is 0 when no ability of type
        // tp has a positive p.
        while (i < 200)
        {
            if (m_nAbl[i] != null && m_nAbl[i].tp == tp && m_nAbl[i].p > max)
                max = m_nAbl[i].p;
            i = i + 1;
        }

        return max;
    }
}

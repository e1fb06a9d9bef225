/*
 * Runs the player's and the enemies' command choice in battle. PC_CmdProc is a state machine keyed
 * on m_nEvent. It reads the kes and ker input bits and the cBtn touch checks, keeps menu, list,
 * target and input-sequence cursors in m_nCursor[0..3], and once a choice is complete fills bcmd,
 * sets m_nEvent to 0x00010501 and zeroes BtlCnt. Target picking for both sides goes through
 * getFstTgt and setBtlTgt, which share m_nCursor[2] with setBtlTgtProc and tchBtlTgt. chkBtlSklUse
 * and chkBtlItemUse decide whether a choice is allowed. ActRate must run first, because it puts
 * the acting unit in m_nCursor[0].x, which every command routine reads.
 */
using UnityEngine;

public partial class Master : MonoBehaviour
{
    /// <summary>
    /// Each call handles one pass of input for the current state. Backing out (the 0x00010020 kes
    /// bits, sound 1) always returns to the state that led here, and a finished choice always
    /// leaves through state 0x00010501, so the states form a chain rooted at the top menu
    /// 0x00010401.
    /// </summary>
    public virtual void PC_CmdProc()
    {
        // i and j are shared scratch across branches. The level state below reads i after its
        // touch loop, so its value there depends on whether that loop ran.
        int i = 0, j = 0;
        int px = m_nCursor[0].x;
        // ch is the acting unit's character data, reached through m_nBtl[px].kind. Its skill list,
        // skill levels and skl_exe feed the skill rows.
        CPara ch = m_nChara[m_nBtl[px].kind];
        // Only the low 28 bits of m_nEvent are compared, so flags held in the top four bits don't
        // change which state runs.
        if ((m_nEvent & 0x0FFFFFFF) == 0x00010401) {
            // row keeps the menu position from before the input, so that a move can refresh the
            // preview at the end of this branch.
            int row = m_nCursor[0].y;
            // The 0x40 kes bit skips the menu entirely: m_bAuto is set and PC_AutoProc issues a
            // plain attack at once.
            if (((kes & 0x00000040) != 0U)) {
                playSE(0);
                m_bAuto = (true);
                PC_AutoProc();
            } else if ((((kes & 0x00000010) != 0U) || cBtn4((m_nCursor[0].y)))) {
                switch (m_nCursor[0].y)
                {
                    case 0:
                    {
                        // Row 0, attack. The range comes from the unit's normal attack skill. With
                        // no valid target, sound 1 plays and the menu stays.
                        m_nCursor[2].y = getAtkRange(px);
                        if (((getFstTgt(px, 2)))) {
                            playSE(0);
                            m_nEvent = (0x00010402);
                        } else {
                            playSE(1);
                        }
                        break;
                    }
                    case 1:
                    {
                        playSE(0);
                        m_nCursor[1].x = m_nCursor[1].y = m_nCursor[1].my = 0;
                        // Row 1, items. m_nBuf lists the indices of items that are held, non-null,
                        // have the us bit 2 and have a skill, in index order; my counts them.
                        m_nBuf = new int[200];
                        i = 0;
                        for (; i < 200; ++i) {
                            if (m_nItemHave[i] > 0 && m_nItem[i] != null && (m_nItem[i].us&2) != 0 && m_nItem[i].skl >= 0) {
                                m_nBuf[m_nCursor[1].my++] = i;
                            }
                        }
                        // mx is my - 4, at least 1. For example, 8 usable items give 4 and 3 give
                        // 1.
                        m_nCursor[1].mx = m_nCursor[1].my - 5 + 1;
                        if (m_nCursor[1].mx<1) {
                            m_nCursor[1].mx = 1;
                        }
                        m_nEvent = (0x00010403);
                        // On an empty list m_nBuf[0] is still 0 from the fresh array, so the
                        // preview names item 0. Confirming is blocked by the my > 0 check in state
                        // 0x00010403.
                        setND(px, 3, m_nBuf[ m_nCursor[1].y ]);
                        break;
                    }
                    case 2:
                    {
                        // Row 2 uses the first skill of type 3; Ene_CmdProc maps guard to the same
                        // type. If no such skill or no target exists, nothing happens, not even a
                        // sound.
                        i = 0;
                        for (; i < 400; ++i) {
                            if (m_nSkl[i] != null && m_nSkl[i].type ==3) {
                                break;
                            }
                        }
                        if ((i < 400)) {
                            m_nCursor[2].y = m_nSkl[i].rng;
                            if (((getFstTgt(px, 2)))) {
                                playSE(0);
                                // There is no target step here: the command type 5 is issued with
                                // the first target found and the mask in m_nCursor[2].mx.
                                bcmd.init();
                                bcmd.user= px;
                                bcmd.type= 5;
                                bcmd.kind= i;
                                bcmd.tgt= m_nCursor[2].x;
                                bcmd.etc= m_nCursor[2].mx;
                                bcmd.setskl( m_nSkl[ i ] );
                                m_nEvent = (0x00010501);
                                BtlCnt = (0);
                            }
                        }
                        break;
                    }
                    case 3:
                    {
                        // Row 3, swap. It counts en 0 units off the timeline (file < 0), then
                        // fills an m_nBuf of exactly that size in a second pass. With none, sound
                        // 1 plays.
                        m_nCursor[1].mx = 0;
                        i = 0;
                        for (; i < 10; ++i) {
                            if (m_nBtl[i] != null && m_nBtl[i].en ==0 && m_nBtl[i].file <0) {
                                m_nCursor[1].mx = m_nCursor[1].mx + 1;
                            }
                        }
                        if ((m_nCursor[1].mx > 0)) {
                            playSE(0);
                            m_nBuf = new int[m_nCursor[1].mx];
                            i = m_nCursor[1].mx = 0;
                            for (; i  < 10; ++i) {
                                if (m_nBtl[i] != null && m_nBtl[i].en ==0 && m_nBtl[i].file <0) {
                                    m_nBuf[m_nCursor[1].mx] = i;
                                    ++m_nCursor[1].mx;
                                }
                            }
                            m_nCursor[1].x = 0;
                            m_nEvent = (0x00010405);
                        } else {
                            playSE(1);
                        }
                        break;
                    }
                    case 4:
                    {
                        // Row 4, skills. mx counts the leading entries of ch.skl up to 5 and stops
                        // at the first negative one, so skills after a gap are not listed.
                        // setRLF(22) here is undone by resetRLF(22) on backing out or on issuing
                        // the skill.
                        m_nCursor[1].mx = 0;
                        for (; m_nCursor[1].mx < 5; ++m_nCursor[1].mx) {
                            if ((ch.skl[m_nCursor[1].mx] < 0)) {
                                break;
                            }
                        }
                        if ((m_nCursor[1].mx > 0)) {
                            playSE(0);
                            m_nCursor[1].x = 0;
                            m_nEvent = (0x00010406);
                            setND(px, 2, ch.skl[m_nCursor[1].x]);
                            setRLF(22);
                            readRLF();
                        } else {
                            playSE(1);
                        }
                        break;
                    }
                    case 5:
                    {
                        // Row 5 needs at least 25 SP, since m_nSp/25 is integer division (49 gives
                        // 1, 50 gives 2), and skl_exe must be usable. m_nBuf then collects every
                        // en 0 unit on the timeline.
                        if (1 <= m_nSp/25 && chkBtlSklUse(px, ch.skl_exe)) {
                            playSE(0);
                            m_nBuf = new int[6];
                            m_nCursor[1].mx = 0;
                            i = 0;
                            for (; i  < 10; ++i) {
                                if (m_nBtl[i] != null && m_nBtl[i].en ==0 && m_nBtl[i].file >=0) {
                                    m_nBuf[m_nCursor[1].mx] = i;
                                    ++m_nCursor[1].mx;
                                }
                            }
                            // With one such unit or under 50 SP, member picking is skipped. etc
                            // stays 0 (no partners) and the flow goes straight to target choice in
                            // 0x00010409. Backing out of 0x00010409 repeats this test.
                            if (((m_nCursor[1].mx <= 1 || 2 > m_nSp/25))) {
                                m_nBuf = (null);
                                m_nCursor[1].etc = (0);
                                m_nCursor[2].y = m_nSkl[ ch.skl_exe ].rng;
                                getFstTgt(px, 2);
                                m_nEvent = (0x00010409);
                            } else {
                                // Orders m_nBuf so that slot i holds the unit whose file is i.
                                // Setting j to mx ends the inner loop after one swap. Example:
                                // units [3,0,5] with files 2,0,1 become [0,3,5] at i=0, then
                                // [0,5,3] at i=1.
                                i = 0;
                                for (; i  < m_nCursor[1].mx - 1; ++i) {
                                    j = i + 1;
                                    for (; j  < m_nCursor[1].mx; ++j) {
                                        if ((m_nBtl[ m_nBuf[ j ] ].file == i)) {
                                            // XOR swap of two slots. It is valid here because j is
                                            // always greater than i, so the slots differ.
                                            m_nBuf[j] = (m_nBuf[j])^(m_nBuf[i]);
                                            m_nBuf[i] = (m_nBuf[i])^(m_nBuf[j]);
                                            m_nBuf[j] = (m_nBuf[j])^(m_nBuf[i]);
                                            j = m_nCursor[1].mx;
                                        }
                                    }
                                }
                                // The cursor starts on the first entry that is not the user. From
                                // here on, etc is a bit mask of chosen partners keyed by unit
                                // index.
                                m_nCursor[1].x = m_nCursor[1].etc = 0;
                                while (m_nBuf[ m_nCursor[1].x ] == px) {
                                    ++m_nCursor[1].x;
                                }
                                m_nEvent = (0x00010408);
                            }
                        } else {
                            playSE(1);
                        }
                        break;
                    }
                    case 6:
                    {
                        // Row 6 is allowed only when BtlType is 0 or 2; otherwise sound 1 plays.
                        // It uses the first type 4 skill, the type Ene_CmdProc uses for fleeing.
                        if (((BtlType==0 || BtlType==2))) {
                            i = 0;
                            for (; i < 400; ++i) {
                                if (m_nSkl[i] != null && m_nSkl[i].type ==4) {
                                    break;
                                }
                            }
                            if ((i < 400)) {
                                m_nCursor[2].y = m_nSkl[i].rng;
                                if (((getFstTgt(px, 2)))) {
                                    playSE(0);
                                    bcmd.init();
                                    bcmd.user= px;
                                    bcmd.type= 6;
                                    bcmd.kind= i;
                                    bcmd.tgt= m_nCursor[2].x;
                                    bcmd.etc= m_nCursor[2].mx;
                                    bcmd.setskl( m_nSkl[ i ] );
                                    m_nEvent = (0x00010501);
                                    BtlCnt = (0);
                                }
                            }
                        } else {
                            playSE(1);
                        }
                        break;
                    }
                }
            } else if ((((ker & 0x00000004) != 0U))) {
                playSE(2);
                int dir = m_nCursor[0].y;
                m_nCursor[0].y = dir == 0 ? 
                                 (1) : dir == 1 || dir == 2 ? 
                                 (3) : (dir == 3 ? 6 : (dir == 6 ? 4 : 0));
            } else if ((((ker & 0x00000008) != 0U))) {
                // Right walks the same ring backwards: 0 goes to 4, 5 goes to 6, 6 goes to 3, and
                // 3 goes to 1.
                playSE(2);
                int dir = m_nCursor[0].y;
                m_nCursor[0].y = dir == 0 ? 
                                 (4) : dir == 4 || dir == 5 ? 
                                 (6) : (dir == 6 ? 3 : (dir == 3 ? 1 : 0));
            } else if ((((ker & 0x00000003) != 0U))) {
                // Up or down only flips within a pair: 3 - dir swaps 1 and 2, and 9 - dir swaps 4
                // and 5. Rows 0, 3 and 6 stay put.
                playSE(2);
                int dir = m_nCursor[0].y;
                m_nCursor[0].y = dir == 1 || dir == 2 ? 
                                 (3 - dir) : (dir == 4 || dir == 5 ? 9 - dir : dir);
            } else {
                // A touch on another row (cBtn2) only moves the focus. Confirming needs cBtn4 on
                // the focused row.
                for (i = 0; i < 7; ++i) {
                    if (i != m_nCursor[0].y) {
                        if (cBtn2(i)) {
                            playSE(2);
                            m_nCursor[0].y = i;
                            break;
                        }
                    }
                }
            }
            // The preview's second setND argument follows the command type: rows 0, 2 and 6 issue
            // types 1, 5 and 6. Row 5 shows its skl_exe skill as type 2.
            if (row != m_nCursor[0].y) {
                if ((m_nCursor[0].y == 0)) {
                    setND(px, 1, -1);
                } else if ((m_nCursor[0].y == 2)) {
                    setND(px, 5, -1);
                } else if ((m_nCursor[0].y == 5)) {
                    setND(px, 2, ch.skl_exe);
                } else if ((m_nCursor[0].y == 6)) {
                    setND(px, 6, -1);
                } else {
                    setND(px, 0, -1);
                }
            }
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010402) {
            // Attack target state. A confirm or tchBtlTgt issues type 1 with the unit's skl_atk;
            // any other input goes to setBtlTgtProc to move the focus.
            if (((kes & 0x00010020) != 0U)) {
                playSE(1);
                m_nEvent = (0x00010401);
            } else if ((kes & 0x00000010) != 0U || tchBtlTgt(2)) {
                playSE(0);
                bcmd.init();
                bcmd.user= px;
                bcmd.type= 1;
                bcmd.tgt= m_nCursor[2].x;
                bcmd.etc= m_nCursor[2].mx;
                bcmd.setskl( m_nSkl[ m_nBtl[px].skl_atk ] );
                m_nEvent = (0x00010501);
                BtlCnt = (0);
            } else {
                setBtlTgtProc();
            }
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010403) {
            // sk remembers the focused item, so the preview refreshes only on a change. The m_nBuf
            // null test skips that after backing out has cleared the buffer.
            int sk = m_nBuf[ m_nCursor[1].y ];
            // The touch id is the list row y minus x, that is, relative to m_nCursor[1].x.
            if ((kes & 0x00000010) != 0U || cBtn4(m_nCursor[1].y - m_nCursor[1].x)) {
                // A failure at any step (empty list, item unusable, no target) leaves the state
                // unchanged, and the check after this block then plays sound 1.
                if ((m_nCursor[1].my > 0)) {
                    i = m_nBuf[ m_nCursor[1].y ];
                    if (chkBtlItemUse(px, i)) {
                        m_nCursor[2].y = m_nSkl[ m_nItem[i].skl ].rng;
                        if (((getFstTgt(px, 2)))) {
                            playSE(0);
                            m_nEvent = (0x00010404);
                        }
                    }
                }
                if ((m_nEvent != 0x00010404)) {
                    playSE(1);
                }
            } else if ((((kes & 0x00010020) != 0U))) {
                playSE(1);
                m_nBuf = (null);
                m_nEvent = (0x00010401);
                setND(px, 0, -1);
            } else if ((((ker & 0x0000000F) != 0U))) {
                playSE(2);
                ListCursorProc(1, 5);
            } else {
                ListTouchProc(1, 5, 348);
            }
            if (m_nBuf != null && sk != m_nBuf[ m_nCursor[1].y ]) {
                setND(px, 3, m_nBuf[ m_nCursor[1].y ]);
            }
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010404) {
            if (((kes & 0x00010020) != 0U)) {
                playSE(1);
                m_nEvent = (0x00010403);
            } else if ((kes & 0x00000010) != 0U || tchBtlTgt(2)) {
                playSE(0);
                bcmd.init();
                bcmd.user= px;
                // Type 3 carries the item index as kind, and the skill is the item's skl.
                bcmd.type= 3;
                bcmd.kind= m_nBuf[ m_nCursor[1].y ];
                bcmd.tgt= m_nCursor[2].x;
                bcmd.etc= m_nCursor[2].mx;
                bcmd.setskl( m_nSkl[ m_nItem[bcmd.kind].skl ] );
                m_nEvent = (0x00010501);
                BtlCnt = (0);
            } else {
                setBtlTgtProc();
            }
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010405) {
            if (((kes & 0x00010020) != 0U)) {
                playSE(1);
                m_nBuf = (null);
                m_nEvent = (0x00010401);
            } else if ((kes & 0x00000010) != 0U || cBtn4(m_nCursor[1].x)) {
                // Only a reserve with hp above 0 can come in; a fallen one plays sound 1.
                if ((m_nBtl[m_nBuf[m_nCursor[1].x]].hp > 0)) {
                    playSE(0);
                    BPara bp = null;
                    // The incoming member takes the active member's file slot and the outgoing one
                    // loses its slot (-1). The two array entries are then exchanged, so index px
                    // now holds the newcomer, and the top menu comes back for it.
                    m_nBtl[m_nBuf[m_nCursor[1].x]].file = m_nBtl[px].file;
                    m_nBtl[px].file = -1;
                    m_nBtl[px].next = (0);
                    bp = m_nBtl[m_nBuf[m_nCursor[1].x]];
                    m_nBtl[m_nBuf[m_nCursor[1].x]] = m_nBtl[px];
                    m_nBtl[px] = bp;
                    m_nBuf = (null);
                    m_nEvent = (0x00010401);
                    setND(px, 0, -1);
                } else {
                    playSE(1);
                }
            } else if ((((ker & 0x0000000C) != 0U))) {
                playSE(2);
                // Adding mx - 1 modulo mx steps back one place with wrap. For example, with mx 3,
                // left from 0 gives 2 and right gives 1.
                m_nCursor[1].x = (m_nCursor[1].x + (((ker & 0x00000008) == 0) ?                 (m_nCursor[1].mx - 1) : 1)) % 
                                 (m_nCursor[1].mx);
            } else {
                for (i = 0; i < m_nCursor[1].mx; ++i) {
                    if (i != m_nCursor[1].x) {
                        if (cBtn2(i)) {
                            playSE(2);
                            m_nCursor[1].x = i;
                            break;
                        }
                    }
                }
            }
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010406) {
            // Skill list state. sk drives the preview refresh at the end of the branch.
            int sk = ch.skl[m_nCursor[1].x];
            if (((kes & 0x00010020) != 0U)) {
                playSE(1);
                m_nEvent = (0x00010401);
                setND(px, 0, -1);
                resetRLF(22);
                readRLF();
            } else if ((kes & 0x00000010) != 0U || cBtn4(m_nCursor[1].x)) {
                i = ch.skl[m_nCursor[1].x];
                if (chkBtlSklUse(px, i)) {
                    m_nCursor[2].y = m_nSkl[i].rng;
                    if (((getFstTgt(px, 2)))) {
                        playSE(0);
                        // Counts the usable levels of skill slot x. skl_l and sklp_u hold five
                        // entries per slot at 5*x+level, and a level counts while its skill id is
                        // 0 or more and sklp[x] reaches its threshold. Example: sklp 30 with
                        // thresholds 0, 20, 50 gives my 2.
                        m_nCursor[1].my = 0;
                        while (m_nCursor[1].my <5) {
                            if ((ch.skl_l[5 * m_nCursor[1].x + m_nCursor[1].my] < 0)) {
                                break;
                            }
                            if ((ch.sklp[m_nCursor[1].x] < ch.sklp_u[5 * m_nCursor[1].x + m_nCursor[1].my])) {
                                break;
                            }
                            ++m_nCursor[1].my;
                        }
                        m_nCursor[1].y = 0;
                        m_nCursor[1].etc = (0);
                        // With b_shield and more than one level, etc 1 starts the next state in
                        // level-choosing mode; etc 0 starts it in target mode.
                        if (b_shield && m_nCursor[1].my > 1) {
                            m_nCursor[1].etc = (1);
                        }
                        setRLF(17);
                        setRLF(18);
                        readRLF();
                        m_nEvent = (0x00010407);
                    }
                }
                // Sound 1 plays whenever the skill was unusable or had no target, since the state
                // then did not advance.
                if ((m_nEvent != 0x00010407)) {
                    playSE(1);
                }
            } else if ((((ker & 0x0000000C) != 0U))) {
                playSE(2);
                m_nCursor[1].x = (m_nCursor[1].x + (((ker & 0x00000008) == 0) ?                 (m_nCursor[1].mx - 1) : 1)) % 
                                 (m_nCursor[1].mx);
            } else {
                for (i = 0; i < m_nCursor[1].mx; ++i) {
                    if (i != m_nCursor[1].x) {
                        if (cBtn2(i)) {
                            playSE(2);
                            m_nCursor[1].x = i;
                            break;
                        }
                    }
                }
            }
            if ((sk != ch.skl[m_nCursor[1].x])) {
                setND(px, 2, ch.skl[m_nCursor[1].x]);
            }
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010407) {
            // Level state. Up or down toggles etc between level mode (1) and target mode (0), but
            // only when there is more than one level.
            int sk = ch.skl_l[5 * m_nCursor[1].x + m_nCursor[1].y];
            if (((kes & 0x00010020) != 0U)) {
                playSE(1);
                m_nEvent = (0x00010406);
                setND(px, 2, ch.skl[ m_nCursor[1].x ]);
                resetRLF(17);
                resetRLF(18);
                readRLF();
            } else if ((((kes & 0x00000003) != 0U))) {
                if ((m_nCursor[1].my > 1)) {
                    playSE(2);
                    m_nCursor[1].etc ^= 1;
                }
            } else 
                if ((((m_nCursor[1].etc == 1) && ((kes & 0x00000010) != 0U)) && b_shield)) {
                    playSE(0);
                    m_nCursor[1].etc = (0);
                } else if ((((m_nCursor[1].etc == 0 && ((kes & 0x00000010) != 0U)) || tchBtlTgt(2)))) {
                    int n = ch.skl_l[5 * m_nCursor[1].x + m_nCursor[1].y];
                    if (chkBtlSklUse(px, n)) {
                        playSE(0);
                        bcmd.init();
                        bcmd.user= px;
                        bcmd.type= 2;
                        bcmd.kind= n;
                        bcmd.tgt= m_nCursor[2].x;
                        bcmd.etc= m_nCursor[2].mx;
                        bcmd.setskl( m_nSkl[ bcmd.kind ] );
                        m_nEvent = (0x00010501);
                        BtlCnt = (0);
                        resetRLF(17);
                        resetRLF(18);
                        resetRLF(22);
                        readRLF();
                    } else {
                        playSE(1);
                    }
                } else 
                    if ((m_nCursor[1].etc == 1 && (ker & 0x0000000C) != 0U) || cBtn1(30) || cBtn1(31)) {
                        playSE(2);
                        m_nCursor[1].y = (m_nCursor[1].y + ((((ker & 0x00000008) == 0) && cBtn1(31) == false) ?                         (m_nCursor[1].my - 1) : 1)) % 
                                         (m_nCursor[1].my);
                        // A new level can have a new range, so targets are rebuilt. f 0 keeps the
                        // focused target if it is still valid.
                        m_nCursor[2].y = m_nSkl[ ch.skl_l[ 5 * m_nCursor[1].x + m_nCursor[1].y ] ].rng;
                        setBtlTgt(px, 2, 0);
                    } else {
                        if ((m_nCursor[1].my > 1)) {
                            for (i = 0; i  < m_nCursor[1].my; ++i) {
                                if (i != m_nCursor[1].y) {
                                    if (cBtn2(20 + i)) {
                                        playSE(2);
                                        m_nCursor[1].y = i;
                                        m_nCursor[2].y = m_nSkl[ ch.skl_l[ 5 * m_nCursor[1].x + m_nCursor[1].y ] ].rng;
                                        setBtlTgt(px, 2, 0);
                                        break;
                                    }
                                }
                            }
                        }
                        // i reaching my means no level button (20+i) was hit. When my is 1 or less
                        // the loop is skipped and i is stale, so the second test covers that case.
                        if ((i >= m_nCursor[1].my || m_nCursor[1].my <= 1)) {
                            setBtlTgtProc();
                        }
                    }
            if ((sk != ch.skl_l[5 * m_nCursor[1].x + m_nCursor[1].y])) {
                setND(px, 2, ch.skl_l[5 * m_nCursor[1].x + m_nCursor[1].y]);
            }
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010408) {
            // Partner state. A negative x means the cursor sits on the proceed button, stored as
            // ~index: 2 ^ -1 is -3, and -3 ^ -1 is 2 again.
            if (((kes & 0x00010020) != 0U)) {
                playSE(1);
                m_nBuf = (null);
                m_nEvent = (0x00010401);
            } else if ((m_nCursor[1].x >= 0 && (kes & 0x00000010) != 0U) || cBtn4(m_nCursor[1].x)) {
                if (chkCmdable(m_nBuf[ m_nCursor[1].x ])) {
                    bool r = false;
                    // Adding a partner is allowed while the chosen count j plus 1 is under
                    // m_nSp/25. For example, 75 SP gives 3, so at most two partners. Removing one
                    // plays sound 1 but still clears its bit. j counts set bits among the low mx
                    // bits of etc.
                    if (((m_nCursor[1].etc & (1 << (m_nBuf[m_nCursor[1].x] & 0x1F))) == 0)) {
                        i = j = 0;
                        for (; i < m_nCursor[1].mx; ++i) {
                            if (((m_nCursor[1].etc & (1 << (i & 0x1F))) != 0)) {
                                ++j;
                            }
                        }
                        if (j + 1 < m_nSp/25) {
                            playSE(0);
                            r = true;
                        } else {
                            playSE(1);
                        }
                    } else {
                        playSE(1);
                        r = true;
                    }
                    if ((r)) {
                        m_nCursor[1].etc = (m_nCursor[1].etc ^ (1 << (m_nBuf[m_nCursor[1].x] & 0x1F)));
                    }
                } else {
                    playSE(1);
                }
            } else if ((m_nCursor[1].x < 0 && (kes & 0x00000010) != 0U) || cBtn4(10)) {
                playSE(0);
                m_nCursor[2].y = m_nSkl[ ch.skl_exe ].rng;
                getFstTgt(px, 2);
                m_nEvent = (0x00010409);
            } else 
                if ((((kes & 0x00000003) != 0U))) {
                    // The test is (x >= 0) XOR down. Up moves from a member to proceed, down moves
                    // from proceed back to a member, and the other two cases do nothing.
                    if (((m_nCursor[1].x >= 0) ^ !(((kes & 0x00000002) == 0)))) {
                        playSE(2);
                        m_nCursor[1].x = m_nCursor[1].x ^ -1;
                    }
                } else if ((((ker & 0x0000000C) != 0U))) {
                    playSE(2);
                    // Coming from proceed restores the index first. The loop then skips the user's
                    // own entry. mx is at least 2 in this state, so another entry always exists.
                    if (m_nCursor[1].x < 0)
                        m_nCursor[1].x ^= -1;
                    
                    for (;;) {
                        m_nCursor[1].x = (m_nCursor[1].x + (((ker & 0x00000008) == 0) ?                         (m_nCursor[1].mx - 1) : 1)) % 
                                         (m_nCursor[1].mx);
                        if ((m_nBuf[ m_nCursor[1].x ] != px)) {
                            break;
                        }
                    }
                } else {
                    for (i = 0; i < m_nCursor[1].mx; ++i) {
                        if (i != m_nCursor[1].x) {
                            if (cBtn2(i) && m_nBuf[ i ] != px) {
                                playSE(2);
                                m_nCursor[1].x = i;
                                break;
                            }
                        }
                    }
                    // A touch on button 10 selects proceed, but only when no member button was hit
                    // this pass.
                    if (i >= m_nCursor[1].mx && m_nCursor[1].x >= 0 && cBtn2(10)) {
                        playSE(2);
                        m_nCursor[1].x ^= -1;
                    }
                }
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010409) {
            if (((kes & 0x00010020) != 0U)) {
                playSE(1);
                if ((m_nCursor[1].mx <= 1 ||2 > m_nSp / 25)) {
                    m_nEvent = (0x00010401);
                } else {
                    m_nEvent = (0x00010408);
                }
            } else if ((kes & 0x00000010) != 0U || tchBtlTgt(2)) {
                playSE(0);
                m_nEvent = (0x0001040A);
                // The input window lasts 5 seconds plus getAblA(39) of the acting unit.
                // m_nCursor[3].x packs two signed 16-bit halves, both 100 here. The low half is
                // the power percent, and the high half follows it.
                ExeTimeInit = ExeTime = 5.0f + m_nBtl[m_nCursor[0].x].getAblA(39);
                m_nCursor[3].x = 100*65536 + 100;
                m_nCursor[3].mx = 0;
                m_nCursor[3].y = 0;
                m_nCursor[3].my = 0;
                BtlCnt = 0;
                setRLF(12);
                setRLF(13);
                readRLF();
            } else 
                setBtlTgtProc();
        } else if ((m_nEvent & 0x0FFFFFFF) == 0x0001040A) {
            // BtlCnt below 1024 means input is running, and 1024 ends it. Values 1024 to 1033
            // match neither branch, so the command is built only once BtlCnt reaches 1034.
            if (((BtlCnt < 1024))) {
                // Input ends on the 0x20 kes bit (with sound 0) or when ExeTime has run out.
                if ((((kes & 0x00000020) != 0U) || !(ExeTime>=0))) {
                    if (((kes & 0x00000020) != 0U))
                        playSE(0);
                    BtlCnt = (1024);
                } else {
                    // When BtlCnt is 1, the next pattern is chosen from m_nEx, aiming at a length
                    // one longer than before (my). If no pattern has that exact length, my moves
                    // one step toward the longest and the search repeats. Example: lengths {3,5}
                    // and my 4 become my 5.
                    if ((BtlCnt == 1)) {
                        m_nCursor[3].my++;
                        m_nCursor[3].mx = -1;
                        while ((m_nCursor[3].mx < 0)) {
                            j = i = 0;
                            for (; i < 20; ++i) {
                                if (m_nEx[i] != null) {
                                    if ((j < m_nEx[i].len()))
                                        j = m_nEx[i].len();
                                    
                                    if ((m_nEx[i].len() == m_nCursor[3].my)) {
                                        break;
                                    }
                                }
                            }
                            if ((i >= 20)) {
                                if ((j < m_nCursor[3].my)) {
                                    m_nCursor[3].my--;
                                } else {
                                    m_nCursor[3].my++;
                                }
                            } else {
                                j = i = 0;
                                for (; i < 20; ++i)
                                    if (m_nEx[i] != null && m_nEx[i].len() == m_nCursor[3].my)
                                        j++;
                                
                                // Among the patterns of length my, the j-- countdown picks the one
                                // whose order matches the drawn number. mx stores its index and y
                                // restarts at its first point.
                                j = rnd(j-1);
                                i = 0;
                                for (; i < 20; ++i) {
                                    if (m_nEx[i] != null && m_nEx[i].len() == m_nCursor[3].my) {
                                        if ((j-- == 0)) {
                                            break;
                                        }
                                    }
                                }
                                m_nCursor[3].mx = i;
                            }
                        }
                        m_nCursor[3].y = 0;
                    }
                    i = 0;
                    // i becomes 1 when this pass's direction matches the pattern. At point 0 any
                    // direction counts.
                    if ((((ker & 0x0000000F) != 0U))) {
                        if ((m_nCursor[3].y == 0)) {
                            i = 1; // どこでもいいですよ
                        } else if ((m_nCursor[3].y < m_nEx[m_nCursor[3].mx].len())) {
                            // The angle of the segment from point y-1 to y, in degrees, from
                            // Atan2(dy, dx). The accepted ranges are right -60 to 60, left beyond
                            // ±120, up -150 to -30 and down 30 to 150. The ranges overlap, so 45
                            // accepts both right and down.
                            float ang = Mathf.Atan2(m_nEx[m_nCursor[3].mx].p[m_nCursor[3].y].y - m_nEx[m_nCursor[3].mx].p[m_nCursor[3].y-1].y,m_nEx[m_nCursor[3].mx].p[m_nCursor[3].y].x - m_nEx[m_nCursor[3].mx].p[m_nCursor[3].y-1].x) * 180 / 3.1415926535897932f;
                            if (!(ang <= -60 || ang >= 60)) {
                                if ((((ker & 0x00000008) != 0U))) {
                                    // 右
                                    i = 1;
                                }
                            }

                            if (ang < -120 || !(ang <= 120)) {
                                if ((((ker & 0x00000004) != 0U))) {
                                    // 左
                                    i = 1;
                                }
                            }

                            if (!(ang <= -150 || ang >= -30)) {
                                if ((((ker & 0x00000001) != 0U))) {
                                    // 上
                                    i = 1;
                                }
                            }

                            if (!(ang <= 30 || ang >= 150)) {
                                if ((((ker & 0x00000002) != 0U))) {
                                    // 下
                                    i = 1;
                                }
                            }
                        }
                    }
                    // cBtn2(0) also counts as a hit. Each hit adds 2 to the low (percent) half and
                    // advances y. Finishing the pattern adds its bonus b and sets a 300 ms pause;
                    // other hits set 100 ms.
                    if (cBtn2(0) || i != 0) {
                        m_nCursor[3].x += 2;
                        m_nCursor[3].y++;
                        if ((m_nCursor[3].y >= m_nEx[m_nCursor[3].mx].len())) {
                            m_nCursor[3].x = m_nCursor[3].x + m_nEx[m_nCursor[3].mx].b;
                            m_nCursor[3].etc = (300);
                        } else {
                            m_nCursor[3].etc = (100);
                        }
                    }
                }
                // The halves are read as signed 16-bit values: ((v & 0xFFFF) + 0x8000) & 0xFFFF,
                // minus 0x8000, so 0x7FFF is 32767 and 0x8000 is -32768.
                if ((((m_nCursor[3].x &0xffff)+0x8000 & 0xffff)-0x8000 != ((m_nCursor[3].x>>16 &0xffff)+0x8000 & 0xffff)-0x8000))
                {
                    i = ((m_nCursor[3].x &0xffff)+0x8000 & 0xffff)-0x8000;
                    j = ((m_nCursor[3].x>>16 &0xffff)+0x8000 & 0xffff)-0x8000;
                    // The high half climbs toward the low half by at most 6 per pass, and it snaps
                    // down at once when the low half is smaller. Example: low 120 and high 100
                    // give high 106; low 104 gives 104.
                    if ((j+6 >= i)) {
                        m_nCursor[3].x = (i & 0xFFFF) | ((i & 0xFFFF) << 16);
                    } else {
                        m_nCursor[3].x = (i & 0xFFFF) | ((j+6 & 0xFFFF) << 16);
                    }
                }
                // etc counts down in whole milliseconds of m_deltaTime. When it runs out after a
                // finished pattern, BtlCnt goes back to 0, so a new pattern is chosen when BtlCnt
                // is 1 again.
                if ((m_nCursor[3].etc>0)){
                    m_nCursor[3].etc -= Mathf.FloorToInt((float)(m_deltaTime*1000));
                    if ((m_nCursor[3].etc <= 0)) {
                        m_nCursor[3].etc = (0);
                        if ((m_nCursor[3].y >= m_nEx[m_nCursor[3].mx].len())) {
                            BtlCnt = (0);
                        }
                    }
                }
                ExeTime = (float) (ExeTime-m_deltaTime);
            } else if ((BtlCnt >= (1034))) {
                // Type 7 carries skl_exe, the targets, and the partner mask in exe. pow and the
                // six elm values of bcmd.skl are then scaled by the final percent, rounded down:
                // for example 130 turns pow 40 into 52, and 100 leaves it unchanged.
                bcmd.init();
                bcmd.user= px;
                bcmd.type= 7;
                bcmd.kind= ch.skl_exe;
                bcmd.tgt= m_nCursor[2].x;
                bcmd.etc= m_nCursor[2].mx;
                bcmd.exe= m_nCursor[1].etc;
                bcmd.setskl( m_nSkl[ ch.skl_exe ] );
                bcmd.skl.pow = (bcmd.skl.pow)*(((m_nCursor[3].x &0xffff)+0x8000 & 0xffff)-0x8000)/100;
                for (i = 0; i < 6; ++i) {
                    bcmd.skl.elm[i] = (bcmd.skl.elm[i])*(((m_nCursor[3].x &0xffff)+0x8000 & 0xffff)-0x8000)/100;
                }
                m_nEvent = (0x00010501);
                BtlCnt = (0);
                m_nBuf = (null);
                resetRLF(12);
                resetRLF(13);
                readRLF();
            }
        }
    }
    public virtual void PC_AutoProc()
    {
        // Same command as a confirmed row 0 attack, but on the first target found, with no target
        // step. The result of getFstTgt is not checked, so with no target tgt is -1 and etc is 0.
        int px = m_nCursor[0].x;
        m_nCursor[2].y = getAtkRange(px);
        getFstTgt(px, 2);
        bcmd.init();
        bcmd.user= px;
        bcmd.type= 1;
        bcmd.tgt= m_nCursor[2].x;
        bcmd.etc= m_nCursor[2].mx;
        bcmd.setskl( m_nSkl[ m_nBtl[px].skl_atk ] );
        m_nEvent = (0x00010501);
        BtlCnt = (0);
        setND(px, 1, -1);
    }
    public virtual bool chkBtlItemUse(int u,int n)
    {
        return chkBtlItemUse(u,n,null);
    }

    /// <summary>
    /// When r is given, r[0] gains 0x100 for each item check it reaches, and chkBtlSklUse then adds
    /// 1 per skill step. A full pass gives 0x0605; an item not held gives 0x0100. Negative u or n
    /// returns before anything is counted.
    /// </summary>
    public virtual bool chkBtlItemUse(int u,int n,int[] r)
    {
        if ((u < 0 || n < 0)){
            return false;
        }
        IPara ip = m_nItem[n];
        if (null!=r) r[0] += 0x0100;
        // The item must be held and non-null, of type 0, have the us bit 2 and a skill, and that
        // skill must be usable by unit u.
        if ((m_nItemHave[n] <= 0)) {
            return false;
        }
        if (null!=r) r[0] += 0x0100;
        if (ip == null) {
            return false;
        }
        if (null!=r) r[0] += 0x0100;
        if ((ip.type != 0)) {
            return false;
        }
        if (null!=r) r[0] += 0x0100;
        if (((ip.us &2) == 0)) {
            return false;
        }
        if (null!=r) r[0] += 0x0100;
        if ((ip.skl < 0)) {
            return false;
        }
        if (null!=r) r[0] += 0x0100;
        if (!chkBtlSklUse(u, ip.skl,r)) {
            return false;
        }
        return true;
    }

    public virtual bool chkBtlSklUse(int u,int n)
    {
        return chkBtlSklUse(u,n,null);
    }

    /// <summary>
    /// n must index a non-null skill, since sp is used without a check. The skill needs the us bit
    /// 2 and enough MP after getSklMp. A seal skill is refused while buff 3 is active on the user.
    /// </summary>
    public virtual bool chkBtlSklUse(int u,int n,int[] r)
    {
        if ((u < 0 || n < 0)){
            return false;
        }
        SPara sp = m_nSkl[n];
        BPara bp = m_nBtl[u];
        int i=0;
        if (null!=r) r[0] += 1;
        if (((sp.us &2) == 0)) {
            return (false);
        }
        if (null!=r) r[0] += 1;
        if ((bp.mp < bp.getSklMp(sp.mp))) {
            return (false);
        }
        if (null!=r) r[0] += 1;
        if (sp.seal &&  bp.getBuft(3) > 0) {
            return (false);
        }
        if (null!=r) r[0] += 1;
        // A rev skill works only for an en 0 user, and only while some en 0 unit on the timeline
        // has hp 0 or less.
        if ((sp.rev)) {
            if (bp.en != 0) {
                return (false);
            }
            for (i = 0; i < 10; ++i) {
                if (m_nBtl[i] != null && m_nBtl[i].en ==0 && m_nBtl[i].file >=0 && m_nBtl[i].hp <= 0) {
                    break;
                }
            }
            if ((i >= 10)) {
                return (false);
            }
        }
        if (null!=r) r[0] += 1;
        return (true);
    }

    public virtual int getAtkRange(int n)
    {
        // The attack range is the rng of the unit's normal attack skill, skl_atk.
        SPara sp = m_nSkl[ m_nBtl[n].skl_atk ];
        return sp.rng;
    }

    public virtual bool getFstTgt(int n,int c)
    {
        // Clearing the focus and the mask first makes setBtlTgt with f 1 pick its focus from
        // scratch.
        m_nCursor[c].x = -1;
        m_nCursor[c].mx = 0;
        return (setBtlTgt(n, c, 1));
    }

    /// <summary>
    /// The next to act is the living unit on the timeline with the least delay. delay is the time
    /// left before a unit's turn, so the time that passes is taken off every unit on the timeline.
    /// </summary>
    public virtual void ActRate()
    {
        int i = 0, n = -1;
        for (i = 0; i < 10; ++i) {
            // The strict < means that on equal delay the lower index acts. Example: delays 3.5,
            // 2.0 and 6 pick the second unit and leave 1.5, 0 and 4.
            if ((m_nBtl[i] != null && m_nBtl[i].hp > 0 && m_nBtl[i].file >= 0 && (n < 0 || m_nBtl[i].delay < m_nBtl[n].delay))) {
                n = i;
            }
        }
        float d = m_nBtl[n].delay;
        for (i = 0; i < 10; ++i) {
            if ((m_nBtl[i] != null && m_nBtl[i].hp > 0 && m_nBtl[i].file >= 0)) {
                m_nBtl[i].delay -= d;
            }
        }
        m_nCursor[0].x = n;
    }
    /// <summary>
    /// Starts unit n's turn: its buffs count down one turn. A unit that cannot act loses the turn
    /// (an empty command) and waits one turn; one that can gets the attack's wait as the preview.
    /// </summary>
    public virtual bool chkAct(int n)
    {
        m_nBtl[n].BufTurnProc();
        if (chkCmdable(n)) {
            setND(n, 1, -1);
            return (true);
        }
        bcmd.init();
        bcmd.user = n;
        m_nBtl[n].next = getDelay(n, 1);
        return (false);
    }
    /// <summary>
    /// Alive, and neither asleep (buff 1) nor paralysed (buff 2).
    /// </summary>
    public virtual bool chkCmdable(int n)
    {
        return (m_nBtl[n] != null && m_nBtl[n].hp > 0 && m_nBtl[n].getBuft(1) == 0 && m_nBtl[n].getBuft(2) == 0);
    }
    /// <summary>
    /// An enemy's command. The rules of its AI (m_nEneAi[ai].s) are tried in order; a rule whose
    /// trigger holds (trg 0 always, 1 HP below para0 %, 2 turn % para0 == para1, 3 value v ==
    /// para0, 4 flag (para0, para1)) fires with chance par %, once a battle if once, and shows
    /// enemy line cmnt (cmnt_i: until a key). act 0 sets value act0 to act1 and goes on; any other
    /// act is the command type (1 attack, 2 skill act0, 5 guard, 6 flee). Without one, the command
    /// is drawn by the weights atk_p / skl_p / def_p, and the skill by skl_r.
    /// </summary>
    public virtual void Ene_CmdProc()
    {
        int n = m_nCursor[0].x;
        BPara bp = m_nBtl[n];
        EneAL al = bp.ai;
        EneAI.EneAi r = null;
        int i = 0, t = 0, k = -1, w = 0;
        // tn is counted before the rules run, so the first turn is 1. Trigger 2 with para0 3 and
        // para1 0 fires on turns 3, 6 and so on.
        ++al.tn;
        // The loop stops after the first rule that sets a command (act not 0). Earlier act 0 rules
        // have all applied their values by then.
        for (i = 0; i < 8 && t == 0 && al.ai >= 0 && m_nEneAi[al.ai] != null; ++i) {
            r = m_nEneAi[al.ai].s[i];
            // The chance roll is made before the trigger test, so it is used up even when the
            // trigger then fails.
            if ((r.trg < 0 || (r.once && al.getFlg(i, 1)) || rnd(99) >= r.par)) {
                continue;
            }
            if (!(r.trg == 0 || (r.trg == 1 && !bp.getHpPar(r.para0)) || (r.trg == 2 && r.para0 > 0 && al.tn % r.para0 == r.para1)
                  || (r.trg == 3 && al.v == r.para0) || (r.trg == 4 && al.getFlg(r.para0, r.para1)))) {
                continue;
            }
            if (r.once) {
                al.setFlg(i, 1, true);
            }
            if (r.cmnt >= 0) {
                m_stNameList[0] = bp.nm;
                setStrBuf(fStr(m_stEneMsg[r.cmnt]), r.cmnt_i ? -1 : 30);
            }
            if (r.act == 0) {
                al.setVal(r.act0, r.act1);
            } else {
                t = r.act;
                k = r.act0;
            }
        }
        if ((t == 0)) {
            // Weighted draw. Example: atk_p 50, skl_p 30, def_p 20: w under 50 attacks, under 80
            // uses a skill, and the rest guards (type 5).
            w = rnd(al.atk_p + al.skl_p + al.def_p - 1);
            t = w < al.atk_p ? 1 : (w < al.atk_p + al.skl_p ? 2 : 5);
            for (w = i = 0; t == 2 && i < 8; ++i) {
                if (al.skl[i] >= 0) {
                    w += al.skl_r[i];
                }
            }
            // Skill draw by skl_r. Example: weights 10 and 30 with w 25: 25 - 10 leaves 15, then
            // 15 - 30 falls below 0, so the second skill is used.
            for (w = rnd(w - 1), i = 0; t == 2 && i < 8; ++i) {
                if (al.skl[i] >= 0 && (w -= al.skl_r[i]) < 0) {
                    k = al.skl[i];
                    break;
                }
            }
        }
        // A skill draw that found no skill falls back to the normal attack. Types 5 and 6 take the
        // first skill of type t - 2, the same types 3 and 4 the player's rows 2 and 6 look for.
        if ((t == 2 && k < 0) || t == 1) {
            t = 1;
            k = bp.skl_atk;
        } else if ((t != 2)) {
            for (k = 0; m_nSkl[k] == null || m_nSkl[k].type != t - 2; ++k) {
            }
        }
        m_nCursor[2].y = m_nSkl[k].rng;
        setBtlTgt(n, 2, 1);
        // A single target is picked at random among the valid ones; a guard stays on the user.
        if (((m_nCursor[2].y & 0x1C) == 0 && t != 5 && m_nCursor[2].my != 0)) {
            do {
                i = rnd(9);
            } while ((m_nCursor[2].my & (1 << i)) == 0);
            m_nCursor[2].x = i;
            m_nCursor[2].mx = 1 << i;
        }
        bcmd.init();
        bcmd.user= n;
        bcmd.type= t;
        bcmd.kind= k;
        bcmd.tgt= m_nCursor[2].x;
        bcmd.etc= m_nCursor[2].mx;
        bcmd.setskl( m_nSkl[ k ] );
        // The preview uses the same type and kind as the command.
        setND(n, t, k);
        m_nEvent = (0x00010501);
        BtlCnt = (0);
    }
    /// <summary>
    /// Targets of user n for the range in m_nCursor[c].y: rng&amp;0xE0 64 the user's side,
    /// otherwise the other side; units on the timeline (file &gt;= 0), alive, or fallen only when
    /// rng&amp;3 is 1 (revival). my gets every valid one as a bit mask, mx the focused one (x), or
    /// all of them for an area range (rng&amp;0x1C). f 1 focuses the user when valid, else the
    /// first; f 0 keeps a focus that is still valid. Returns whether any target exists.
    /// </summary>
    public virtual bool setBtlTgt(int n, int c, int f)
    {
        int i = 0, v = 0, r = m_nCursor[c].y;
        for (i = 0; i < 10; ++i) {
            // A unit counts when its side test (same side as n) equals whether rng & 0xE0 is 64,
            // and when being alive differs from rng & 3 being 1. Example: rng 64|1 picks fallen
            // units on n's side.
            if ((m_nBtl[i] != null && (m_nBtl[i].en == m_nBtl[n].en) == ((r & 0xE0) == 64) && m_nBtl[i].file >= 0 && (m_nBtl[i].hp > 0) != ((r & 3) == 1))) {
                v |= 1 << i;
            }
        }
        i = m_nCursor[c].x;
        if ((f == 1 || i < 0 || (v & (1 << i)) == 0)) {
            // The scan runs from 9 down and stops updating once the focus equals n, giving n when
            // n is valid and the lowest valid index otherwise. Example: valid {2,5,7} with n 5
            // gives 5; with n 4 it gives 2.
            for (m_nCursor[c].x = -1, i = 9; i >= 0; --i) {
                if (((v & (1 << i)) != 0 && m_nCursor[c].x != n)) {
                    m_nCursor[c].x = i;
                }
            }
        }
        m_nCursor[c].my = v;
        // An area range marks all valid targets, a single range marks just the focused one, and no
        // focus marks none.
        m_nCursor[c].mx = (r & 0x1C) != 0 ? v : (m_nCursor[c].x < 0 ? 0 : 1 << m_nCursor[c].x);
        return (v != 0);
    }
    /// <summary>
    /// Moves the target focus of the acting unit: left/right to the valid target with the next
    /// lower/higher file (screen order, wrapping), or a touch on a valid target's button (id file).
    /// </summary>
    public virtual void setBtlTgtProc()
    {
        int i = 0, j = 0, x = m_nCursor[2].x, n = -1;
        if (((ker & 0x0000000C) != 0U)) {
            // Tries file offsets 1 to 9 to the right, or the same to the left as 10 - j, modulo
            // 10. The first offset holding a valid target wins. Example: from file 3, right checks
            // 4, 5 and so on; left checks 2, 1, 0, 9 and so on.
            for (j = 1; j < 10 && n < 0; ++j) {
                for (i = 0; i < 10; ++i) {
                    if (((m_nCursor[2].my & (1 << i)) != 0 && m_nBtl[i].file == (m_nBtl[x].file + (((ker & 0x00000008) != 0) ? j : 10 - j)) % 10)) {
                        n = i;
                    }
                }
            }
        } else {
            for (i = 0; i < 10; ++i) {
                if ((i != x && (m_nCursor[2].my & (1 << i)) != 0 && cBtn2(m_nBtl[i].file))) {
                    n = i;
                }
            }
        }
        if ((n >= 0 && n != x)) {
            playSE(2);
            m_nCursor[2].x = n;
            // f 0 keeps the new focus, since it is valid, and rebuilds mx around it.
            setBtlTgt(m_nCursor[0].x, 2, 0);
        }
    }
    /// <summary>
    /// A tap released on a marked target confirms it.
    /// </summary>
    public virtual bool tchBtlTgt(int c)
    {
        for (int i = 0; i < 10; ++i) {
            // Only marked targets (mx) count, so under an area range a tap on any valid target
            // confirms.
            if (((m_nCursor[c].mx & (1 << i)) != 0 && cBtn4(m_nBtl[i].file))) {
                return (true);
            }
        }
        return (false);
    }
}

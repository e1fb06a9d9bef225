/*
 * Draws the battle overlay for whatever state m_nEvent holds. drawBtl first tests the phase bits.
 * Inside the command phase it also tests the exact sub-step, and for each case it builds the
 * screen from rectangles, textures, text and button areas through shared helpers such as fRect,
 * drawTex, drawStr and setBtn. The cursor slots m_nCursor[0], [1] and [3], together with the index
 * list m_nBuf, bring the acting member, the menu position and candidate lists into the drawing.
 * Text size and draw colour are shared settings, so each branch that changes them sets them back
 * afterwards. drawResult paints the rewards panel and is called from the battle-end branch with
 * the count since that panel opened.
 */
using UnityEngine;

public partial class Master : MonoBehaviour
{
    /// <summary>
    /// Builds the screen in layers, each drawn over the one before. Phase 0x0101 gets only a full
    /// black cover. Every other phase gets, in order: the fade, the timeline, the phase's own
    /// panels, then the auto control, the battle numbers and any pending message on top.
    /// </summary>
    public virtual void drawBtl()
    {
        // i, j and n are scratch values that the branches reuse with different meanings (loop
        // index, counts, point values). The 0x00010408 step relies on n still holding its starting
        // 0 when it counts members.
        int i = 0;
        int j = 0;
        int n = 0;
        // A one-element array so chkBtlSklUse can hand a reason code back through it at the
        // skill-list step. In the main menu step err[0] instead holds a local warning index, with
        // -1 meaning no warning.
        int[] err = new int[1];
        float fx = 0F;
        float fy = 0F;
        bool flag = false;
        // The mask clears the low byte and the top four bits, so this compares only the battle
        // phase; sub-steps inside a phase share it. Later tests that mask with 0x0FFFFFFF keep the low
        // byte and pick out one exact sub-step.
        if ((m_nEvent & 0x0FFFFF00) == 0x00010100) {
            // Phase 0x0101 paints the whole screen black and nothing else, not even the message or
            // number layers, because those sit in the else branch.
            fRect(new Color(0F, 0F, 0F, 1F));
        } else {
            // Phase 0x0102 fades the black cover out over its first ten counts. BtlCnt 0 gives
            // alpha 1, BtlCnt 5 gives 0.5, and from 10 on the cover is not drawn at all.
            if ((m_nEvent & 0x0FFFFF00) == 0x00010200 && 10 > BtlCnt) {
                fRect(new Color(0F, 0F, 0F, 1F - BtlCnt / 10F));
            }
            // The timeline is skipped for the whole 0x0107 phase, whose sub-steps draw their own
            // full panels below.
            if ((m_nEvent & 0x0FFFFF00) != 0x00010700) this.drawTline();
            // Phases 0x0103 and 0x0106 show the status row with -1 in place of a member index,
            // plus drawSp.
            if ((m_nEvent & 0x0FFFFF00) == 0x00010300) {
                drawBStat(-1);
                drawSp();
            } else if ((m_nEvent & 0x0FFFFF00) == 0x00010400) {
                // The command menus are drawn only when the member at m_nCursor[0].x has en equal
                // to 0. Any other value falls through to the plain status and drawSp at the end of
                // this branch.
                if (0 == m_nBtl[m_nCursor[0].x].en) {
                    if ((m_nEvent & 0x0FFFFFFF) == 0x00010401) {
                        fRect(new Color(0F, 0F, 0F, 0.2F));
                        drawBStat(m_nCursor[0].x);
                        drawSp();
                        drawBtlCmdMain(m_nCursor[0].y, true);
                        // err[0] picks a warning for the highlighted command: -1 for none, 0 for
                        // command 3, 1 or 2 for command 5, and 3 for command 6.
                        err[0] = -1;
                        if (3 == m_nCursor[0].y) {
                            i = 0;
                            j = 0;
                            // Counts slots 0 to 9 holding a member with en 0 and a negative file.
                            // If there are none, command 3 gets warning 0.
                            for (; 10 > i; i++)
                                if (m_nBtl[i] != null && 0 == m_nBtl[i].en && 0 > m_nBtl[i].file)
                                    j++;
                            if (0 >= j) err[0] = 0;
                        } else if (5 == m_nCursor[0].y) {
                            // Command 5 needs m_nSp / 25F to reach 1. An m_nSp of 24 gives 0.96
                            // and warning 1. An m_nSp of 25 passes on to chkBtlSklUse with the
                            // member's skl_exe, and if that check fails the warning is 2.
                            if (!(1F <= m_nSp / 25F)) err[0] = 1;
                            else if (!this.chkBtlSklUse(m_nCursor[0].x,
                               m_nChara[m_nBtl[m_nCursor[0].x].kind].skl_exe)) err[0] = 2;
                        } else if (6 == m_nCursor[0].y) {
                            // Command 6 is allowed only while BtlType is 0 or 2. Any other value,
                            // for example 1, sets warning 3.
                            if (0 != BtlType && 2 != BtlType) err[0] = 3;
                        }
                        // The warning box is drawn only when some check above set err[0] to 0 or
                        // more. The smaller text size used inside it is put back to TXT_SIZE
                        // before the method continues.
                        if (0 <= err[0]) {
                            fRect(385F, 282F, 430F, 44F, new Color(1F, 1F, 1F, 0.5F));
                            setTxtSize(TXT_SIZE * 4 / 5);
                            // Each warning index maps to string 86 plus that index. Any non-zero
                            // Lang takes the text from rstr_ja, and 0 takes it from rstr_en.
                            if (0 == err[0]) {
                                drawStr(0 != Lang ? rstr_ja.__rstr__[86] : rstr_en.__rstr__[86], 600F, 304F, 12,
                                   new Color(0.9f, 0.514f, 0.514f), new Color(0F, 0F, 0F, 0.5F));
                            } else if (1 == err[0]) {
                                drawStr(0 != Lang ? rstr_ja.__rstr__[87] : rstr_en.__rstr__[87], 600F, 304F, 12,
                                   new Color(0.9f, 0.514f, 0.514f), new Color(0F, 0F, 0F, 0.5F));
                            } else if (2 == err[0]) {
                                drawStr(0 != Lang ? rstr_ja.__rstr__[88] : rstr_en.__rstr__[88], 600F, 304F, 12,
                                   new Color(0.9f, 0.514f, 0.514f), new Color(0F, 0F, 0F, 0.5F));
                            } else {
                                drawStr(0 != Lang ? rstr_ja.__rstr__[89] : rstr_en.__rstr__[89], 600F, 304F, 12,
                                   new Color(0.9f, 0.514f, 0.514f), new Color(0F, 0F, 0F, 0.5F));
                            }
                            setTxtSize(TXT_SIZE);
                        }
                        // Only this main-menu step places Caut with ComL. The later command steps
                        // place Cesc with ComR instead.
                        ComL(this.Caut);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010402) {
                        // Step 0x0402 shows the acting member's status with drawTgtCur(2) and
                        // Cesc, and draws no menu.
                        drawBStat(m_nCursor[0].x);
                        drawSp();
                        drawTgtCur(2);
                        ComR(this.Cesc);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010403) {
                        // Step 0x0403 draws a list of at most five rows. Row i shows entry
                        // m_nBuf[i + m_nCursor[1].x], and the rows stop early once i reaches
                        // m_nCursor[1].my.
                        fRect(new Color(0F, 0F, 0F, 0.2F));
                        drawBStat(m_nCursor[0].x, false);
                        drawSp();
                        fRect(156F, 109F, 888F, 45F, new Color(1F, 1F, 1F, 0.129F));
                        fRect(303F, 162F, 591F, 354F, new Color(1F, 1F, 1F, 0.129F));
                        drawTex(4, 135F, 99F, 0, 494, 227, 70, 20);
                        // The highlight row is m_nCursor[1].y minus m_nCursor[1].x, so y 7 with x
                        // 5 puts it on row 2, at 206 + 132 = 338. Its alpha falls from 0.6 to 0.1
                        // over each second, then jumps back.
                        drawMat(303, 206 + (m_nCursor[1].y - m_nCursor[1].x) * 66, 531, 42,
                           new Color(1F, 1F, 1F, 0.6f - Time.time % 1F * 0.5f));
                        setTxtSize(TXT_SIZE * 5 / 6);
                        i = 0;
                        for (; 5 > i; i++) {
                            if (i >= m_nCursor[1].my) break;
                            n = m_nBuf[i + m_nCursor[1].x];
                            // Items that chkBtlItemUse rejects are drawn in grey (0.7) instead of
                            // white, but they still get a button.
                            flag = chkBtlItemUse(m_nCursor[0].x, n);
                            drawIIco(350F, 206 + i * 66, m_nItem[n].ico);
                            drawStr(m_nItem[n].nm, 390, 206 + i * 66, 8, (!flag)
                                ? new Color(0.7f, 0.7f, 0.7f, 1F) : new Color(1F, 1F, 1F, 1F),
                               new Color(0F, 0F, 0F));
                            drawStr(string.Empty + m_nItemHave[n],
                               816, 206 + i * 66, 9, (!flag) ? new Color(0.7f, 0.7f, 0.7f, 1F) : new Color(1F, 1F, 1F, 1F),
                               new Color(0F, 0F, 0F));
                            // Button ids are the visible row numbers 0 to 4, not item indices, so
                            // reading them back needs the same offset m_nCursor[1].x.
                            setBtn(i, 303F, 206 + i * 66, 586F, 66F, 8);
                        }
                        drawVScrBar(889F, 165F, 348, 1, 5);
                        setTxtSize(TXT_SIZE * 4 / 7);
                        // The description of the highlighted entry m_nBuf[m_nCursor[1].y] is drawn
                        // only while m_nCursor[1].my is positive.
                        if (0 < m_nCursor[1].my) {
                            drawStr(m_nItem[m_nBuf[m_nCursor[1].y]].exp, 197F, 131.5F, 8,
                               new Color(1F, 1F, 1F), new Color(0F, 0F, 0F));
                        }
                        setTxtSize(TXT_SIZE);
                        ComR(this.Cesc);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010404) {
                        // Step 0x0404 keeps the item's description box on screen while the target
                        // cursor is shown.
                        drawBStat(m_nCursor[0].x);
                        drawSp();
                        drawTgtCur(2);
                        fRect(156F, 109F, 888F, 45F, new Color(1F, 1F, 1F, 0.129F));
                        drawTex(4, 135F, 99F, 0, 494, 227, 70, 20);
                        setTxtSize(TXT_SIZE * 4 / 7);
                        drawStr(m_nItem[m_nBuf[m_nCursor[1].y]].exp, 197F, 131.5F, 8, new Color(1F, 1F, 1F),
                           new Color(0F, 0F, 0F));
                        setTxtSize(TXT_SIZE);
                        ComR(this.Cesc);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010405) {
                        // Step 0x0405 lays out m_nCursor[1].mx status cards of width 240 over a
                        // band along the bottom. The card at index m_nCursor[1].x is drawn
                        // highlighted.
                        fRect(new Color(0F, 0F, 0F, 0.2F));
                        drawBStat(m_nCursor[0].x, 350F);
                        // The band's left edge and width come from -OFFSET_X and Screen.width,
                        // each multiplied by 720 and divided by SCR_SCL, so it follows the screen
                        // edges rather than fixed layout positions.
                        fRect(-OFFSET_X * 720 / SCR_SCL, 540F, Screen.width * 720 / SCR_SCL, 180F,
                           new Color(1F, 1F, 1F, 0.129F));
                        drawTex(4, 207F, 540F, 0, 648, 350, 207, 32);
                        drawTex(4, 207F, 540F,
                           207 - -OFFSET_X * 720 / SCR_SCL, 32, 1, 645.45F, 350F, 0.1F, 32);
                        // The first card starts at 656 - mx * 120 and each next card is 240
                        // further. With mx 3 they sit at 296, 536 and 776. Button ids are the card
                        // positions, not member slots.
                        fx = 656 - m_nCursor[1].mx * 120;
                        i = 0;
                        for (; m_nCursor[1].mx > i; i++) {
                            drawBStat(m_nBuf[i], fx, 530F, i == m_nCursor[1].x);
                            setBtn(i, fx, 530F, 240F, 160F, 0);
                            fx += 240;
                        }
                        ComR(this.Cesc);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010406) {
                        // Step 0x0406 lays the member's skills out as m_nCursor[1].mx icons, each
                        // 192 from the next, using fx = 600 - (mx - 1) * 96 + i * 192. With mx 3
                        // that gives 408, 600 and 792.
                        fRect(new Color(0F, 0F, 0F, 0.2F));
                        drawBStat(m_nCursor[0].x, false);
                        drawSp();
                        fRect(156F, 109F, 888F, 90F, new Color(1F, 1F, 1F, 0.129F));
                        drawTex(4, 135F, 99F, 0, 494, 227, 70, 20);
                        i = 0;
                        for (; m_nCursor[1].mx > i; i++) {
                            fx = 600 - (m_nCursor[1].mx - 1) * 96 + i * 192;
                            // flag is false only for the highlighted skill. That icon and its MP
                            // text are drawn at full alpha, and the others at 0.5.
                            flag = i != m_nCursor[1].x;
                            drawSklIco(m_nChara[m_nBtl[m_nCursor[0].x].kind].skl[i], fx, 469, !flag);
                            setTxtSize(TXT_SIZE * 2 / 3);
                            drawStr("MP", fx + 6, 493, 8, new Color(1F, 1F, 1F, (!flag) ? 1F : 0.5F),
                               new Color(0F, 0F, 0F, (!flag) ? 1F : 0.5F));
                            // The MP figure is the member's getSklMp applied to the skill's mp,
                            // not the raw mp value.
                            drawStr(string.Empty +
                               m_nBtl[m_nCursor[0].x].getSklMp(m_nSkl[
                                  m_nChara[m_nBtl[m_nCursor[0].x].kind].skl[i]].mp), fx + 93, 493, 9,
                               new Color(1F, 1F, 1F, (!flag) ? 1F : 0.5F),
                               new Color(0F, 0F, 0F, (!flag) ? 1F : 0.5F));
                            setTxtSize(TXT_SIZE);
                            setBtn(i, fx, 469F, 102F, 102F, 12);
                        }
                        // The name, description and level bar of skill m_nCursor[1].x are drawn
                        // only when at least one skill is listed.
                        if (0 < m_nCursor[1].mx) {
                            drawStr(m_nSkl[m_nChara[m_nBtl[m_nCursor[0].x].kind].skl[m_nCursor[1].x]].nm, 197F, 137F, 8,
                               new Color(1F, 1F, 1F), new Color(0F, 0F, 0F), 285F);
                            setTxtSize(TXT_SIZE * 4 / 7);
                            drawStrEx(m_nSkl[m_nChara[m_nBtl[m_nCursor[0].x].kind].skl[m_nCursor[1].x]].exp, 586F, 119F,
                               new Color(1F, 1F, 1F), new Color(0F, 0F, 0F), (0 != Lang) ? 0 : 450, 45F);
                            setTxtSize(TXT_SIZE);
                            // These three draws make the empty bar frame, whose fill spans x 210
                            // to 480, 270 units wide.
                            drawTex(4, 210F, 176.5F, 9, 426, 197, 7, 14);
                            drawTex(4, 480F, 176.5F, 8, 426, 197, 7, 14, 1);
                            drawTex(4, 209.9F, 176.5F, 270.2F, 14, 8, 435.45F, 197F, 0.1F, 14);
                            // Walks up to five threshold entries at offset 5 * m_nCursor[1].x in
                            // skl_l and sklp_u. It stops at the first entry whose skl_l is
                            // negative or whose sklp_u is above the skill's sklp, so i ends as the
                            // number of thresholds reached.
                            i = 0;
                            for (; 5 > i; i++) {
                                if (0 > m_nChara[m_nBtl[m_nCursor[0].x].kind].skl_l[5 * m_nCursor[1].x + i]) break;
                                if (m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp[m_nCursor[1].x] <
                                    m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp_u[5 * m_nCursor[1].x + i]) break;
                            }
                            // Four cases follow. If no threshold is reached, the bar is empty and
                            // reads 0/0. If all five are reached, or the next entry has a negative
                            // skl_l, the bar is full and shows the last step's size twice.
                            // Otherwise the bar is partial, for example thresholds 10 and 25 with
                            // sklp 16 give 6/15 and a fill of 0.4.
                            if (0 == i) {
                                n = 0;
                                j = 0;
                                fx = 0;
                            } else if (i >= 5) {
                                fx = 1;
                                j = n = m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp_u[5 * m_nCursor[1].x + i - 1] -
                                         m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp_u[5 * m_nCursor[1].x + i - 2];
                            } else if (0 > m_nChara[m_nBtl[m_nCursor[0].x].kind].skl_l[5 * m_nCursor[1].x + i]) {
                                // A skill of one level has its step from 0 points.
                                fx = 1;
                                j = n = m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp_u[5 * m_nCursor[1].x + i - 1] -
                                          (1 < i ? m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp_u[5 * m_nCursor[1].x + i - 2] : 0);
                            } else {
                                j = m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp[
                                      m_nCursor[1].x] - m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp_u[
                                                            5 * m_nCursor[1].x + i - 1];
                                n = m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp_u[
                                      5 * m_nCursor[1].x + i] - m_nChara[m_nBtl[m_nCursor[0].x].kind].sklp_u[
                                                                 5 * m_nCursor[1].x + i - 1];
                                fx = j * 1F / n;
                            }
                            // The fill is drawn only for a positive share, and its width is 270 *
                            // fx. A share of 0.4 gives 108.
                            if (!(0 >= fx)) {
                                drawTex(4, 210F, 176.5F, 9, 448, 197, 5, 14);
                                drawTex(4, 210 + 270 * fx, 176.5F, 8, 448, 197, 5, 14, 1);
                                drawTex(4, 209.9F, 176.5F, 270 * fx + 0.2F, 14, 8,
                                   455.45F, 197F, 0.1F, 14);
                            }
                            setTxtSize(TXT_SIZE * 4 / 7);
                            drawStr(j + "/", 525F, 176.5F, 9,
                               new Color(1F, 1F, 1F), new Color(0F, 0F, 0F));
                            drawStr(n + string.Empty, 550F, 176.5F, 9,
                               new Color(1F, 1F, 1F), new Color(0F, 0F, 0F));
                            setTxtSize(TXT_SIZE * 3 / 4);
                            drawStr("Lv1", 492F, 137F, 8, new Color(1F, 1F, 1F), new Color(0F, 0F, 0F));
                            setTxtSize(TXT_SIZE);
                            // err[0] is set to 0 before chkBtlSklUse, so the value read afterwards
                            // starts clean. Codes of 2 or less show string 90, code 3 shows 91,
                            // and higher codes show 92.
                            err[0] = 0;
                            if (!this.chkBtlSklUse(m_nCursor[0].x,
                               m_nChara[m_nBtl[m_nCursor[0].x].kind].skl[m_nCursor[1].x], err)) {
                                fRect(400F, 210F, 400F, 44F, new Color(1F, 1F, 1F, 0.5F));
                                setTxtSize(TXT_SIZE * 4 / 5);
                                if (2 >= err[0]) {
                                    drawStr(0 != Lang ? rstr_ja.__rstr__[90] : rstr_en.__rstr__[90], 600F, 232F, 12,
                                       new Color(0.9f, 0.514f, 0.514f), new Color(0F, 0F, 0F, 0.5F));
                                } else if (3 >= err[0]) {
                                    drawStr(0 != Lang ? rstr_ja.__rstr__[91] : rstr_en.__rstr__[91], 600F, 232F, 12,
                                       new Color(0.9f, 0.514f, 0.514f), new Color(0F, 0F, 0F, 0.5F));
                                } else {
                                    drawStr(0 != Lang ? rstr_ja.__rstr__[92] : rstr_en.__rstr__[92], 600F, 232F, 12,
                                       new Color(0.9f, 0.514f, 0.514f), new Color(0F, 0F, 0F, 0.5F));
                                }
                                setTxtSize(TXT_SIZE);
                            }
                        }
                        ComR(this.Cesc);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010407) {
                        // Step 0x0407 shows the target cursor only while m_nCursor[1].etc is 0. It
                        // also passes to drawBtlCmdSklTgt whether etc is non-zero.
                        drawBStat(m_nCursor[0].x);
                        drawSp();
                        if (0 == m_nCursor[1].etc) {
                            drawTgtCur(2);
                        }
                        drawBtlCmdSklTgt(m_nCursor[0].x, m_nCursor[1].x, m_nCursor[1].y, m_nCursor[1].my,
                           0 != m_nCursor[1].etc);
                        ComR(this.Cesc);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010408) {
                        // Step 0x0408 uses j for the member's skl_exe and first counts, into n,
                        // the slots with en 0 and a non-negative file.
                        fRect(new Color(0F, 0F, 0F, 0.2F));
                        j = m_nChara[m_nBtl[m_nCursor[0].x].kind].skl_exe;
                        i = 0;
                        for (; 10 > i; i++)
                            if (m_nBtl[i] != null && 0 == m_nBtl[
                                                                                                     i].en &&
                                0 <= m_nBtl[i].file) n++;
                        i = 0;
                        for (; 10 > i; i++)
                            if (m_nBtl[i] != null && 0 == m_nBtl[
                                                                                                     i].en &&
                                0 <= m_nBtl[i].file) {
                                // Members are placed by file at 600 - n * 120 + 240 * file, so
                                // with n 3 the files 0, 1 and 2 sit at 240, 480 and 720. A member
                                // whose bit i is set in m_nCursor[1].etc is drawn 72 higher.
                                fx = 600 - n * 120 + 240 * m_nBtl[i].file;
                                fy = 530 - (0 != (m_nCursor[1].etc & (1 << (i & 31))) ? 72 : 0);
                                drawBStat(i, fx, fy, i == m_nCursor[0].x);
                                // The button id is the member's file, and the button sits 10 above
                                // the card.
                                setBtn(m_nBtl[i].file, fx, fy - 10, 240F, 160F, 0);
                                // While m_nCursor[1].x is 0 or more, the cursor marks the member
                                // m_nBuf[m_nCursor[1].x]. A negative x moves it to the centre
                                // button, id 10, instead.
                                if (0 <= m_nCursor[1].x && i == m_nBuf[m_nCursor[1].x]) {
                                    drawCur(fx + 120, fy, 1, true);
                                }
                            }
                        drawTex(1, 600F, 420F, 12);
                        drawStr(0 != Lang ? rstr_ja.__rstr__[93] : rstr_en.__rstr__[93], 600F, 420F,
                           12, new Color(1F, 1F, 1F, 1F), new Color(0F, 0F, 0F, 1F));
                        setBtn(10, 500F, 384F, 200F, 72F, 0);
                        if (0 > m_nCursor[1].x) {
                            drawCur(500F, 420F, 3, true);
                        }
                        // Counts the set bits in positions 0 up to mx - 1 of m_nCursor[1].etc. It
                        // adds one more line when n + 1 is below m_nSp / 25. With m_nSp 100 and
                        // one bit set, n becomes 2 and the box is 42 + 106 = 148 tall.
                        i = n = 0;
                        for (; i < m_nCursor[1].mx; i++)
                            if (0 != (m_nCursor[1].etc & (1 << (i & 31)))) n++;
                        if (n + 1 < m_nSp / 25) n++;
                        // The box is 888 wide when Lang is non-zero and 908 when it is 0.
                        fRect(156, 109, (0 != Lang) ? 888 : 908, 42 + 53 * n, new Color(0.78f, 0.78f,
                                                                                  0.78f, 0.72f));
                        drawTex(4, 135F, 99F, 0, 494, 227, 70, 20);
                        setTxtSize(TXT_SIZE * 5 / 6);
                        drawStr(m_nSkl[j].nm, 434F, 130F, 9, new Color(1F, 1F, 1F, 1F),
                           new Color(0F, 0F, 0F, 1F), 240F);
                        drawStr(m_nSkl[j].exp, 465F, 130F, 8, new Color(1F, 1F, 1F, 1F),
                           new Color(0F, 0F, 0F, 1F), 579F);
                        // Lists each marked member: its name after string 94, then one of its
                        // kind's two exe_exp texts. Entry 0 is used when bits 6 and 7 of the
                        // skill's rng are clear, so rng 40 picks 0 and rng 64 picks 1.
                        i = n = 0;
                        for (; i < m_nCursor[1].mx; i++)
                            if (0 != (m_nCursor[1].etc & (1 << (m_nBuf[i] & 31)))) {
                                drawStr((0 != Lang ? rstr_ja.__rstr__[94] : rstr_en.__rstr__[94]) +
                                       m_nBtl[m_nBuf[i]].nm, 434F, 130 + (n + 1) * 53, 9,
                                   new Color(1F, 1F, 1F, 1F), new Color(0F, 0F, 0F, 1F), 240F);
                                drawStr(
                                   m_nChara[m_nBtl[m_nBuf[i]].kind].exe_exp[
                                      ((m_nSkl[j].rng & 224) < 64) ? 0 : 1], 465F, 130 + (n + 1) * 53, 8,
                                   new Color(1F, 1F, 1F, 1F), new Color(0F, 0F, 0F, 1F), 579F);
                                n++;
                            }
                        // When more members could still be added, counter slot 0 is set to the
                        // remaining count around the fStr call, then restored from i. With m_nSp
                        // 100 and one listed, that count is 4 - 2 = 2.
                        if (n + 1 < m_nSp / 25) {
                            i = m_nCounter.Get(0);
                            m_nCounter.Set(0, m_nSp / 25 - (n + 1));
                            drawStr(fStr(0 != Lang ? rstr_ja.__rstr__[95] : rstr_en.__rstr__[95]), 434F, 130 + (n + 1) * 53,
                               9, new Color(0.365f, 0.722f, 0.831f), new Color(0F, 0F, 0F), 240F);
                            m_nCounter.Set(0, i);
                        }
                        setTxtSize(TXT_SIZE);
                        // drawSp gets n + 1, which is the listed members plus one.
                        drawSp(n + 1);
                        ComR(this.Cesc);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010409) {
                        // Step 0x0409 shows the same summary during targeting, but without the
                        // member row, and with no extra line for members that could still join.
                        j = m_nChara[m_nBtl[m_nCursor[0].x].kind].skl_exe;
                        drawBStat(m_nCursor[0].x);
                        drawTgtCur(2);
                        i = n = 0;
                        for (; m_nCursor[1].mx > i; i++)
                            if (0 != (m_nCursor[1].etc & (1 << (i & 31)))) n++;
                        fRect(156, 109, (0 != Lang) ? 888 : 908, 42 + 53 * n,
                           new Color(0.78f, 0.78f, 0.78f,
                              0.72f));
                        drawTex(4, 135F, 99F, 0, 494, 227, 70, 20);
                        setTxtSize(TXT_SIZE * 5 / 6);
                        drawStr(m_nSkl[j].nm, 434F, 130F, 9, new Color(1F, 1F, 1F, 1F),
                           new Color(0F, 0F, 0F, 1F), 240F);
                        drawStr(m_nSkl[j].exp, 465F, 130F, 8, new Color(1F, 1F, 1F, 1F),
                           new Color(0F, 0F, 0F, 1F), 579F);
                        // Member lines are listed only when some bit of m_nCursor[1].etc is set.
                        if (0 != m_nCursor[1].etc) {
                            i = n = 0;
                            for (; i < m_nCursor[1].mx; i++)
                                if (0 != (m_nCursor[1].etc & (1 << (m_nBuf[i] & 31)))) {
                                    drawStr((0 != Lang ? rstr_ja.__rstr__[94] : rstr_en.__rstr__[94]) +
                                           m_nBtl[m_nBuf[i]].nm, 434F, 130 + (n + 1) * 53,
                                       9, new Color(1F, 1F, 1F, 1F), new Color(0F, 0F, 0F, 1F),
                                       240F);
                                    drawStr(
                                       m_nChara[m_nBtl[m_nBuf[i]].kind].exe_exp[
                                          ((m_nSkl[j].rng & 224) < 64) ? 0 : 1], 465F,
                                       130 + (n + 1) * 53, 8, new Color(1F, 1F, 1F, 1F),
                                       new Color(0F, 0F, 0F, 1F), 579F);
                                    n++;
                                }
                        }
                        setTxtSize(TXT_SIZE);
                        drawSp(n + 1);
                        ComR(this.Cesc);
                    } else if ((m_nEvent & 0x0FFFFFFF) == 0x0001040A) {
                        // Step 0x040A draws several displays driven by m_nCursor[3] and
                        // m_nEx[m_nCursor[3].mx], with an eight-entry colour table picked by the
                        // value below.
                        Color[] cols = new Color[]
                         {new Color(0F, 0F, 0F), new Color(0F, 0F, 1F), new Color(0F, 1F, 1F), new Color(0F, 1F, 0F),
                         new Color(1F, 1F, 0F), new Color(1F, 0F, 0F), new Color(1F, 1F, 1F), new Color(1F, 1F, 1F)};
                        Vector2 pos = default(Vector2);
                        Vector2 from = default(Vector2);
                        Vector2 dir = default(Vector2);
                        // Takes the top 16 bits of m_nCursor[3].x as a signed value, so 65535
                        // becomes -1, and divides it by 100 to get a table index. A value of 250
                        // gives index 2, and anything past the table is capped at 7.
                        j = ((((m_nCursor[3].x >> 16 & 65535) + 32768 & 65535) - 32768) / 100);
                        if (j >= cols.Length) j = cols.Length - 1;
                        fRect(new Color(0F, 0F, 0F, 0.5F));
                        setTxtSize(TXT_SIZE * 11 / 18);
                        drawStr(0 != Lang ? rstr_ja.__rstr__[96] : rstr_en.__rstr__[96], 207F, 51F, 6,
                           new Color(0.953f, 0F, 0.816f, 1F), new Color(0F, 0F, 0F, 1F));
                        drawStr(0 != Lang ? rstr_ja.__rstr__[97] : rstr_en.__rstr__[97], 207F, 83F, 6,
                           cols[j], new Color(0F, 0F, 0F, 1F));
                        setTxtSize(TXT_SIZE);
                        fRect(263F, 42F, 605F, 9F, new Color(0.447f, 0F, 0.38f, 1F));
                        // The back of the lower bar blends the previous colour toward black by the
                        // value's remainder over 100. The fill drawn at the same place uses the
                        // current colour and the same remainder, so 250 gives a half-width fill.
                        fRect(263F, 65F, 605F, 18F,
                           Color.Lerp(cols[j - 1], new Color(0F, 0F, 0F), ((((m_nCursor[3].x >> 16 & 65535)
                                                                              + 32768 & 65535) - 32768) % 100) / 100F));
                        // The upper bar's width is ExeTime as a share of ExeTimeInit over 605
                        // units. It is drawn only while ExeTime is positive.
                        if (!(0 >= ExeTime)) {
                            fRect(263F, 42F, 605 * ExeTime / ExeTimeInit, 9F, new Color(0.953f, 0F,
                                                                               0.816f, 1F));
                        }
                        // This colour applies to the two fRect calls that follow, which have no
                        // colour argument, and to the drawTex after them.
                        setCol(cols[j]);
                        fRect(263F, 65F, 605 * ((((m_nCursor[3].x >> 16 & 65535) + 32768 & 65535) - 32768) % 100) /
                                         100F, 18F);
                        fRect(840F, 159F, 211F, 3F);
                        drawTex(4, 1015F, 156F, 50, 50, 3, 331F, 98F, 57F, 56F);
                        drawBtlNum(((m_nCursor[3].x >> 16 & 65535) + 32768 & 65535) - 32768, 959F, 156F,
                           50);
                        // fy scales every point's alpha. After BtlCnt reaches 1024 it drops by a
                        // ninth per count, reaching 0 at 1033. Once the last point is passed and
                        // etc is under 200, fy is etc / 200. It is kept within 0 to 1.
                        fy = 1;
                        if (1024 <= BtlCnt) fy = 1 - (BtlCnt - 1024) / 9F;
                        else if (m_nCursor[3].y == m_nEx[m_nCursor[3].mx].len() &&
                                 200 > m_nCursor[3].etc) fy = m_nCursor[3].etc / 200F;
                        if (!(0F <= fy)) fy = 0F;
                        if (!(1F >= fy)) fy = 1F;
                        // Each point is offset by (600, 420). The current point m_nCursor[3].y
                        // gets a base image plus a ring that grows from 75 to 125 and fades out
                        // every quarter second, and it is the only one given a button.
                        if (0 < BtlCnt) {
                            i = 0;
                            for (; i < m_nEx[m_nCursor[3].mx].len(); i++) {
                                pos = m_nEx[m_nCursor[3].mx].p[i] + new Vector2(600F, 420F);
                                if (i == m_nCursor[3].y) {
                                    this.setCol(1F, 1F, 1F, 0.75F * fy);
                                    drawTex(13, pos.x, pos.y, 75F, 75F, 12, 96, 0, 96, 96);
                                    setCol(1F, 1F, 1F, (1 - Time.time % 0.25F * 4) * fy);
                                    drawTex(13, pos.x, pos.y, 75 + Time.time % 0.25F * 200,
                                       75 + Time.time % 0.25F * 200, 12, 192, 0, 96, 96);
                                    setBtn(0, pos.x, pos.y, 62.5F);
                                } else if (i < m_nCursor[3].y) {
                                    // The most recently passed point fades in as etc grows. fx is
                                    // 1 - etc / 100 mid-sequence, or with 200 taken off etc first
                                    // after the last point, capped at 1, so etc 30 gives 0.7.
                                    if (i == m_nCursor[3].y - 1) {
                                        fx = 1 - (m_nCursor[3].etc - ((m_nCursor[3].y != m_nEx[m_nCursor[3].mx].len()) ? 0 : 200)) /
                                            100F;
                                        if (!(1F >= fx)) fx = 1F;
                                        this.setCol(1F, 1F, 1F, fx * fy);
                                    } else this.setCol(1F, 1F, 1F, fy);
                                    drawTex(13, pos.x, pos.y, 120F, 120F, 12, 0, 0, 96, 96);
                                    // j is reused here as the earlier-point index, because the
                                    // colour index it held is no longer read.
                                    j = 0;
                                    // For each earlier point whose bit is set in this point's l
                                    // entry, draws dots from that point toward this one, 17.5
                                    // apart, until within 17.5. A distance of 50 gives dots at 0
                                    // and at 17.5.
                                    for (; j < i; j++) if (0 != (m_nEx[m_nCursor[3].mx].l[i] & (1 << (j & 31)))) {
                                        from = m_nEx[m_nCursor[3].mx].p[j] + new Vector2(600F, 420F);
                                        for (;
                                            17.5F < Vector2.Distance(from, pos);
                                            dir = pos - from,
                                            dir.Normalize(),
                                            from += dir * 17.5F)
                                            this.drawTex(13, from.x, from.y, 40F, 40F, 12, 0, 0, 96, 96);
                                    }
                                }
                                // Resets the colour to opaque white after each point, so the next
                                // point's draws don't carry its alpha.
                                this.setCol(1F, 1F, 1F, 1F);
                            }
                        }
                        // After the last point, for etc under 200, an image fades in over the
                        // first 100 counts. Its size is 560 + (200 - etc)^2 * 0.016, so etc 0
                        // gives 1200, etc 100 gives 720, and it shrinks toward 560.
                        if (m_nCursor[3].y == m_nEx[m_nCursor[3].mx].len() && 200 > m_nCursor[3].etc) {
                            fx = m_nCursor[3].etc / 100F;
                            if (!(1F >= fx)) fx = 1F;
                            this.setCol(1F, 1F, 1F, fx);
                            fx = 200 - m_nCursor[3].etc;
                            drawTex(12, 600F, 420F, 560 + fx * fx * 0.016F, 560 + fx * fx * 0.016F, 12);
                            this.setCol(1F, 1F, 1F, 1F);
                        }
                        ComR(this.Cexe);
                    }
                } else {
                    drawBStat(m_nCursor[0].x);
                    drawSp();
                }
            } else if ((m_nEvent & 0x0FFFFF00) == 0x00010500) {
                drawBStat(m_nCursor[0].x);
                drawSp();
            } else if ((m_nEvent & 0x0FFFFF00) == 0x00010600) {
                drawBStat(-1);
                drawSp();
            } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010700) {
                // Step 0x00010700 draws nothing until BtlCnt reaches 256. For m_nCursor[0].y 1,
                // string 76 shows for 30 counts and then drawResult runs with t = BtlCnt - 286, so
                // BtlCnt 300 gives t 14. y values 2 and 3 show strings 77 and 78.
                if (256 <= BtlCnt) {
                    if (1 == m_nCursor[0].y) {
                        if (BtlCnt < 256 + 30) {
                            drawBtlMsg(0 != Lang ? rstr_ja.__rstr__[76] : rstr_en.__rstr__[76]);
                        } else {
                            drawResult(BtlCnt - 256 - 30);
                        }
                    } else if (2 == m_nCursor[0].y) {
                        drawBtlMsg(0 != Lang ? rstr_ja.__rstr__[77] : rstr_en.__rstr__[77]);
                    } else if (3 == m_nCursor[0].y) {
                        drawBtlMsg(0 != Lang ? rstr_ja.__rstr__[78] : rstr_en.__rstr__[78]);
                    }
                    // The blinking prompt appears after BtlCnt 341, and its alpha falls from 1 to
                    // 0 each second.
                    if (341 < BtlCnt) {
                        drawStr("TOUCH SCREEN", 820F, 217F, 12, new Color(1F, 1F, 1F, 1F - Time.time % 1F));
                    }
                }
                setBtn();
            } else if ((m_nEvent & 0x0FFFFFFF) == 0x00010701) {
                // Finds the first of 200 items whose skl is positive and whose skill has etc 10.
                // If none is found, only the left button and its label are drawn.
                i = 0;
                for (; 200 > i; i++) if (0 < m_nItem[i].skl && 10 == m_nSkl[m_nItem[i].skl].etc) {
                    break;
                }
                if (200 > i) {
                    // flag tells whether at least one of that item is held. Without one, the right
                    // button's label is grey.
                    flag = 0 < m_nItemHave[i];
                    fRect(new Color(0F, 0F, 0F, 0.5F));
                    fRect(240F, 60F, 720F, 252F, new Color(1F, 1F, 1F, 0.129F));
                    fRect(480F, 312F, 480F, 78F, new Color(1F, 1F, 1F, 0.129F));
                    fTri(new Rect(480F, 312F, 78F, 78F), new Color(1F, 1F, 1F, 0.129F), 1);
                    // The item name is stored in m_stNameList[0] and read back for the label
                    // below. It stays set after this method returns.
                    m_stNameList[0] = m_nItem[i].nm;
                    setTxtSize(TXT_SIZE * 7 / 8);
                    drawStrEx(0 != Lang ? rstr_ja.__rstr__[98] : rstr_en.__rstr__[98], 282F, 102F, (0 != Lang) ? 0 : 636, 40F);
                    drawStr(m_stNameList[0] + " " + (0 != Lang ? rstr_ja.__rstr__[99] : rstr_en.__rstr__[99]), 579F, 351F, 8);
                    drawStr(m_nItemHave[i] + string.Empty, 885F, 351F, 9);
                    setTxtSize(TXT_SIZE);
                    // The button at m_nCursor[1].x uses the sprite at source offset 1, and the
                    // other uses offset 264, as the matching draw for button 0 also does.
                    drawTex(16, 800F, 500F, 12, 1 + 263 * ((1 != m_nCursor[1].x) ? 1 : 0), 200F, 262F, 126F);
                    setBtn(1, 800F, 500F, 262F, 126F, 12);
                    drawStr(0 != Lang ? rstr_ja.__rstr__[100] : rstr_en.__rstr__[100], 800F, 500F, 12, (!flag)
                        ? new Color(0.5f, 0.5f, 0.5f) : new Color(1F, 1F, 1F),
                       new Color(0F, 0F, 0F), 240F);
                }
                drawTex(16, 400F, 500F, 12, 1 + 263 * ((0 != m_nCursor[1].x) ? 1 : 0), 200F, 262F, 126F);
                setBtn(0, 400F, 500F, 262F, 126F, 12);
                drawStr(0 != Lang ? rstr_ja.__rstr__[101] : rstr_en.__rstr__[101], 400F, 500F, 12,
                   new Color(1F, 1F, 1F), new Color(0F, 0F, 0F), 240F);
            }
            // The auto control Crel is drawn whenever m_bAuto is set, outside the 0x0107 phase.
            if ((m_nEvent & 0x0FFFFF00) != 0x00010700 && m_bAuto) ComL(this.Crel);
            drawBNum();
            // The pending message is drawn last, over everything else, while m_nMsgCnt is
            // positive. If bit 16 (65536) of m_nMsgCnt is set, setBtn() is called as well.
            if (0 < m_nMsgCnt) {
                drawBtlMsg(m_stStrBuf);
                if (0 != (m_nMsgCnt & 65536)) setBtn();
            }
        }
    }

    /// <summary>
    /// The victory panel, t counting from 0 while LvUpProc runs its 55 steps: the battle's
    /// experience, money and items, the points for the win count once the last step is done, and
    /// for each member (at the place LvUpProc gave it) the name, the level and experience bar as
    /// they count up, and the experience gained.
    /// </summary>
    public virtual void drawResult(int t)
    {
        int i = 0;
        float w = 0F;
        RBuf rb = null;
        Color col = new Color(1F, 1F, 1F);
        Color bcol = new Color(0F, 0F, 0F);
        fRect(new Color(0F, 0F, 0F, 0.5F));
        setTxtSize(TXT_SIZE * 4 / 5);
        drawStr("EXP " + m_nBtlExp, 600F, 60F, 12, col, bcol);
        drawStr(m_nBtlMny + " G", 600F, 105F, 12, col, bcol);
        // Drops are pairs in m_nBtlDrop, an item index then a count. Listing stops at four or at
        // the first negative index, so {3, 2, -1, ...} gives one line.
        for (; 4 > i && 0 <= m_nBtlDrop[i * 2]; i++)
            drawStr(m_nItem[m_nBtlDrop[i * 2]].nm + " x" + m_nBtlDrop[i * 2 + 1], 600F, 150 + i * 40, 12, col, bcol);
        // The win points line shows only when m_nCursor[0].etc is positive.
        if (55 <= t && 0 < m_nCursor[0].etc) drawStr("+" + m_nCursor[0].etc + PAY_STR, 600F, 310F, 12, col, bcol);
        // Goes through slots 0 to 9 and skips empty slots and any with non-zero en. Each member's
        // place and figures come from ResBuf by its kind, not by its slot.
        for (i = 0; 10 > i; i++) {
            if (m_nBtl[i] == null || 0 != m_nBtl[i].en) continue;
            rb = ResBuf[m_nBtl[i].kind];
            drawStr(m_nBtl[i].nm, rb.p.x, rb.p.y, 12, col, bcol);
            drawStr("Lv" + rb.lv, rb.p.x, rb.p.y + 40, 12, col, bcol);
            // The share of the way to the next level; level 200 shows full.
            w = (200 > rb.lv) ? 1F * (rb.exp - CPara.LvExp(rb.lv)) / (CPara.LvExp(rb.lv + 1) - CPara.LvExp(rb.lv)) : 1F;
            // With LvExp(lv) 100, LvExp(lv + 1) 250 and exp 160, w is 0.4, which fills 80 of the
            // 200-wide track.
            fRect(rb.p.x - 100, rb.p.y + 66, 200F, 8F, new Color(0.2F, 0.2F, 0.2F));
            fRect(rb.p.x - 100, rb.p.y + 66, 200 * w, 8F, new Color(0.4F, 0.9F, 1F));
            // Fallen members gain nothing.
            if (0 < m_nBtl[i].hp) drawStr("+" + rb.add + " EXP", rb.p.x, rb.p.y + 100, 12, col, bcol);
        }
        // Restores the default text size so later drawing isn't shrunk.
        setTxtSize(TXT_SIZE);
    }
}

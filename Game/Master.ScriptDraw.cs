/*
 * Draws the script screen for each frame and provides the message, window and face helpers it
 * uses. Drawing goes bottom to top: the message background first, then clear-type wipes, then the
 * screen for the current m_byScriptStatus (message window, choice menus, the item list, the
 * payment screen or scrolling text), and last the other wipe overlays so they cover everything.
 * The menus are chosen by m_nCursor fields and take text from rstr_ja or rstr_en by Lang. Several
 * branches briefly overwrite shared state (counter 0, m_nEvent, m_stNameList[0]) around a draw
 * call and then restore it. setFaceImg loads the same slots that getFaceImg returns and
 * drawFaceImg draws.
 */
using UnityEngine;

public partial class Master {
    /* 毎フレーム時の画面描画 */
    public virtual void drawScript() {
        // Scratch variables shared by every branch below; a is reused as the status, a loop index
        // and an item index in turn.
        int a = 0, i = 0, ii = 0;
        float f2 = 0;
        Color col = new Color();

        this.setBtn(49); // ボタンコリジョン
/* 一番下地となる背景の描画 */
        if (m_byMsgBack >= 0) {
            // The black fill sits under the background texture so any area the texture leaves
            // uncovered stays black.
            this.fRect(new Color(0, 0, 0));
            this.drawTex(39 + m_byMsgBack, 600, 0, 4);
        }

/* ワイプコマンドのクリアの描画 */
        if (m_nWipeParam.tp >= 0) {
            a = m_nWipeParam.tp;
            // Wipe types 2, 7 and 12 draw a solid wipe colour here, before the message window, so
            // the window stays visible on top; the switch at the end only draws the other types.
            if (a == 2 || a == 7 || a == 12) { this.fRect(m_nWipeParam.col); }
        }

/* メッセージウインドウの描画 */
        a = m_byScriptStatus;
        // Status 3 draws a message and status 4 draws an input list; both share this block.
        if (a == 3 || a == 4) {
            if (m_byScriptStatus == 3) {
                // A speaker of -1 gets the plain box (0); otherwise the box with a pointer toward
                // the speaking side, 1 for window 0 and -1 for window 1.
                if (m_byMsgCharaNo[m_byNowMsgWindow] == -1) { this.drawMsgWindow(0); }
                else {
                    if (m_byNowMsgWindow == 0) { this.drawMsgWindow(1); }
                    else { this.drawMsgWindow(-1); }
                }
                // The other window's face is drawn first and dimmed, so the speaking face is drawn
                // over it.
                this.drawFaceImg((m_byNowMsgWindow == 0) ? 1 : 0, false);
                this.drawFaceImg(m_byNowMsgWindow, true);

                if (m_byMsgCharaNo[m_byNowMsgWindow] != -1) {      // ネームタグの場所
                    // Name tags use five sixths of the normal text size, and the size is reset
                    // after the tag so the message text is unaffected.
                    this.setTxtSize(TXT_SIZE * 5 / 6);
                    if (m_byNowMsgWindow == 0) {
                        this.drawTex(29, -OFFSET_X * 720 / SCR_SCL, 480, 0, -OFFSET_X * 720 / SCR_SCL + 39, 0, 466 - -OFFSET_X * 720 / SCR_SCL, 41);
                        // When flag 402 is set, string 202 replaces the speaker's name for window
                        // 0; flag 401 does the same for window 1.
                        this.drawStr( (!m_byFlags.fGet(402) ) ? m_stNameList[m_byMsgCharaNo[m_byNowMsgWindow]] : this.Lang != 0 ? rstr_ja.__rstr__[202] : rstr_en.__rstr__[202], 200, 500, 8, new Color(1, 1, 1), new Color(0, 0, 0), 225); 
                    } else {
                        // Same tag as window 0, drawn mirrored (last argument 1) from the right
                        // screen edge, with the name anchored at x 1000.
                        this.drawTex(29, -OFFSET_X * 720 / SCR_SCL + Screen.width * 720 / SCR_SCL, 480, 1, -OFFSET_X * 720 / SCR_SCL + 39, 0, 466 - -OFFSET_X * 720 / SCR_SCL, 41, 1);
                        this.drawStr( (!m_byFlags.fGet(401) ) ? m_stNameList[m_byMsgCharaNo[m_byNowMsgWindow]] : this.Lang != 0 ? rstr_ja.__rstr__[202] : rstr_en.__rstr__[202], 1000, 500, 9, new Color(1, 1, 1), new Color(0, 0, 0), 225);
                    }
                    this.setTxtSize(TXT_SIZE);
                }
                // The text panel goes over the faces and tag so the message stays readable.
                this.drawMsgWindow(2);
                // Text is skipped only while revealing is in progress (m_bMsgDraw) and no
                // character is shown yet (m_nStringPos 0).
                if (m_nStringPos > 0 || !m_bMsgDraw) { this.drawMsg( (m_stMsg[0]), m_nStringPos); }
                if (m_bMsgDraw) {
                } else {
                    // The advance cursor appears only once the message has finished drawing.
                    this.drawCur(1000, 700, 1, true);
                }
            } else {
                // The entries of a 4x/5x input list, in m_stMsg[0..mx-1]; button i is entry i.
                string[] str = new string[] { "", "", "", "", "" };
                for (i = 0; i < m_nCursor[1].mx && i < 5; i++) { str[i] = m_stMsg[i]; }
                this.drawSel("", m_nCursor[1].x, str[0], str[1], str[2], str[3], str[4]);
            }
        } else if (a == 5) {
            // etc picks which menu is open and y picks its page or step; the cursor position x is
            // passed to drawSel as the highlighted option.
            if (m_nCursor[5].etc == 0) {
                if (m_nCursor[5].y == 0) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[203] : rstr_en.__rstr__[203], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[204] : rstr_en.__rstr__[204], (this.Lang != 0) ? rstr_ja.__rstr__[205] : rstr_en.__rstr__[205]); } 
                else if (m_nCursor[5].y == 1) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[206] : rstr_en.__rstr__[206], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[207] : rstr_en.__rstr__[207], (this.Lang != 0) ? rstr_ja.__rstr__[208] : rstr_en.__rstr__[208]); } 
                else if (m_nCursor[5].y == 2) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[209] : rstr_en.__rstr__[209], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[210] : rstr_en.__rstr__[210], (this.Lang != 0) ? rstr_ja.__rstr__[211] : rstr_en.__rstr__[211]); } 
                else if (m_nCursor[5].y == 3) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[212] : rstr_en.__rstr__[212], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[213] : rstr_en.__rstr__[213], (this.Lang != 0) ? rstr_ja.__rstr__[214] : rstr_en.__rstr__[214]); } 
                else if (m_nCursor[5].y == 4) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[215] : rstr_en.__rstr__[215], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[216] : rstr_en.__rstr__[216], (this.Lang != 0) ? rstr_ja.__rstr__[217] : rstr_en.__rstr__[217]); } 
                else if (m_nCursor[5].y == 5) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[218] : rstr_en.__rstr__[218], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[219] : rstr_en.__rstr__[219], (this.Lang != 0) ? rstr_ja.__rstr__[220] : rstr_en.__rstr__[220]); } 
                else if (m_nCursor[5].y == 6) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[221] : rstr_en.__rstr__[221], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[222] : rstr_en.__rstr__[222], (this.Lang != 0) ? rstr_ja.__rstr__[223] : rstr_en.__rstr__[223]); } 
                else if (m_nCursor[5].y == 7) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[224] : rstr_en.__rstr__[224], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[225] : rstr_en.__rstr__[225], (this.Lang != 0) ? rstr_ja.__rstr__[226] : rstr_en.__rstr__[226]); }
            } else if (m_nCursor[5].etc == 1) {
                if (m_nCursor[5].y == 0) {
                    // The slots (the first option and up to six more) start empty so drawSel gets
                    // blank entries for options whose getInParam check is not 1. The always-present
                    // first option keeps the listed order.
                    string[] str = new string[] { "", "", "", "", "", "", "" };
                    // a counts filled slots, so options whose getInParam check is not 1 are
                    // skipped and later ones move up with no gaps.
                    a = 0;
                    str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[228] : rstr_en.__rstr__[228];
                    if (getInParam(1, 0, 0) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[229] : rstr_en.__rstr__[229]; }
                    if (getInParam(1, 0, 1) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[230] : rstr_en.__rstr__[230]; }
                    if (getInParam(1, 0, 2) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[231] : rstr_en.__rstr__[231]; }
                    if (getInParam(1, 0, 3) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[232] : rstr_en.__rstr__[232]; }
                    if (getInParam(1, 0, 4) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[233] : rstr_en.__rstr__[233]; }
                    if (getInParam(1, 0, 5) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[234] : rstr_en.__rstr__[234]; }
                    this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[227] : rstr_en.__rstr__[227], m_nCursor[5].x, str[0], str[1], str[2], str[3], str[4]);
                } else {
                    this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[235] : rstr_en.__rstr__[235], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[236] : rstr_en.__rstr__[236], (this.Lang != 0) ? rstr_ja.__rstr__[237] : rstr_en.__rstr__[237]);
                }
            } else if (m_nCursor[5].etc == 2) {
                if (m_nCursor[5].y == 0) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[238] : rstr_en.__rstr__[238], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[239] : rstr_en.__rstr__[239], (this.Lang != 0) ? rstr_ja.__rstr__[240] : rstr_en.__rstr__[240]); } 
                else if (m_nCursor[5].y == 1) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[241] : rstr_en.__rstr__[241], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[242] : rstr_en.__rstr__[242], (this.Lang != 0) ? rstr_ja.__rstr__[243] : rstr_en.__rstr__[243], (this.Lang != 0) ? rstr_ja.__rstr__[244] : rstr_en.__rstr__[244]); } 
                else if (m_nCursor[5].y == 2) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[245] : rstr_en.__rstr__[245], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[246] : rstr_en.__rstr__[246], (this.Lang != 0) ? rstr_ja.__rstr__[247] : rstr_en.__rstr__[247]); }
            } else if (m_nCursor[5].etc == 3) {
                // Same packing as above: one fixed option and up to three optional ones, whose
                // getInParam check must be 1.
                string[] str = new string[] { "", "", "", "" };
                a = 0;
                str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[249] : rstr_en.__rstr__[249];
                if (getInParam(1, 1, 0) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[250] : rstr_en.__rstr__[250]; }
                if (getInParam(1, 1, 1) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[251] : rstr_en.__rstr__[251]; }
                if (getInParam(1, 1, 2) == 1) { str[a++] = (this.Lang != 0) ? rstr_ja.__rstr__[252] : rstr_en.__rstr__[252]; }
                this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[248] : rstr_en.__rstr__[248], m_nCursor[5].x, str[0], str[1], str[2], str[3]);
            } else if (m_nCursor[5].etc == 4) {
                if (m_nCursor[5].y == 0) {
                    // The description under the menu follows the highlight: option x shows string
                    // 258 + x, so x 0 to 3 uses 258 to 261.
                    this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[253] : rstr_en.__rstr__[253], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[254] : rstr_en.__rstr__[254], (this.Lang != 0) ? rstr_ja.__rstr__[255] : rstr_en.__rstr__[255], (this.Lang != 0) ? rstr_ja.__rstr__[256] : rstr_en.__rstr__[256], (this.Lang != 0) ? rstr_ja.__rstr__[257] : rstr_en.__rstr__[257]);
                    this.drawMsgWindow(0);
                    this.drawMsgWindow(2);
                    this.drawMsg( (this.Lang != 0) ? rstr_ja.__rstr__[258 + m_nCursor[5].x] : rstr_en.__rstr__[258 + m_nCursor[5].x]);
                } else {
                    // m_stNameList[0] is set before fStr is called, the same order this file uses
                    // before every fStr call; the chosen name comes from counter 6 added to 254,
                    // the first string of the option list above.
                    m_stNameList[0] = (this.Lang != 0) ? rstr_ja.__rstr__[254 + m_nCounter.Get(6)] : rstr_en.__rstr__[254 + m_nCounter.Get(6)];
                    this.drawYN(fStr( (this.Lang != 0) ? rstr_ja.__rstr__[262] : rstr_en.__rstr__[262]), m_nCursor[5].mx);
                }
            } else if (m_nCursor[5].etc == 5) {
                // The option list grows with y: y 0 shows 264, 265, 268; y 1 adds 266; y 2 adds
                // 267, with 268 always last.
                if (m_nCursor[5].y == 0) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[263] : rstr_en.__rstr__[263], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[264] : rstr_en.__rstr__[264], (this.Lang != 0) ? rstr_ja.__rstr__[265] : rstr_en.__rstr__[265], (this.Lang != 0) ? rstr_ja.__rstr__[268] : rstr_en.__rstr__[268]); }
                if (m_nCursor[5].y == 1) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[263] : rstr_en.__rstr__[263], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[264] : rstr_en.__rstr__[264], (this.Lang != 0) ? rstr_ja.__rstr__[265] : rstr_en.__rstr__[265], (this.Lang != 0) ? rstr_ja.__rstr__[266] : rstr_en.__rstr__[266], (this.Lang != 0) ? rstr_ja.__rstr__[268] : rstr_en.__rstr__[268]); }
                if (m_nCursor[5].y == 2) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[263] : rstr_en.__rstr__[263], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[264] : rstr_en.__rstr__[264], (this.Lang != 0) ? rstr_ja.__rstr__[265] : rstr_en.__rstr__[265], (this.Lang != 0) ? rstr_ja.__rstr__[266] : rstr_en.__rstr__[266], (this.Lang != 0) ? rstr_ja.__rstr__[267] : rstr_en.__rstr__[267], (this.Lang != 0) ? rstr_ja.__rstr__[268] : rstr_en.__rstr__[268]); }
            } else if (m_nCursor[5].etc == 6) {
                // The title comes from the script message, and the two options are listed with 152
                // before 151.
                this.drawSel(m_stMsg[0], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[152] : rstr_en.__rstr__[152], (this.Lang != 0) ? rstr_ja.__rstr__[151] : rstr_en.__rstr__[151]);
            } else if (m_nCursor[5].etc == 7) {
                // m_nCursor[0].x steps this menu: 0 is a short choice, 1 the full list screen and
                // 2 a confirmation.
                if (m_nCursor[0].x == 0) { this.drawSel( (this.Lang != 0) ? rstr_ja.__rstr__[269] : rstr_en.__rstr__[269], m_nCursor[5].x, (this.Lang != 0) ? rstr_ja.__rstr__[270] : rstr_en.__rstr__[270],(this.Lang != 0) ? rstr_ja.__rstr__[271] : rstr_en.__rstr__[271], (this.Lang != 0) ? rstr_ja.__rstr__[272] : rstr_en.__rstr__[272]);  }
                else if (m_nCursor[0].x == 1) {
                    // The half-transparent black fill dims the whole screen behind the list.
                    this.fRect(new Color(0, 0, 0, 0.5f));        // 幕使用
                    this.drawMat(-OFFSET_X * 720 / SCR_SCL, 50, 392 - -OFFSET_X * 720 / SCR_SCL, 72, new Color(1, 1, 1, 129.0f/1000));
                    this.drawStr((this.Lang != 0) ? rstr_ja.__rstr__[273] : rstr_en.__rstr__[273], 136, 34, 8, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
                    this.drawStr("×" + this.getInParam(2, 0, 17), 367, 66, 9, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));

/* バー */
                    a = 0;
                    // At most five rows fit; my limits them when the list is shorter.
                    while (a < 5 && a < m_nCursor[5].my) {
                        // Row centres fall 100 apart: 172, 272, 372, 472, 572.
                        f2 = 172 + a * 100;
                        // x is the index of the top visible row and y the selected entry, so y - x
                        // is the selected row on screen; for example, x 3 and y 5 highlight row 2.
                        if (m_nCursor[5].y - m_nCursor[5].x == a) {
                            // The highlight alpha falls from 0.6 toward 0.1 over each second of
                            // Time.time and then jumps back, so it pulses once a second.
                            fRect(  305,
                                    f2 - 36 + 5,
                                    590,
                                    62,
                                    new Color(  255/255, 
                                                255/255, 
                                                255/255, 
                                                0.6f - Time.time % 1.0f * 0.5f)
                            );
                            // setCol returns the previous colour, which is restored after the four
                            // 3-pixel border strips are drawn.
                            col = this.setCol(new Color(255/255, 255/255, 255/255));
                            this.fRect(297, f2 - 36 - 3, 606, 3);
                            this.fRect(297, f2 + 36, 606, 3);
                            this.fRect(297, f2 - 36, 3, 72);
                            this.fRect(900, f2 - 36, 3, 72);
                            this.setCol(col);
                        } else {
                            fRect(  300, 
                                    f2 - 36,
                                    600,
                                    72,
                                    new Color(  255/255,
                                                255/255,
                                                255/255,
                                                0.3f)
                            );
                        }
                        // Counter 0 is saved, set to this entry's second value for formatting
                        // string 274, and restored afterwards, so other code that reads counter 0
                        // is unaffected.
                        ii = m_nCounter.Get(0);
                        m_nCounter.Set(0, m_nOrbPres[m_nCursor[5].x + a].Get(1));
                        // Entry x + a of m_nOrbPres holds an item index in Get(0); that item's
                        // name fills m_stNameList[0] for the formatted row.
                        m_stNameList[0] = m_nItem[m_nOrbPres[m_nCursor[5].x + a].Get(0)].nm;
                        this.drawStr(fStr( (this.Lang != 0) ? rstr_ja.__rstr__[274] : rstr_en.__rstr__[274]), 600, f2, 12, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f), 550);
                        m_nCounter.Set(0, ii);
            
                        // Each visible row registers button number a, its screen row rather than
                        // its list index.
                        setBtn(a, 600, f2, 600, 86, 12);       // コリジョンセット
                        a++;
                    }
                    this.drawVScrBar(925, 136, 472, 5, 5);

/* 説明文 */
                    fRect(-OFFSET_X * 720 / SCR_SCL, 669, Screen.width * 720 / SCR_SCL, 51, new Color(0, 0, 0));
                    this.drawTex(16, 172, 695, 8, 1, 41, 67, 19);
                    this.setTxtSize(TXT_SIZE * 11 / 18);
                    // The description shows the selected entry y, not a visible row.
                    a = m_nOrbPres[m_nCursor[5].y].Get(0);
                    this.drawStr(m_nItem[a].exp, 259, 695, 8, 763);
                    this.drawStr((this.Lang != 0) ? rstr_ja.__rstr__[172] : rstr_en.__rstr__[172], (this.Lang != 0) ? 926 : 860, 695, 8 );

                    // The first count is m_nItemHave[a]; for item types 1 and 2 a second figure in
                    // brackets adds the amount each party member holds.
                    ii = m_nItemHave[a];
                    this.drawStr(ii + "", 1032, 695, 9);
                    /* アイテム所持数 */
                    if (m_nItem[a].type == 1 || m_nItem[a].type == 2) {
                        // Six slots of m_nFile are checked, and a negative value marks an empty
                        // slot that is skipped; for example, 3 owned plus 1 held by each of two
                        // members shows 3 (5).
                        i = 0;
                        while (i < 6) {
                            if (m_nFile[i] >= 0) { ii = ii + m_nChara[m_nFile[i]].getItemNum(a); }
                            i++;
                        }
                        this.drawStr("(", 1034, 695, 8);
                        this.drawStr(ii + "", 1068, 695, 9);
                        this.drawStr(")", 1076, 695, 9);
                    }
                    this.setTxtSize(TXT_SIZE);
                    this.ComR(this.Cesc);
                } else if (m_nCursor[0].x == 2) {
                    m_stNameList[0] = m_nItem[m_nOrbPres[m_nCursor[5].y].Get(0)].nm;
                    this.drawSel(fStr( (this.Lang != 0) ? rstr_ja.__rstr__[275] : rstr_en.__rstr__[275]), m_nCursor[0].mx, (this.Lang != 0) ? rstr_ja.__rstr__[276] : rstr_en.__rstr__[276], (this.Lang != 0) ? rstr_ja.__rstr__[277] : rstr_en.__rstr__[277]);
                }
            }
        } else if (a == 6) {
            // drawPay reads m_nEvent, so the cursor value is put there for the call and the old
            // event is restored right after.
            a = m_nEvent;
            m_nEvent = m_nCursor[5].x;
            this.drawPay();
            m_nEvent = a;
        } else if (a == 9) {
            if (m_nCursor[1].etc == 0) {
                for (a = 0 ; a < m_nCursor[1].mx ; a++) {
                    f2 = 720 - m_nCursor[1].y * 1.5f + a * 48 + 28.5f;
                    // Alpha is 0 off screen, fades in over the 120 units at each edge and is 1
                    // between them; at f2 646.5 it is (720 - 646.5) / 120 = 0.6125.
                    this.setCol(new Color(1,1,1,((f2 < 0 || f2 > 720) ? 0 : (f2 >= 120) ? (f2 <= 720 - 120) ? 1 : (720 - f2) / 120 : (f2) / 120)));
                    // The width argument is 0 when Lang is not 0, otherwise the screen width minus
                    // 30.
                    this.drawStr(m_stMsg[a], 600, f2, 12, (this.Lang != 0) ? 0 : (Screen.width * 720 / SCR_SCL) - 30);
                }
                // The colour is reset to opaque white so the fade of the last line does not carry
                // into ComR.
                this.setCol(1,1,1,1);
                this.ComR(( (this.Lang != 0) ? rstr_ja.__rstr__[278] : rstr_en.__rstr__[278]));
            } else if (m_nCursor[1].etc == 1) {
                for (a = 0 ; a < m_nCursor[1].mx ; a++) {
                    // The block is centred on y 360: with mx 3 the lines sit at 312, 360 and 408.
                    f2 = 360 - (m_nCursor[1].mx - 1) * 24 + a * 48;
                    this.drawStr(m_stMsg[a], 600, f2, 12, (this.Lang != 0) ? 0 : (Screen.width * 720 / SCR_SCL) - 30);
                }
            }
            setBtn();
        }

/* ワイプコマンドのクリア以外の描画 */
        if (m_nWipeParam.tp >= 0) {
            // Types 2, 7 and 12 reach the default case because they were drawn before the message
            // window.
            switch (m_nWipeParam.tp) {
            case 0:
            case 1:
            case 10:
            case 11:
                {
                    // The counter c goes over 13 steps; types 0 and 10 use 16/13 - c/13 instead,
                    // so alpha falls from 1 at c 3 to 0 at c 16.
                    f2 = (float)m_nWipeParam.c / 13.0f;
                    if (m_nWipeParam.tp == 0 || m_nWipeParam.tp == 10) { f2 = (16.0f / 13.0f) - f2; }
                    // Clamping with negated comparisons also turns a NaN result into 0.
                    if (!(f2 >= 0)) { f2 = 0; }
                    if (!(f2 <= 1)) { f2 = 1; }
                    // The computed alpha is written back into m_nWipeParam.col, so the stored wipe
                    // colour keeps the last alpha.
                    m_nWipeParam.col.a = f2;
                    fRect(m_nWipeParam.col);
                }
            break;
            case 3:
                // For c from 10 on, a white fill rises from alpha 0 at c 10 to 1 at c 16.
                if (m_nWipeParam.c >= 10) {
                    fRect(new Color(1, 1, 1, ((float)m_nWipeParam.c - 10) / 6));
                } else {
                    // Below 10, two crossed strips of texture 3 shrink by the square of (c - 10),
                    // from 720 at c 0 to 0 at c 10.
                    col = setCol(ESLex(0, 0, (float)m_nWipeParam.c / 10, 1));
                    drawTexEx(3, 600, 360,
                            1467,
                            (m_nWipeParam.c - 10) * (m_nWipeParam.c - 10) * 7.2f,
                            71, 71, 2, 2, new Vector2(1, 1),
                            (m_nWipeParam.c - 10) * (m_nWipeParam.c - 10) * 3.6f);
                    drawTexEx(3, 600, 360,
                            (m_nWipeParam.c - 10) * (m_nWipeParam.c - 10) * 7.2f,
                            1467,
                            71, 71, 2, 2, new Vector2(1, 1),
                            (m_nWipeParam.c - 10) * (m_nWipeParam.c - 10) * 3.6f);
                    setCol(col);
                }
                break;
            case 4:
                // The black alpha rises as c / 16; setCol returns the old colour, which is
                // restored after the four rectangles.
                col = setCol(0, 0, 0, (float)m_nWipeParam.c / 16);
                // f2 grows with the square of c: c 8 gives 90 and c 16 gives 360, at which point
                // the four corner blocks meet.
                f2 = m_nWipeParam.c * m_nWipeParam.c * 360 / 256.0f;
                fRect(-OFFSET_X * 720 / SCR_SCL,                     0, (Screen.width * 720 / SCR_SCL) / 2 - 360 + f2, f2);
                fRect(960 - f2,                                      0, (Screen.width * 720 / SCR_SCL) - 360 + f2,     f2);
                fRect(-OFFSET_X * 720 / SCR_SCL,    720 - f2, (Screen.width * 720 / SCR_SCL) / 2 - 360 + f2, f2);
                fRect(960 - f2,                     720 - f2, (Screen.width * 720 / SCR_SCL) - 360 + f2,     f2);
                setCol(col);
            break;
            case 13:
                f2 = m_nWipeParam.c / 16.0f;
                if (!(f2 >= 0)) { f2 = 0; }
                if (!(f2 <= 1)) { f2 = 1; }
                // Type 13 fills with an opaque grey whose level rises from black at c 0 to white
                // at c 16.
                m_nWipeParam.col.r = m_nWipeParam.col.g = m_nWipeParam.col.b = f2;
                m_nWipeParam.col.a = 1;
                fRect(m_nWipeParam.col);
            break;
            default:
            break;
            }
            // The wipe overlay is the last thing drawn in the frame.
            return;
        }
    }

    public virtual void drawMsg(string str) {
        // Shows the whole string at once, with position 0 as the reveal argument.
        this.drawMsg(str, 0);
    }

    public virtual void drawMsg(string str, int pos) {
        // setTxtSize returns the previous size, which is restored at the end so the caller's text
        // size is unchanged.
        float fb = this.setTxtSize(TXT_SIZE * 0.95f);
        // The wrap width is 0 when Lang is not 0, otherwise 856; the same width is used for
        // counting lines and for drawing.
        float f = (this.Lang != 0) ? 0 : 856;
        int i = this.getStrExLine(str, f);
        // Each extra line lifts the start by 28.5, half the 57-unit line height, so the block
        // stays centred in the panel; three lines start at 609 - 57 = 552.
        this.drawStrEx(str, 172, 609 - (i - 1) * 28.5f, new Color(0.978f, 0.978f, 0.978f), new Color(0, 0, 0), f, 57, pos);
        this.setTxtSize(fb);
    }

    public virtual void drawMsgWindow(int f) {
        Color col = new Color();
        // Mode 2 is the text panel: a translucent dark band from y 529 to the bottom (height 191)
        // with the window texture drawn in white over it.
        if (f == 2) {
            col = this.setCol(new Color(0.1f, 0.1f, 0.1f, 0.4f));
            this.fRect(-OFFSET_X * 720 / SCR_SCL, 529, Screen.width * 720 / SCR_SCL, 191);
            this.setCol(new Color(1, 1, 1));
            this.drawTex(29, -OFFSET_X * 720 / SCR_SCL, 529, 0, -OFFSET_X * 720 / SCR_SCL + 39, 49, Screen.width * 720 / SCR_SCL, 191);
        } else {
            // Modes 0, 1 and -1 draw the faint backing behind the faces; the colour set here is
            // undone by the final setCol.
            col = this.setCol(new Color(0, 0, 0, 0.2f));
            if (f == 0) {        // 普通
                this.fRect(-OFFSET_X * 720 / SCR_SCL, 529, Screen.width * 720 / SCR_SCL, 191);
            } else {
                // The backing box starts at 567 instead of 529, and a 60-unit triangle above it
                // points to the speaker: mode 1 takes shape 3 at the right edge, other modes shape
                // 2 at the left.
                if (f == 1) { this.fTri(new Rect(-OFFSET_X * 720 / SCR_SCL + Screen.width * 720 / SCR_SCL, 567, Screen.width * 720 / SCR_SCL, 60), 3); } else { this.fTri(new Rect(-OFFSET_X * 720 / SCR_SCL, 567, Screen.width * 720 / SCR_SCL, 60), 2); }
                this.fRect(-OFFSET_X * 720 / SCR_SCL, 567, Screen.width * 720 / SCR_SCL, (529 + 191) - 567);
            }
        }
        this.setCol(col);
    }

    // Loads the face layers of the two current speakers and releases the other faces.
    public virtual void setFaceImg() {
        int i = 0;
        // Slots 44 to 168 span every slot getFaceImg can return, from the first character base
        // (44) to the last emote (165 + 3).
        for (i = 44; i < 169; i++) { this.resetRLF(i); }
        foreach (int n in this.getFaceImg(0)) { this.setRLF(n); }
        foreach (int n in this.getFaceImg(1)) { this.setRLF(n); }
    }

    // The inactive window's face is dimmed; window 1 (right) is mirrored.
    public virtual void drawFaceImg(int win, bool active) {
        Color col = this.setCol(active ? new Color(1, 1, 1) : new Color(0.5f, 0.5f, 0.5f));
        foreach (int n in this.getFaceImg(win)) {
            if (win == 0) { this.drawTex(n, 200, 529, 6); } else { this.drawTex(n, 1000, 529, 6, 1); }
        }
        this.setCol(col);
    }

    // The imgEx slots of the face of window w, bottom layer first: base, eyes (counter 11/14),
    // mouth (12/15) and emote (13/16: 1 ase, 2 ikari, 3 tere). Speakers 1..6 (the characters) have
    // the full sets f/00..04, 06; 7..10 the sets f/08, 05, 09, 07; 11..22 the townsfolk faces.
    public virtual int[] getFaceImg(int w) {
        // c is the speaker of window w; b is the base slot and n the number of eye and mouth
        // variants.
        int c = m_byMsgCharaNo[w], b = -1, n = 0;
        // A character's block takes 15 slots: for c 3, b is 74, the eyes are 75 to 81 and the
        // mouths 82 to 88.
        if (c >= 1 && c <= 6) { b = 44 + (c - 1) * 15; n = 7; }
        else if (c >= 7 && c <= 10) { b = new int[] { 134, 139, 144, 145 }[c - 7]; n = new int[] { 2, 2, 0, 4 }[c - 7]; }
        else if (c >= 11 && c <= 22) { b = 154 + c - 11; }
        if (b < 0) { return new int[0]; }
        // Window 0 reads counters 11 to 13 and window 1 reads 14 to 16, three per window.
        int e = m_nCounter.Get(11 + w * 3), m = m_nCounter.Get(12 + w * 3), k = m_nCounter.Get(13 + w * 3);
        System.Collections.Generic.List<int> l = new System.Collections.Generic.List<int>();
        l.Add(b);
        // Eye and mouth values of n or more fall back to variant 0; speakers with n 0, such as c 9
        // (base 144), add only the base.
        if (n > 0) { l.Add(b + 1 + ((e < n) ? e : 0)); l.Add(b + 1 + n + ((m < n) ? m : 0)); }
        // Emotes 1 to 3 map to slots 166 to 168 for any speaker, added last so they are drawn on
        // top.
        if (k >= 1 && k <= 3) { l.Add(165 + k); }
        return l.ToArray();
    }
}

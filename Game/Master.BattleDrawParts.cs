/*
 * Draws the battle screen's overlay pieces: the skill-level picker with its point progress and
 * MP-cost bar, the message strip, target cursors, the command buttons, the SP gauge, party and
 * enemy status, status icons, digit sprites, floating numbers and the turn-order strip. Most
 * methods reset text size to TXT_SIZE and put back or reset the color after drawing, so one
 * piece's tint doesn't leak into the next. Party members are laid out by counting m_nBtl slots
 * with en 0 and file >= 0, and getTgtPos and drawBStat use the same centred 240 px row, so cursors
 * line up with panels. Floating numbers live in the 30-entry m_nBNum pool: setBNum fills a free
 * slot and re-sorts it, BNumProc advances and frees entries, and drawBNum renders them. Touch
 * areas are registered with setBtn while drawing.
 */
using UnityEngine;
public partial class Master : MonoBehaviour
{
	public virtual void drawBtlCmdSklTgt(int n, int s, int l, int lm, bool f)
	{
		// Skill group s owns five consecutive entries of skills, one per level, and a negative
		// entry ends the group early. baseMp is the level-1 cost, and maxMp is the cost of the
		// highest selectable level lm.
		int idx = 0;
		int cur = 0;
		int need = 0;
		float progress = 0;
		CPara chara = m_nChara[m_nBtl[n].kind];
		int[] skills = chara.skl_l;
		int baseMp = m_nBtl[n].getSklMp(m_nSkl[skills[5 * s]].mp);
		int sklId = skills[5 * s + l];
		int sklMp = m_nBtl[n].getSklMp(m_nSkl[sklId].mp);
		int maxMp = m_nBtl[n].getSklMp(m_nSkl[skills[5 * s + lm - 1]].mp);
		float maxRate = 1f * maxMp / baseMp;
		fRect(156f, 109f, 888f, 90f, new Color(1f, 1f, 1f, 0.129f));
		drawTex(4, 135f, 99f, 0, 494f, 227f, 70f, 20f);
		drawStr(m_nSkl[sklId].nm, 197f, 137f, 8, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), 285f);
		setTxtSize(TXT_SIZE * 4 / 7);
		drawStrEx(m_nSkl[sklId].exp, 586, 119, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), Lang != 0 ? 0f : 450f, 45f);
		setTxtSize(TXT_SIZE);
		drawTex(4, 210f, 176.5f, 9, 426f, 197f, 7f, 14f);
		drawTex(4, 480f, 176.5f, 8, 426f, 197f, 7f, 14f, 1);
		drawTex(4, 209.9f, 176.5f, 270.2f, 14f, 8, 435.45f, 197f, 0.1f, 14f);
		// idx ends as the number of unlocked levels. It stops at the first empty entry or the
		// first level whose threshold exceeds the group's points. For example, with thresholds 0,
		// 10, 30 and 15 points, idx is 2.
		for (idx = 0; idx < 5; idx++)
		{
			if (skills[5 * s + idx] < 0)
			{
				break;
			}
			if (chara.sklp[s] < chara.sklp_u[5 * s + idx])
			{
				break;
			}
		}
		// Nothing is unlocked, so the bar stays empty and shows 0/0.
		if (idx == 0)
		{
			cur = 0;
			need = 0;
			progress = 0;
		}
		else if (idx >= 5 || skills[5 * s + idx] < 0)
		{
			// The last level's step, which starts from 0 points when the group has one level.
			progress = 1;
			cur = need = chara.sklp_u[5 * s + idx - 1] - (idx > 1 ? chara.sklp_u[5 * s + idx - 2] : 0);
		}
		else
		{
			// The bar shows progress within the current step. Continuing the example, cur is
			// 15-10=5, need is 30-10=20 and progress is 0.25.
			cur = chara.sklp[s] - chara.sklp_u[5 * s + idx - 1];
			need = chara.sklp_u[5 * s + idx] - chara.sklp_u[5 * s + idx - 1];
			progress = cur * 1f / need;
		}
		if (!(progress <= 0))
		{
			drawTex(4, 210f, 176.5f, 9, 448f, 197f, 5f, 14f);
			drawTex(4, 210 + 270 * progress, 176.5f, 8, 448f, 197f, 5f, 14f, 1);
			drawTex(4, 209.9f, 176.5f, 270 * progress + 0.2f, 14f, 8, 455.45f, 197f, 0.1f, 14f);
		}
		setTxtSize(TXT_SIZE * 4 / 7);
		drawStr(cur + "/", 525f, 176.5f, 9, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f));
		drawStr(need.ToString(), 550f, 176.5f, 9, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f));
		setTxtSize(TXT_SIZE);
		if (lm > 1)
		{
			// The bar grows by 100 px per level and is capped at 760: lm 2 gives 500, and lm 5
			// gives 800, which is cut to 760.
			float barW = 300 + lm * 100;
			if (barW > 760) barW = 760;
			// 187 px is where the level-1 cost figure is drawn (left + 187 below), so widthRatio
			// compares the bar length to that spot.
			float widthRatio = barW / 187;
			float pos = 1f * sklMp / maxMp;
			// If the cost spread is wider than the bar ratio, positions are remapped linearly. The
			// level-1 cost then lands at exactly 187 px and the top cost at the bar's end. For
			// example, with barW 500, widthRatio about 2.67 and maxRate 4, 10 MP maps to 187 px
			// and 40 MP maps to 500 px. The two maxRate <= widthRatio remaps below must use this
			// same formula, or the markers and touch areas drift away from the fill.
			if (!(maxRate <= widthRatio)) pos = ((1 + (widthRatio - 1) * pos) * maxRate - widthRatio) / (widthRatio * (maxRate - 1));
			float len = barW * pos;
			// The bar is centred on x 600.
			float left = 600 - barW / 2;
			drawTex(4, left, 500f, 9, 379f, 176f, 42f, 66f, 0);
			drawTex(4, 600 + barW / 2, 500, 8, 379, 176, 42, 66, 1);
			drawTex(4, left, 500f, barW, 66f, 8, 423f, 176f, 0.1f, 66f);
			// When f is set, the fill pulses from half to full alpha once per second.
			if (f) setCol(new Color(1f, 1f, 1f, 0.5f + Time.time % 1f * 0.5f));
			drawTex(4, left, 500f, 9, 455f, 227f, 11f, 22f);
			drawTex(4, left + len, 500f, 8, 482f, 227f, 11f, 22f);
			drawTex(4, left, 500f, len, 22f, 8, 468f, 227f, 11.1f, 22f);
			setCol(new Color(1f, 1f, 1f));
			// A second copy sweeps from the left edge to the fill's end once per second.
			if (f)
			{
				drawTex(4, left, 500f, 9, 455f, 227f, 11f, 22f);
				drawTex(4, left + len * (Time.time % 1f), 500f, 8, 482f, 227f, 11f, 22f);
				drawTex(4, left, 500f, len * (Time.time % 1f), 22f, 8, 468f, 227f, 11.1f, 22f);
			}
			// Each selectable level gets a percentage of the level-1 cost, rounded: a 25 MP level
			// over a 10 MP base shows 250. Its figure size grows from 25 at level 1 to 30 at the
			// top level.
			for (idx = 0; idx < lm; idx++)
			{
				int lvMp = m_nBtl[n].getSklMp(m_nSkl[skills[5 * s + idx]].mp);
				float mpRate = 1f * lvMp / baseMp;
				float numSize = 5 * (mpRate - 1) / (maxRate - 1) + 25;
				pos = 1f * lvMp / maxMp;
				if (!(maxRate <= widthRatio)) pos = ((1 + (widthRatio - 1) * pos) * maxRate - widthRatio) / (widthRatio * (maxRate - 1));
				len = barW * pos;
				// The grey covers the figure, icon and tick of any level that costs more than the
				// unit's current MP, and is reset before the button is set.
				if (lvMp > m_nBtl[n].mp) setCol(new Color(0.5f, 0.5f, 0.5f));
				drawBtlNum((int)Mathf.Floor(100f * mpRate + 0.5f), left + len + 15 + numSize * 1.8f, 467f, numSize);
				drawTex(4, left + len + 15 + numSize * 2.8f, 467f, numSize * 57 / 56, numSize, 3, 331f, 98f, 57f, 56f);
				drawTex(4, left + len, 481f, 2, 699f, 207f, 15 + numSize * 2.8f, 12f);
				float btnLeft;
				// A level's touch area runs from the previous level's marker to its own, so a tap
				// between two markers picks the higher one. Level 0's area starts at the bar's
				// left edge. Button ids are 20 plus the level.
				if (idx == 0)
				{
					btnLeft = 0;
				}
				else
				{
					pos = 1f * m_nBtl[n].getSklMp(m_nSkl[skills[5 * s + idx - 1]].mp) / maxMp;
					if (!(maxRate <= widthRatio)) pos = ((1 + (widthRatio - 1) * pos) * maxRate - widthRatio) / (widthRatio * (maxRate - 1));
					btnLeft = barW * pos;
				}
				setCol(new Color(1f, 1f, 1f));
				setBtn(20 + idx, left + btnLeft, 500f, len - btnLeft, 66f, 8);
			}
			setTxtSize(TXT_SIZE * 2 / 3);
			drawStr("MP", left - 10, 419f, 0, new Color(0.357f, 0.992f, 1f, 1f), new Color(0f, 0f, 0f, 1f));
			setTxtSize(TXT_SIZE * 3 / 4);
			// l is zero-based, so it is shown plus one.
			drawStr("Lv" + (l + 1), left + 155, 433f, 3, new Color(0.357f, 0.992f, 1f, 1f), new Color(0f, 0f, 0f, 1f));
			drawStr("Lv" + (l + 1), 492f, 137f, 8, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f));
			setTxtSize(TXT_SIZE);
			drawTex(4, left + 113, 458f, 9, 426f, 176f, 46f, 20f);
			drawBtlNum(baseMp, left + 46, 477f, new Color(0.357f, 0.992f, 1f, 1f), 30f);
			drawBtlNum(sklMp, left + 187, 477f, new Color(0.357f, 0.992f, 1f, 1f), 40f);
			// The arrows drift outward up to 15 px every 0.75 s. Their buttons, ids 30 and 31, sit
			// just outside them.
			float shift = Time.time % 0.75f * 20f;
			drawTex(17, left - 80 - shift, 500f, 8, 1);
			setBtn(30, left - 80 - 40, 500f, 120f, 66f, 8);
			drawTex(17, 600 + barW / 2 + 80 + shift, 500f, 9, 0);
			setBtn(31, 600 + barW / 2 + 80 + 60, 500f, 120f, 66f, 9);
		}
	}
	public virtual void drawBtlMsg(string str)
	{
		// The strip covers the whole screen width, scaled by 720/SCR_SCL and shifted by OFFSET_X
		// as in getTgtPos.
		fRect(-OFFSET_X * 720 / SCR_SCL, 114f, Screen.width * 720 / SCR_SCL, 36f, new Color(0.78f, 0.78f, 0.78f, 0.72f));
		setTxtSize(TXT_SIZE * 7 / 9);
		drawStr(str, 600f, 132f, 12, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f));
		setTxtSize(TXT_SIZE);
	}
	public virtual void drawTgtCur(int c)
	{
		// Ten battle slots are scanned. Empty slots are skipped.
		for (int idx = 0; idx < 10; idx++)
		{
			if (m_nBtl[idx] == null)
			{
				continue;
			}
			// Bits 5-7 of the cursor's y select the target side. 0 means enemies. The branch below
			// checks for 64, which means allies, and reads cursor 2 rather than c. mx is a bitmask over
			// the ten battle slots.
			if ((m_nCursor[c].y & 224) == 0 && m_nBtl[idx].en == 1)
			{
				EPara ene = m_nEne[m_nBtl[idx].kind];
				Vector2 pos = getTgtPos(idx);
				// Enemy buttons use the slot's file as id and widen by 86 px for each size step.
				setBtn(m_nBtl[idx].file, pos.x, pos.y + 300, 86f * (2 + ene.size), 300f, 6);
				if ((m_nCursor[c].mx & (1 << idx)) != 0)
				{
					setTxtSize(TXT_SIZE * 4 / 5);
					// The measured width is converted into layout units, then capped by enemy
					// size, where size 0-2 allows 172, 261 or 350.
					float nameW = getStrSize(m_nBtl[idx].nm).x * 720 / SCR_SCL;
					float maxW = (new int[] { 178, 267, 356 })[ene.size] - 6;
					if (nameW > maxW) nameW = maxW;
					fRect(pos.x - nameW / 2, pos.y + 25 + 25 - 15, nameW, 30f, new Color(0f, 0f, 0f, 0.5f));
					drawStr(m_nBtl[idx].nm, pos.x, pos.y + 25 + 25, 12, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), maxW - 4);
					setTxtSize(TXT_SIZE);
					drawCur(pos.x, pos.y, 1, true);
				}
			}
			else if ((m_nCursor[2].y & 224) == 64 && m_nBtl[idx].en == 0 && m_nBtl[idx].file >= 0)
			{
				Vector2 pos = getTgtPos(idx);
				// Party buttons are 240 by 160, matching the 240 px spacing of the party row.
				setBtn(m_nBtl[idx].file, pos.x - 120, pos.y - 10, 240f, 160f, 0);
				if ((m_nCursor[c].mx & (1 << idx)) != 0) drawCur(pos.x, pos.y, 1, true);
			}
		}
	}
	public virtual Vector2 getTgtPos(int k)
	{
		Vector2 pos = default(Vector2);
		// Enemies follow their GameObject: its world position goes through the camera into layout
		// x, and y is fixed at 160.
		if (m_nBtl[k].en == 1)
		{
			Vector3 scr = GUIsys(plr_v.GetComponent<Camera>().WorldToScreenPoint(m_nBtl[k].go.transform.position));
			scr.x = (scr.x - OFFSET_X) * 720 / SCR_SCL;
			pos.x = scr.x;
			pos.y = 160;
		}
		else if (m_nBtl[k].file >= 0)
		{
			int count = 0;
			for (int idx = 0; idx < 10; idx++)
			{
				if (m_nBtl[idx] != null && m_nBtl[idx].en == 0 && m_nBtl[idx].file >= 0) count++;
			}
			// Party members share a row centred on 720. With three members, file 0, 1 and 2 land
			// at 360, 600 and 840. A slot that matches neither branch returns (0,0).
			pos.x = 720 - count * 120 + m_nBtl[k].file * 240;
			pos.y = 540;
		}
		return pos;
	}
	public virtual void drawBtlCmdMain(int s, bool a)
	{
		// Seven x,y pairs, one per command. icon maps each command to its icon column.
		float[] pos = new float[] { 600, 436, 453, 388, 453, 484, 306, 436, 747, 388, 747, 484, 894, 436 };
		int[] icon = new int[] { 1, 5, 6, 4, 0, 2, 3 };
		Color prev = setCol(1f, 1f, 1f, 1f);
		for (int idx = 0; idx < 7; idx++)
		{
			bool sel = idx == s;
			float x = pos[idx * 2];
			float y = pos[idx * 2 + 1];
			drawTex(4, x, y, 12, 643f, 456f, 186f, 92f);
			if (sel)
			{
				setCol(1f, 1f, 1f, 1 - Time.time % 1f);
				drawTex(4, x, y, 12, 830f, 456f, 186f, 92f);
				// The selected command's overlay fades each second, while its icon brightens and
				// saturates in step.
				setCol(ESLex(0f, 0f, 0.722f + (1 - Time.time % 1f) * 0.278f, 0.33f + (1 - Time.time % 1f) * 0.67f));
			}
			else
			{
				setCol(ESLex(0f, 0f, 0.722f, 0.33f));
			}
			drawTex(4, x - 14, y - 42, 0, 517f + icon[idx] * 92, 98f, 91f, 86f);
			if (sel) setCol(1f, 1f, 1f, 1f); else setCol(0.722f, 0.722f, 0.722f, 1f);
			// Each command's label is a 36 px row of the sheet, chosen by idx.
			drawTex(4, x - 25, y - 28, 98.666664f, 23.333334f, 12, 1f, 176f + idx * 36, 148f, 35f);
			setCol(1f, 1f, 1f, 1f);
			// Button size comes from the layout spacing: (747-453)/2 = 147 wide and 484-388 = 96
			// high. Buttons are set only when a is true.
			if (a) setBtn(idx, x, y, (pos[8] - pos[2]) / 2, pos[5] - pos[3]);
		}
		setCol(prev);
	}
	public virtual void drawSp()
	{
		// -1 draws the gauge with no highlighted segments.
		drawSp(-1);
	}
	public virtual void drawSp(int v)
	{
		Color prev = setCol(1f, 1f, 1f, 1f);
		drawTex(4, 122f, 692f, 0, 1f, 428f, 955f, 27f);
		// With zero SP, only the frame is drawn.
		if (m_nSp == 0)
		{
			setCol(prev);
			return;
		}
		// SP from 0 to 100 fills four segments of 25 each, with position, source row and height
		// set by seg. The segment that holds the value is drawn partly, and then the loop stops.
		// For 60, segments 0 and 1 are full, and segment 2 is 236*(240-200)/100 = 94.4 px. Above
		// 100, all four are full.
		for (int seg = 0; seg < 4; seg++)
		{
			// With v >= 0, the first v segments pulse between full and half alpha, and the rest
			// sit at half alpha.
			if (v >= 0) setCol(1f, 1f, 1f, seg >= v ? 0.5f : 1 - Time.time % 1f * 0.5f);
			if (m_nSp <= 100 * (seg + 1) / 4)
			{
				drawTex(4, 133f + (238 - 2 * seg) * seg, 713f, 2, 406f, 456f + seg * (seg * 2 + 4), 236 * ((4f * m_nSp - 100 * seg) / 100), 5f + seg * 4);
				break;
			}
			drawTex(4, 133f + (238 - 2 * seg) * seg, 713f, 2, 406f, 456f + seg * (seg * 2 + 4), 236f, 5f + seg * 4);
		}
		setCol(prev);
	}
	public virtual void drawBStat(int s)
	{
		// The defaults are panel y 530 and enemy bars shown.
		drawBStat(s, true);
	}
	public virtual void drawBStat(int s, bool e)
	{
		drawBStat(s, 530f, e);
	}
	public virtual void drawBStat(int s, float y)
	{
		drawBStat(s, y, true);
	}
	public virtual void drawBStat(int s, float y, bool e)
	{
		if (e)
		{
			// Each living enemy gets an HP bar at y 235 under its projected x, 100 px wide plus 50
			// per size step.
			for (int idx = 0; idx < 10; idx++)
			{
				if (m_nBtl[idx] != null && m_nBtl[idx].en == 1 && m_nBtl[idx].hp > 0)
				{
					Vector2 pos = getTgtPos(idx);
					float barW = m_nEne[m_nBtl[idx].kind].size * 50 + 100;
					float hpW = barW * m_nBtl[idx].hp / m_nBtl[idx].mhp;
					drawTex(4, pos.x - barW * 0.5f, 235f, 9, 426f, 197f, 7f, 14f);
					drawTex(4, pos.x + barW * 0.5f, 235f, 8, 426f, 197f, 7f, 14f, 1);
					drawTex(4, pos.x - barW * 0.5f - 0.1f, 235f, barW + 0.2f, 14f, 8, 435.45f, 197f, 0.1f, 14f);
					drawTex(4, pos.x - barW * 0.5f, 235f, 9, 438f, 197f, 5f, 14f);
					drawTex(4, pos.x - barW * 0.5f + hpW, 235f, 8, 438f, 197f, 5f, 14f, 1);
					drawTex(4, pos.x - barW * 0.5f - 0.1f, 235f, hpW + 0.2f, 14f, 8, 445.45f, 197f, 0.1f, 14f);
					drawBStatS(idx, pos.x - 62.5f, 245f);
				}
			}
		}
		int count = 0;
		for (int idx = 0; idx < 10; idx++)
		{
			if (m_nBtl[idx] != null && m_nBtl[idx].en == 0 && m_nBtl[idx].file >= 0) count++;
		}
		// This is the same centred row as getTgtPos: panel left is 600 - count*120, so the panel
		// centre, left + 120, matches the cursor x.
		float left = 600 - count * 120;
		for (int idx = 0; idx < 10; idx++)
		{
			// Only slot s gets the highlight.
			if (m_nBtl[idx] != null && m_nBtl[idx].en == 0 && m_nBtl[idx].file >= 0) drawBStat(idx, left + 240 * m_nBtl[idx].file, y, idx == s);
		}
	}
	public virtual void drawBStat(int n, float x, float y, bool f)
	{
		drawBStat(n, x, y, f, true);
	}
	public virtual void drawBStat(int n, float x, float y, bool f, bool nm)
	{
		// f adds a highlight rectangle behind the panel. The portrait comes from a 132 px column
		// chosen by kind.
		if (f) fRect(x + 120 - 114.5f, y + 88 - 73.5f, 229f, 147f, new Color(0.267f, 0.992f, 1f, 0.4f));
		BPara btl = m_nBtl[n];
		Color prev = setCol(1f, 1f, 1f, 0.6f);
		drawTex(4, x + 120 - 114.5f, y + 88, 8, 1f + btl.kind * 132, 563f, 131f, 147f);
		setCol(prev);
		drawTex(4, x + 120, y + 88, 12, 396f, 261f, 229f, 147f);
		if (nm) drawBStatS(n, x + 6, y + 137);
		// Numbers are drawn right-aligned, because drawBtlNum lays digits out leftward from x.
		drawBtlNum(btl.hp, x + 229, y + 86, new Color(1f, 1f, 1f), 40f, true);
		drawBtlNum(btl.mp, x + 229, y + 157, new Color(1f, 1f, 1f), 40f, true);
		// The fraction lost is covered from the right end of a 123 px gauge. HP 30 of 120 covers
		// 0.75*123 = 92.25 px.
		float hpLost = 1 - 1f * btl.hp / btl.mhp;
		float mpLost = 1 - 1f * btl.mp / btl.mmp;
		drawTex(4, x + 230 + 1, y + 90, 1, 644f, 225f, 149f, 11f);
		drawTex(4, x + 230 - 123 * hpLost, y + 90, hpLost * 123, 11f, 0, 795f, 225f, 1f, 11f);
		drawTex(4, x + 230 + 1, y + 103, 1, 644f, 238f, 149f, 11f);
		drawTex(4, x + 230 - 123 * mpLost, y + 103, mpLost * 123, 11f, 0, 795f, 238f, 1f, 11f);
		if (nm)
		{
			setTxtSize(TXT_SIZE * 5 / 9);
			drawStr(btl.nm, x + 6, y + 37, 2, new Color(1f, 1f, 1f, 1f), new Color(0f, 0f, 0f, 0.5f));
			setTxtSize(TXT_SIZE);
		}
	}
	public virtual void drawBStatS(int n, float x, float y)
	{
		BPara btl = m_nBtl[n];
		// Effects 0-4 each have a fixed 21 px slot.
		for (int i = 0; i < 5; i++)
		{
			if (btl.getBuf(i) != 0) drawTex(4, x + i * 21, y, 0, 1f + i * 21, 155f, 20f, 20f);
		}
		// The other effects share one slot at x+105 and take turns. Effects 6-11, 13, 14 and 18
		// count when nonzero, and 15-17 count only when negative.
		int count = 0;
		for (int i = 6; i <= 11; i++)
		{
			if (btl.getBuf(i) != 0) count++;
		}
		if (btl.getBuf(18) != 0) count++;
		if (btl.getBuf(14) != 0) count++;
		if (btl.getBuf(13) != 0) count++;
		if (btl.getBuf(15) < 0) count++;
		if (btl.getBuf(16) < 0) count++;
		if (btl.getBuf(17) < 0) count++;
		if (count > 0)
		{
			// The shown effect changes every half second of m_dTime.
			int turn = (int)(m_dTime * 2) % count;
			for (int i = 6; i <= 11; i++)
			{
				// turn counts down, and only active effects decrement it, so the turn-th active
				// effect is drawn. Afterward turn is negative and nothing else matches. Effects
				// 6-11 take their column from one set of six when positive and another when not:
				// effect 7 uses column 6 or 12.
				if (btl.getBuf(i) != 0 && turn-- == 0)
				{
					drawTex(4, x + 105, y, 0, 1f + ((btl.getBuf(i) <= 0 ? 11 : 5) + i - 6) * 21, 155f, 20f, 20f);
					break;
				}
			}
			if (btl.getBuf(18) != 0 && turn-- == 0) drawTex(4, x + 105, y, 0, 358f, 155f, 20f, 20f);
			if (btl.getBuf(14) != 0 && turn-- == 0) drawTex(4, x + 105, y, 0, 379f, 155f, 20f, 20f);
			if (btl.getBuf(13) != 0 && turn-- == 0) drawTex(4, x + 105, y, 0, 400f, 155f, 20f, 20f);
			if (btl.getBuf(15) < 0 && turn-- == 0) drawTex(4, x + 105, y, 0, 421f, 155f, 20f, 20f);
			if (btl.getBuf(16) < 0 && turn-- == 0) drawTex(4, x + 105, y, 0, 442f, 155f, 20f, 20f);
			if (btl.getBuf(17) < 0 && turn-- == 0) drawTex(4, x + 105, y, 0, 463f, 155f, 20f, 20f);
		}
	}
	public virtual void drawBtlNum(int n, float x, float y)
	{
		// The defaults are GUI.color, size 56 and no shadow.
		drawBtlNum(n, x, y, false);
	}
	public virtual void drawBtlNum(int n, float x, float y, bool sh)
	{
		drawBtlNum(n, x, y, GUI.color, sh);
	}
	public virtual void drawBtlNum(int n, float x, float y, float sz)
	{
		drawBtlNum(n, x, y, sz, false);
	}
	public virtual void drawBtlNum(int n, float x, float y, Color c)
	{
		drawBtlNum(n, x, y, c, false);
	}
	public virtual void drawBtlNum(int n, float x, float y, float sz, bool sh)
	{
		drawBtlNum(n, x, y, GUI.color, sz, sh);
	}
	public virtual void drawBtlNum(int n, float x, float y, Color c, bool sh)
	{
		drawBtlNum(n, x, y, c, 56f, sh);
	}
	public virtual void drawBtlNum(int n, float x, float y, Color c, float sz)
	{
		drawBtlNum(n, x, y, c, sz, false);
	}
	public virtual void drawBtlNum(int n, float x, float y, Color c, float sz, bool sh)
	{
		// Negative values are clamped to 0. The do-while still draws one digit for 0.
		if (n < 0) n = 0;
		Color prev = setCol(c);
		// The digit sheet depends on bits 16-27 of m_nEvent being 1.
		bool altFont = (m_nEvent & 0x0FFF0000) == 0x00010000;
		do
		{
			// Digits go from the ones place leftward, 0.6*sz apart, so x is the right-most digit.
			// Column (digit+9)%10 puts 1 in column 0 and 0 in column 9.
			int digit = n % 10;
			if (sh)
			{
				// The black shadow is offset by sz/35 and sz/20 and drawn before the coloured
				// digit.
				setCol(0f, 0f, 0f, 1f);
				if (altFont) drawTex(4, x + sz / 35, y + sz / 20, sz * 4 / 7, sz, 3, 1f + (digit + 9) % 10 * 33, 98f, 32f, 56f);
				else drawTex(23, x + sz / 35, y + sz / 20, sz * 4 / 7, sz, 3, 117f + (digit + 9) % 10 * 33, 1f, 32f, 56f);
				setCol(c);
			}
			if (altFont) drawTex(4, x, y, sz * 4 / 7, sz, 3, 1f + (digit + 9) % 10 * 33, 98f, 32f, 56f);
			else drawTex(23, x, y, sz * 4 / 7, sz, 3, 117f + (digit + 9) % 10 * 33, 1f, 32f, 56f);
			x -= sz * 0.6f;
			n /= 10;
		}
		while (n > 0);
		setCol(prev);
	}
	public virtual void BNumInit()
	{
		for (int i = 0; i < 30; i++)
		{
			m_nBNum[i] = null;
		}
	}
	public virtual void BNumProc()
	{
		for (int i = 0; i < 30; i++)
		{
			// An entry is freed when its proc returns true.
			if (m_nBNum[i] != null && m_nBNum[i].proc()) m_nBNum[i] = null;
		}
	}
	public virtual void setBNum(float x, float y, int t, int v)
	{
		setBNum(x, y, t, v, 0);
	}
	public virtual void setBNum(float x, float y, int t, int v, int c)
	{
		// The new entry takes the first free slot. When all 30 are used, it is not stored.
		for (int i = 0; i < 30; i++)
		{
			if (m_nBNum[i] == null)
			{
				m_nBNum[i] = new BNum();
				m_nBNum[i].init(x, y, t, v, c);
				break;
			}
		}
		// A selection sort puts entries with larger c first and pushes nulls to the end. It
		// returns once slot i is null and nothing later is non-null.
		for (int i = 0; i < 29; i++)
		{
			int best = i;
			for (int j = i + 1; j < 30; j++)
			{
				if (m_nBNum[j] == null)
				{
					continue;
				}
				if (m_nBNum[best] == null || m_nBNum[best].c < m_nBNum[j].c) best = j;
			}
			if (best != i)
			{
				BNum tmp = m_nBNum[best];
				m_nBNum[best] = m_nBNum[i];
				m_nBNum[i] = tmp;
			}
			else if (m_nBNum[best] == null)
			{
				return;
			}
		}
	}
	public virtual void drawBNum()
	{
		Color col = default(Color);
		for (int i = 0; i < 30; i++)
		{
			BNum bn = m_nBNum[i];
			// Entries with negative c are skipped. As c grows, an entry rises by 2.2 px per step.
			if (bn == null || bn.c < 0)
			{
				continue;
			}
			float x = bn.x;
			float y = bn.y - bn.c * 2.2f;
			if (bn.t >= 0)
			{
				int rest = bn.v;
				int digits = 0;
				do
				{
					digits++;
					rest /= 10;
				}
				while (rest != 0);
				// Each digit is 0.6*35 = 21 px wide, so shifting by 10.5 per digit centres the
				// right-to-left number on bn.x.
				x += digits * 10.5f;
				// t picks the tint: 0 is white, 1 is green and 2 is blue.
				if (bn.t == 0) col = new Color(1f, 1f, 1f, 1f);
				else if (bn.t == 1) col = new Color(0.5f, 1f, 0.8f, 1f);
				else if (bn.t == 2) col = new Color(0.6f, 0.8f, 1f, 1f);
				drawBtlNum(bn.v, x, y, col, 35f, true);
			}
			else if (bn.v == 0) drawTex(4, x, y, 6, 150f, 376f, 82f, 35f);
			else if (bn.v == 1) drawTex(4, x, y - 37.5f, 6, 150f, 340f, 154f, 35f);
			else if (bn.v == 3) drawTex(4, x, y, 6, 973f, 1f, 176f, 30f);
			else if (bn.v == 4) drawTex(4, x, y, 6, 973f, 32f, 166f, 30f);
			else if (bn.v == 5) drawTex(4, x, y, 6, 150f, 302f, 102f, 35f);
		}
	}
	public virtual void drawTline()
	{
		int[] order = new int[10];
		int count = 0;
		Color prev = setCol(1f, 1f, 1f, 0.8f);
		int ev = m_nEvent & 0x0FFFFFFF;
		// Markers are shown only for these event codes, and for 0x00010407 only when cursor 1's
		// etc is 0.
		bool mark = ev == 0x00010402 || ev == 0x00010404 || (ev == 0x00010407 && m_nCursor[1].etc == 0) || ev == 0x00010409;
		drawTex(4, 330f, 0f, 0, 644f, 250f, 539f, 99f);
		setCol(1f, 1f, 1f, 1f);
		for (int i = 0; i < 10; i++)
		{
			// Living slots with a file are collected. A -1 after them stops later loops, and it is
			// left out when all ten are filled.
			if (m_nBtl[i] != null && m_nBtl[i].hp > 0 && m_nBtl[i].file >= 0) order[count++] = i;
		}
		if (count < 10) order[count] = -1;
		// An exchange sort orders the slots by ascending delay, so the first entry acts next.
		for (int i = 0; i < 9; i++)
		{
			if (order[i] < 0)
			{
				break;
			}
			for (int j = i + 1; j < 10; j++)
			{
				if (order[j] < 0)
				{
					break;
				}
				if (m_nBtl[order[i]].delay > m_nBtl[order[j]].delay)
				{
					int tmp = order[i];
					order[i] = order[j];
					order[j] = tmp;
				}
			}
		}
		if (order[0] >= 0)
		{
			// The first entry is drawn large at x 341 and the others small, 59 px apart and
			// dimmed. Enemies use column 0 and party members use column kind+1, each 108 px wide.
			drawTex(4, 341, 0, 0, 1f + 108 * ((m_nBtl[order[0]].en != 0 ? -1 : m_nBtl[order[0]].kind) + 1), 1f, 107f, 96f);
			// A bouncing marker goes over each entry whose bit is set in cursor 2's mx.
			if (mark && (m_nCursor[2].mx & (1 << order[0])) != 0) drawTex(5, 379f, 96 - Time.time % 0.5f * 24, 25f, 20f, 4, 2);
			prev = setCol(0.8f, 0.8f, 0.8f, 1f);
			for (int i = 1; i < 10; i++)
			{
				if (order[i] < 0)
				{
					break;
				}
				drawTex(4, 409 + 59 * (i - 1), 0, 0, 1f + 108 * ((m_nBtl[order[i]].en != 0 ? -1 : m_nBtl[order[i]].kind) + 1), 1f, 107f, 96f);
				if (mark && (m_nCursor[2].mx & (1 << order[i])) != 0) drawTex(5, 409f + 59 * (i - 1) + 38, 96 - Time.time % 0.5f * 24, 25f, 20f, 4, 2);
			}
			setCol(prev);
			// The indicator marks the first entry whose delay exceeds the leader's delay plus
			// next. With delays 0, 5, 12 and next 8, that is entry 2, at x 423+59-29 = 453.
			if (m_nBtl[order[0]].next > 0)
			{
				for (int i = 1; i < 10; i++)
				{
					if (order[i] < 0)
					{
						break;
					}
					if (m_nBtl[order[0]].delay + m_nBtl[order[0]].next < m_nBtl[order[i]].delay)
					{
						drawTex(4, 423f + 59 * (i - 1) - 29, 65f, 0, 389f, 98f, 126f, 49f);
						break;
					}
				}
			}
		}
		drawTex(4, 331f, 76f, 0, 565f, 225f, 70f, 16f);
	}
}

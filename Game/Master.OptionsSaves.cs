//
// UnigUI
//
using UnityEngine;
using System.Security.Cryptography;

public partial class Master : MonoBehaviour
{
	/// <summary>
	/// Draws one 28-pixel icon as two layers of texture 16, a base and then a frame, both at full
	/// white. The color that setCol returns is kept in cns and set again at the end, so the
	/// caller's draw color is left as it was.
	/// </summary>
	public virtual void drawIIco(float x, float y, int t)
	{
		Color cns = new Color();
		cns = setCol(1f, 1f, 1f, 1f);
		
		drawTex(16, x, y, 12, 347, 1, 28, 28);
		setCol(1f, 1f, 1f, 1f);
		drawTex(16, x, y, 12, 318, 1, 28, 28);
		
		setCol(cns);
	}

	/// <summary>
	/// Maps t to an index into m_stat_col: 0 to 4 map to themselves, 5 maps to 6 and 6 maps to 5.
	/// Any other t keeps clr0 at -1 and draws a plain white 26-pixel icon instead of the tinted
	/// 34-pixel one.
	/// </summary>
	public virtual void drawAIco(float x, float y, int t)
	{
		Color cns = new Color();
		int clr0 = -1;
		if (t == 0) clr0 = 0;
		if (t == 1) clr0 = 1;
		if (t == 2) clr0 = 2;
		if (t == 3) clr0 = 3;
		if (t == 4) clr0 = 4;
		if (t == 5) clr0 = 6;
		if (t == 6) clr0 = 5;
		
		if (clr0 >= 0) {
			// Both layers take the same status color; the saved cns restores the caller's color
			// afterwards.
			cns = setCol(m_stat_col[clr0]);
			drawTex(16, x, y, 12, 353, 30, 34, 34);
			setCol(m_stat_col[clr0]);
			drawTex(16, x, y, 12, 318, 30, 34, 34);
		} else {
			cns = setCol(1f, 1f, 1f, 1f);
			drawTex(16, x, y, 12, 415, 1, 26, 26);
			setCol(1f, 1f, 1f, 1f);
			drawTex(16, x, y, 12, 388, 1, 26, 26);
		}
		
		setCol(cns);
	}

	public virtual void drawOption(int c)
	{
		int cnt1 = 0;
		int cnt2 = 0;
		int i = 0;
		int j = 0;
		float y = 0;
		float t = 0;
		Color cns = new Color();

		// Button 49 covers this line, and OptionProc flips m_nCursor[c].etc when it is pressed,
		// which selects the other m_stOptTxt3 entry.
		setTxtSize(TXT_SIZE*3/4);
		drawStr(m_stOptTxt3[m_nCursor[c].etc], 200, 60, 8);

		setBtn(49, 180, 60, 360, 80, 8);

		// The translucent header bar, the body panel and a triangle cap are drawn with a temporary
		// color that is reset right after.
		cns = setCol(new Color(1f, 1f, 1f, 0.129f));
		fRect(350, 100, 700, 36);
		fRect(150, 136, 900, 494);
		fTri(350, 136, 36, 3);
		setCol(cns);

		setTxtSize(TXT_SIZE*5/8);

		drawStr(Lang!=0?rstr_ja.__rstr__[150]:rstr_en.__rstr__[150], 162, 118, 8);

		setTxtSize(TXT_SIZE);

		// カーソル
		y = 200 + (m_nCursor[c].y-m_nCursor[c].x) * 90;
		// m_nCursor[c].x is the first visible row, so the highlight sits at the cursor's position
		// inside the window. For example, y=5 and x=2 give visible row 3, at 200+3*90=470. The
		// alpha falls from 0.6 to 0.1 over each second of Time.time and then jumps back.
		drawMat(180, y, 370, 40, new Color(1f, 1f, 1f, 0.6f-(Time.time%1.0f)*0.5f));

		drawCur(570, y, 2, true);
		drawCur(1010, y, 3, true);

		setTxtSize(TXT_SIZE*4/5);

		// 項目[0,5)
		for (i = 0; i < 5; i++) {
			// Draws at most five rows, and stops earlier when the list has fewer than five (my).
			if (i >= m_nCursor[c].my) break;
			j = i + m_nCursor[c].x;
			y = 200 + (float)(i*90);
			drawStr(m_stOptTxt0[j], 200, y, 8, 350);
			switch (j) {
			case 0:
			case 1:
			case 2:
				// Volumes run from 0 to 100, so multiplying by 3 places the knob along the
				// 300-pixel bar that starts at x=640.
				t = ((j==0) ? m_nOpt.bgm : ((j==1) ? m_nOpt.se : m_nOpt.vce)) * 3;
				fRect(640, y-2, 300, 4, new Color(1f, 1f, 1f, 0.75f));
				drawTex(16, 640+t, y, 12, 353, 30, 34, 34);
				// Each volume row owns a block of eight button ids: 10+8k is down, 11+8k is up,
				// and 12+8k to 17+8k are six tap points 50 pixels apart. These match the ids that
				// OptionProc tests.
				cnt1 = ((j==0) ? 0 : ((j==1) ? 1 : 2)) * 8;
				setBtn(10+cnt1, 640, y, 70, 90, 9);
				setBtn(11+cnt1, 940, y, 70, 90, 8);
				for (cnt2 = 0; cnt2 < 6; cnt2++) setBtn(12+cnt2+cnt1, 640+cnt2*300/6, y, 50, 90, 8);
				break;
			case 3:				// Chr:Str
				// The switch rows use button ids 34+3(j-3) to 36+3(j-3): the left arrow, the right
				// arrow and the value text. OptionProc flips the value on any of the three.
				drawStr(m_stOptTxt1[(!m_nOpt.str) ? 4 : 5], 790, y, 12);
				setBtn(34, 640, y, 70, 90, 9);
				setBtn(35, 940, y, 70, 90, 8);
				setBtn(36, 790, y, 300, 90, 12);
				break;
			case 4:				// Opr:Pad
				drawStr(m_stOptTxt1[(!m_nOpt.pad) ? 2 : 3], 790, y, 12);
				setBtn(37, 640, y, 70, 90, 9);
				setBtn(38, 940, y, 70, 90, 8);
				setBtn(39, 790, y, 300, 90, 12);
				break;
			case 5:				// Anl:Anal0
				drawStr(m_stOptTxt1[(!m_nOpt.anal0) ? 6 : 7], 790, y, 12);
				setBtn(40, 640, y, 70, 90, 9);
				setBtn(41, 940, y, 70, 90, 8);
				setBtn(42, 790, y, 300, 90, 12);
				break;
			case 6:				// Gui:Gai
				drawStr(m_stOptTxt1[(!m_nOpt.gai) ? 2 : 3], 790, y, 12);
				setBtn(43, 640, y, 70, 90, 9);
				setBtn(44, 940, y, 70, 90, 8);
				setBtn(45, 790, y, 300, 90, 12);
				break;
			}
			// Button i covers the whole visible row and is registered after the row's own
			// controls; ListTouchProc reads it with 450 as its height argument.
			setBtn(i, 180, y, 850, 90, 8);
		}
		setTxtSize(TXT_SIZE);
		drawVScrBar(1025, 150, 450, c, 5);

		// Picks the help line for the cursor row. The four switch rows choose between two entries
		// according to their current value, so the hint describes the setting that is in force.
		if (m_nCursor[c].y == 0) i = 0;
		if (m_nCursor[c].y == 1) i = 1;
		if (m_nCursor[c].y == 2) i = 2;
		if (m_nCursor[c].y == 3) i = (!m_nOpt.str) ? 3 : 4;
		if (m_nCursor[c].y == 4) i = (!m_nOpt.pad) ? 6 : 5;
		if (m_nCursor[c].y == 5) i = (!m_nOpt.anal0) ? 10 : 9;
		if (m_nCursor[c].y == 6) i = (!m_nOpt.gai) ? 8 : 7;
		drawTex(16, 172, 695, 8, 1, 41, 67, 19);
		// With an empty list (my is 0), no help text is drawn.
		if (m_nCursor[c].my > 0) {
			setTxtSize(TXT_SIZE * 11/18);
			drawStr(m_stOptTxt2[i], 259, 695, 8);
			setTxtSize(TXT_SIZE);
		}

		ComR(Cesc);
	}

	public virtual string getVer()
	{
		// Reads the Android package versionName through the Unity activity's PackageManager and
		// adds "a" when Bil.isClack() is true.
		var cPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (cPlayer != null) {
	    	var unity            = cPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    	    var context          = unity.Call<AndroidJavaObject>("getApplicationContext");
        	var pacMgr           = context.Call<AndroidJavaObject>("getPackageManager");
	        var packageName      = context.Call<string>("getPackageName");
    	    var GET_ACTIVITIES   = pacMgr.GetStatic<int>("GET_ACTIVITIES");
        	var pacInfo          = pacMgr.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_ACTIVITIES);
	        return "Ver." + pacInfo.Get<string>("versionName") + (Bil.isClack() ? "a" : string.Empty);
	    } else {
	    	return "[ERROR]";
	    }
	}
	public virtual string getDate()
	{
		string str = @"Jun 30 2015";
		string hms = @"16:39:32";
		string rtn = string.Empty;
		
		// The date text is in "Mmm dd yyyy" form. The year sits at characters 7 to 10 and the
		// month name becomes two digits; any name not matched above falls through to "12".
		rtn += str.Substring(7, 4) + "/";
		if (str.Substring(0, 3) == "Jan") rtn += "01";
		else if (str.Substring(0, 3) == "Feb") rtn += "02";
		else if (str.Substring(0, 3) == "Mar") rtn += "03";
		else if (str.Substring(0, 3) == "Apr") rtn += "04";
		else if (str.Substring(0, 3) == "May") rtn += "05";
		else if (str.Substring(0, 3) == "Jun") rtn += "06";
		else if (str.Substring(0, 3) == "Jul") rtn += "07";
		else if (str.Substring(0, 3) == "Aug") rtn += "08";
		else if (str.Substring(0, 3) == "Sep") rtn += "09";
		else if (str.Substring(0, 3) == "Oct") rtn += "10";
		else if (str.Substring(0, 3) == "Nov") rtn += "11";
		else rtn += "12";
		rtn += "/";
		// A day with a space at index 4 has one digit and gets a leading 0. Only hours and minutes
		// are kept from hms.
		if (str[4] == ' ') rtn += "0" + str.Substring(5, 1);
		else rtn += str.Substring(4, 2);
		rtn += " " + hms.Substring(0, 5);
		
		return rtn;
	}

	public virtual Rect adjRect(Rect r0)
	{
		Rect r = r0;
		// Converts layout units, based on a 720-unit height, into screen pixels: it scales by
		// SCR_SCL/720 and then adds the letterbox offset. For example, if SCR_SCL were 1080, x=100
		// would become 150+OFFSET_X.
		r.x = r.x*SCR_SCL/720f + OFFSET_X;
		r.y = r.y*SCR_SCL/720f + OFFSET_Y;
		r.width = r.width*SCR_SCL/720f;
		r.height = r.height*SCR_SCL/720f;
		return r;
	}

	// Common
	public virtual void drawSel(string str, int n, string a0, string a1)
	{
		// The shorter overloads pad the missing answers with empty strings, and the full overload
		// counts choices up to the first empty one.
		drawSel(str, n, a0, a1, string.Empty, string.Empty);
	}
	
	public virtual void drawSel(string str, int n, string a0, string a1, string a2)
	{
		drawSel(str, n, a0, a1, a2, string.Empty);
	}

	public virtual void drawSel(string str, int n, string a0, string a1, string a2, string a3)
	{
		drawSel(str, n, a0, a1, a2, a3, string.Empty);
	}

	public virtual void drawSel(string str, int n, string a0, string a1, string a2, string a3, string a4)
	{
		int i = 0;
		float x = 256f;
		float w = 0f;
		float l = 0f;

		int c = 5;
		// Only a2, a3 and a4 are checked, so there are always at least two buttons. An empty a2
		// gives two choices even when a3 or a4 is set.
		if (a2 == string.Empty) c = 2;
		else if (a3 == string.Empty) c = 3;
		else if (a4 == string.Empty) c = 4;
		string[] a = {a0, a1, a2, a3, a4};
		setTxtSize(TXT_SIZE*5/6);
		
		
		// Info
		w = 602;
		// The text width is converted back to layout units so that it can be compared with the
		// banner's 602-unit default right edge.
		l = getStrSize(str).x*720f/SCR_SCL;
		if (x+l+36 > w) {
			// If the text's midpoint would pass 600, the text is shifted left so that it centers
			// on 600. The banner then grows to the text's end plus 36.
			if (x+l*0.5f > 600f) x = -l*0.5f + 600f;
			w = x + l + 36f;
		}
		// The banner starts at the left screen edge, including the letterbox, because -OFFSET_X is
		// converted into layout units.
		drawMat(-OFFSET_X*720f/SCR_SCL, 165f, w-(-OFFSET_X*720f/SCR_SCL), 36f, new Color(0.78f, 0.78f, 0.78f, 0.72f));
		drawStr(str, x, 165f, 8, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f, 0.5f));
		setTxtSize(TXT_SIZE);
		for (i = 0; i < c; i++) {
			// Lays the choices out in two columns at x 467 and 733, with rows 130 apart from y
			// 291. For example, i=3 lands at (733, 421). The highlighted texture (u=1) is used
			// only for choice n; the others use u=264.
			w = 467+(i&1)*266;
			l = 291+(i>>1)*130;
			drawTex(16, w, l, 12, 1+263*((n==i)?0:1), 200, 262, 126);
			setBtn(i, w, l, 262, 126, 12);
			drawStr(a[i], w, l, 12, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f, 0.5f), 220);
		}
		setTxtSize(TXT_SIZE);
	}


	public virtual void drawYN(string str, int n)
	{
		// Uses the localized default labels, with button 0 as the yes answer and button 1 as the
		// no answer.
		drawYN(str, n, (Lang!=0) ? rstr_ja.__rstr__[152] : rstr_en.__rstr__[152], (Lang!=0) ? rstr_ja.__rstr__[151] : rstr_en.__rstr__[151]);
	}

	public virtual void drawYN(string str, int n, string yes, string no)
	{
		// Dims the whole screen, then draws a 612x190 panel with light bars offset 7 pixels to its
		// right and bottom as a shadow.
		fRect(new Color(0f,0f,0f,0.5f));

		fRect(301, 370, 612, 7, new Color(0.886f, 0.886f, 0.886f, 0.8f));
		fRect(906, 187, 7, 183, new Color(0.886f, 0.886f, 0.886f, 0.8f));
		
		fRect(294, 180, 612, 190, new Color(0.212f, 0.361f, 0.478f));
		drawFade(906, 180, 190, 0, new Color(0.294f, 0.435f, 0.545f, 1f));
		
		setTxtSize(TXT_SIZE*3/3);
		// The same ofs value goes to getStrExLine and drawStrEx, so the line count that decides
		// the layout matches what is drawn.
		float ofs = (Lang!=0) ? 0f : 540f;
		
		if (getStrExLine(str, ofs) <= 3)
			drawStrEx(str, 339f, 215f, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), ofs);
		else {
			// Text of four lines is drawn at 0.9 size and starts higher. Longer text also moves 20
			// to the left and, when Lang is 0, uses 580 instead of 540.
			setTxtSize(TXT_SIZE*0.9f);
			if (getStrExLine(str, ofs) <= 4)
				drawStrEx(str, 339f, 200f, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), ofs, 40f);
			else
				drawStrEx(str, 319f, 200f, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), (Lang!=0) ? 0f : 580f, 40f);
		}

		drawTex(16, 400f, 460f, 12, 1+263*((n==0)?0:1), 200, 262, 126);
		setBtn(0, 400f, 460f, 262, 126, 12);
		drawTex(16, 800f, 460f, 12, 1+263*((n==1)?0:1), 200, 262, 126);
		setBtn(1, 800f, 460f, 262, 126, 12);
		setTxtSize(TXT_SIZE*3/3);
		drawStr(yes, 400f, 460f, 12, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), 240f);
		drawStr(no, 800f, 460f, 12, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), 240f);
		setTxtSize(TXT_SIZE);
	}

	public virtual void drawCmnt(string str, float x, float y)
	{
		drawCmnt(str, x, y, true);
	}
	
	public virtual void drawCmnt(string str, float x, float y, bool a)
	{
		setTxtSize(TXT_SIZE);
		// Draws the same panel as drawYN, centered on (x, y): it is 612x190 with its corner at
		// (x-306, y-95), plus a shadow and a fade at the right edge.
		fRect(x+7-306, y+95, 612, 7, new Color(0.886f, 0.886f, 0.886f, 0.8f));
		fRect(x+306, y-95+7, 7, 183, new Color(0.886f, 0.886f, 0.886f, 0.8f));
		
		fRect(x-306, y-95, 612, 190, new Color(0.212f, 0.361f, 0.478f));
		drawFade(x+306, y-95, 190, 0, new Color(0.294f, 0.435f, 0.545f, 1f));
		drawStr(str, x, y, 12, new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), 600f);
		setTxtSize(TXT_SIZE);
		// When a is true, a cursor marks the panel's lower-right corner.
		if (a) drawCur(x+276, y+108, 1, true);
		
	}
	
	public virtual void drawSave(int c, bool a, bool s)
	{
		int i = 0;
		int j = 0;
		float l = 0;
		SHPara hdr = null;
		Color cns = new Color();

		// s chooses between two title textures, at rows 9 and 10 of the item strip, together with
		// their widths from m_l_itm_len.
		drawTex(23, 572, 43, 8, 5, 1+((s==false) ? 10 : 9)*40, m_l_itm_len[(s==false)?10:9], 39);
		
		// Draws four slot rows 137 units apart; slot 3 is labelled AUTO.
		for (i = 0; i < 4; i++) {
			hdr = m_nSHdr[i];
			l = i*137;
			fRect(206, 104+l, 786, 125, new Color(1f, 1f, 1f, 0.129f));
			drawFade(992, 104+l, 125, 0, new Color(1f, 1f, 1f, 0.129f));
			if (c == i) {
				cns = setCol(new Color(1f, 1f, 1f));
				fRect(199, 99+l, 801, 3);
				fRect(199, 232+l, 801, 3);
				fRect(199, 99+l, 3, 136);
				fRect(997, 99+l, 3, 136);
				setCol(cns);
				// The selected slot pulses while a is true and stays at a fixed 0.25 alpha
				// otherwise.
				cns = new Color(1f, 1f, 1f, a ? 0.6f-(Time.time%1.0f)*0.5f : 0.25f);
				fRect(208, 106+l, 168, 122, cns);
				drawMat(376, 128+l, 446, 29, cns);
			}
			fRect(210, 108+l, 164, 118, new Color(0f, 0f, 0f, 1f));
			setTxtSize(TXT_SIZE*2/3);
			drawStr((i>=3)?"AUTO":"DATA"+(i+1), 393, 128+l, 8);
			if (hdr != null) {
				// A negative place id and one of 256 or more show fixed localized texts; anything
				// else is looked up in m_nWMP.
				if (hdr.m < 0) drawStr(Lang!=0?rstr_ja.__rstr__[153]:rstr_en.__rstr__[153], 498, 128+l, 8, 188);
				else if (hdr.m < 256) drawStr(m_nWMP[hdr.m].nm, 498, 128+l, 8, 188);
				else drawStr(Lang!=0?rstr_ja.__rstr__[154]:rstr_en.__rstr__[154], 498, 128+l, 8, 188);
				// hdr.t is in minutes, shown as h:mm. For example, 125 becomes "2:05".
				j = hdr.t%60;
				drawStr((hdr.t/60)+":"+((j<10) ? "0" : string.Empty)+j, 783, 128+l, 9, 97);
				drawTex(23, 989, 119+l, 1, 206, 296+hdr.h*18, 145, 17);
				setTxtSize(TXT_SIZE*4/9);
				// Only party slots with a non-negative id are drawn. Faces sit 40 apart, and name
				// and level fill a 2x2 grid with 243 units between columns and 36 between rows.
				for (j = 0; j < 4; j++) if (hdr.f[j] >= 0) {
					drawTex(23, 212+j*40, 117+l, 0, 140+hdr.f[j]*41, 567, 40, 100);
					drawStr(hdr.n[j], 456+(j&1)*243, 175+(j>>1)*36+l, 8, 115);
					drawStr("／ Lv", 572+(j&1)*243, 175+(j>>1)*36+l, 8);
					drawStr(hdr.l[j]+string.Empty, 643+(j&1)*243, 175+(j>>1)*36+l, 9);
				}
				if (hdr.c) drawTex(23, 929, 153+l, 12, 207, 668, 100, 30);
			} else drawTex(23, 292, 167+l, 12, 318, 268, 110, 17);
			// Slots take touch input only while a is true.
			if (a) setBtn(i, 206, 104+l, 786, 125, 0);
		}
		setTxtSize(TXT_SIZE);
	}

	// JemAbl
	public virtual void drawJemAbl(int n, int p)
	{
		int i = 0;
		int j = 0;
		int k = 0;
		float t = 0;

		// p >= 0 uses the layout with current and maximum values for character p; a negative p
		// uses the taller layout that shows only the maximum. Both draw their divider and heading
		// even when n or the item's jem is negative.
		if (p >= 0) {
			fRect(722, 505, 333, 3, new Color(0f, 0f, 0f, 0.5f));
			fRect(720, 503, 333, 3, new Color(0.753f, 0.878f, 1f));
			drawTex(23, 728, 488, 8, 342, 186, 92, 25);
			if (n < 0) return;
			n = m_nItem[n].jem;
			if (n < 0) return;
			setTxtSize(TXT_SIZE*5/9);
			for (i = 0; i < 3; i++) {
				if (m_nJem[n].tp[i] < 0) continue;
				k = -1;
				t = 540 +i*41;
				// Among the up to 200 abilities with this slot's type, k ends on the highest
				// threshold p that the gem value v reaches. If v reaches none, k ends on the
				// lowest threshold. For example, thresholds 10, 20 and 30 with v=25 end at 20.
				for (j = 0; j < 200; j++) if (m_nAbl[j] != null && m_nAbl[j].tp == m_nJem[n].tp[i]) {
					if (k >= 0) if (m_nAbl[j].p < m_nAbl[k].p) {
						if (m_nJem[n].v[i] >= m_nAbl[k].p) continue;
					} else if (m_nJem[n].v[i] < m_nAbl[j].p) continue;
					k = j;
				}
				if (k < 0) continue;
				drawAIco(744, t, m_nJem[n].tp[i]);
				drawStr(m_nAbl[k].nm, 767, t, 8, 207);
				drawStr(m_nJem[n].v[i]+string.Empty, 993, t, 9);
				// j and k are reused here: j is the current value for character p and k is the
				// maximum.
				j = getCAblP(p, m_nAbl[k].tp);
				k = getMAblP(m_nAbl[k].tp);
				// Cyan means the current value is within the maximum and yellow means it is over.
				// The color is reset to white after each row.
				setCol((j <= k) ? new Color(0f, 0.988f, 1f) : new Color(1f, 0.988f, 0f));
				setTxtSize(TXT_SIZE*5/12);
				drawStr("(", 995, t, 8);
				drawStr(j+"/", 1033, t, 9);
				drawStr(k+")", 1063, t, 9);
				setTxtSize(TXT_SIZE*5/9);
				setCol(new Color(1f, 1f, 1f));
			}
			setTxtSize(TXT_SIZE);
		} else {
			fRect(722, 430, 333, 3, new Color(0f, 0f, 0f, 0.5f));
			fRect(720, 428, 333, 3, new Color(0.753f, 0.878f, 1f));
			drawTex(23, 728, 413, 8, 342, 186, 92, 25);
			if (n < 0) return;
			n = m_nItem[n].jem;
			if (n < 0) return;
			setTxtSize(TXT_SIZE*5/9);
			for (i = 0; i < 3; i++) {
				if (m_nJem[n].tp[i] < 0) continue;
				k = -1;
				t = 465+i*66;
				for (j = 0; j < 200; j++) if (m_nAbl[j] != null && m_nAbl[j].tp == m_nJem[n].tp[i]) {
					if (k >= 0) if (m_nAbl[j].p < m_nAbl[k].p) {
						if (m_nJem[n].v[i] >= m_nAbl[k].p) continue;
					} else if (m_nJem[n].v[i] < m_nAbl[j].p) continue;
					k = j;
				}
				if (k < 0) continue;
				drawAIco(744, t, m_nJem[n].tp[i]);
				drawStr(m_nAbl[k].nm, 767, t, 8, 207);
				drawStr(m_nJem[n].v[i]+string.Empty, 993, t, 9);
				setTxtSize(TXT_SIZE/2);
				drawStr("("+((Lang!=0) ? rstr_ja.__rstr__[155] : rstr_en.__rstr__[155]), 860, t+29, 8);
				drawStr(getMAblP(m_nAbl[k].tp)+")", 1046, t+29, 9);
				setTxtSize(TXT_SIZE*5/9);
			}
			setTxtSize(TXT_SIZE);
		}
	}


	public virtual void drawFade(float x, float y, float w, int d, Color c)
	{
		drawFade(x, y, w, d, c, 508);
	}
	
	public virtual void drawFade(float x, float y, float w, int d, Color c, int l)
	{
		Color cns = setCol(c);
		float i = 0;
		float n = 0;
		// The strip is drawn from source column 1 of texture 16 and is at most 580 long.
		if (l > 580) l = 580;
	    // Draws w as pieces of up to 125, stacked down when d is 0 and across otherwise. For
	    // example, w=190 draws pieces of 125 and 65. The loop body runs at least once.
	    while(true) {
	    	n = 125;
    		if (i+n > w) n = w-i;
			if (d == 0) drawTex(16, x, y+i, 1, 1, 74, l, n);
			else drawTex(16, x+i, y, 2, 1, 74, l, n, 7);
			i += n;
	    	if (i >= w) break;
	    }
	    setCol(cns);
	}
	
	public virtual void drawMat(float x, float y, float l, float h, Color c)
	{
		// A bar of length l and height h, centered vertically on y, with a triangle of height h at
		// its right end.
		fRect(x, y-h/2f, l, h, c);
		fTri(x+l, y-h/2f, h, c);
	}
	
	public virtual void drawSklIco(int s, float x, float y, bool a)
	{
		drawSklIco(s, x, y, a, true);
	}
	
	public virtual void drawSklIco(int s, float x, float y, bool a, bool f)
	{
		Color cns = new Color();

		// Draws nothing for an empty skill entry or a negative icon.
		if (m_nSkl[s] == null) return;
		if (m_nSkl[s].ico < 0) return;
		// When f is false, the frame and the icon are drawn at half alpha. a chooses the frame
		// texture and the icon tint.
		cns = setCol(1f, 1f, 1f, (!f) ? 0.5f : 1f);
		if (a) {
			drawTex(22, x, y, 12, 308, 12, 102, 102);
			setCol(0.18f, 0.435f, 0.486f, (!f) ? 0.5f : 1f);
		} else {
			drawTex(22, x, y, 12, 413, 12, 102, 102);
			setCol(0.22f, 0.22f, 0.22f, (!f) ? 0.5f : 1f);
		}
		// The icons sit five to a row on a 103-pixel grid. For example, ico 7 is column 2 of row
		// 1, at (207, 218).
		drawTex(22, x, y, 12, 1+(m_nSkl[s].ico%5)*103, 115+(m_nSkl[s].ico/5)*103, 102, 102);
		setCol(cns);
	}

	public virtual void drawCStat(int s, bool a)
	{
		// The literal 0 selects the int overload, so this call ends as drawCStat(s, a, 0, true).
		drawCStat(s, a, 0);		
	}

	public virtual void drawCStat(int s, bool a, int s0)
	{
		drawCStat(s, a, s0, true);
	}

	public virtual void drawCStat(int s, bool a, bool a0)
	{
		drawCStat(s, a, 0, a0);
	}

	// Files under persistentDataPath are AES-encrypted with a key and IV drawn from the save pass
	// (m_st_SavePass) and the file name.
	private static Aes saveAes(string nm)
	{
		Aes a = Aes.Create();
		// SHA-256 gives a 32-byte key, which makes the cipher AES-256, and MD5 gives the 16 bytes
		// that an AES IV needs. Every file shares the key, while the IV differs by file name.
		a.Key = SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(m_st_SavePass));
		a.IV = MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(m_st_SavePass + nm));
		return a;
	}

	// Reads the whole file into memory; a missing or unreadable file reads as empty.
	public static System.IO.BinaryReader getFileR(string nm)
	{
		System.IO.MemoryStream ms = new System.IO.MemoryStream();
		try {
			// If opening, reading or decrypting fails, the stream is replaced with a new empty
			// one, so partly decrypted bytes are never returned.
			using (CryptoStream cs = new CryptoStream(System.IO.File.OpenRead(Application.persistentDataPath + "/" + nm), saveAes(nm).CreateDecryptor(), CryptoStreamMode.Read)) cs.CopyTo(ms);
		} catch (System.Exception) {
			ms = new System.IO.MemoryStream();
		}
		// CopyTo leaves the position at the end, so it is rewound for the reader.
		ms.Position = 0;
		return new System.IO.BinaryReader(ms);
	}

	// The file is complete once the writer is closed.
	public static System.IO.BinaryWriter getFileW(string nm)
	{
		// Closing the BinaryWriter also closes the CryptoStream and the file underneath it.
		return new System.IO.BinaryWriter(new CryptoStream(System.IO.File.Create(Application.persistentDataPath + "/" + nm), saveAes(nm).CreateEncryptor(), CryptoStreamMode.Write));
	}

	// Named int records, each in its own file <key>.dat; 0 when absent.
	public virtual int loadRecPRIRITEC(string key)
	{
		System.IO.BinaryReader fi = getFileR(key + ".dat");
		// A file shorter than one int32 reads as 0.
		return (fi.BaseStream.Length >= 4) ? fi.ReadInt32() : 0;
	}

	public virtual void saveRecPRIRITEC(string key, int v)
	{
		System.IO.BinaryWriter fo = getFileW(key + ".dat");
		fo.Write(v);
		fo.Close();
	}

	// The points balance is one for the whole game, not per save slot.
	public virtual void load_CP()
	{
		// Stored as CP.dat through the record functions.
		iCurrent_Point = loadRecPRIRITEC("CP");
	}

	public virtual void save_CP()
	{
		saveRecPRIRITEC("CP", iCurrent_Point);
	}

	// Each slot file save0.dat .. save3.dat (3 is AUTO) starts with its header: m, t, h (int32), then
	// for each of the four members f (int32), n (string), l (int32), then c (bool). An empty file is
	// an empty slot.
	public virtual void datLoadHdr()
	{
		int i = 0;
		int j = 0;
		System.IO.BinaryReader fi = null;
		SHPara hdr = null;

		for (i = 0; i < 4; i++) {
			fi = getFileR("save" + i + ".dat");
			// The slot is cleared first, so a missing or undecryptable file shows as empty. The
			// read order must match the order that datSave writes.
			m_nSHdr[i] = null;
			if (fi.BaseStream.Length <= 0) continue;
			hdr = new SHPara();
			hdr.m = fi.ReadInt32();
			hdr.t = fi.ReadInt32();
			hdr.h = fi.ReadInt32();
			for (j = 0; j < 4; j++) {
				hdr.f[j] = fi.ReadInt32();
				hdr.n[j] = fi.ReadString();
				hdr.l[j] = fi.ReadInt32();
			}
			hdr.c = fi.ReadBoolean();
			m_nSHdr[i] = hdr;
		}
	}

	// The rows drawOption draws: three volumes in steps of 20 (0..100), then four switches. Keys move
	// the cursor row and change its value; buttons 10+8k/11+8k step volume k down/up and 12+8k..17+8k
	// set it to a step, 34+3j..36+3j flip switch j, 49 shows the build date in place of the version.
	// The caller saves on leaving.
	public virtual void OptionProc(int c)
	{
		int i = 0;
		int j = 0;
		int d = 0;
		int v = 0;

		// Cursor-move keys, bits 0 and 1, only move the cursor this frame; no value changes until
		// the next frame.
		if ((ker & 3) != 0) {
			playSE(2);
			ListCursorProc(c, 5);
			return;
		}
		ListTouchProc(c, 5, 450);
		if (cBtn4(49)) {
			playSE(2);
			m_nCursor[c].etc ^= 1;
		}
		for (i = 0; i < 7; i++) {
			// v is fetched for every row but used only by the three volume rows.
			v = (i == 0) ? m_nOpt.bgm : ((i == 1) ? m_nOpt.se : m_nOpt.vce);
			d = 0;
			// Left and right keys, bits 2 and 3, change only the row under the cursor, by 20 down
			// or up.
			if (i == m_nCursor[c].y && (ker & 0xc) != 0) d = ((ker & 4) != 0) ? -20 : 20;
			if (i < 3) {
				if (cBtn1(10+i*8)) d = -20;
				if (cBtn1(11+i*8)) d = 20;
				// The delta is chosen so that v+d lands on step j*20. For example, v=60 and tap
				// j=2 give d=-20, so the volume becomes 40.
				for (j = 0; j < 6; j++) if (cBtn4(12+j+i*8)) d = j*20 - v;
			} else if (cBtn4(25+i*3) || cBtn4(26+i*3) || cBtn4(27+i*3)) d = 1;
			if (d == 0) continue;
			playSE(2);
			if (i < 3) {
				// Clamps to 0..100 before storing the volume and applying it through setVol.
				v = (v+d < 0) ? 0 : ((v+d > 100) ? 100 : v+d);
				if (i == 0) m_nOpt.bgm = v;
				else if (i == 1) m_nOpt.se = v;
				else m_nOpt.vce = v;
				setVol((float)v, i);
			}
			if (i == 3) {
				m_nOpt.str = !m_nOpt.str;
				ga_Send(ga_id[3] + ga_id[m_nOpt.str ? 31 : 32]);
			}
			if (i == 4) {
				m_nOpt.pad = !m_nOpt.pad;
				ga_Send(ga_id[4] + ga_id[m_nOpt.pad ? 33 : 34]);
			}
			if (i == 5) m_nOpt.anal0 = !m_nOpt.anal0;
			if (i == 6) m_nOpt.gai = !m_nOpt.gai;
		}
	}

	// Developer comments: m_nCmnt is a queue shown one at a time, each for three seconds (m_nCmntc
	// counts its frames).
	public virtual void CmntProc()
	{
		// An empty queue head means there is nothing to show or count.
		if (m_nCmnt[0] == null) return;
		if (++m_nCmntc < 150) return;
		// Shifts the queue forward one place and clears the last entry, then restarts the frame
		// count for the next comment.
		System.Array.Copy(m_nCmnt, 1, m_nCmnt, 0, m_nCmnt.Length-1);
		m_nCmnt[m_nCmnt.Length-1] = null;
		m_nCmntc = 0;
	}

	public virtual void dCmnt()
	{
		// Shown centered on the screen without the corner cursor.
		if (m_nCmnt[0] != null) drawCmnt(m_nCmnt[0], 600, 360, false);
	}

	// The menu background's squares drift and turn; one that leaves the screen comes back elsewhere.
	public virtual void TsqrProc()
	{
		int i = 0;
		TSqr q = null;

		for (i = 0; i < TSQR_MAX; i++) {
			q = m_nTsqr[i];
			// A square that is missing, or more than 100 units outside the 1200x720 area, is
			// replaced. It gets a random position, a speed of -1 to 1 on each axis, an angle, a
			// spin of -2 to 2 per frame and a size of 16 to 96.
			if (q == null || q.p.x < -100 || q.p.x > 1300 || q.p.y < -100 || q.p.y > 820) {
				q = m_nTsqr[i] = new TSqr();
				q.p = new Vector2(rnd(1200f), rnd(720f));
				q.v = new Vector2(rnd(-1f, 1f), rnd(-1f, 1f));
				q.r = rnd(360f);
				q.s = rnd(-2f, 2f);
				q.w = rnd(16f, 96f);
			}
			q.p += q.v;
			q.r += q.s;
		}
	}

	public virtual void drawTsqr()
	{
		int i = 0;
		// All squares are drawn in white at 8% alpha, and the previous color is restored
		// afterwards.
		Color cns = setCol(new Color(1f, 1f, 1f, 0.08f));

		for (i = 0; i < TSQR_MAX; i++) if (m_nTsqr[i] != null) drawTexEx(3, m_nTsqr[i].p.x, m_nTsqr[i].p.y, m_nTsqr[i].w, m_nTsqr[i].w, 71, 71, 2, 2, new Vector2(1f, 1f), m_nTsqr[i].r);
		setCol(cns);
	}
	/// <summary>
	/// Slot n (0-2, 3 = AUTO) goes to save{n}.dat: first the header that datLoadHdr reads (place,
	/// minutes, difficulty, four party members as id, name and level, cleared), then the game.
	/// </summary>
	public virtual void datSave(int n)
	{
		int i;
		// e is the resume state, and the 0x0fff0000 bits name the mode.
		int e = m_nCursor[5].etc;
		SHPara h = new SHPara();
		System.IO.BinaryWriter fo;

		// Only the field, the world map and the town can be resumed. The chapter save leaves mode 6
		// here and the shop mode 8, which a load would never leave; those resume on the field when a
		// map script is current, else on the world map.
		if ((e & 0x0fff0000) != 0x20000 && (e & 0x0fff0000) != 0x40000 && (e & 0x0fff0000) != 0x50000)
			e = (m_nCounter.Get(1) >= 0) ? 0x20020000 : 0x10040000;
		h.m = m_nCounter.Get(5);
		h.t = (int)(m_dTime / 60);
		h.h = m_nCounter.Get(6);
		// Party slots with a negative id keep their SHPara defaults in the header.
		for (i = 0; i < 4; i++) if (m_nFile[i] >= 0) {
			h.f[i] = m_nFile[i];
			h.n[i] = m_nChara[m_nFile[i]].nm;
			h.l[i] = m_nChara[m_nFile[i]].getLv();
		}
		// The cached header is replaced before the file is written, so the slot list shows the new
		// data at once.
		m_nSHdr[n] = h;
		fo = getFileW("save" + n + ".dat");
		fo.Write(h.m);
		fo.Write(h.t);
		fo.Write(h.h);
		for (i = 0; i < 4; i++) {
			fo.Write(h.f[i]);
			fo.Write(h.n[i]);
			fo.Write(h.l[i]);
		}
		fo.Write(h.c);
		// From here on the write order is the game data format, which datLoad reads back field by
		// field in the same order.
		m_byFlags.Save(fo);
		m_nCounter.Save(fo);
		fo.Write(m_dTime);
		fo.Write(m_nMoney);
		fo.Write(m_nSp);
		fo.Write(cry0);
		fo.Write(m_byMsgBack);
		fo.Write(m_nFieldSoundID);
		fo.Write(e);
		fo.Write(Plr.transform.position.x);
		fo.Write(Plr.transform.position.y);
		fo.Write(Plr.transform.position.z);
		fo.Write(Plr.transform.rotation.x);
		fo.Write(Plr.transform.rotation.y);
		fo.Write(Plr.transform.rotation.z);
		fo.Write(Plr.transform.rotation.w);
		for (i = 0; i < 6; i++) fo.Write(m_nFile[i]);
		for (i = 0; i < 200; i++) fo.Write(m_nItemHave[i]);
		for (i = 0; i < 6; i++) m_nChara[i].Save(fo);
		fo.Close();
	}

	/// <summary>
	/// Reads slot n back; the resume state goes to m_nCursor[5].etc and the caller sets m_nEvent.
	/// The stats that are not saved are worked out again.
	/// </summary>
	public virtual void datLoad(int n)
	{
		int i;
		System.IO.BinaryReader fi = getFileR("save" + n + ".dat");

		// An empty or unreadable slot leaves the game state unchanged; the stats are still worked
		// out again below.
		if (fi.BaseStream.Length > 0) {
			// The header is datLoadHdr's.
			for (i = 0; i < 3; i++) fi.ReadInt32();
			for (i = 0; i < 4; i++) {
				fi.ReadInt32();
				fi.ReadString();
				fi.ReadInt32();
			}
			fi.ReadBoolean();
			m_byFlags.Load(fi);
			m_nCounter.Load(fi);
			m_dTime = fi.ReadDouble();
			m_nMoney = fi.ReadInt32();
			m_nSp = fi.ReadInt32();
			cry0 = fi.ReadSingle();
			m_byMsgBack = fi.ReadInt32();
			m_nFieldSoundID = fi.ReadInt32();
			m_nCursor[5].etc = fi.ReadInt32();
			Plr.transform.position = new Vector3(fi.ReadSingle(), fi.ReadSingle(), fi.ReadSingle());
			Plr.transform.rotation = new Quaternion(fi.ReadSingle(), fi.ReadSingle(), fi.ReadSingle(), fi.ReadSingle());
			for (i = 0; i < 6; i++) m_nFile[i] = fi.ReadInt32();
			for (i = 0; i < 200; i++) m_nItemHave[i] = fi.ReadInt32();
			for (i = 0; i < 6; i++) m_nChara[i].Load(fi);
		}
		fi.Close();
		// Rebuilds each of the six characters' equipment stats and refreshes their names in
		// m_stNameList, starting at index 1.
		for (i = 0; i < 6; i++) {
			setCParaEq(i);
			m_stNameList[1 + i] = m_nChara[i].nm;
		}
	}
}

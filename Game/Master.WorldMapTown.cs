/*
 * Runs and draws two screens: the world map, where a sorted list of places is paired with
 * touchable spots on a map image, and the town with its shop and smithy. Each screen has a Proc
 * method and a draw method. The Proc method reads input (kes, ker and cBtn tests on buttons that
 * setBtn registered) and changes m_nEvent and the m_nCursor slots. The draw method renders from
 * that same state and registers the buttons the Proc method tests. m_nEvent keeps the screen in
 * its middle bytes and the step in its low byte; the state tests mask off the 0x10000000 bit, and
 * TownProc uses that bit to run one-time setup. drawWM and WMProc read m_nBuf as the place list
 * that setWML builds, and ListCursorProc and ListTouchProc move every list's window.
 */
using UnityEngine;

public partial class Master : MonoBehaviour {
	/// <summary>
	/// Draws up to four party panels starting at window row m_nCursor[4].x. Bit (row&amp;31) of s
	/// marks selected members, s0 sets the backing of unselected rows, a turns on animation and a0
	/// registers each panel as button i.
	/// </summary>
	public virtual void drawCStat(int s, bool a, int s0, bool a0) {
		int			i;
		int			n;
		float		x0;
		float		y0;
		float		w;
		bool		b;
		CPara		x;
		Color		c;
	
		x0=120;
		for(i=0;i<4;++i) {
			if(i>=m_nCursor[4].my)
				break;
			y0=36+i*156;
			n=m_nFile[m_nCursor[4].x+i];
			x=m_nChara[n];
		
			b=(s&(1<<((m_nCursor[4].x+i)&0x1f)))!=0;
			// The backing alpha is (88-57v)/240. v is 1 for an unselected row whose s0 bit is
			// clear (31/240) and 0 for other unselected rows, or for selected rows when a is false
			// (88/240). For selected rows with a true, v is a one-second sine from 0 to 1, so
			// their backing pulses between the two values.
			c=setCol(1,1,1, (88-(!b?((s0&(1<<((m_nCursor[4].x+i)&0x1f)))==0?1.0f:0):!a?0:Mathf.Sin(Time.time%1.0f*Mathf.PI*2)*0.5f+0.5f-0)*57)/(255f-15f));
			fRect(-OFFSET_X*720/SCR_SCL, y0+29, x0+161-(-OFFSET_X*720/SCR_SCL), 115);
			fRect(x0+161, y0, (720-1)-x0-161, 144);
			fTri(x0+161, y0+29, 29, 3);
			setCol(c);
			// The portrait gets alpha 1 only when some row is selected and this row is one of
			// them; otherwise it gets 0.5.
			c=setCol(ESLex(0,0,1,!(s!=0&&b!=false)?0.5f:1));
			drawTex(25, x0+(617-18), y0+3, 1, 0, n*139, 493, 138);
			setCol(c);
			setTxtSize(TXT_SIZE*5/9);
			drawStr(x.nm, x0+12, y0+10, 8, new Color(1,1,1), new Color(0,0,0));
			setTxtSize(TXT_SIZE);
			drawTex(23, x0+17, y0+76, 0, 256, 72, 149, 10);
			drawTex(23, x0+17+12, y0+76+13, 0, 268, 85, 149, 10);
			// Each bar is drawn full at 123 wide and then covered from its filled point to its
			// end. With hp 30 of mhp 120 the ratio is 0.25, so the cover starts 30.75 in and is
			// 92.25 wide.
			drawTex(23, x0+17+25+123*(x.hp*1.0f/x.mhp), y0+76, 123*(1-x.hp*1.0f/x.mhp), 10, 0, 345, 59, 1, 10);
			drawTex(23, x0+17+37+123*(x.mp*1.0f/x.mmp), y0+76+13, 123*(1-x.mp*1.0f/x.mmp), 10, 0, 345, 59, 1, 10);
			// y is a number's bottom: HP ends 5 above its bar and MP starts 5 below its own, as in drawBStat.
			drawBtlNum(x.hp, x0+155, y0+71, new Color(1,1,1), 30, true);
			drawBtlNum(x.mp, x0+168, y0+134, new Color(1,1,1), 30, true);
			drawTex(23, x0+372, y0+111, 0, 117, 58, 224, 13);
			// w is the share of this level's experience span already earned. LvExp 100 here, 200
			// at the next level and exp 150 give 0.5, which leaves 94 of the 188-wide bar covered.
			// From level 200 on, the bar shows full.
			if(x.getLv()<200)
				w=1.0f*(x.exp-CPara.LvExp(x.getLv()))/(CPara.LvExp(x.getLv()+1)-CPara.LvExp(x.getLv()));
			else
				w=1.0f;
			drawTex(23, x0+372+34+188*w, y0+111+1, 
				188*(1-w),
				10, 0, 345, 59, 1, 10);
			c=setCol(new Color(1,1,1));
			drawTex(23, x0+480, y0+106, 2, 311, 368, 35, 30);
			setCol(c);
			drawBtlNum(x.getLv(), x0+587, y0+106, new Color(1,1,1), 30, true);
			if(a0)
				setBtn(i, -OFFSET_X*720/SCR_SCL, y0, (720-1)-(-OFFSET_X*720/SCR_SCL), 144, 0);
		}
		// Paging arrows appear only when the window has more than one start row. While a is true,
		// w bobs each arrow 0 to 15 units every 0.75 s. An arrow is a live button (8 up, 9 down)
		// only when the window can still move that way; otherwise texture 18 is drawn in its
		// place.
		if(m_nCursor[4].mx>1) {
			w=!a?0:(Time.time%0.75f)*20.0f;
			if(m_nCursor[4].x>0) {
				drawTex(17, 390, w, 4, 5);
				setBtn(8, 390, 0, 80, 42, 4);
			} else {
				drawTex(18, 390, 0, 4, 5);
			}
			if(m_nCursor[4].x<m_nCursor[4].mx-1) {
				drawTex(17, 390, 669-w, 6, 4);
				setBtn(9, 390, 669, 80, 42, 6);
			} else {
				drawTex(18, 390, 669, 6, 4);
			}
		}
	
	}
	/// <summary>
	/// Draws a side menu of m rows whose strips start at item idx, with title t and row c marked.
	/// m_l_tit_len and m_l_itm_len give the strip widths, and row i is registered as button i+10.
	/// </summary>
	public virtual void drawMenuList(int c, int m, int t, int idx, bool a) {
		int		i;
	
		Color col;
		fRect(720+33, 88+6, -OFFSET_X*720/SCR_SCL+Screen.width*720/SCR_SCL-753, 549, new Color(1, 1, 1, 0.129f));
	
		drawMat(720+33, 112, m_l_tit_len[t]+36, 36, new Color(1,1,1,0.5f));
		drawTex(23, 720+39, 112, 8, 96, 322+t*26, m_l_tit_len[t], 25);
		drawTex(23, 720+33, 167+6+c*86, 8, 159, 522, 45, 38);
		// The pointer slides left by Time.time%0.5*40, that is 0 to 20 units each half second. The
		// white bar behind it starts just right of the pointer and runs to the right screen edge.
		drawTex(23, 720+33+49+m_l_itm_len[c+idx]+20-Time.time%0.5f*40, 167+6+c*86, 8, 159, 522, 45, 38, 1);
		drawTex(23, 720+33+49+m_l_itm_len[c+idx]+20-Time.time%0.5f*40+27, 167+6+c*86, 8, 181, 522, 23, 38, 1);
		fRect(720+33+49+m_l_itm_len[c+idx]+20-Time.time%0.5f*40+50-1, 167+6+c*86-18, -OFFSET_X*720/SCR_SCL+Screen.width*720/SCR_SCL-(720+33+49+m_l_itm_len[c+idx]+20-Time.time%0.5f*40+50)+1, 36, new Color(1,1,1));
		for(i=0;i<m;++i) {
			if(i==c)
				col=setCol(1, 1, 1, 1);
			else
				col=setCol((159+i*5.8f)/255f, (197+i*4.8f)/255f, (233+i*3.8f)/255f, 1);
			drawTex(23, 720+80, 167+6+i*86, 8, 5, 1+(i+idx)*40, m_l_itm_len[i+idx], 39);
			setCol(col);

			setBtn(i+10, 720+33, 167+6+i*86, -OFFSET_X*720/SCR_SCL+Screen.width*720/SCR_SCL-753, 86, 8);
		}
	}
	public virtual void drawMT() {
		drawMT(3);
	}
	/// <summary>
	/// Flag 1 of f draws the money and flag 2 draws the time counter. The counter shows m_dTime as
	/// whole 3600s, then the remainder's whole 60s padded to two digits, so 3725 shows 1 and 02.
	/// </summary>
	public virtual void drawMT(int f) {
		Color		col=setCol(0.573f, 0.573f, 0.573f, 1);
	
		if((f&1)!=0) {
			drawTex(16, 360, 695, 8, 1, 1, 81, 19);
			drawMNum(m_nMoney, 715, 695, 9);
		}
		if((f&2)!=0) {
			drawTex(16, 897, 695, 8, 1, 21, 69, 19);
			drawTex(16, 1021, 695, 12, 102, 21, 5, 19);
		    drawMNum((int)(m_dTime/(60*60)), 1015, 695, 9);
		    drawMNum((int)(m_dTime%(60*60)/60), 1065, 695, 9, 2);
		}

		setCol(col);
	}
	public virtual void drawMNum(int n, float x, float y, int a) {
		drawMNum(n, x, y, a, 0);
	}
	/// <summary>
	/// Draws n right to left with glyphs 21 units apart, padded with leading zeros to l digits.
	/// Without flag 1, x is the left end (the centre with flag 8) and is moved to the last digit's
	/// place; with flag 1 it already is that place. drawMT passes 9, so its x is the right end.
	/// </summary>
	public virtual void drawMNum(int n, float x, float y, int a, int l) {
		if(n<0)
			n=0;
		int k; int d=0;
		float w;
	
		// The do-while counts at least one digit, so 0 draws as a single 0.
		k=n;
		do {
			k=k/10;
			++d;
		} while(k>0);
		if(d<l)
			d=l;
		w=d*21-2;

		if((a&2)==0) {
			if((a&8)!=0)
				y+=9.5f;
			else
				y+=19;
		}
		if((a&1)==0) {
			if((a&8)!=0)
				x+=w*0.5f;
			else
				x+=w;
		}
		do {
			k=n%10;
			// The glyph strip holds 1 to 9 and then 0 in 20-unit cells, so (k+9)%10 puts digit 1
			// in cell 0 and digit 0 in cell 9.
			drawTex(16, x, y, 3, 83+((k+9)%10)*20, 1, 19, 19);
			x-=21;
			n=n/10;
			--l;
		} while(n>0||l>0);
	}
	/// <summary>
	/// Handles one frame of world map input. A running script takes the whole frame; otherwise the
	/// place list (0x000400xx) or its go-there dialog (0x000401xx) acts on the keys and on the
	/// buttons that drawWM registered.
	/// </summary>
	public virtual void WMProc() {
		int		i;
		if(m_byScriptStatus!=0&&m_byScriptStatus!=1)
			ScriptProc();
		else if((m_nEvent&0x0fffff00)==0x00040000) {
			// Buttons 10 and 11 are drawWM's up and down arrows; they feed the same ker bits as
			// the keys.
			if(cBtn1(10))
				ker|=0x01;
			if(cBtn1(11))
				ker|=0x02;
		    // Opens the menu as event 0x10030100. Party rows are counted up to the first negative
		    // m_nFile entry, at most six, in pages of four, and m_nCursor[5].etc keeps 0x10040000
		    // as the event to return to. Slots 169..198 are the place images that drawWM draws as
		    // 169+i.
		    if((kes&0x00020040)!=0)
		    {
		        playSE(0);
		        m_nEvent=0x10030100;
		        m_nCursor[0].x=0;
		        m_nCursor[0].mx=6;
		        for(i=0;i<6;++i)
		            if(m_nFile[i]<0)
		                break;
		        m_nCursor[4].x=m_nCursor[4].y=m_nCursor[4].etc=0;
		        m_nCursor[4].my=i;
		        // Three members give mx 0, which is raised to 1, so the window has one position.
		        m_nCursor[4].mx=m_nCursor[4].my-4+1;
		        if(m_nCursor[4].mx<=0)
		            m_nCursor[4].mx=1;
		        m_nCursor[5].etc=0x10040000;
		        m_nBuf=null;
		        resetRLF(21);
		        resetRLF(6);
		        for(i=0;i<30;++i)
		            resetRLF(169+i);
		        setRLF(23);
		        setRLF(25);
		        readRLF();
		    } else if((kes&0x00000020)!=0) {
				if(!Bil.isClack()) {
			        playSE(0);
			        m_nEvent=0x10080000;
			        m_nCursor[0].y=0;
			        m_nCursor[0].my=4;
			        m_nBuf=null;
			        resetRLF(21);
			        resetRLF(6);
			        for(i=0;i<30;++i)
			            resetRLF(169+i);
			        resetRLF(17);
			        resetRLF(18);
			        setRLF(23);
			        setRLF(29);
			        readRLF();
			    	ga_Send(ga_id[9]);
		    	}
	    	} else if((kes&0x00000010)!=0||cBtn4(m_nCursor[5].y-m_nCursor[5].x)||cBtn4(15+m_nBuf[m_nCursor[5].y])) {
		       	playSE(0);
	    		m_nCursor[5].etc=0;
		        m_nEvent=0x10040100;
	        } else if((ker&0xf)!=0) {
		    	playSE(2);
	            ListCursorProc(5, 6);
	        } else {
	            // A touch on another place's map spot selects it and scrolls the six-row window to
	            // show it. The list's own touch handling runs only when no spot was touched.
	            for(i=0;i<m_nCursor[5].my;++i) {
	                if(i==m_nCursor[5].y)
	                    continue;
	                if(cBtn2(15+m_nBuf[i])) {
		    				playSE(2);
		                    m_nCursor[5].y=i;
		                    if(m_nCursor[5].y<m_nCursor[5].x)
		                        m_nCursor[5].x=m_nCursor[5].y;
		                    if(m_nCursor[5].y>=m_nCursor[5].x+6)
		                        m_nCursor[5].x=m_nCursor[5].y-6+1;
		                    break;
	                }
	            }
	            if(i>=m_nCursor[5].my)
	                ListTouchProc(5, 6, 516);
	        }
		} else if((m_nEvent&0x0fffff00)==0x00040100) {
	        if((kes&0x00010030)!=0||cBtn4(m_nCursor[5].etc)) {
		        if((kes&0x00010020)!=0)
		       		playSE(1);
		        else
		       		playSE(0);
	            // Option 0 or cancel returns to the list. Option 1 puts the place index in counter
	            // 0 and calls beginScrE(4) and readScrE.
	            if((kes&0x00010020)!=0||m_nCursor[5].etc==0)
		            m_nEvent=0x10040000;
		        else {
		            m_nCounter.Set(0, m_nBuf[m_nCursor[5].y]);
		            beginScrE(4);
		            readScrE();
		        }
	        } else if((ker&0xc)!=0||cBtn2(m_nCursor[5].etc^1)) {
		       	playSE(2);
	       		m_nCursor[5].etc^=1;
	        }
	    }
	}
	/// <summary>
	/// Fills m_nBuf with the indexes of places whose chk() holds, sorted by ascending s, and sets
	/// cursor c for pages of six. With ini true it also puts y on the current place.
	/// </summary>
	public virtual void setWML(int c, bool ini) {
	    int		i;
	    int		j;

	    m_nBuf=new int[30];
	    for(m_nCursor[c].my=i=0;i<30;++i)
	        if(m_nWMP[i].chk())
	        	m_nBuf[m_nCursor[c].my++]=i;
	    for(i=0;i<m_nCursor[c].my-1;++i)
	        for(j=i+1;j<m_nCursor[c].my;++j)
	            if(m_nWMP[m_nBuf[i]].s>m_nWMP[m_nBuf[j]].s)
	            {
	                // This is an XOR swap; i and j always differ here, so the two values cannot
	                // both end up as zero.
	                m_nBuf[i]^=m_nBuf[j];
	                m_nBuf[j]^=m_nBuf[i];
	                m_nBuf[i]^=m_nBuf[j];
	            }
	    m_nCursor[c].mx=m_nCursor[c].my-6+1;
	    if(m_nCursor[c].mx<=0)
	        m_nCursor[c].mx=1;
	    if(ini) {
	        // The place in counter 5 follows its esc links until one is negative, and counter 5
	        // itself is rewritten: 7 with esc 3, where 3 has esc -1, ends as 3. If that place is
	        // not in the list, y keeps its old value.
	        while(m_nWMP[m_nCounter.Get(5)].esc>=0)
	            m_nCounter.Set(5, m_nWMP[m_nCounter.Get(5)].esc);
	        for(i=0;i<m_nCursor[c].my;++i)
	            if(m_nBuf[i]==m_nCounter.Get(5))
	            {
	                m_nCursor[c].y=i;
	                break;
	            }
	        m_nCursor[c].x=0;
	        // The window starts at 0 and moves down only when y falls below the sixth row; for
	        // example, y 8 gives x 3.
	        if(m_nCursor[c].y>=m_nCursor[c].x+6)
	            m_nCursor[c].x=m_nCursor[c].y-6+1;
	    }
	}
	public virtual void drawWM() {
	    int    i;
	    float  z;
	    bool   a;
	    // b is true while the list is live: buttons are registered and highlights flash. In the
	    // dialog or during a script, the map is drawn without them.
	    bool   b=(m_nEvent&0x0fffff00)==0x00040000&&m_byScriptStatus==0;
	    Color  col;
	
	    drawTex(6, (-OFFSET_X*720/SCR_SCL+786)*0.5f, 0, 4);
	    // z is the map's left edge, which centres texture 6 in the region left of x=786.
	    z=(-OFFSET_X*720/SCR_SCL+786-tex[6].width)*0.5f;
	    for(i=0;i<30;++i)
	        if(m_nWMP[i].chk()&&m_nWmpp[i]!=0) {
	        	// m_nWmpp packs an image offset with x in the low 16 bits and y in the high 16,
	        	// each read as signed. Adding 0x8000, masking and subtracting 0x8000 turns 0xFFF0
	        	// into -16. A zero entry means the place is not drawn.
	        	drawTex(169+i, z+(((((m_nWmpp[i]&0xffff)+0x8000)&0xffff)-0x8000)), (float)((((((m_nWmpp[i]>>16)&0xffff)+0x8000)&0xffff)-0x8000)), 0);
	            if(b)
	            setBtn(15+i, z+((((m_nWmpp[i]&0xffff)+0x8000)&0xffff)-0x8000), (float)(((((m_nWmpp[i]>>16)&0xffff)+0x8000)&0xffff)-0x8000), tex[169+i].width, tex[169+i].height, 0);
	        }

	    // The selected place gets a white overlay whose alpha falls from 0.5 to 0 each second
	    // while the list is live, and stays at 0.5 otherwise.
	    col=setCol(1, 1, 1, b?0.5f-Time.time%1.0f*0.5f:0.5f);
	    fRect(z+(((((m_nWmpp[m_nBuf[m_nCursor[5].y]]&0xffff)+0x8000)&0xffff)-0x8000)), (float)((((((m_nWmpp[m_nBuf[m_nCursor[5].y]]>>16)&0xffff)+0x8000)&0xffff)-0x8000)), tex[169+m_nBuf[m_nCursor[5].y]].width, tex[169+m_nBuf[m_nCursor[5].y]].height);
	    setCol(col);

		drawTex(21, 786, 0, 453, 720-51, 0, 72-67, 2.45f, 453, 0.1f);
	    for(i=0;i<=6;++i)
	    	drawTex(21, 789, 139+i*86, 450, 86, 8, 2.45f, 1, 0.1f, 86);
	    // z is the selected row's position inside the visible window.
	    z=139+(m_nCursor[5].y-m_nCursor[5].x)*86;
	    col=setCol(1,1,1,b?1-Time.time%1.0f:1);
	    drawTex(21, 789, z, 450, 86, 8, 72-67, 6.45f, 450, 0.1f);
	    setCol(col);
	    for(i=0;i<6;++i) {
	        if(i>=m_nCursor[5].my)
	            break;
	        z=139+i*86;
	        drawStr(m_nWMP[m_nBuf[m_nCursor[5].x+i]].nm, 850+805-850, z, 8, new Color(1,1,1), new Color(0,0,0), -OFFSET_X*720/SCR_SCL+Screen.width*720/SCR_SCL-805-16);
	        if(b)
	        setBtn(i, 1239, z, 453, 86, 9);
	    }
	    // Arrows 10 and 11 match the buttons that WMProc turns into up and down keys; texture 18
	    // marks an end the window cannot move past.
	    if(m_nCursor[5].mx>1) {
	        z=(Time.time%0.75f)*20.0f;
	        b=m_nCursor[5].x>0;
	        a=(m_nEvent&0x0fffff00)==0x00040000&&m_byScriptStatus==0&&b;
	        drawTex(!b?18:17, 832, 40+(!a?0:z), 4, 5);
	        if(a)
	        	setBtn(10, 829, 40, 86, 57, 4);
	        b=m_nCursor[5].x<m_nCursor[5].mx-1;
	        a=(m_nEvent&0x0fffff00)==0x00040000&&m_byScriptStatus==0&&b;
	        drawTex(!b?18:17, 832, 669-(!a?0:z), 6, 4);
	        if(a)
	        	setBtn(11, 829, 669, 86, 57, 6);
	    }

	    fRect(-OFFSET_X*720/SCR_SCL, 669, Screen.width*720/SCR_SCL, 51, new Color(0,0,0));
	    setTxtSize(TXT_SIZE*11/18);
	    drawStr(m_nWMP[m_nBuf[m_nCursor[5].y]].nm, 270, 695, 8, new Color(0.573f,0.573f,0.573f));
	    setTxtSize(TXT_SIZE);
	    // Only the time counter is shown here, not the money.
	    drawMT(2);

	    if(m_byScriptStatus!=0&&m_byScriptStatus!=1)
	    	drawScript();
	    else if((m_nEvent&0x0fffff00)==0x00040000) {
	    	ComL(Cmnu);
	    	if(!Bil.isClack())
	   			ComR(Cshp);
		} else if((m_nEvent&0x0fffff00)==0x00040100) {
	        // The highlighted option follows m_nCursor[5].etc, and buttons 0 and 1 match WMProc's
	        // cBtn4 and cBtn2 tests.
	        drawFade(786, 492, 177, 0, new Color(1, 1, 1, 51.0f/255));
	        drawMat(-OFFSET_X*720/SCR_SCL, 494.5f, 495-(-OFFSET_X*720/SCR_SCL), 35, new Color(0, 0.184f, 0.369f, 0.85f));
	        setTxtSize(TXT_SIZE*5/6);
	        drawStr(Lang!=0?rstr_ja.__rstr__[156]:rstr_en.__rstr__[156], 206, 494.5f, 8, new Color(1, 1, 1), new Color(0, 0, 0));
	        drawTex(16, 320, 589, 12, 1+(m_nCursor[5].etc==0?0:1)*263, 200, 262, 126);
	        setBtn(0, 320, 589, 262, 126, 12);
	        drawTex(16, 586, 589, 12, 1+(m_nCursor[5].etc==1?0:1)*263, 200, 262, 126);
	        setBtn(1, 586, 589, 262, 126, 12);
	        setTxtSize(TXT_SIZE*4/3);
	        drawStr(Lang!=0?rstr_ja.__rstr__[157]:rstr_en.__rstr__[157], 320, 589, 12, new Color(1, 1, 1), new Color(0, 0, 0));
	        drawStr(Lang!=0?rstr_ja.__rstr__[158]:rstr_en.__rstr__[158], 586, 589, 12, new Color(1, 1, 1), new Color(0, 0, 0));
	        setTxtSize(TXT_SIZE);
	        ComR(Cesc);
	    }
	}

	// A list of m_nCursor[c].my rows shown n at a time from row x, the chosen one y. Up and down
	// (ker 1/2) step y round the ends; left and right (4/8) move it a page, stopping at the ends.
	// The window follows y.
	public virtual void ListCursorProc(int c, int n) {
		CCur	k=m_nCursor[c];
		if(k.my<=0)
			return;
		if((ker&0x1)!=0)
			k.y=(k.y+k.my-1)%k.my;
		else if((ker&0x2)!=0)
			k.y=(k.y+1)%k.my;
		else if((ker&0x4)!=0)
			k.y=System.Math.Max(k.y-n, 0);
		else if((ker&0x8)!=0)
			k.y=System.Math.Min(k.y+n, k.my-1);
		if(k.y<k.x)
			k.x=k.y;
		if(k.y>=k.x+n)
			k.x=k.y-n+1;
	}
	// Touch on a list drawn as buttons 0..n-1 (the visible rows): a touched row becomes y, and a drag
	// scrolls the window a row per h/n layout units (h is the height of its scroll bar); y stays
	// inside the window. Confirming is the caller's (cBtn4 of the row).
	public virtual void ListTouchProc(int c, int n, int h) {
		CCur	k=m_nCursor[c];
		int		i;
		for(i=0;i<n&&k.x+i<k.my;++i)
			if(k.x+i!=k.y&&cBtn2(i)) {
				playSE(2);
				k.y=k.x+i;
				break;
			}
		// Drag movement is scaled to layout units and then to rows. With n 6 and h 516 each row
		// takes 86 units, truncated toward zero, so a 200-unit drag scrolls 2 rows.
		i=(int)(getMv(false).y*720/SCR_SCL*n/h);
		if(tch.z<0||i==0)
			return;
		// x is clamped to 0..mx-1, and y is pulled back inside the new window.
		k.x=System.Math.Max(0, System.Math.Min(k.x+i, k.mx-1));
		k.y=System.Math.Max(k.x, System.Math.Min(k.y, k.x+n-1));
		resetTch();
	}
	/// <summary>
	/// Handles one frame of the shop (0x000501pp) and the smithy (0x000502pp). Step pp 0 picks buy
	/// or sell, or a member; 1 picks an item, or the level or slot track; 2 is the yes/no prompt; 3
	/// shows a refusal. The plain town state runs scripts and their choice lists.
	/// </summary>
	public virtual void TownProc() {
		int		i;
		int		n=0;
		CPara	c=null;
		WUPara	w=null;

		if((m_nEvent&0x10000000)!=0&&(m_nEvent&0x0fffff00)!=0x00050000) {
			// The shop (0x0501ss) and the smithy (0x0502xx) are opened by a script: ss, the shop list,
			// moves to m_nCursor[2].etc and the low byte becomes the step.
			m_nCursor[2].etc=m_nEvent&0xff;
			m_nCursor[1].x=0;
			// 0x10050103 leaves 3 in m_nCursor[2].etc and event 0x00050100; 38+sub is the backdrop
			// that drawTown draws.
			m_nEvent&=0x0fffff00;
			for(i=0;i<6&&m_nFile[i]>=0;++i) ;
			m_nCursor[4].x=m_nCursor[4].y=m_nCursor[4].etc=0;
			m_nCursor[4].my=i;
			m_nCursor[4].mx=System.Math.Max(1, i-4+1);
			setRLF(38+(m_nEvent>>8&0xff));
			setRLF(23);
			setRLF(25);
			readRLF();
			return;
		}
		// n, and for the smithy c and w, are worked out before the step tests because steps 1 and
		// 2 read them. The shop's top step has no list yet, so it is left out.
		if(m_nEvent>>8==0x0501&&m_nEvent!=0x00050100)
			n=m_nBuf[m_nCursor[2].y];
		else if(m_nEvent>>8==0x0502) {
			// The entry of the level or slot count to reach holds its price; past the last one lv is 0.
			n=m_nFile[m_nCursor[4].y];
			c=m_nChara[n];
			// m_nCursor[1].x 0 picks the level track and 1 the slot track; at 10 or more w stays
			// null.
			i=(m_nCursor[1].x==0)?c.wlv:c.wsln;
			if(i<10)
				w=(m_nCursor[1].x==0)?c.wu_lv[i]:c.wu_sl[i];
		}
		if((m_nEvent&0x0fffff00)==0x00050000) {
			if(m_byScriptStatus!=0&&m_byScriptStatus!=1)
				ScriptProc();
			else if((kes&0x00020040)!=0) {
				playSE(0);
				m_nEvent=0x10030100;
				m_nCursor[0].x=0;
				m_nCursor[0].mx=6;
				for(i=0;i<6&&m_nFile[i]>=0;++i) ;
				m_nCursor[4].x=m_nCursor[4].y=m_nCursor[4].etc=0;
				m_nCursor[4].my=i;
				m_nCursor[4].mx=System.Math.Max(1, i-4+1);
				m_nCursor[5].etc=0x10050000;
				setRLF(23);
				setRLF(25);
				readRLF();
			} else if(m_byScriptStatus==1) {
				// The list a script filled (FD 03) waits here; the choice goes back in counter 0.
				if(cBtn1(10))
					ker|=0x01;
				if(cBtn1(11))
					ker|=0x02;
				if((kes&0x00000010)!=0||cBtn4(m_nCursor[5].y-m_nCursor[5].x)) {
					playSE(0);
					m_nCounter.Set(0, m_nCursor[5].y);
					readScrE();
				} else if((ker&0xf)!=0) {
					playSE(2);
					ListCursorProc(5, 5);
				} else
					ListTouchProc(5, 5, 472);
			}
		} else if((m_nEvent&0xff)==0) {
			if((kes&0x00010020)!=0) {
				// Leaving returns to the town and its script.
				playSE(1);
				resetRLF(39);
				resetRLF(40);
				resetRLF(23);
				resetRLF(25);
				// The town backdrop 39+m_byMsgBack is set only when one exists. Event 0x10050000
				// brings drawTown back to the town view.
				if(m_byMsgBack>=0)
					setRLF(39+m_byMsgBack);
				readRLF();
				m_nEvent=0x10050000;
			} else if(m_nEvent==0x00050100&&((kes&0x00000010)!=0||cBtn4(m_nCursor[1].x))) {
				// Buy from the shop list (ends at -1) or sell what is held and has a price.
				m_nBuf=new int[200];
				m_nCursor[2].x=m_nCursor[2].y=m_nCursor[2].my=0;
				// Holds at most 200 entries. The buy list stops at the table's end or its first
				// negative entry, and the sell list scans item ids 0..199.
				for(i=0;i<200;++i)
					if(m_nCursor[1].x==0) {
						if(i>=m_nShopTbl[m_nCursor[2].etc].d.Length||m_nShopTbl[m_nCursor[2].etc].d[i]<0)
							break;
						m_nBuf[m_nCursor[2].my++]=m_nShopTbl[m_nCursor[2].etc].d[i];
					} else if(m_nItemHave[i]>0&&m_nItem[i].sell>0)
						m_nBuf[m_nCursor[2].my++]=i;
				// Pages hold five rows. An empty list plays the refusal sound and stays on step 0.
				m_nCursor[2].mx=System.Math.Max(1, m_nCursor[2].my-5+1);
				if(m_nCursor[2].my>0) {
					playSE(0);
					m_nEvent++;
				} else
					playSE(1);
			} else if(m_nEvent==0x00050200&&((kes&0x00000010)!=0||cBtn4(m_nCursor[4].y-m_nCursor[4].x))) {
				// The chosen member stays in m_nCursor[4].y, and step 1 starts on the level track.
				playSE(0);
				m_nCursor[1].x=0;
				m_nEvent++;
			} else if(m_nEvent==0x00050100&&((ker&0xc)!=0||cBtn2(m_nCursor[1].x^1))) {
				playSE(2);
				m_nCursor[1].x^=1;
			} else if(m_nEvent==0x00050200&&(ker&0xf)!=0) {
				playSE(2);
				ListCursorProc(4, 4);
			} else if(m_nEvent==0x00050200)
				ListTouchProc(4, 4, 624);
		} else if((m_nEvent&0xff)==1) {
			if((kes&0x00010020)!=0) {
				playSE(1);
				m_nEvent--;
			} else if((kes&0x00000010)!=0||cBtn4(m_nEvent==0x00050101?m_nCursor[2].y-m_nCursor[2].x:m_nCursor[1].x)) {
				// The rules: 1 not enough money, 2 already 99 held, 3 the last level, 4 not enough
				// material, 5 a slot needs a higher weapon level.
				m_nCursor[1].mx=0;
				if(m_nEvent==0x00050101) {
					if(m_nCursor[1].x==0&&m_nMoney<m_nItem[n].buy)
						m_nCursor[1].mx=1;
					else if(m_nCursor[1].x==0&&m_nItemHave[n]>=99)
						m_nCursor[1].mx=2;
				} else if(w==null||w.lv<=0)
					m_nCursor[1].mx=3;
				else if(m_nCursor[1].x!=0&&c.wlv<w.lv)
					m_nCursor[1].mx=5;
				else if(m_nMoney<w.mny)
					m_nCursor[1].mx=1;
				else
					for(i=0;i<5;++i)
						if(w.item[i]>=0&&m_nItemHave[w.item[i]]<w.item_n[i])
							m_nCursor[1].mx=4;
				if(m_nCursor[1].mx!=0) {
					playSE(1);
					m_nEvent+=2;
				} else {
					playSE(0);
					m_nCursor[1].y=0;
					m_nEvent++;
				}
			} else if(m_nEvent==0x00050201&&((ker&0xc)!=0||cBtn2(m_nCursor[1].x^1))) {
				playSE(2);
				m_nCursor[1].x^=1;
			} else if(m_nEvent==0x00050101&&(ker&0xf)!=0) {
				playSE(2);
				ListCursorProc(2, 5);
			} else if(m_nEvent==0x00050101)
				ListTouchProc(2, 5, 472);
		} else if((m_nEvent&0xff)==2) {
			// Either answer steps back to 1, and only a confirm with option 1 carries out the
			// deal. After the decrement, 0x00050101 means the shop, so any other value is the
			// smithy.
			if((kes&0x00010030)!=0||cBtn4(m_nCursor[1].y)) {
				if((kes&0x00010020)!=0)
					playSE(1);
				else
					playSE(0);
				m_nEvent--;
				if((kes&0x00010020)==0&&m_nCursor[1].y==1) {
					if(m_nEvent!=0x00050101) {
						// Money and each used material slot are taken (a negative id marks an
						// unused slot); then the level or slot count rises and setCParaEq(n) runs
						// for that member.
						m_nMoney-=w.mny;
						for(i=0;i<5;++i)
							if(w.item[i]>=0)
								m_nItemHave[w.item[i]]-=w.item_n[i];
						if(m_nCursor[1].x==0)
							c.wlv++;
						else
							c.wsln++;
						setCParaEq(n);
					} else if(m_nCursor[1].x==0) {
						m_nMoney-=m_nItem[n].buy;
						m_nItemHave[n]++;
					} else {
						// Money stops at 999999, as the scripts' rewards do.
						m_nMoney=(m_nMoney>999999-m_nItem[n].sell)?999999:m_nMoney+m_nItem[n].sell;
						// Selling the last one steps back once more, to 0x00050100, so the next
						// confirm rebuilds the list. For example, 999900 gold plus a 200 sale
						// gives 999999.
						if(--m_nItemHave[n]<=0)
							m_nEvent--;
					}
					chkTitGet(19);
				}
			} else if((ker&0xc)!=0||cBtn2(m_nCursor[1].y^1)) {
				playSE(2);
				m_nCursor[1].y^=1;
			}
		} else if((kes&0x00000010)!=0||cBtn0(0)) {
			playSE(0);
			m_nEvent-=2;
		}
	}
	/// <summary>
	/// Draws the town, shop or smithy from the state TownProc keeps, registering the buttons
	/// TownProc tests.
	/// </summary>
	public virtual void drawTown() {
		int		i;
		int		n;
		float	z;
		bool	a;
		CPara	c;
		WUPara	w;

		// A shop or smithy a script has just opened (0x1005xxxx) is set up by the next TownProc: the town is drawn till then.
		if((m_nEvent&0x0fffff00)==0x00050000||(m_nEvent&0x10000000)!=0) {
			if(m_byScriptStatus!=0&&m_byScriptStatus!=1) {
				drawScript();
				return;
			}
			fRect(new Color(0, 0, 0));
			if(m_byMsgBack>=0)
				drawTex(39+m_byMsgBack, 600, 0, 4);
			if(m_byScriptStatus==1) {
				// Shows a script's choice list: up to five m_stMsg rows from window start
				// m_nCursor[5].x, buttons 0..4 for TownProc's cBtn4(y-x), and arrow buttons 10 and
				// 11.
				for(i=0;i<5&&m_nCursor[5].x+i<m_nCursor[5].my;++i) {
					z=172+i*100;
					fRect(300, z-36, 600, 72, new Color(1, 1, 1, (m_nCursor[5].y-m_nCursor[5].x==i)?0.6f-Time.time%1.0f*0.5f:0.3f));
					drawStr(m_stMsg[m_nCursor[5].x+i], 600, z, 12, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f), 550);
					setBtn(i, 600, z, 600, 86, 12);
				}
				drawVScrBar(925, 136, 472, 5, 5);
				z=(Time.time%0.75f)*20.0f;
				if(m_nCursor[5].x>0) {
					drawTex(17, 600, 40+z, 4, 5);
					setBtn(10, 600, 40, 86, 57, 4);
				}
				if(m_nCursor[5].x<m_nCursor[5].mx-1) {
					drawTex(17, 600, 669-z, 6, 4);
					setBtn(11, 600, 669, 86, 57, 6);
				}
			}
			ComL(Cmnu);
			return;
		}
		fRect(new Color(0, 0, 0));
		drawTex(38+(m_nEvent>>8&0xff), 600, 0, 4);
		fRect(-OFFSET_X*720/SCR_SCL, 669, Screen.width*720/SCR_SCL, 51, new Color(0, 0, 0));
		drawStr(m_nMoney+" GOLD", 360, 695, 8, new Color(0.573f, 0.573f, 0.573f));
		if(m_nEvent>>8==0x0501) {
			if(m_nEvent==0x00050100) {
				drawSel(rs(159), m_nCursor[1].x, rs(160), rs(161));
				ComR(Cesc);
				return;
			}
			drawMat(-OFFSET_X*720/SCR_SCL, 50, 392- -OFFSET_X*720/SCR_SCL, 72, new Color(1, 1, 1, 129.0f/1000));
			drawStr(rs(160+m_nCursor[1].x), 136, 50, 8, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
			// Rows sit 100 apart from 172, five to a page as in TownProc. The price shown is the
			// buy price on the buy list and the sell price on the sell list.
			for(i=0;i<5&&m_nCursor[2].x+i<m_nCursor[2].my;++i) {
				z=172+i*100;
				n=m_nBuf[m_nCursor[2].x+i];
				fRect(300, z-36, 600, 72, new Color(1, 1, 1, (m_nCursor[2].y-m_nCursor[2].x==i)?0.6f-Time.time%1.0f*0.5f:0.3f));
				drawIIco(340, z, m_nItem[n].ico);
				drawStr(m_nItem[n].nm, 370, z, 8, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f), 330);
				drawStr((m_nCursor[1].x==0?m_nItem[n].buy:m_nItem[n].sell)+" GOLD", 800, z, 9, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
				drawStr("×"+m_nItemHave[n], 890, z, 9, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
				setBtn(i, 600, z, 600, 86, 12);
			}
			drawVScrBar(925, 136, 472, 2, 5);
			n=m_nBuf[m_nCursor[2].y];
			setTxtSize(TXT_SIZE*11/18);
			drawStr(m_nItem[n].exp, 1160, 695, 9, 400);
			setTxtSize(TXT_SIZE);
			if(m_nEvent==0x00050102)
				drawYN(m_nItem[n].nm+"#n"+(m_nCursor[1].x==0?m_nItem[n].buy:m_nItem[n].sell)+" GOLD#n"+rs(162), m_nCursor[1].y);
		} else {
			n=m_nFile[m_nCursor[4].y];
			c=m_nChara[n];
			if(m_nEvent==0x00050200) {
				// Only the chosen member's bit is set in s, and s0 -1 gives every other row the
				// 88/240 backing.
				drawCStat(1<<m_nCursor[4].y, true, -1, true);
				drawStr(c.getWN(), 940, 300, 12, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f), 400);
				drawStr("Lv "+c.wlv+"   "+rs(171)+" "+c.wsln, 940, 360, 12, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
				ComR(Cesc);
				return;
			}
			drawSel(c.nm+"  "+c.getWN()+"  Lv "+c.wlv+"  "+rs(171)+" "+c.wsln, m_nCursor[1].x, rs(169), rs(170));
			// The cost is found as in TownProc; a marks the track as finished, which shows message
			// 166 instead of a price.
			i=(m_nCursor[1].x==0)?c.wlv:c.wsln;
			w=(i>=10)?null:(m_nCursor[1].x==0)?c.wu_lv[i]:c.wu_sl[i];
			a=w==null||w.lv<=0;
			drawStr(a?rs(166):w.mny+" GOLD", 600, 500, 12, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
			for(i=0;i<5&&!a;++i)
				if(w.item[i]>=0)
					drawStr(m_nItem[w.item[i]].nm+" ×"+w.item_n[i]+" ("+m_nItemHave[w.item[i]]+")", 600, 540+i*30, 12, new Color(1, 1, 1), new Color(0, 0, 0, 0.5f));
			if(m_nEvent==0x00050202)
				drawYN(rs(169+m_nCursor[1].x)+"#n"+rs(162), m_nCursor[1].y);
		}
		// Step 3 shows refusal message 163+code, that is 164 to 168 for codes 1 to 5.
		if((m_nEvent&0xff)==1)
			ComR(Cesc);
		else if((m_nEvent&0xff)==3) {
			drawCmnt(rs(163+m_nCursor[1].mx), 600, 360);
			setBtn();
		}
	}
}

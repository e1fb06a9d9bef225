/*
 * Runs the boot sequence and its screens, and supplies the shared input, audio, screen-scale and
 * resource-flag helpers. The boot sequence loads saves and options, shows a splash fade, makes
 * sure the opening movie sits in persistent storage, and asks for consent and voice. InitProc
 * moves m_nEvent on each frame and drawInit draws whatever state it holds, so both must test the
 * same state codes. getKey turns the bts marks that setBtn left since its previous call into the
 * btn/btr counts that cBtn0..cBtn4 read. The movie copy runs on a background task and reports only
 * through m_bVDownN, m_bVDown and m_fVDownProg, which InitProc and drawInit poll.
 */
using System;
using UnityEngine;

public partial class Master : MonoBehaviour{
	/// <summary>
	/// Startup state machine, run once per frame. The low byte of m_nEvent is a sub-step or frame
	/// counter, so most branches mask it off with 0x0fffff00; the vdown branches compare the full
	/// value because each sub-state is its own screen. The top nibble is masked off, so 0x10070100
	/// and 0x00070100 select the same branch.
	/// </summary>
	public virtual void InitProc(){ int i=0,cnt=0;
		if((m_nEvent&0x0fffff00)==0x00070000)// data loader
		{
			// The loader waits here, frame after frame, until m_stPass_st is filled in; nothing
			// below runs before then.
			if(string.IsNullOrEmpty(m_stPass_st))return;
			m_st_SavePass=string.Empty;
			if(!string.IsNullOrEmpty(m_stPass_st))m_st_SavePass=m_stPass_st;
			
			starting=loadRecPRIRITEC("ST_TIMES");
			load_CP();
			wws_merchandise=loadRecPRIRITEC("PRIRITEC_ME");
			wws_present=loadRecPRIRITEC("PRIRITEC_PR");
			wws_present_fb=loadRecPRIRITEC("PRIRITEC_FB");
			// The start counter is saved as soon as it is read, so each pass through the loader
			// counts one launch.
			saveRecPRIRITEC("ST_TIMES",++starting);
			
			datLoadHdr();
			m_nOpt=new COpt();
			m_nOpt.Load();
			if(!m_nOpt.@is)m_bInitAct=true;
			else m_bInitAct=false;
			// Volumes are stored on a 0–100 scale; setVol divides by 100, so a stored 80 becomes
			// 0.8.
			setVol((float)m_nOpt.bgm,0);
			setVol((float)m_nOpt.se,1);
			setVol((float)m_nOpt.vce,2);
			loadScrData();
			loadTable();
			CPara cp;
			CInit cinit;
			// Both m_nChara and m_nCharaIni must hold at least six entries.
			for(i=0;i<6;i++){
				cp=m_nChara[i];
				cinit=m_nCharaIni[i];
				cp.init(cinit);
			} 
			// Lang 0 picks the English table and any other value picks the Japanese one; entries
			// 0x0e–0x11 fill the four messages.
			for(i=0;i<4;i++)m_stEneMsg[i]=(Lang==0)?rstr_en.__rstr__[0x0e+i]:rstr_ja.__rstr__[0x0e+i];
			for(i=0;i<6;i++)if(m_nChara[i]!=null){
				setCParaEq(i);
				m_nChara[i].hp=m_nChara[i].mhp;
				m_nChara[i].mp=m_nChara[i].mmp;
			}
			loadTitGet();
			if(m_stOptTxt3[0].Length<=0)m_stOptTxt3[0]=getVer();
			if(m_stOptTxt3[1].Length<=0)m_stOptTxt3[1]=getDate();
			ab_init=false;ab_init_c=0;
			// A low byte of 0 starts the splash frame count at zero.
			m_nEvent=0x10070100;
			getStrSize(" ");
			// Resource flags 0x20 and 0x21 are set before readRLF.
			setRLF(0x20);
			setRLF(0x21);
			readRLF();
		}
		else if((m_nEvent&0x0fffff00)==0x00070100)
		{
			// Once initAb succeeds, a new key press or a tap on the full-screen button 0 sets the
			// counter to 0x1e. The ++ below then reaches 0x1f and leaves the splash on the same
			// frame.
			if(initAb())
				if(kes!=0||cBtn0(0))m_nEvent=(m_nEvent&~0xff)|0x1e;
			// After 31 frames the movie check runs. A good file goes to 0x00070200, an empty file
			// (bits 0x0c) goes to the delete prompt 0x00070204, and a missing file goes to the
			// copy prompt 0x00070201.
			if(((++m_nEvent)&0xff)>0x1e) 
				if(chkVDown())
					if((m_nVDownSt&0x0c)!=0x0c)m_nEvent=0x00070200;
					else m_nEvent=0x00070204;
				else m_nEvent=0x00070201;
		}
		else if((m_nEvent&0x0fffffff)==0x00070200)
		{
			ga_sign=false;
			// A first run goes to the consent screen; otherwise the options are saved and the boot
			// moves to 0x10000000 with only load flag 0x1B set.
			if(m_bInitAct)m_nEvent=0x10070400;
			else{if(m_nOpt.gai){m_nOpt.ga0=true;m_nOpt.ga=false;}else{m_nOpt.ga=m_nOpt.ga0=false;}Bil.ga_ad(m_nOpt.anal);
				m_nOpt.Save();if(m_bInitAct&&Lang==0) {m_nEvent=0x10070600;m_nCursor[0].x=1;}else {m_nEvent=0x10000000;resetRLF();setRLF(0x1B);readRLF();}}
		}
		else if((m_nEvent&0x0fffffff)==0x00070201||(m_nEvent&0x0fffffff)==0x00070203)// vdown// vdown_f
		{
			// Button 0 quits. Buttons 1 and 2 both start the copy: 1 sets bit 0x10 of m_nVDownSt
			// and 2 clears it.
			if(cBtn4(0)){playSE(0);Application.Quit();}
			else if(cBtn4(1)||cBtn4(2)){
				if(cBtn4(1))m_nVDownSt|=0x10;
				else m_nVDownSt&=~0x10;
				playSE(0);m_nEvent=0x00070202;VDownload();
			}
		}
		else if((m_nEvent&0x0fffffff)==0x00070202)// vdown_d
		{
			// VDownload raises m_bVDownN before returning, so this poll cannot see the idle flag
			// on the next frame. Success continues the boot; failure reaches 0x00070203, which
			// shows the same buttons with the 0x19 texts.
			if(!m_bVDownN){if(m_bVDown)m_nEvent=0x00070200;else m_nEvent=0x00070203;}
		}
		else if((m_nEvent&0x0fffffff)==0x00070204)// vdown_err
		{
			// Button 0 continues and keeps the empty file; buttons 1 and 2 set or clear bit 0x10
			// and go on to deletion.
			if(cBtn4(0)){playSE(0);m_nEvent=0x00070200;}
			else if(cBtn4(1)||cBtn4(2)){
				if(cBtn4(1))m_nVDownSt|=0x10;
				else m_nVDownSt&=~0x10;
				playSE(0);m_nEvent=0x00070205;
			}
		}
		else if((m_nEvent&0x0fffffff)==0x00070205)// vDownDel
		{
			// The delete runs a frame after the choice, so drawInit can show text 0x26 in between.
			// VDownDel also clears bits 0x0c.
			VDownDel();
			m_nEvent=0x00070200;
		}
		else if((m_nEvent&0x0fffff00)==0x00070400)
		{
			if(cBtn4(0)||cBtn4(1)){
				// cBtn4(1) is true only for the accept button, so declining with button 0 stores
				// false in both anal and anal0.
				playSE(0);m_nOpt.anal0=m_nOpt.anal=cBtn4(1);Bil.ga_ad(m_nOpt.anal);if(m_nOpt.gai){m_nOpt.ga0=true;m_nOpt.ga=false;}else{m_nOpt.ga=m_nOpt.ga0=false;}
				// Setting @is here makes m_bInitAct false on later launches.
				m_nOpt.@is=true;m_nOpt.Save();
				// Only Lang 0 is asked about voice, with the cursor on "yes" (x=1; drawYN puts "no"
				// at 0); the Japanese path keeps the stored voice volume.
				if(Lang==0) {m_nEvent=0x10070600;m_nCursor[0].x=1;}else {m_nEvent=0x10000600;resetRLF();setRLF(0x1B);readRLF();}
			}else if(cBtn4(2))Bil.jumpWeb(m_stPolisy);
		}
		else if((m_nEvent&0x0fffff00)==0x00070600)// voice y/n
		{
			// A new press of bit 0x10 or a tap on the highlighted choice confirms. Choosing "no"
			// (x=0) sets the voice volume to 0, while "yes" keeps the stored volume.
			if((kes&0x10)!=0||cBtn4(m_nCursor[0].x))
			{
				playSE(0);if(m_nCursor[0].x==0)
					m_nOpt.vce=0;
				setVol((float)m_nOpt.vce,2);
				m_nOpt.Save();
				m_nEvent=0x10000600;
				resetRLF();
				setRLF(0x1B);
				readRLF();
			}
			else if((ker&0xc)!=0||cBtn2(m_nCursor[0].x^1))
			{
				// Left/right (bits 0x0c, repeating through ker) or pressing the other choice flips
				// the cursor between 0 and 1.
				playSE(2);
				m_nCursor[0].x=m_nCursor[0].x^1;
			}
		}
	}

	/// <summary>
	/// Layout uses a virtual space 720 units tall and 1200 wide, with 600 as the horizontal centre.
	/// flmUpDate maps it to the screen.
	/// </summary>
	public virtual void drawInit(){ Color col=new Color(1f,1f,1f);int i=0;float f0=0f,f1=0f,y=0f,v=0f;
		if((m_nEvent&0x0fffff00)==0x00070000)// data loader
		{
			fRect(new Color(0,0,0));
		}
		else if((m_nEvent&0x0fffff00)==0x00070100)
		{
			fRect(new Color(1,1,1));
			// The bare setBtn() makes the whole screen button 0, which InitProc reads as the skip
			// tap.
			setBtn();
			if(tex[32]!=null&&tex[33]!=null){
				col=setCol(1,1,1,1);drawTex(32,600,135,4);
				drawTex(33,600,450,4);
				// The white overlay stays clear below frame 0x14 and then gains 0.1 alpha per
				// frame. It reaches 1.0 at 0x1e, just before the state moves on at 0x1f.
				fRect(new Color(1,1,1,((m_nEvent&0xff)<0x14)?0:(((m_nEvent&0xff)-0x14)/10f)));
				setCol(col);
			}
		}
		else if((m_nEvent&0x0fffff00)==0x00070200)
		{
			fRect(new Color(0,0,0));
			if((m_nEvent&0x0fffffff)==0x00070201||(m_nEvent&0x0fffffff)==0x00070203){
				setTxtSize(TXT_SIZE*0.84f);y=114;v=42;
				
				if((m_nEvent&0x0fffffff)==0x00070201){
					// English lines start at a column that centres the widest of the seven.
					// Screen-pixel widths times 720/SCR_SCL give virtual units, so a widest line
					// of 400 units puts f0 at 400; Japanese uses the fixed column 120. Anchor 8
					// keeps x on the left edge and centres y.
					if(Lang==0){f0=0;for(i=0;i<7;i++){f1=getStrSize(Lang!=0?rstr_ja.__rstr__[0x12+i]:rstr_en.__rstr__[0x12+i]).x*720/SCR_SCL;if(f0<f1)f0=f1;}f0=600-f0/2;}
					else{f0=120;};
					// The first line is followed by a blank line's gap.
					drawStr(Lang!=0?rstr_ja.__rstr__[0x12]:rstr_en.__rstr__[0x12],f0,y,8);y+=v;y+=v;
					drawStr(Lang!=0?rstr_ja.__rstr__[0x13]:rstr_en.__rstr__[0x13],f0,y,8);y+=v;
					drawStr(Lang!=0?rstr_ja.__rstr__[0x14]:rstr_en.__rstr__[0x14],f0,y,8);y+=v;
					drawStr(Lang!=0?rstr_ja.__rstr__[0x15]:rstr_en.__rstr__[0x15],f0,y,8);y+=v;
					drawStr(Lang!=0?rstr_ja.__rstr__[0x16]:rstr_en.__rstr__[0x16],f0,y,8);y+=v;
					drawStr(Lang!=0?rstr_ja.__rstr__[0x17]:rstr_en.__rstr__[0x17],f0,y,8);y+=v;
					drawStr(Lang!=0?rstr_ja.__rstr__[0x18]:rstr_en.__rstr__[0x18],f0,y,8);y+=v;
				}else{
					if(Lang==0){f0=0;for(i=0;i<3;i++){f1=getStrSize(Lang!=0?rstr_ja.__rstr__[0x19+i]:rstr_en.__rstr__[0x19+i]).x*720/SCR_SCL;if(f0<f1)f0=f1;}f0=600-f0/2;}
					else{f0=120;}
					drawStr(Lang!=0?rstr_ja.__rstr__[0x19]:rstr_en.__rstr__[0x19],f0,y,8);y+=v;y+=v;
					drawStr(Lang!=0?rstr_ja.__rstr__[0x1a]:rstr_en.__rstr__[0x1a],f0,y,8);y+=v;
					drawStr(Lang!=0?rstr_ja.__rstr__[0x1b]:rstr_en.__rstr__[0x1b],f0,y,8);y+=v;
				}
				setTxtSize(TXT_SIZE);y=492;v=72;
				// Buttons stack 72 units apart from y=492, and one that is not being touched is
				// drawn at 70% alpha. setCol(col) restores opaque white.
				if(!setBtn(0,600,y,500,68,12))setCol(1,1,1,0.7f);drawTex(1,600,y,500,77,12);drawStr(Lang!=0?rstr_ja.__rstr__[0x1c]:rstr_en.__rstr__[0x1c],600,y,12,col,480);setCol(col);y+=v;
				// Button 1 is drawn only when bit 0x01 of m_nVDownSt is set; without it, button 2
				// moves up to its place.
				if((m_nVDownSt&0x01)!=0){
					if(!setBtn(1,600,y,500,68,12))setCol(1,1,1,0.7f);drawTex(1,600,y,500,77,12);drawStr(Lang!=0?rstr_ja.__rstr__[0x1d]:rstr_en.__rstr__[0x1d],600,y,12,col,480);setCol(col);y+=v;
				}
				if(!setBtn(2,600,y,500,68,12))setCol(1,1,1,0.7f);drawTex(1,600,y,500,77,12);drawStr(Lang!=0?rstr_ja.__rstr__[0x1e]:rstr_en.__rstr__[0x1e],600,y,12,col,480);setCol(col);y+=v;
			}
			else if((m_nEvent&0x0fffffff)==0x00070202){
				setTxtSize(TXT_SIZE*0.84f);
				drawStr(Lang!=0?rstr_ja.__rstr__[0x1f]:rstr_en.__rstr__[0x1f],600,180,12);
				// Four 2-unit rectangles outline the bar from x 297 to 903, and the fill starts at
				// 300 with a width of 600 times the progress.
				fRect(297,385,2,30);fRect(901,385,2,30);
				fRect(299,385,602,2);fRect(299,413,602,2);
				fRect(300,388,600*m_fVDownProg,24,ESLex(m_fVDownProg*0.67f,1,0.67f,1));
				// A second, fading bar sweeps across the filled part once a second.
				fRect(300,388,600*m_fVDownProg*(Time.time%1.0f),24,new Color(1,1,1,1-Time.time%1.0f));
				// The percentage rounds up, so a progress of 0.501 shows as 51%.
				drawStr(Mathf.CeilToInt(m_fVDownProg*100)+"%",900,417,1);
				setTxtSize(TXT_SIZE);
			}
			else if((m_nEvent&0x0fffffff)==0x00070204){
				setTxtSize(TXT_SIZE*0.84f);
				if(Lang==0){f0=0;for(i=0;i<3;i++){f1=getStrSize(Lang!=0?rstr_ja.__rstr__[0x20+i]:rstr_en.__rstr__[0x20+i]).x*720/SCR_SCL;if(f0<f1)f0=f1;}f0=600-f0/2;}
				else{f0=120;};
				y=198;v=42;
				drawStr(Lang!=0?rstr_ja.__rstr__[0x20]:rstr_en.__rstr__[0x20],f0,y,8);y+=v;
				drawStr(Lang!=0?rstr_ja.__rstr__[0x21]:rstr_en.__rstr__[0x21],f0,y,8);y+=v;
				drawStr(Lang!=0?rstr_ja.__rstr__[0x22]:rstr_en.__rstr__[0x22],f0,y,8);y+=v;
				setTxtSize(TXT_SIZE);
				y=492;v=72;
				if(!setBtn(0,600,y,500,68,12))setCol(1,1,1,0.7f);drawTex(1,600,y,500,77,12);drawStr(Lang!=0?rstr_ja.__rstr__[0x23]:rstr_en.__rstr__[0x23],600,y,12,col,480);setCol(col);y+=v;
				if(!setBtn(1,600,y,500,68,12))setCol(1,1,1,0.7f);drawTex(1,600,y,500,77,12);drawStr(Lang!=0?rstr_ja.__rstr__[0x24]:rstr_en.__rstr__[0x24],600,y,12,col,480);setCol(col);y+=v;
				if(!setBtn(2,600,y,500,68,12))setCol(1,1,1,0.7f);drawTex(1,600,y,500,77,12);drawStr(Lang!=0?rstr_ja.__rstr__[0x25]:rstr_en.__rstr__[0x25],600,y,12,col,480);setCol(col);y+=v;
			}
			else if((m_nEvent&0x0fffffff)==0x00070205){
				setTxtSize(TXT_SIZE*0.84f);
				drawStr(Lang!=0?rstr_ja.__rstr__[0x26]:rstr_en.__rstr__[0x26],600,180,12);
				setTxtSize(TXT_SIZE);
			}
		}
		else if((m_nEvent&0x0fffff00)==0x00070400)
		{
			setTxtSize(TXT_SIZE*0.84f);
			if(Lang==0){f0=0;for(i=0;i<8;i++){f1=getStrSize(Lang!=0?rstr_ja.__rstr__[0x27+i]:rstr_en.__rstr__[0x27+i]).x*720/SCR_SCL;if(f0<f1)f0=f1;}f0=600-f0/2;}
			else{f0=120;};
			// f1, the width of the policy text, sizes its touch box below.
			f1=getStrSize(m_stPolisy).x*720/SCR_SCL;y=30;v=42;
			fRect(new Color(0,0,0));
			drawStr(Lang!=0?rstr_ja.__rstr__[0x27]:rstr_en.__rstr__[0x27],f0,y,8);y+=v;
			drawStr(Lang!=0?rstr_ja.__rstr__[0x28]:rstr_en.__rstr__[0x28],f0,y,8);y+=v;
			drawStr(Lang!=0?rstr_ja.__rstr__[0x29]:rstr_en.__rstr__[0x29],f0,y,8);y+=v;
			y+=v;
			drawStr(Lang!=0?rstr_ja.__rstr__[0x2a]:rstr_en.__rstr__[0x2a],f0,y,8);y+=v;
			// The yellow policy line is button 2, with a 5-unit margin on each side.
			drawStr(m_stPolisy,f0,y,8,new Color(1,1,0));setBtn(2,f0-5,y,f1+10,v,8);y+=v;
			y+=v;
			drawStr(Lang!=0?rstr_ja.__rstr__[0x2b]:rstr_en.__rstr__[0x2b],f0,y,8);y+=v;
			drawStr(Lang!=0?rstr_ja.__rstr__[0x2c]:rstr_en.__rstr__[0x2c],f0,y,8);y+=v;
			y+=v;
			drawStr(Lang!=0?rstr_ja.__rstr__[0x2d]:rstr_en.__rstr__[0x2d],f0,y,8);y+=v;
			drawStr(Lang!=0?rstr_ja.__rstr__[0x2e]:rstr_en.__rstr__[0x2e],f0,y,8);y+=v;
			setTxtSize(TXT_SIZE);
			if(!setBtn(0,300,642,192,68,12))setCol(1,1,1,0.7f);drawTex(1,300,642,12);drawStr(Lang!=0?rstr_ja.__rstr__[0x2f]:rstr_en.__rstr__[0x2f],300,642,12,col,192);setCol(col);
			if(!setBtn(1,900,642,192,68,12))setCol(1,1,1,0.7f);drawTex(1,900,642,12);drawStr(Lang!=0?rstr_ja.__rstr__[0x30]:rstr_en.__rstr__[0x30],900,642,12,col,192);setCol(col);
		}
		else if((m_nEvent&0x0fffff00)==0x00070600)// voice y/n
		{
			fRect(new Color(0,0,0));
			// This text is fixed English because only Lang 0 reaches this state.
			drawYN("Do you want to enable voice effects?\n(Japanese only)",m_nCursor[0].x);
		}
	}
	
	/// <summary>
	/// Returns false when there is no touch, when the pad option is on, or when slot n is empty.
	/// Otherwise it casts a camera ray through the touch point.
	/// </summary>
	public virtual bool chkTchHit(int n){
		if(tch.z<0)return false;
		if(m_nOpt.pad)return false;
		if(m_nObj[n]==null)return false;
		Ray ray=cmr.camera.ScreenPointToRay(tch);
		return chkTchHit(m_nObj[n].o,ray,new RaycastHit());
	}
	
	public virtual bool chkTchHit(GameObject o,Ray ray,RaycastHit hit){
		if(o==null)return false;
		// Colliders are tested to a distance of 2000, depth-first through the children, and the
		// search stops at the first hit.
		if(o.collider!=null&&o.collider.Raycast(ray,out hit,2000f))return true;
		int n=0,max=o.transform.childCount;
		for(n=0;n<max;n++)if(chkTchHit(o.transform.GetChild(n).gameObject,ray,hit))return true;
		return false;
	}

	/// <summary>
	/// Multiplies the alpha on this object and every descendant rather than setting it, so two
	/// calls with 0.5 leave a quarter of the original.
	/// </summary>
	public virtual void selAlp(GameObject o,float a){
		if(o==null)return;
		SpriteRenderer sr=o.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		int n=0,max=o.transform.childCount;
		if(sr!=null){
			float ol=sr.color.a*a;
			Color c=sr.color;c.a=ol;
			sr.color=c;
		}
		for(n=0;n<max;n++)selAlp(o.transform.GetChild(n).gameObject,a);
	}
	
	/// <summary>
	/// Derives the virtual-screen scale: 720 units map to the screen height, and a 5/3-wide area is
	/// centred horizontally. On 1920x1080, SCR_SCL is 1080, OFFSET_X is 60 and TXT_SIZE is 54.
	/// While m_nOpt is null, only the scale is updated.
	/// </summary>
	public virtual void flmUpDate(bool f){
		SCR_SCL=Screen.height;
		OFFSET_X=(Screen.width-SCR_SCL*1.6666666f)*0.5f;
		OFFSET_Y=Screen.height-SCR_SCL;
		TXT_SIZE=SCR_SCL/20f;
		setTxtSize(TXT_SIZE);
		Rect rct;
		if(m_nOpt==null)return;
		if(m_nOpt.pv){
			// With pv on, the preview viewport covers 70–90% of the virtual width and 65–85% of
			// the height. With it off, the viewport has zero size.
			PViewRBU.x=(0.7f*SCR_SCL*5/3+OFFSET_X)/Screen.width;
			PViewRBU.y=(0.65f*SCR_SCL+OFFSET_Y)/Screen.height;
			PViewRBU.width=0.2f*SCR_SCL*5/3/Screen.width;
			PViewRBU.height=0.2f*SCR_SCL/Screen.height;
		}else{
			PViewRBU.x=(0.8f*SCR_SCL*5/3+OFFSET_X)/Screen.width;
			PViewRBU.y=(0.75f*SCR_SCL+OFFSET_Y)/Screen.height;
			PViewRBU.width=PViewRBU.height=0;
		}
		if(plr_v!=null){
			// PViewPar blends from the small viewport (0) to the full screen (1). At 0.5, x halves
			// and the width becomes w/2+0.5. Camera.rect is a struct, so each field is copied,
			// changed and written back.
			rct=plr_v.camera.rect;rct.x=PViewRBU.x*(1-PViewPar);plr_v.camera.rect=rct;
			rct=plr_v.camera.rect;rct.y=PViewRBU.y*(1-PViewPar);plr_v.camera.rect=rct;
			rct=plr_v.camera.rect;rct.width=PViewRBU.width*(1-PViewPar)+PViewPar;plr_v.camera.rect=rct;
			rct=plr_v.camera.rect;rct.height=PViewRBU.height*(1-PViewPar)+PViewPar;plr_v.camera.rect=rct;
		}
	}

	/// <summary>
	/// Returns null when the resource is missing or is not a TextAsset.
	/// </summary>
	public virtual byte[] getResBytes(string nm){ TextAsset t;try{t=Resources.Load(nm) as TextAsset;if(t!=null)return t.bytes;}catch(Exception){}return null;}

	/// <summary>
	/// A new index loads track bgmEx[n]; the same index only resumes playback if it has stopped,
	/// and a negative index stops playback.
	/// </summary>
	public virtual void playBGM(int n){ int n0=nowBgm;nowBgm=n;if(n>=0)if(n!=n0)playBGM(bgmEx[n]);else playBGM();else stopBGM();}
	public virtual void playBGM(bgmData b){playBGM(b.nm,b.l);}
	public virtual void playBGM(string nm){ playBGM(nm,true);}
	public virtual void playBGM(string nm,bool l){ AudioSource as0=bgm.GetComponent(typeof(AudioSource)) as AudioSource;as0.clip=Resources.Load(nm) as AudioClip;as0.loop=l;as0.Play();}
	public virtual void playBGM(){AudioSource as0=bgm.GetComponent(typeof(AudioSource)) as AudioSource;if(!as0.isPlaying)as0.Play();}
	public virtual void stopBGM(){AudioSource as0=bgm.GetComponent(typeof(AudioSource)) as AudioSource;as0.Stop();}
	/// <summary>
	/// An index out of range or a null clip plays nothing. PlayOneShot lets effects overlap.
	/// </summary>
	public virtual void playSE(int n){ if(n>=0&&n<m_SE.Length&&m_SE[n]!=null)bgm_s.audio.PlayOneShot(m_SE[n]);}
	public virtual void playV(int n){if(n>=0&&n<234)playV("v/v"+vceEx[n]);else stopV();}
	/// <summary>
	/// The previous voice clip is unloaded first, so at most one is kept in memory.
	/// </summary>
	public virtual void playV(string nm){ if(playV_ac!=null){Resources.UnloadAsset(playV_ac);playV_ac=null;}playV_ac=Resources.Load(nm) as AudioClip;if(playV_ac!=null){AudioSource as0=bgm_v.GetComponent(typeof(AudioSource)) as AudioSource;as0.clip=playV_ac;as0.loop=false;as0.Play();}}
	public virtual void stopV(){}
	public virtual bool isVPlaying(){AudioSource as0=bgm_v.GetComponent(typeof(AudioSource)) as AudioSource;return as0.isPlaying;}
	
	/// <summary>
	/// t is 0 for music, 1 for effects, 2 for voice, or negative for all three.
	/// </summary>
	public virtual void setVol(float n,int t){if(t==0||t<0)bgm.audio.volume=n/100;if(t==1||t<0)bgm_s.audio.volume=n/100;if(t==2||t<0)bgm_v.audio.volume=n/100;}
	
	public static int rnd(int max){return rnd(0,max);}
	/// <summary>
	/// Unity's integer Range excludes max, hence +1: rnd(3) gives 0..3. The float overloads use
	/// Unity's float Range, which includes both ends.
	/// </summary>
	public static int rnd(int min,int max){return UnityEngine.Random.Range(min,max+1);}
	public static float rnd(float max){return rnd(0f,max);}
	public static float rnd(float min,float max){return UnityEngine.Random.Range(min,max);}
	
	public virtual void getKey(){int n=0;
		int joyNum=Input.GetJoystickNames().Length;
		if(b_shield){Cmnu=string.Empty;Cesc=string.Empty;}
		else {Cmnu="MENU";Cesc="BACK";}
		
		// Keys injected into xkey start this frame's bits and are then cleared.
		kbf=key;key=xkey;xkey=0x0000;float ax;
		
		ax=Input.GetAxis("Vertical");
		// A dead zone of 0.05 is applied. Up sets 0x01, down 0x02, left 0x04 and right 0x08.
		if(!(ax>=-0.05f))key|=0x00000002;
		if(!(ax<=0.05f))key|=0x00000001;
		ax=Input.GetAxis("Horizontal");
		if(!(ax>=-0.05f))key|=0x00000004;
		if(!(ax<=0.05f))key|=0x00000008;
		
		if(Input.GetButton("Jump"))key|=0x00000010;
		if(Input.GetButton("Fire1"))key|=0x00000010;
		if(b_shield&&Input.GetButton("Fire2"))key|=0x00010000;
		if(b_shield&&Input.GetButton("Fire3"))key|=0x00020000;
		if(b_shield&&Input.GetButton("Fire4"))key|=0x00000080;
		
		if(Input.GetKey(KeyCode.RightShift))key|=0x00000020;
		if(Input.GetKey(KeyCode.LeftShift))key|=0x00000040;
		if(Input.GetKey(KeyCode.Escape))key|=0x00000080;
		if(Input.GetKey(KeyCode.Menu))key|=0x00020000;
		
		if((key&0x10000000)==0)key&=~0x00000020u;
		if((key&0x20000000)==0)key&=~0x00000040u;
		
		key&=0x0fffffff;
		ker=kes=key&(~kbf);
		
		// Key repeat: ker carries the new bits on the first frame and stays 0 while the same keys
		// are held. From the twelfth held frame it equals key every frame.
		if(key!=0&&key==kbf)if(kwait>=10)ker=key;else{ker=0x0000;kwait++;}else kwait=0;
		
		for(n=0;n<TSQR_MAX;n++){
			btr[n]=0;
			if(bts[n]>0)btn[n]++;
			else {if(tch.z<0&&btb[n]>0&&btst.fGet(n))btr[n]=btn[n];btn[n]=0;btst.fSet(n,false);}
			btb[n]=btn[n];
			bts[n]=0;
		}
		
		if(tch.z<0){
			btno.zero();vp_enter=vp_force=tch_vain=false;
		} else if(tch0.z<0){
			// On the first touched reading, buttons already counted are marked as where the touch
			// began.
			for(n=0;n<TSQR_MAX;n++)if(btn[n]>0){btst.fSet(n,true);btno.fSet(n,true);}
		}		
		tch0=tch;tch.z=-1;
		
		foreach (UnityEngine.Touch T in Input.touches) {
			tch=T.position;tch.z=0;break;
		}
		// Only the first touch is used; the left mouse button is the fallback, and z=0 marks a
		// touch as present.
		if(tch.z<0&&Input.GetButton("Mouse L")){tch=Input.mousePosition;tch.z=0;}
		if(tch.z<0||tch0.z<0)tch_b=tch;
		
		// Tch_cnt cycles from 0 to 1 every 20 touched frames and is -1 with no touch.
		if(tch.z<0)Tch_cnt=-1;else if(Tch_cnt>=0)Tch_cnt=(Tch_cnt+0.05f)%1;else Tch_cnt=0;
		
		// While key_cnsl is positive, all input is wiped. It counts down only on untouched frames,
		// so a held touch keeps input blocked.
		if(key_cnsl>0){
			if(tch.z<0)key_cnsl--;
			xkey=ker=kes=key=kbf=0;
			for(n=0;n<TSQR_MAX;n++)btn[n]=btr[n]=bts[n]=btb[n]=0;
			btst.zero();btno.zero();
			tch.z=tch0.z=-1;
			tch_vain=true;
		}
	}
	public virtual void resetTch(){tch_b=tch;}
	
	public virtual Vector3 getMv(bool gui){ Vector3 v=tch-tch_b;if(gui){v.y=-v.y;v.x=v.x*SCR_SCL/720+OFFSET_X;v.y=v.y*SCR_SCL/720+OFFSET_Y;}v.z=0;return v;}

	public virtual Vector3 GUIsys(Vector3 v){return new Vector3(v.x,Screen.height-v.y,v.z);}

	/// <summary>
	/// Flag n lives at bit n&amp;7 of byte n&gt;&gt;3, so 0x1B (27) is byte 3, bit 3.
	/// </summary>
	public virtual void resetRLF(){for(int i=0;i<bRLFn;i++)bResLoadFlg[i]=0;}
	public virtual void resetRLF(int n){bResLoadFlg[n>>3]=(byte)((int)((int)bResLoadFlg[n>>3] & ~(1<<(n&7))));}
	public virtual void setRLF(int n){bResLoadFlg[n>>3]=(byte)((int)((int)bResLoadFlg[n>>3] | 1<<(n&7)));}
	public virtual bool getRLF(int n){return !((bResLoadFlg[n>>3]&1<<(n&7))==0);}

	/// <summary>
	/// Buttons live for one drawn frame: setBtn marks bts[n] while the touch is inside, and getKey turns
	/// that into btn (frames held), btr (released on the button) and btst/btno (touch began on it). A
	/// negative n only tests the hit; n&gt;=0 registers nothing while tch_vain marks the touch as used.
	/// With no rectangle the whole screen is the button, and setBtn() is button 0.
	/// </summary>
	public virtual void setBtn(){setBtn(0);}
	public virtual void setBtn(int n){if(tch.z>=0&&!tch_vain)bts[n]=1;}
	/// <summary>
	/// A round button centred on (x,y); returns the touch angle in degrees (0 up, clockwise) or -1.
	/// </summary>
	public virtual float setBtn(int n,float x,float y,float r){ Vector3 v=GUIsys(tch);float a;
		if(tch.z<0)return -1;
		// Angles are measured in virtual units from the centre: straight up gives 0 and a touch 10
		// units to the right gives 90.
		v.x=(v.x-OFFSET_X)*720/SCR_SCL-x;v.y=(v.y-OFFSET_Y)*720/SCR_SCL-y;
		if(v.x*v.x+v.y*v.y>r*r)return -1;
		if(n>=0){if(tch_vain)return -1;bts[n]=1;}
		a=Mathf.Atan2(v.x,-v.y)*180/Mathf.PI;return a<0?a+360:a;
	}
	/// <summary>
	/// Without an anchor the box is centred on (x,y), like the command wheel it frames.
	/// </summary>
	public virtual bool setBtn(int n,float x,float y,float w,float h){return setBtn(n,x,y,w,h,12);}
	/// <summary>
	/// The anchor bits are drawTex's: 4 centres x, else 1 puts x on the right edge; 8 centres y, else
	/// 2 puts y on the bottom edge. Returns true while the touch is on the button.
	/// </summary>
	public virtual bool setBtn(int n,float x,float y,float w,float h,int ach){ Vector3 v=GUIsys(tch);
		if(tch.z<0)return false;
		// With ach 12, x=600 and w=500, the box spans 350..850, and its right and bottom edges are
		// exclusive.
		if((ach&4)!=0)x-=w/2;else if((ach&1)!=0)x-=w;
		if((ach&8)!=0)y-=h/2;else if((ach&2)!=0)y-=h;
		v.x=(v.x-OFFSET_X)*720/SCR_SCL;v.y=(v.y-OFFSET_Y)*720/SCR_SCL;
		if(v.x<x||v.x>=x+w||v.y<y||v.y>=y+h)return false;
		if(n>=0){if(tch_vain)return false;bts[n]=1;}
		return true;
	}
	/// <summary>
	/// The first frame of a press; with f the touch must also have begun on the button.
	/// </summary>
	public virtual bool cBtn0(int n){return cBtn0(n,true);}
	public virtual bool cBtn0(int n,bool f){return n>=0&&n<TSQR_MAX&&btn[n]==1&&(!f||btno.fGet(n));}
	/// <summary>
	/// Repeats like ker: the first frame, then every frame once held past 10.
	/// </summary>
	public virtual bool cBtn1(int n){return n>=0&&n<TSQR_MAX&&(btn[n]==1||btn[n]>10);}
	/// <summary>
	/// True on every frame the touch is held on the button.
	/// </summary>
	public virtual bool cBtn2(int n){return n>=0&&n<TSQR_MAX&&btn[n]>0;}
	/// <summary>
	/// A tap: released on the same button it began on.
	/// </summary>
	public virtual bool cBtn4(int n){return n>=0&&n<TSQR_MAX&&btr[n]>0;}

	/// <summary>
	/// The opening movie lives in persistent data under m_stVDown_nm; it is copied there from the
	/// bundled resource of the same name. No download is needed when the movie is there. An empty
	/// file is a broken one (bits 0x0c), which routes to the delete prompt.
	/// </summary>
	public virtual bool chkVDown(){ string f=Application.persistentDataPath+"/"+m_stVDown_nm;
		m_bVDown=System.IO.File.Exists(f)&&new System.IO.FileInfo(f).Length>0;
		// Bits 0x0c stay set until VDownDel clears them.
		if(System.IO.File.Exists(f)&&!m_bVDown)m_nVDownSt|=0x0c;
		return m_bVDown||(m_nVDownSt&0x0c)!=0;
	}
	/// <summary>
	/// Copies in the background in 64 KB steps; m_fVDownProg follows, and m_bVDownN drops when done.
	/// </summary>
	public virtual void VDownload(){ string f=Application.persistentDataPath+"/"+m_stVDown_nm;byte[] b=getResBytes(m_stVDown_nm);
		m_bVDownN=true;m_bVDown=false;m_fVDownProg=0;m_stVDownErr="";
		System.Threading.Tasks.Task.Run(()=>{
			try{using(System.IO.FileStream o=System.IO.File.Create(f))for(int i=0;i<b.Length;i+=65536){o.Write(b,i,Math.Min(65536,b.Length-i));m_fVDownProg=(i+65536f)/b.Length;}
				m_fVDownProg=1;m_bVDown=true;}
			catch(Exception e){m_stVDownErr=e.Message;try{System.IO.File.Delete(f);}catch(Exception){}}
			// The busy flag is cleared last, after the result flags have been set.
			m_bVDownN=false;
		});
	}
	/// <summary>
	/// Bits 0x0c are cleared even when the delete fails, and the failure message goes into
	/// m_stVDownErr.
	/// </summary>
	public virtual void VDownDel(){try{System.IO.File.Delete(Application.persistentDataPath+"/"+m_stVDown_nm);}catch(Exception e){m_stVDownErr=e.Message;}m_nVDownSt&=~0x0c;m_bVDown=false;}
	public virtual void playVDown(){Handheld.PlayFullScreenMovie("file://"+Application.persistentDataPath+"/"+m_stVDown_nm,Color.black,FullScreenMovieControlMode.CancelOnInput);}
}

/*
 * Keeps per-slot textures loaded to match a set of flags, turns pad bits or a touch into a player
 * heading, eases the camera's yaw and position toward targets, and draws the GUI each frame from
 * OnGUI. OnGUI picks a screen from m_nEvent masked with 0x0FFF0000 and calls the drawing helpers
 * below. Those helpers take positions in a layout space 720 units high and map them to screen
 * pixels with SCR_SCL and OFFSET_X/OFFSET_Y. Text is drawn glyph by glyph from the rows of ab.cb
 * that getAb finds, sized by ab_fontSize relative to f_sz0. Helpers that change GUI.color,
 * ab_fontSize or GUI.matrix return or keep the old value and put it back, so one draw call's
 * settings do not carry into the next.
 */
using UnityEngine;

// usage:姿勢制御＋キャッシュ
public partial class Master : MonoBehaviour 
{
	// Storyパラメータ０x0[0]_[1]b_[2]b_[3]b *[1](!0=Kensi_n skip),[2](0=defaultSkill,1=EquipSkill),[3](0=noSeiyuCV,1=withSeiyuCV) 
	public virtual void readRLF(){
		int i=0;//for文用
		// Set when a flagged slot has no texture yet, so the load pass below runs only when
		// something is missing.
		bool re=false;//グラフィック再開フラグ
		// itemOnly
    setRLF(1);
    setRLF(2);
    setRLF(3);
    setRLF(5);
    setRLF(16);
    setRLF(26);//timeLine
    setRLF(30);
    setRLF(34);
    setRLF(35);
    // region Touka
    if(getRLF(27)){
      // Flag 27 switches a group of slots on or off together; Lang decides whether 38 or 28 joins
      // the group, and the other of the two is left as it was.
      setRLF(Lang==0?38:28);
      setRLF(36);
      setRLF(37);
    }else{
      resetRLF(Lang==0?38:28);
      resetRLF(36);
      resetRLF(37);
    }
    // Load/Release Image
    for(i=0;i<201;i++){if(getRLF(i)){if(tex[i]==null)re=true;
    }else{if(tex[i]!=null)destroyImg(i);
      }}
    // The first pass frees each texture whose flag is clear and notes missing ones. This pass
    // loads each flagged, empty slot and clears the flag of any slot that is still empty
    // afterwards, so the flags end up matching what is loaded. Slots 0 to 200 are checked, so tex
    // and the flag set must cover 201 entries.
    if(re){for(i=0;i<201;i++){if(getRLF(i)){if(tex[i]==null){loadImg(i);if(tex[i]==null)resetRLF(i);
      }}}}
    // Release Resource
    unLoad();
  }

  // テクスチャロード関数
  public virtual void loadImg(int n){
    // Exceptions from Load are swallowed and leave tex[n] unchanged; a slot with no imgEx entry is
    // also left as it is.
    try{
      if(imgEx[n]!=null)tex[n]=imgEx[n].Load();
    }catch(System.Exception){}
  }
  // テクスチャ開放関数
  public virtual void destroyImg(int n){
    bool org=true;
    // The asset goes to Resources.UnloadAsset only when imgEx[n] exists and its by field is false;
    // either way the slot is then set to null, so readRLF sees it as unloaded.
    if(imgEx[n]==null)org=false;else if(imgEx[n].by)org=false;
    try{
      if(org)Resources.UnloadAsset(tex[n]);
    }catch(System.Exception){}
    tex[n]=null;
  }
  // テクスチャ未使用リソース開放関数
  public virtual void unLoad(){
    try{
      // Exceptions are swallowed so that a failed sweep does not stop readRLF.
      Resources.UnloadUnusedAssets();
    }catch(System.Exception){}
  }

  // プレイヤーモーションコントローラ 
  public virtual void ctrlPlr(){
  	// A heading a is worked out from either the pad bits or a touch, and the player moves along it
  	// only when f becomes 1.
  	float a=0;
    // k is the camera's current yaw in degrees; pad headings are made relative to it.
    float k=cmr.transform.rotation.eulerAngles.y;
    int f=0;
    // CAB
    if((key&0x60)!=0)return;
    // PAD
    if((key&0xF)!=0)f=1;
    // Bit 0x1 is 0°, 0x2 is 180°, 0x8 is 90° and 0x4 is 270°; two bits give the diagonal between
    // them, e.g. 0x1|0x8 gives 45 and 0x2|0x4 gives 225. With 0x1 and 0x2 both set, 0x1 wins.
    if((key&0x1)!=0)if((key&0x8)!=0)a=45; else if((key&0x4)!=0)a=315; else a=0;
    else if((key&0x2)!=0)if((key&0x8)!=0)a=135; else if((key&0x4)!=0)a=225; else a=180;
    else if((key&0x8)!=0)a=90;
    else if((key&0x4)!=0)a=270;
    // Example: 0x8 with k=30 and cryb=10 gives 90+30-10 = 110 degrees.
    a+=k-cryb;
    // タッチ処理です。左手エミュです
    if(f==0&&tch.z>=0&&cBtn2(49)&&!m_nOpt.pad){
      // v is the touch point minus the player's screen position, with depth dropped so that only
      // the on-screen offset counts.
      Vector3 v=tch-cmr.GetComponent<Camera>().WorldToScreenPoint(Plr.transform.position);
      v.z=0;
      // Touches within a twentieth of the screen height of the player are ignored; on a
      // 1080-pixel-high screen that is 54 pixels.
      if(v.magnitude>Screen.height/20.0f){
        f=1;
        // Atan2(x,y) puts an offset (1,0) at 90 and (0,-1) at 180; the camera yaw k is added here
        // but cryb is not.
        a=Mathf.Atan2(v.x,v.y)*180.0f/Mathf.PI+k;
      }
    }
    if(f!=0)Plr.MoveAlongYaw(a);
  }
	// カメラ姿勢制御
  public virtual void cmrProc(){
    // ドッと酔うのを防ぐためにMathfを利用しないといけないのです
    float f=cry0;
  	float ex=cmr.transform.rotation.eulerAngles.y;
    // m_nScr.tp 1 or 2 replaces the default target yaw cry0 with m_nScr.d.
    if(m_nScr.tp==2||m_nScr.tp==1)f=m_nScr.d;
  	// The signed gap is wrapped into -180..180, so a gap of 350 becomes -10 and the camera turns
  	// the short way.
  	float radi=f-ex;
  	while(radi>180.0f)radi-=360;
  	while(radi<-180.0f)radi+=360;
    // カメラ姿勢制御
    if(radi!=0.0f)
    if(Mathf.Abs(radi)<1.0f){
      // Gaps under one degree snap straight to the target.
      Vector3 e=cmr.transform.rotation.eulerAngles;e.y=f;cmr.transform.rotation=Quaternion.Euler(e);
    }else{
      // The step is 2√|gap|−1 degrees: a gap of 100 gives 19, 4 gives 3, and 1 gives 1. Since
      // 2√x−1 ≤ x for x ≥ 1, a step never passes the target; large gaps close fast and small ones
      // ease in.
      float d=Mathf.Sqrt(Mathf.Abs(radi))*2.0f-1.0f;
      Vector3 e=cmr.transform.rotation.eulerAngles;e.y=e.y+((radi<=0)?-d:d);cmr.transform.rotation=Quaternion.Euler(e);
    }
    // Types 0 and 2 also move the camera toward object m_nScr.to, offset by defP2C turned by the
    // camera's yaw.
    if(m_nScr.tp==0||m_nScr.tp==2){// x,y,zを少しずつ変更だよ
      GameObject ob=null;if(m_nObj[m_nScr.to]!=null)ob=m_nObj[m_nScr.to].o;// x,y,zを少しずつ変更だよ
      if(ob!=null)
      {// x,y,zを少しずつ変更だよ
        Vector3 v=Quaternion.AngleAxis(cmr.transform.rotation.eulerAngles.y,Vector3.up)*defP2C;
        // v2 is the remaining gap to that spot and m is its length.
        Vector3 v2=ob.transform.position+v-cmr.transform.position;float m=v2.magnitude;
        // Within 0.04 units the camera snaps onto the spot.
        if(m<0.04f)cmr.transform.position=ob.transform.position+v;
        else{
          // The step length is √m·0.4−0.04: m=1 moves 0.36 and m=4 moves 0.76. At m=0.04 the step
          // equals the gap, joining the snap case smoothly, and since m−step = (√m−0.2)² ≥ 0 it
          // never overshoots.
          float m2=Mathf.Sqrt(m)*0.4f-0.04f;// ズームイン／ズームアウト減速値 (決め打ち)
          v2=v2*m2/m;cmr.transform.position=cmr.transform.position+v2;
        }
      }// 視点のpositionを
    }
    // With a shake strength m_byVQ.z above 0, the player view gets a fresh random local x,y within
    // ±z/100 each frame and the camera is nudged by the same range; z=5 gives ±0.05.
    if(m_byVQ.z>0){// 揺れ再現（振動）
      Vector3 lp=plr_v.transform.localPosition;
      lp.x=rnd(-m_byVQ.z/100.0f,m_byVQ.z/100.0f);
      lp.y=rnd(-m_byVQ.z/100.0f,m_byVQ.z/100.0f);
      plr_v.transform.localPosition=lp;
      Vector3 cp=cmr.transform.position;
      cp.x=cp.x+rnd(-m_byVQ.z/100.0f,m_byVQ.z/100.0f);
      cp.y=cp.y+rnd(-m_byVQ.z/100.0f,m_byVQ.z/100.0f);
      cmr.transform.position=cp;
    }else{ Vector3 lp=plr_v.transform.localPosition;lp.y=0;lp.x=0;plr_v.transform.localPosition=lp;
    }
  }

  // OGUI利用を明示したGUIの表示制御
  public virtual void OnGUI(){
    // GUI.matrix, GUI.color and tch.z are saved here and put back at the end, so the helpers and
    // the title check can change them within the frame.
    Matrix4x4 m=GUI.matrix;
    Color c=GUI.color;
    float t=tch.z;
    // Set Default Font Sizes
    setTxtSize(TXT_SIZE/2);
    setTxtSize(TXT_SIZE);
    // PVE のバイン値
    vp_vain=true;
    // タイトル等で問答無用でタッチが判定される。
    if(chkTit)tch.z=-1.0f;
    // =============================================
    // Player Viewを表示はPVE場所を切り替えるだけだけど、、、
    // =============================================
    drawPVE();
    // Choose Event Interval(E各画面の描画はここ!)
    if((m_nEvent&0x0FFF0000)==0x00020000){
    // ===========================================================
    // VARIABLE MODE/ゲームメイン
      if(m_byScriptStatus!=0&&m_byScriptStatus!=1 ){
        // A script status other than 0 or 1 takes over the main screen, whatever its sub-state.
        drawScript();
      }
      else if((m_nEvent&0x0FFFFF00)==0x00020000){// Gmain_mvA
        // The virtual pad stays hidden, because vp_vain is set true earlier in each OnGUI, unless
        // this walking sub-state runs without b_shield.
        if(!b_shield)vp_vain=false;
        // ボタンを貼り付ける
        setBtn(49);
        this.drawMM();
        // コマンドラベルを表示する
        this.ComR(Ctrn);
        this.ComL(Cmnu);
      }
      else if((m_nEvent&0x0FFFFF00)==0x00020100){// Gmain_mvG
        // 左右ボタンを貼り付ける
        setCol(1,1,1,1.0f-Time.time%1*0.5f);
        // Alpha set just above runs from 1 down to 0.5 once a second (Time.time%1), so these left
        // and right buttons pulse.
        drawTex(5,440,60,72,55,8,4);setBtn(0,440,60,75,75,8);
        drawTex(5,760,60,72,55,9,5);setBtn(1,760,60,75,75,9);
        setCol(c);
        this.drawMM();
        // コマンドラベルを表示する
        this.ComR(Cesc);
      }
  	}
  	else if((m_nEvent&0x0FFF0000)==0x00010000){
      // The else-if chain on m_nEvent & 0x0FFF0000 picks the screen: 0x1 battle, 0x2 main, 0x3
      // menu, 0x0 title, 0x4 WM, 0x5 town, 0x6 yes/no, 0x7 init, 0x8 pay; any other value draws no
      // screen.
      drawBtl();
    }
  	else if((m_nEvent&0x0FFF0000)==0x00030000){
      drawMenu();
    }
  	else if((m_nEvent&0x0FFF0000)==0x00000000){// Title
      drawTit();
    }
  	else if((m_nEvent&0x0FFF0000)==0x00040000){
      drawWM();
    }
  	else if((m_nEvent&0x0FFF0000)==0x00050000){
      drawTown();
    }
    else if((m_nEvent&0x0FFF0000)==0x00060000){
    // YESNO画面
      if((m_nEvent&0x0FFFFF00)==0x00060000){
        if(m_byScriptStatus!=0&&m_byScriptStatus!=1 ){
          // While a script runs on the yes/no screen, the backdrop, save record and message window
          // are drawn beneath it.
          drawTex(30,600,0,Screen.width*720/SCR_SCL,720,4);
          // 初期化タイプセレクタのマスク
          drawTsqr();
          fRect(-OFFSET_X*720/SCR_SCL,669,Screen.width*720/SCR_SCL,51,new Color(0,0,0));
          // 章セーブ記録表示
          drawSave(m_nCursor[1].x,false,true);
          // C_MSGBox表示
          drawMsgWindow(0);
          // ゲームメインじゃ無いからスクリプトを表示するね
          drawScript();
        }
        else{
          // With no script running, the menu is drawn as if m_nEvent were the value kept in
          // m_nCursor[0].etc. m_nEvent then becomes 0x20060000, whose masked value 0x00060000
          // selects this branch again next frame.
          m_nEvent=m_nCursor[0].etc;// メイン根城
          drawMenu();m_nEvent=0x20060000;
        }
      }
      // YESNO画面 (初期化タイプセレクタ)
      else if((m_nEvent&0x0FFFFF00)==0x00060100){
          // Sub-state 0x00060100 draws the same backdrop and save record under the yes/no prompt,
          // whose cursor comes from m_nCursor[1].y.
          drawTex(30,600,0,Screen.width*720/SCR_SCL,720,4);
          drawTsqr();
          fRect(-OFFSET_X*720/SCR_SCL,669,Screen.width*720/SCR_SCL,51,new Color(0,0,0));
          drawSave(m_nCursor[1].x,false,true);
          // Initメニュー(初期化タイプ●選択中)
          drawYN((Lang==0)?rstr_en.__rstr__[49]:rstr_ja.__rstr__[49],m_nCursor[1].y);
          this.ComR(Cesc);
      }
  	}
  	else if((m_nEvent&0x0FFF0000)==0x00070000){
      drawInit();
    }
    else if((m_nEvent&0x0FFF0000)==0x00080000){
      drawPay();
    }
    // If OpenMenu, draw Black at Fullscreen
    if(bo_c>0){
      // While bo_c is positive, the whole screen, letterbox included, is covered in black over
      // whatever was drawn above.
      fRect(new Color(0,0,0));
    }
    // MessageLL
    if(m_nML_f){
      bool f=false,ldonof=false;
      // The loading label shows while m_nML_Cnt is positive, in the 0x00010100 battle sub-state,
      // or at event 0x00030902 once m_nAdjustTime reaches 12.
      if(m_nML_Cnt>0){
        f=true;
        // Wipe types 7, 10 and 11 switch the label to black text on a light shadow.
        if(m_nWipeParam.tp>=0)if(m_nWipeParam.tp==7||m_nWipeParam.tp==10||m_nWipeParam.tp==11){
          ldonof=true;
        }
      }
      if((m_nEvent&0x0FFFFF00)==0x00010100){
        f=true;
      }
      if((m_nEvent&0x0FFFFFFF)==0x00030902&&m_nAdjustTime>=12){
        f=true;
      }
      if(f){
        // Anchor 3 puts the label's right and bottom edges at (930,690).
        drawStr("now loading...",960-30,690,3,!ldonof?new Color(1,1,1):new Color(0,0,0),!ldonof?new Color(0,0,0,0.5f):new Color(1,1,1,0.5f));
      }
    }
    if(chkTit){
      // tch.z was forced to -1 at the start of the frame while chkTit is set, so nothing drawn
      // before this took the touch; restoring it here lets only the confirm dialog react.
      tch.z=t;
      // Below 10, chkTit_c is the yes/no cursor; from 10 up it drives a darkening overlay of alpha
      // 0.5+(c−10)/32, which reaches 1 at c=26.
      if(chkTit_c<10){
        drawYN(Lang==0?rstr_en.__rstr__[49]:rstr_ja.__rstr__[49],chkTit_c);
        drawExcStr();
      }else{
        fRect(new Color(0,0,0,0.5f+((chkTit_c-10)/32.0f)));
      }
    }

    dCmnt();// 編集用の中の人用のコメントを表示する

    // TouchEff/VirPad表示
    drawVP();
    TchEff();
    // restore
    GUI.color=c;
    GUI.matrix=m;

    // GUIイベントを走らせて良しとの印詰
    m_bGuiCalled=true;
  }
  // EXCSTR系
  public virtual void drawExcStr(){
    // A translucent band covers the bottom 183 layout rows (537 to 720) behind the text.
    fRect(-OFFSET_X*720/SCR_SCL,537,Screen.width*720/SCR_SCL,183,new Color(0,0,0,0.7f));
    setTxtSize(TXT_SIZE*.7f);
    // English text wraps at 844 layout units; other languages pass 0 and break only at explicit
    // line breaks. Lines are 35 units apart.
    drawStrEx((Lang==0)?rstr_en.__rstr__[50]:rstr_ja.__rstr__[50],178,542,new Color(1,0.5f,0.5f),new Color(0,0,0,0),(Lang==0)?844:0,35);setTxtSize(TXT_SIZE);
  }
  // VirtualPad描画
  public virtual void drawVP(){
    Vector2 v=new Vector2();// vir_Move
    Vector2 v2=new Vector2();// vir_Run
    Color c=new Color();
    float f=-1;
    float f2=-1;
    // VirPad
    int i=0;
    // When the pad is hidden, vp_force is cleared so that a drag in progress is released.
    if(vp_vain)vp_force=false;
    else {
      // v is the confirm button near the right edge and v2 is the stick near the left, both
      // 120·vp_par in from the visible edge and at the bottom. The clamps keep v no further left
      // than 1080−120·vp_par and v2 no further right than 120+120·vp_par.
      v.x=-OFFSET_X*720/SCR_SCL+Screen.width*720/SCR_SCL-120*vp_par;
      if(v.x<1080-120*vp_par)v.x=1080-120*vp_par;
      v2.x=-OFFSET_X*720/SCR_SCL+120*vp_par;
      if(v2.x>120+120*vp_par)v2.x=120+120*vp_par;
      v.y=v2.y=-OFFSET_Y*720/SCR_SCL+720-120*vp_par;
      // タッチ処理です。左手エミュです
      if(m_nOpt.pad){
        // 決定ボタン
        if(vp_enter||tch0.z<0)if(setBtn(-1,v.x,v.y,80*vp_par)>=0){xkey|=0x10;vp_enter=tch_vain=true;}
        // The confirm button draws at 0.7 alpha unless it registered a press this frame.
        if((xkey&0x10)==0)c=setCol(1,1,1,0.7f);
        drawTexEx(34,v.x,v.y,new Vector2(vp_par,vp_par),0);
        if((xkey&0x10)==0)setCol(c);
        // Once the stick is held (vp_force), its hit radius grows to 600−v2.x, so a drag that
        // wanders off the stick keeps steering.
        f=setBtn(-1,v2.x,v2.y,vp_force?600-v2.x:120*vp_par);
        if(f>=0){
          // f is tested against overlapping ranges: 45 sets 0x1 and 0x8 and gives f2=45, while 100
          // sets only 0x8 and gives 90. f2 follows the same table as ctrlPlr.
          if(f>=300||f<=60)xkey|=0x1;
          if(f>=30&&f<=150)xkey|=0x8;
          if(f>=120&&f<=240)xkey|=0x2;
          if(f>=210&&f<=330)xkey|=0x4;
          if((xkey&0x1)!=0)if((xkey&0x8)!=0)f2=45; else if((xkey&0x4)!=0)f2=315; else f2=0;
          else if((xkey&0x2)!=0)if((xkey&0x8)!=0)f2=135; else if((xkey&0x4)!=0)f2=225; else f2=180;
          else if((xkey&0x8)!=0)f2=90; else f2=270;
          vp_force=tch_vain=true;
        }// 押したよーーー！
        drawTexEx(35,v2.x,v2.y,new Vector2(vp_par,vp_par),0);
        if(f2>=0){
          c=setCol(1,1,1,0.7f);
          // The arrow sits 42.5·vp_par from the stick centre in direction f2 (0 up, 90 right) and
          // is turned f2+180 degrees.
          drawTexEx(5,v2.x+(42.5f*Mathf.Sin(f2*Mathf.PI/180))*vp_par,v2.y-(42.5f*Mathf.Cos(f2*Mathf.PI/180))*vp_par,new Vector2(0.6f,2.0f)*vp_par,f2+180);
          setCol(c);
        }
        // Clr PcTch
        if((int)(xkey&0x1F)!=0)for (i=0;i<TSQR_MAX;i++)bts[i]=0;
      }
    }
  }
  // Touch Effect Parameter
  public virtual void TchEff(){
    // A negative Tch_cnt means no effect is active.
    if(Tch_cnt<0)return;
    Vector3 v=GUIsys(tch);
    // Hue 0.5 is cyan. Tch_cnt 1 gives lightness 0.5 and 0.5 gives full white, both at full alpha;
    // below 0.5 the lightness stays 0.5 while alpha falls to 0 at Tch_cnt=0.
    Color c=setCol(ESLex(0.5f,1,Tch_cnt>=0.5f?1.5f-Tch_cnt:0.5f,Tch_cnt>=0.5f?1:1-Tch_cnt*2));//色相、色幅、明度、有効期間
    // GUIsys(tch) is brought into layout units by removing the offsets and scaling by 720/SCR_SCL,
    // and a 128-unit sprite is centred on it.
    drawTex(2,(v.x-OFFSET_X)*720/SCR_SCL,(v.y-OFFSET_Y)*720/SCR_SCL,128,128,12);
    setCol(c);
  }
  // =============================================
  // Player Viewを表示
  // =============================================
  public virtual void drawPVE(){
    if(!plr_v.GetComponent<Camera>().enabled)return;// PVEしてなかったらありえないから弾いちゃいましょ～～～
    if(m_nOpt==null)return;
    Rect r=new Rect();
    float g=0.0f;
    Color c=new Color();
    // f is true in the 0x00020100 sub-state, where the frame pulses and acts as a button.
    bool f=(m_nEvent&0x0FFFFF00)==0x00020100;
    // Effect0
    c=setCol((f?(1-(Time.time%1))*0.6f:0)+0.4f,1,1,(f?(1-(Time.time%1))*0.55f:0)+0.45f);
    // Frame
    r.x=840.0f;r.y=108.0f;r.width=240.0f;r.height=144.0f;
    if(f)setBtn(2,r.x,r.y,r.width,r.height,0);
    if(m_nOpt.pv){
      // With the view on, the frame follows the player-view camera's viewport rect, converted from
      // its 0..1 bottom-up form into top-down layout units.
      r.x=plr_v.GetComponent<Camera>().rect.x*(Screen.width*720/SCR_SCL)-OFFSET_X*720/SCR_SCL;
      r.y=(1-plr_v.GetComponent<Camera>().rect.y-plr_v.GetComponent<Camera>().rect.height)*720-OFFSET_Y*720/SCR_SCL;
      r.width=plr_v.GetComponent<Camera>().rect.width*(Screen.width*720/SCR_SCL);
      r.height=plr_v.GetComponent<Camera>().rect.height*720;
    }else if(f){
      // With the view off in that sub-state, a faint placeholder and a label fill the default
      // 240-by-144 frame.
      fRect(r.x,r.y,r.width,r.height,new Color(1,1,1,0.129f));
      drawStr((Lang==0)?rstr_en.__rstr__[51]:rstr_ja.__rstr__[51],r.x+r.width/2,r.y+r.height/2,12,r.width);
      setCol(new Color(1,1,1,0.5f));
    }
    if(m_nOpt.pv||f){
      // The border is a 72nd of the frame height thick (2 units for 144), and the four strips sit
      // just outside the rect.
      g=r.height/72.0f;
      fRect(r.x-g,r.y-g,r.width+g*2,g);
      fRect(r.x-g,r.y,g,r.height);
      fRect(r.x-g,r.y+r.height,r.width+g*2,g);
      fRect(r.x+r.width,r.y,g,r.height);
    }
    // The colour restored here is the one saved at the first setCol, not the one returned at the
    // placeholder step.
    setCol(c);
  }

  // OGUI
  // ｺﾏﾝﾄﾞ表示(右)
  private bool ComR(string str){
    bool f=false;
    float x=872;
    float y=9;
    float w=192;
    float h=68;
    Color c=new Color();
    // A null or empty label draws nothing and sets no bits.
    if(str==null){return false;}
    if(str==string.Empty){return false;}
    // 0x10000000 marks that the right label was shown this frame; a press while tch0.z is negative
    // adds 0x20 and makes the method return true.
    xkey|=0x10000000;
    if(tch0.z<0)if(setBtn(-1,x,y,w,h,0)){xkey|=0x20;f=true;}
    if(!f)c=setCol(1,1,1,0.7f);
    drawTex(1,x,y,0);
    if(!f)setCol(c);
    drawStr(str,x+w/2,y+h/2,12,new Color(1,1,1),new Color(0,0,0,0.5f),w);
    return f;
  }
  private bool ComL(string str){
    bool f=false;
    float x=137;
    float y=9;
    float w=192,h=68;
    Color c=new Color();
    if(str==null){return false;}
    if(str==string.Empty){return false;}
    xkey|=0x20000000;
    // The left label uses 0x20000000 and, when pressed, 0x40.
    if(tch0.z<0)if(setBtn(-1,x,y,w,h,0)){xkey|=0x40;f=true;}
    if(!f)c=setCol(1,1,1,0.7f);
    drawTex(1,x,y,0);
    if(!f)setCol(c);
    drawStr(str,x+w/2,y+h/2,12,new Color(1,1,1),new Color(0,0,0,0.5f),w);
    return f;
  }

  // 色彩設定
  public virtual Color setCol(float r,float g,float b,float a){
    // Both overloads return the colour in force before the change, so the caller can pass it back
    // to restore it.
    Color c=GUI.color;
    GUI.color=new Color(r,g,b,a);
    return c;
  }
  public virtual Color setCol(Color c){
    Color d=GUI.color;
    GUI.color=c;
    return d;
  }

  // ESLex色空間指定から指定して返すの
  //  (色相値、浮動小数:H(角度)/360*6=6e~0,彩度、明度、不透明度)
  public virtual Color ESLex(float e,float s,float l,float a){
    // e is a hue in 0..1; a negative hue wraps by adding the next whole number, so −0.25 becomes
    // 0.75.
    if(e>1)e=Mathf.Floor(e);
    else if(e<0)e=Mathf.Ceil(-e)+e;// 整数部加算
    if(s<0)s=0;if(s>1)s=1;// ｾｯﾄｻﾁｭﾚｰｼｮﾝ
    if(l<0)l=0;if(l>1)l=1;// 明度ﾘﾐｯﾄ
    // Each channel is a clamped tent of the hue: e=0 gives (1,0,0), e=1/3 gives (0,1,0) and e=0.5
    // gives (0,1,1).
    float r=e*6-3;
    float g=e*6-2;
    float b=e*6-4;
    r=Mathf.Abs(r)-1;
    g=-Mathf.Abs(g)+2;
    b=-Mathf.Abs(b)+2;
    if(r<0)r=0;if(r>1)r=1;
    if(g<0)g=0;if(g>1)g=1;
    if(b<0)b=0;if(b>1)b=1;
    // Saturation pulls each channel toward 0.5, so s=0 gives mid grey.
    r=0.5f+(r-0.5f)*s;
    g=0.5f+(g-0.5f)*s;
    b=0.5f+(b-0.5f)*s;
    // Lightness below 0.5 scales toward black. From 0.5 up it blends toward white, leaving the
    // colour unchanged at 0.5 and giving white at 1.
    if(l<0.5f){
      r*=l*2;
      g*=l*2;
      b*=l*2;
    }else{
      r=r*2-1+(1-r)*l*2;
      g=g*2-1+(1-g)*l*2;
      b=b*2-1+(1-b)*l*2;
    }
    return new Color(r,g,b,a);
  }

  public virtual bool initAb(){
    ab_init=true;
    return ab_init;
  }
  /// <summary>
  /// Rows are object arrays: [0] is the glyph string, [1] an int index into f_tex, [4] and [5] the
  /// advance width and height at size f_sz0, and [6] to [9] the left, top, right and bottom in 0..1
  /// texture space with y top-down. [4] to [9] must be boxed floats or the readers' casts throw.
  /// </summary>
  public virtual object[] getAb(char c){
    int i;string s=null;
    // This is a linear search on the first character of each row's string, and the first match
    // wins.
    for(i=0;i<ab.cb.Length;i++){
      s=(string)ab.cb[i][0];
      if(c==s[0]){
        return ab.cb[i];
      }
    }
    // An unknown character gets a blank row of zero size, which measures as −3 in getStrSize and
    // moves the pen back 3 scaled units in drawAb.
    return new object[]{" ",0,0,0,0.0f,0.0f,0.0f,0.0f,0.0f,0.0f};
  }

  // Get "" GUI_Format
  public virtual object[] getAb(string str){
    // Null or empty input gives null, which getStrSize measures as zero and drawAb draws as
    // nothing.
    if(str==null){return null;}
    if(str.Length==0){return null;}
    object[] arry=new object[str.Length];// CharCode用配列変数
    int i=0;
    for(i=0;i<str.Length;i++){
      arry[i]=getAb(str[i]);
    }
    return arry;
  }

  // Set txtSize(pixcel)
  public virtual float setTxtSize(float sz){
    // Returns the previous size so that callers can restore it.
    float f=ab_fontSize;
		ab_fontSize=sz;
    return f;
  }
  // Calc StrSize(object[] p)
  public virtual Vector2 getStrSize(object[] o){
    int i=0;
    float t=0;
    Vector2 v=Vector2.zero;
    object[] arry=null;
    if(o!=null){
      for(i=0;i<o.Length;i++){
        arry=(object[])o[i];
        // Each glyph advances by its width less 3 units of overlap, matching drawAb's pen step;
        // the height is that of the tallest glyph. Example: three glyphs 20 wide and 24 high with
        // ab_fontSize equal to f_sz0 measure (51,24), and at half that size (25.5,12).
        t=(float)arry[4];//X
        v.x+=t-3;
        t=(float)arry[5];//Y
        if(v.y<t)v.y=t;
      }
    }
    v=v*ab_fontSize/f_sz0;
    return v;
  }
  // Calc StrSize(string str)
  public virtual Vector2 getStrSize(string str){
    return getStrSize(getAb(str));
  }
  public virtual Vector2 getStrSize(GUIContent ctt){
    return getStrSize(ctt.text);
  }
  /// <summary>
  /// These overloads fill in defaults down to the full form: anchor 0 (top-left), the current
  /// GUI.color, a transparent shadow (none is drawn) and width 0 (no fitting).
  /// </summary>
  public virtual void drawStr(string  str,float x,float y){
    drawStr(str,x,y,GUI.color);
  }
  public virtual void drawStr(string  str,float x,float y,Color col){
    drawStr(str,x,y,col,new Color(0,0,0,0));
  }
  public virtual void drawStr(string  str,float x,float y,Color col,Color bcol){
    drawStr(str,x,y,0,col,bcol);
  }
  public virtual void drawStr(string str,float x,float y,int ach){
    drawStr(str,x,y,ach,0);
  }
  public virtual void drawStr(string str,float x,float y,int ach,float w){
    drawStr(str,x,y,ach,GUI.color,w);
  }
  public virtual void drawStr(string str,float x,float y,int ach,Color col){
    drawStr(str,x,y,ach,col,0);
  }
  public virtual void drawStr(string str,float x,float y,int ach,Color col,float w){
    drawStr(str,x,y,ach,col,new Color(0,0,0,0),w);
  }
  public virtual void drawStr (string str,float x,float y,int ach,Color col,Color bcol){
    drawStr(str,x,y,ach,col,bcol,0);}
  public virtual void drawStr(string str,float x,float y,int ach,Color col,Color bcol,float w){
    // Layout units become screen pixels here: a 720-unit height maps to SCR_SCL pixels, shifted by
    // the letterbox offsets.
    x=x*(SCR_SCL/720.0f)+OFFSET_X;
    y=y*(SCR_SCL/720.0f)+OFFSET_Y;
    w=w*(SCR_SCL/720.0f);
    object[] arry=getAb(str);
    float sz=ab_fontSize;
    Vector2 v=getStrSize(arry);// 文字描画の長さ
    float sx=v.x;
    float sy=v.y;
    Color c=new Color(0,0,0,0);
    Vector2 v2;
    // 表示サイズ値調整できる奴
    if(w>0)if(sx>w){
      // Text wider than w is shrunk by w/sx, so sx 300 in a w of 200 scales the font by 2/3; the
      // original size is put back at the end.
      setTxtSize(ab_fontSize*w/sx);
      v=getStrSize(arry);
      sx=v.x;
      sy=v.y;
    }
    // 横方向の位置を調整
    if((ach&4)!=0)x-=sx/2;
    else if((ach&1)!=0)x-=sx;
    // 縦方向の位置を調整
    if((ach&8)!=0)y-=ab_fontSize/2;
    else if((ach&2)!=0)y-=ab_fontSize;
    // Anchor bits 4 and 1 centre or right-align by the measured width; 8 and 2 centre or
    // bottom-align by the font size. A shadow copy is drawn first, offset down-right by 5% of the
    // text height, so the text lands on top of it.
    if(bcol.a!=0){// 背景カラーがある時だけ表示する奴
      c=setCol(bcol);
      v2.x=x+sy*0.05f;
      v2.y=y+sy*0.05f;
      drawAb(arry,v2);
      setCol(c);
    }
    // A fully transparent col leaves GUI.color as the caller set it.
    if(col.a!=0)c=setCol(col);
    v2.x=x;
    v2.y=y;
    drawAb(arry,v2);
    if(col.a!=0)setCol(c);
    // 文字サイズを元に戻す
    setTxtSize(sz);
  }

  // ドロー文字
  public virtual void drawAb(object[] o,Vector2 p){
    int i=0, flg=0;
    float w=0,h=0;
    object[] arry=null;
    Rect r1=new Rect();
    Rect r2=new Rect();
    string s="";
    if(o!=null){
      for(i=0;i<o.Length;i++){
        arry=(object[])o[i];
        s=(string)arry[0];
        flg=(int)arry[1];
        w=(float)arry[4];
        h=(float)arry[5];
        r1=new Rect((float)arry[6],(float)arry[7],(float)arry[8],(float)arry[9]);
        w=w*ab_fontSize/f_sz0;
        h=h*ab_fontSize/f_sz0;
        // Glyphs taller or shorter than the font size are centred vertically on the line box.
        r2=new Rect(p.x,p.y-(h-ab_fontSize)*0.5f,w,h);
        // The right and bottom edges become width and height, and y is flipped to the bottom-up UV
        // origin.
        r1.width-=r1.x;
        r1.height-=r1.y;
        r1.y=1-r1.y-r1.height;
        GUI.DrawTextureWithTexCoords(r2,f_tex[flg],r1);
        // The pen advance matches getStrSize: the scaled width minus 3 scaled units.
        p.x+=w-(3*ab_fontSize/f_sz0);
      }
    }
  }

  // drawStr変形ver(複雑な奴から基本引数だけのシンプルな奴まであるよ！)
  public virtual void drawStrEx(string str,float x,float y){drawStrEx(str,x,y,0);}
  /// <summary>
  /// The default line spacing is 1.25 times the font size, converted from screen pixels into layout
  /// units.
  /// </summary>
  public virtual void drawStrEx(string str,float x,float y,float w){drawStrEx(str,x,y,w,ab_fontSize*720/SCR_SCL*1.25f);}
  public virtual void drawStrEx(string str,float x,float y,float w,float dh){drawStrEx(str,x,y,w,dh,0);}
  /// <summary>
  /// The defaults s=0 and l=65535 draw every line from the first.
  /// </summary>
  public virtual void drawStrEx(string str,float x,float y,float w,float dh,int p){drawStrEx(str,x,y,w,dh,0,65535,p);}
  public virtual void drawStrEx(string str,float x,float y,float w,float dh, int s, int l){drawStrEx(str,x,y,w,dh,s,l,0);}
  public virtual void drawStrEx(string str,float x,float y,float w,float dh, int s, int l, int p){drawStrEx(str,x,y,GUI.color,new Color(0,0,0,0),w,dh,s,l,p);}
  public virtual void drawStrEx(string str,float x,float y,Color col){drawStrEx(str,x,y,col,new Color(0,0,0,0));}
  public virtual void drawStrEx(string str,float x,float y,Color col,Color bcol){drawStrEx(str,x,y,col,bcol,0);}
  public virtual void drawStrEx(string str,float x,float y,Color col,Color bcol,float w){drawStrEx(str,x,y,col,bcol,w,ab_fontSize*720/SCR_SCL*1.25f);}
  public virtual void drawStrEx(string str,float x,float y,Color col,Color bcol,float w,float dh){drawStrEx(str,x,y,col,bcol,w,dh,0);}
  public virtual void drawStrEx(string str,float x,float y,Color col,Color bcol,float w,float dh,int p){drawStrEx(str,x,y,col,bcol,w,dh,0,65535,p);}
  public virtual void drawStrEx(string str,float x,float y,Color col,Color bcol,float w,float dh, int s, int l){drawStrEx(str,x,y,col,bcol,w,dh,s,l,0);}

  // 塗り潰し: the whole screen, letterbox included
  public virtual void fRect(Color c){fRect(-OFFSET_X*720/SCR_SCL,-OFFSET_Y*720/SCR_SCL,Screen.width*720f/SCR_SCL,Screen.height*720f/SCR_SCL,c);}
  // A layout rect in GUI.color, from the white texels (71,71,2,2) of img/blt.
  public virtual void fRect(float x,float y,float w,float h){drawTex(3,x,y,w,h,0,71,71,2,2);}
  public virtual void fRect(float x,float y,float w,float h,Color c){Color o=setCol(c);fRect(x,y,w,h);setCol(o);}
  // A right triangle filling half of the w*h box, its right angle at (x,y); the box reaches left of x
  // with ach&1 and above y with ach&2. Drawn as one-pixel strips.
  public virtual void fTri(float x,float y,float s,int ach){fTri(new Rect(x,y,s,s),ach);}
  public virtual void fTri(float x,float y,float s,Color c){fTri(new Rect(x,y,s,s),c,0);}
  public virtual void fTri(Rect r,Color c,int ach){Color o=setCol(c);fTri(r,ach);setCol(o);}
  public virtual void fTri(Rect r,int ach){
    // d is one screen pixel in layout units; each strip is d tall and its length is measured at
    // the strip's middle. Example: with height 10 and d 1, the first strip is 0.95·w and the last
    // 0.05·w.
    float d=720f/SCR_SCL,t,l;
    for(t=0;t<r.height;t+=d){
      l=r.width*(1-(t+d/2)/r.height);
      // With ach&2 the strips stack upward from y, so the longest strip still starts at the right
      // angle at (x,y).
      fRect((ach&1)!=0?r.x-l:r.x,(ach&2)!=0?r.y-t-d:r.y+t,l,d);
    }
  }
  // テクスチャ描画: sizes default to the texture's texels times ImgData.ex; the anchor bits are drawStr's
  // (4 centre x, else 1 right edge; 8 centre y, else 2 bottom edge); flip is a FlipVec mode about the
  // centre of the drawn rect. A slot that is not loaded draws nothing.
  public virtual void drawTex(int n){drawTex(n,600,360,12);}
  public virtual void drawTex(int n,float x,float y,int ach){drawTex(n,x,y,ach,0);}
  /// <summary>
  /// The default size is the texture's texels times imgEx[n].ex.
  /// </summary>
  public virtual void drawTex(int n,float x,float y,int ach,int flip){if(tex[n]!=null)drawTex(n,x,y,tex[n].width*imgEx[n].ex,tex[n].height*imgEx[n].ex,ach,flip);}
  public virtual void drawTex(int n,float x,float y,float w,float h,int ach){drawTex(n,x,y,w,h,ach,0);}
  public virtual void drawTex(int n,float x,float y,float w,float h,int ach,int flip){if(tex[n]!=null)drawTex(n,x,y,w,h,ach,0,0,tex[n].width,tex[n].height,flip);}
  public virtual void drawTex(int n,float x,float y,int ach,float sx,float sy,float sw,float sh){drawTex(n,x,y,ach,sx,sy,sw,sh,0);}
  /// <summary>
  /// The size is the source rect's size times ex, so a sprite-sheet cell draws at its natural
  /// scale.
  /// </summary>
  public virtual void drawTex(int n,float x,float y,int ach,float sx,float sy,float sw,float sh,int flip){if(tex[n]!=null)drawTex(n,x,y,sw*imgEx[n].ex,sh*imgEx[n].ex,ach,sx,sy,sw,sh,flip);}
  public virtual void drawTex(int n,float x,float y,float w,float h,int ach,float sx,float sy,float sw,float sh){drawTex(n,x,y,w,h,ach,sx,sy,sw,sh,0);}
  public virtual void drawTex(int n,float x,float y,float w,float h,int ach,float sx,float sy,float sw,float sh,int flip){
    Texture t=tex[n];
    if(t==null)return;
    if((ach&4)!=0)x-=w/2;else if((ach&1)!=0)x-=w;
    if((ach&8)!=0)y-=h/2;else if((ach&2)!=0)y-=h;
    Rect r=adjRect(new Rect(x,y,w,h));
    Matrix4x4 m=GUI.matrix;
    // FlipVec holds four values per flip mode, passed to pivot as the images of the x and y axes
    // about the rect's centre; flip 0 leaves the matrix alone.
    if(flip!=0)GUI.matrix=m*pivot(r.x+r.width/2,r.y+r.height/2,FlipVec[flip*4],FlipVec[flip*4+1],FlipVec[flip*4+2],FlipVec[flip*4+3]);
    // Texel rects have a top-left origin; UVs a bottom-left one.
    GUI.DrawTextureWithTexCoords(r,t,new Rect(sx/t.width,1-(sy+sh)/t.height,sw/t.width,sh/t.height));
    // The matrix is restored so that a flip does not carry into later draws.
    GUI.matrix=m;
  }
  // The GUI matrix that maps the x axis to (a,b) and the y axis to (c,d) about the screen point (x,y).
  public virtual Matrix4x4 pivot(float x,float y,float a,float b,float c,float d){
    Matrix4x4 f=Matrix4x4.identity;
    f.m00=a;f.m10=b;f.m01=c;f.m11=d;
    // The translation makes (x,y) a fixed point, since a·x+c·y+m03 gives x back. With
    // (a,b,c,d)=(−1,0,0,1), m03 is 2x and the draw is mirrored about x.
    f.m03=x-a*x-c*y;f.m13=y-b*x-d*y;
    return f;
  }
  // Centred on (x,y), scaled and turned angle degrees clockwise about (x,y).
  public virtual void drawTexEx(int n,float x,float y,Vector2 scale,float angle){if(tex[n]!=null)drawTexEx(n,x,y,tex[n].width*imgEx[n].ex,tex[n].height*imgEx[n].ex,0,0,tex[n].width,tex[n].height,scale,angle);}
  public virtual void drawTexEx(int n,float x,float y,float w,float h,float sx,float sy,float sw,float sh,Vector2 scale,float angle){
    Matrix4x4 m=GUI.matrix;
    float a=angle*Mathf.PI/180;
    // The axes (cos,sin) and (−sin,cos) rotate by angle, which turns clockwise in GUI space where
    // y points down. The pivot is (x,y) converted to screen pixels, and the texture is drawn
    // centred on it (anchor 12).
    GUI.matrix=m*pivot(x*SCR_SCL/720f+OFFSET_X,y*SCR_SCL/720f+OFFSET_Y,Mathf.Cos(a),Mathf.Sin(a),-Mathf.Sin(a),Mathf.Cos(a));
    drawTex(n,x,y,w*scale.x,h*scale.y,12,sx,sy,sw,sh);
    GUI.matrix=m;
  }
  // The img/cursor arrow (natively pointing down) with its tip at (x,y): dir 0 up, 1 down, 2 left,
  // 3 right; anim bounces it back from the tip.
  public virtual void drawCur(float x,float y,int dir,bool anim){
    // The bounce runs from 0 to 6 layout units and restarts twice a second.
    float b=anim?Time.time%0.5f*12:0;
    if(dir==0)drawTex(5,x,y+b,25,20,4,2);
    else if(dir==1)drawTex(5,x,y-b,25,20,6,0);
    else if(dir==2)drawTex(5,x+10+b,y,25,20,12,4);
    else drawTex(5,x-10-b,y,25,20,12,5);
  }
  // The scroll bar of list cursor c (x first row, my rows, mx scroll positions) spanning (y,h).
  public virtual void drawVScrBar(float x,float y,float h,int c,int rows){
    CCur k=m_nCursor[c];
    float t;
    // With one scroll position or none, nothing is drawn, which also keeps mx−1 from being 0.
    if(k.mx<=1)return;
    // The thumb is h·rows/my long, and its top moves from y to y+h−t as x goes from 0 to mx−1.
    // Example: h 300, rows 5 and my 20 give a thumb of 75; x 3 of mx 7 puts it at y+112.5.
    t=h*rows/k.my;
    fRect(x-2,y,4,h,new Color(1,1,1,0.25f));
    fRect(x-4,y+(h-t)*k.x/(k.mx-1),8,t,new Color(1,1,1,0.8f));
  }
  // 複数行: lines break at '\n' and the scripts' "#n", and with w>0 after the last space (or the last
  // glyph) that fits w layout units. Lines s to s+l-1 are drawn dh apart from (x,y); p>0 shows only
  // the first p glyphs (breaks not counted), as cntChar counts them.
  public virtual void drawStrEx(string str,float x,float y,Color col,Color bcol,float w,float dh,int s,int l,int p){
    // Lines before s still count toward p but are not drawn.
    string[] a=getStrExLines(str,w);
    int i,c=0;
    for(i=0;i<a.Length&&i<s+l;i++){
      // Example with s=0 and p=5: the lines "abc" and "defg" draw "abc" whole (c=3), cut the
      // second line to "de", and then the loop stops.
      if(p>0&&c+a[i].Length>p)a[i]=a[i].Substring(0,p-c);
      c+=a[i].Length;
      if(i>=s)drawStr(a[i],x,y+(i-s)*dh,0,col,bcol);
      if(p>0&&c>=p)break;
    }
  }
  public virtual int getStrExLine(string str,float w){return getStrExLines(str,w).Length;}
  public virtual string[] getStrExLines(string str,float w){
    System.Collections.Generic.List<string> r=new System.Collections.Generic.List<string>();
    // lim is w in screen pixels, the same unit in which glyph advances are summed at the current
    // font size.
    float lim=w*SCR_SCL/720,v;
    int i,st,sp;
    foreach(string t in str.Replace("#n","\n").Split('\n')){
      v=0;st=0;sp=-1;
      for(i=0;i<t.Length;i++){
        v+=((float)getAb(t[i])[4]-3)*ab_fontSize/f_sz0;
        if(t[i]==' ')sp=i;
        // A break needs at least one glyph on the line, and it falls after the last space past st,
        // or else before glyph i. Example: if "ab cd" overflows at 'd', the line "ab " is kept and
        // measuring restarts at 'c'.
        if(w>0&&v>lim&&i>st){
          if(sp>st)i=sp+1;
          r.Add(t.Substring(st,i-st));
          // i-- makes the loop revisit the first glyph of the new line, so its width is counted
          // afresh.
          st=i--;v=0;sp=-1;
        }
      }
      // The remainder, even if empty, always becomes a line, so an empty segment yields an empty
      // line.
      r.Add(t.Substring(st));
    }
    return r.ToArray();
  }
  // One more glyph of the message each frame; the reveal ends when every glyph shows.
  public virtual void cntChar(string str){
    // Breaks are not counted: for "ab#ncd" the reveal ends on the fourth call, which resets
    // m_nStringPos to 0 and clears m_bMsgDraw.
    if(++m_nStringPos>=str.Replace("#n","").Replace("\n","").Length){m_nStringPos=0;m_bMsgDraw=false;}
  }
  // Mini-map: the map box (m_nMapBc) seen from above, x to the right and z up, in mmCol with the
  // objects as dots and the player as a white dot, at the top left under the MENU label.
  public virtual void drawMM(){
    if(m_nMapBc==null)return;
    Vector3 z=m_nMapBc.size;
    // o is the box's minimum corner in world space.
    Vector3 o=m_nMapBc.transform.position+m_nMapBc.center-z/2;
    // The longer horizontal side is scaled to 200 layout units: a 50-by-20 box gives s=4 and a
    // 200-by-80 map at (40,100).
    float s=200/((z.x>z.z)?z.x:z.z);
    Vector3 v;
    fRect(40,100,z.x*s,z.z*s,mmCol);
    // Slots 0 to 99 are drawn except slot 1, and slot 0 gets the white dot. Z is flipped so that
    // larger z sits higher on the map, and each dot is 8 units square, centred on its point.
    for(int i=0;i<100;i++)if(i!=1&&m_nObj[i]!=null&&m_nObj[i].o!=null){
      v=(m_nObj[i].o.transform.position-o)*s;
      fRect(40+v.x-4,100+z.z*s-v.z-4,8,8,(i==0)?new Color(1,1,1):new Color(mmCol.r,mmCol.g,mmCol.b,1));
    }
  }
}

/*
 * Holds the game's static data tables and drives each fixed step: Start captures the camera's
 * starting yaw and its offset from the player, clears the object slots, creates three music
 * objects, picks English or Japanese strings and detects particular controllers and a particular
 * device. FixedUpdate does nothing until m_bGuiCalled is set (by the pause and focus handlers
 * here, or elsewhere), then reads keys and runs one step. A step handles the return-to-title
 * prompt and its teardown, then the countdown of a pending map load, then dispatches on the mode
 * bits of m_nEvent. Elapsed time builds up in m_deltaTime across skipped steps and is consumed by
 * the next step that runs.
 */
using UnityEngine;
using System;
using System.IO;


public partial class Master:MonoBehaviour
{
	[NonSerialized]
	public	static Texture[]	tex	= new Texture[20 * 10 + 1];
	/// <summary>
	/// Entries are found by their position, so each null keeps the entries after it at fixed
	/// indices. Some paths appear more than once, and some entries pass a second number to ImgData.
	/// </summary>
	[NonSerialized]
	private	static ImgData[]	imgEx = new ImgData[]{
		null, new ImgData("img/softkey"), new ImgData("img/eureka"), new ImgData("img/blt"), new ImgData("img/battle"), new ImgData("img/cursor"), new ImgData("img/wm"), null, null, null, null, null, new ImgData("img/xf"), new ImgData("img/xl"),
		new ImgData("img/button"), new ImgData("img/button2"), new ImgData("img/common"), new ImgData("img/cursor2"), new ImgData("img/cursor3"), new ImgData("img/up"), new ImgData("img/down"), new ImgData("img/etc"),
		new ImgData("img/icon"), new ImgData("img/menu"), null, new ImgData("img/menu_face"), null, new ImgData("img/title_bg", 2), new ImgData("img/rogo"), new ImgData("img/win"), new ImgData("img/menu_bg"), new ImgData("img/ok"),
		new ImgData("img/logo", 1.5f), new ImgData("img/pellerix_l", 1.5f), new ImgData("img/VP_E"), new ImgData("img/VP_V"), new ImgData("img/g_80"), new ImgData("img/g_con"), new ImgData("img/rogo_e"), new ImgData("img/bg_shop", 2), new ImgData("img/bg_smithy", 2), new ImgData("img/bg_bar", 2), new ImgData("img/village", 2), new ImgData("img/town", 2),
		new ImgData("img/f/00"), new ImgData("img/f/00_e0"), new ImgData("img/f/00_e1"), new ImgData("img/f/00_e2"), new ImgData("img/f/00_e3"), new ImgData("img/f/00_e0"), new ImgData("img/f/00_e5"), new ImgData("img/f/00_e6"), new ImgData("img/f/00_m0"), new ImgData("img/f/00_m1"), new ImgData("img/f/00_m2"), new ImgData("img/f/00_m3"), new ImgData("img/f/00_m4"), new ImgData("img/f/00_m5"), new ImgData("img/f/00_m6"),
		new ImgData("img/f/01"), new ImgData("img/f/01_e0"), new ImgData("img/f/01_e1"), new ImgData("img/f/01_e2"), new ImgData("img/f/01_e0"), new ImgData("img/f/01_e0"), new ImgData("img/f/01_e0"), new ImgData("img/f/01_e6"), new ImgData("img/f/01_m0"), new ImgData("img/f/01_m1"), new ImgData("img/f/01_m2"), new ImgData("img/f/01_e0"), new ImgData("img/f/01_e0"), new ImgData("img/f/01_m5"), new ImgData("img/f/01_e0"),
		new ImgData("img/f/02"), new ImgData("img/f/02_e0"), new ImgData("img/f/02_e1"), new ImgData("img/f/02_e2"), new ImgData("img/f/02_e3"), new ImgData("img/f/02_e4"), new ImgData("img/f/02_e0"), new ImgData("img/f/02_e6"), new ImgData("img/f/02_m0"), new ImgData("img/f/02_m1"), new ImgData("img/f/02_m2"), new ImgData("img/f/02_m3"), new ImgData("img/f/02_m4"), new ImgData("img/f/02_m0"), new ImgData("img/f/02_m0"),
		new ImgData("img/f/03"), new ImgData("img/f/03_e0"), new ImgData("img/f/03_e0"), new ImgData("img/f/03_e2"), new ImgData("img/f/03_e0"), new ImgData("img/f/03_e4"), new ImgData("img/f/03_e0"), new ImgData("img/f/03_e0"), new ImgData("img/f/03_m0"), new ImgData("img/f/03_m0"), new ImgData("img/f/03_m2"), new ImgData("img/f/03_m0"), new ImgData("img/f/03_m4"), new ImgData("img/f/03_m5"), new ImgData("img/f/03_m0"),
		new ImgData("img/f/04"), new ImgData("img/f/04_e0"), new ImgData("img/f/04_e1"), new ImgData("img/f/04_e2"), new ImgData("img/f/04_e3"), new ImgData("img/f/04_e4"), new ImgData("img/f/04_e0"), new ImgData("img/f/04_e0"), new ImgData("img/f/04_m0"), new ImgData("img/f/04_m1"), new ImgData("img/f/04_m2"), new ImgData("img/f/04_m3"), new ImgData("img/f/04_m4"), new ImgData("img/f/04_m5"), new ImgData("img/f/04_m0"),
		new ImgData("img/f/06"), new ImgData("img/f/06_e0"), new ImgData("img/f/06_e1"), new ImgData("img/f/06_e2"), new ImgData("img/f/06_e0"), new ImgData("img/f/06_e4"), new ImgData("img/f/06_e0"), new ImgData("img/f/06_e0"), new ImgData("img/f/06_m0"), new ImgData("img/f/06_m1"), new ImgData("img/f/06_m2"), new ImgData("img/f/06_m0"), new ImgData("img/f/06_m4"), new ImgData("img/f/06_m0"), new ImgData("img/f/06_m0"),
		new ImgData("img/f/08"), new ImgData("img/f/08_e0"), new ImgData("img/f/08_e2"), new ImgData("img/f/08_m0"), new ImgData("img/f/08_m2"),
		new ImgData("img/f/05"), new ImgData("img/f/05_e0"), new ImgData("img/f/05_e2"), new ImgData("img/f/05_m0"), new ImgData("img/f/05_m2"),
		new ImgData("img/f/09"),
		new ImgData("img/f/07"), new ImgData("img/f/07_e0"), new ImgData("img/f/07_e1"), new ImgData("img/f/07_e2"), new ImgData("img/f/07_e3"), new ImgData("img/f/07_m0"), new ImgData("img/f/07_m1"), new ImgData("img/f/07_m2"), new ImgData("img/f/07_m3"),
		new ImgData("img/f/f_man1"), new ImgData("img/f/f_man2"),
		new ImgData("img/f/f_wm1"), new ImgData("img/f/f_wm2"),
		new ImgData("img/f/f_boy1"), new ImgData("img/f/f_boy2"),
		new ImgData("img/f/f_girl1"), new ImgData("img/f/f_girl2"),
		new ImgData("img/f/f_shop1"), new ImgData("img/f/f_shop2"),
		new ImgData("img/f/f_smt1"), new ImgData("img/f/f_smt2"),
		new ImgData("img/f/ase"), new ImgData("img/f/ikari"), new ImgData("img/f/tere"),
		new ImgData("img/wm/00"), new ImgData("img/wm/01"), new ImgData("img/wm/02"), new ImgData("img/wm/03"), null, null, new ImgData("img/wm/06"), new ImgData("img/wm/07"), new ImgData("img/wm/08"), new ImgData("img/wm/09"),
		new ImgData("img/wm/10"), new ImgData("img/wm/11"), new ImgData("img/wm/12"), new ImgData("img/wm/13"), new ImgData("img/wm/14"), new ImgData("img/wm/15"), new ImgData("img/wm/16"), new ImgData("img/wm/17"), new ImgData("img/wm/18"), null, new ImgData("img/wm/20"), new ImgData("img/wm/21"), new ImgData("img/wm/22"), new ImgData("img/wm/23"),
		null, null, null, null, null, null,
		new ImgData("img/pv0"), new ImgData("img/pv0e")
	};	// ゲーム画面に乗せるテクスチャ類 //
	[NonSerialized]
	public	static	IPara[]	m_nItem		= new IPara[200];	// 道具・武器・ゴールド・Get情報
	/// <summary>
	/// Has the same 200 slots as m_nItem.
	/// </summary>
	[NonSerialized]
	public	static	int[]	m_nItemHave	= new int[200]; 
	[NonSerialized]
	public	static	EQPara[]	m_nEq	= new EQPara[300];	// 装備情報
	[NonSerialized]
	public	static	JPara[]	m_nJem		= new JPara[100];
	[NonSerialized]
	public	static	APara[]	m_nAbl		= new APara[200];
	[NonSerialized]
	private	static	TPara[]	m_nTit		= new TPara[50];
	/// <summary>
	/// Parallel to m_nTit; both have 50 entries.
	/// </summary>
	[NonSerialized]
	private	static	bool[]	m_nTitGet	= new bool[50];
	[NonSerialized]
	private	static	string	m_st_SavePass	= string.Empty;

	[NonSerialized]
	private	static	WMPoint[]	m_nWMP	= new WMPoint[30];	// ランダムポイント
	[NonSerialized]
	public	static	ByteA	m_byFlags	= new ByteA(250);
	/// <summary>
	/// Holds 22 counters; the teardown below sets index 1 to -1.
	/// </summary>
	[NonSerialized]
	public	static	IntA	m_nCounter	= new IntA(20 +2);

	// Use this for initialization
	public virtual void Start ()
	{
		int	i, j;
		Vector3	pl;
		Vector3	wk;

		pl	= cmr.camera.WorldToScreenPoint(cmr.transform.position);
		// The player's screen position, with depth forced to 0 before it is mapped back to world
		// space.
		wk	= cmr.camera.WorldToScreenPoint(Plr.transform.position);
		wk.z	= 0;
		// cryb and cry0 both start at the camera's yaw; the look-around menu later turns cry0 in
		// 45-degree steps.
		cryb	= cry0	= cmr.transform.rotation.eulerAngles.y;
		// defP2C is the world vector from the player to the point that the player's screen
		// position maps back to at depth zero.
		defP2C	= (cmr.camera.ScreenToWorldPoint(wk) - Plr.transform.position);

		// Slot 0 is then given to the player. Later loops start at 1 or 2 and never touch slot 0;
		// the map load below keeps slot 1 for the map object.
		for (i = 0; i < 100; i++)
		{
			m_nObj[i]	= null;
		}

		// ドラクエ風PLR用のカメラはインスペクタから突っ込むのがめんどくさいので
		plr_v = GameObject.Find("/PLR/PLR_view");

		// PLRのパラメータ格納 //
		m_nObj[0] = new OPara(Plr.gameObject);

		// その他BGM用読み込み
		bgm   = Instantiate(Resources.Load("bgm00")) as GameObject;
		// Three separate instances of the same prefab give three independent music objects.
		bgm_s = Instantiate(Resources.Load("bgm00")) as GameObject;
		bgm_v = Instantiate(Resources.Load("bgm00")) as GameObject;
		// Called here with true; every FixedUpdate call passes false.
		flmUpDate(true);

		// Works out to 0x20070000: mode 7 with bit 29 set, so the first processed step runs
		// InitProc.
		m_nEvent	= (1 << 29) + (0x007 << 16) + 0;
		readRLF();

		chkTit	= false;
		Bil.setClack();

		// 言語ファイル用読み込み
		Lang	= 0;
		// Any system language other than Japanese keeps English (Lang 0).
		if (Application.systemLanguage.ToString() == "Japanese")	Lang = 1;
		Cesc	= Lang == 0 ? rstr_en.__rstr__[0] : rstr_ja.__rstr__[0] ;
		Caut	= Lang == 0 ? rstr_en.__rstr__[1] : rstr_ja.__rstr__[1] ;
		Crel	= Lang == 0 ? rstr_en.__rstr__[2] : rstr_ja.__rstr__[2] ;
		Cexe	= Lang == 0 ? rstr_en.__rstr__[3] : rstr_ja.__rstr__[3] ;
		Ctrn	= Lang == 0 ? rstr_en.__rstr__[4] : rstr_ja.__rstr__[4] ;
		Cmnu	= Lang == 0 ? rstr_en.__rstr__[5] : rstr_ja.__rstr__[5] ;
		Cabl	= Lang == 0 ? rstr_en.__rstr__[6] : rstr_ja.__rstr__[6] ;
		Csav	= Lang == 0 ? rstr_en.__rstr__[7] : rstr_ja.__rstr__[7] ;
		Cloa	= Lang == 0 ? rstr_en.__rstr__[8] : rstr_ja.__rstr__[8] ;
		Cshp	= Lang == 0 ? rstr_en.__rstr__[9] : rstr_ja.__rstr__[9] ;
		Ctit	= Lang == 0 ? rstr_en.__rstr__[10] : rstr_ja.__rstr__[10] ;
		Cfb_	= Lang == 0 ? rstr_en.__rstr__[11] : rstr_ja.__rstr__[11] ;
		Coth	= Lang == 0 ? rstr_en.__rstr__[12] : rstr_ja.__rstr__[12] ;
		Cact	= Lang == 0 ? rstr_en.__rstr__[13] : rstr_ja.__rstr__[13] ;

		// These three loops fill the option texts from string indices 124–130, 131–138 and
		// 139–149.
		for (i = 0; i < 7; i++)	m_stOptTxt0[i]	= Lang == 0 ? rstr_en.__rstr__[124 + i] : rstr_ja.__rstr__[124 + i] ;
		for (i = 0; i < 8; i++)	m_stOptTxt1[i]	= Lang == 0 ? rstr_en.__rstr__[131 + i] : rstr_ja.__rstr__[131 + i] ;
		for (i = 0; i <11; i++)	m_stOptTxt2[i]	= Lang == 0 ? rstr_en.__rstr__[139 + i] : rstr_ja.__rstr__[139 + i] ;
		PAY_STR	= Lang == 0 ? rstr_en.__rstr__[279] : rstr_ja.__rstr__[279] ;



		////  SHIELD  ////
		b_shield	= false;
		// b_shield turns true if any connected joystick name contains either substring. It stays
		// false when no joysticks are reported.
		for (i = 0; i < Input.GetJoystickNames().Length; i++)
		{
			if (Input.GetJoystickNames()[i].Contains("NVIDIA Corporation NVIDIA Controller v01")) {
				b_shield	= true;
			}
			if (Input.GetJoystickNames()[i].Contains("Broadcom Bluetooth HID")) {
				b_shield	= true;
			}
		}

		// True only when the device model string contains the given substring.
		m_nML_f	= (SystemInfo.deviceModel.IndexOf("SH-04F") >= 0);
		m_stVDown_nm	= Lang == 0 ? m_stVDown_nm_e : m_stVDown_nm_j ;
	}

	public virtual void Awake()
	{
		try
		{
			// Deletes the shader folder under persistent data, with everything inside it. Any
			// exception is swallowed so startup goes on.
			if (Directory.Exists(Application.persistentDataPath + "/shader"))
				{Directory.Delete(Application.persistentDataPath + "/shader", true);}
		}
		catch (System.Exception){}
	}

	public virtual void FixedUpdate ()
	{
		int	i;

		// 描画終了を監視
		m_deltaTime	+=  Time.deltaTime;
		flmUpDate(false);
		// Without this flag the step ends here, leaving m_deltaTime to keep growing.
		if (!m_bGuiCalled)
		{
			return;
		}


		getKey();
		CmntProc();
		// Cleared after reading input, so one flag set allows exactly one processed step.
		m_bGuiCalled	= false;

		// 戦闘・その他中以外での、読み込みファイルに最後のセーブポイント移動処理
		if (!chkTit)
		{
			// i = 0 means the return-to-title prompt may open. Mode 7, and mode 0 in any sub-mode
			// other than 2 or 4, set i = 1. Example: 0x10000200 masks to 0x200, so i is 0 again.
			i	= 0;
			if ((m_nEvent & 0x0FFF0000) == (0x007 << 16))	{i = 1;}
			if ((m_nEvent & 0x0FFF0000) == (0x000 << 16))
			{
				i = 1;
				if ((m_nEvent & 0x0FFFFF00) == (0x002 << 8))	{i = 0;}
				if ((m_nEvent & 0x0FFFFF00) == (0x004 << 8))	{i = 0;}
			}
			if (i == 0)
			{
				if (((int)kes & 0x0080) > 0)
				{
					playSE(0);
					chkTit		= true;
					chkTit_c	= 0;
				}
				// Clears the 0x80 key bit whether or not the prompt opened, so the mode handlers
				// later in this step never see it.
				kes	&= ~0x0080u;
			}
		}
		else
		{
			// Values 0 and 1 are the prompt's cursor. Confirming choice 1 sets the counter to 10
			// and stops the music. Key 0x80, or confirming choice 0, closes the prompt.
			if (chkTit_c < 10)
			{
				if (((int)kes & (0x0010 | 0x0080)) > 0 || cBtn4(chkTit_c))
				{
					if (((int)kes & 0x0080) > 0)	{playSE(1);}
					else							{playSE(0);}

					if ((((int)kes & 0x0080) > 0) || chkTit_c == 0)	{chkTit = false;}
					else
					{
						chkTit_c = 10;
						playBGM(-1);
					}
				}
				else if (((int)ker & (0x0004 | 0x0008)) > 0 || cBtn2(chkTit_c ^ 0x0001))
				{
					playSE(2);
					// XOR with 1 flips the cursor between 0 and 1.
					chkTit_c	^= 0x0001;
				}
			}
			else if ((chkTit_c += 1) >= 26)
			{
				delEff();

				// あとしまつ //
				for (i = 0; i < 10; i++)
				{
					if (m_nBtl[i] != null)
					{
						if (m_nBtl[i].go != null)
						{
							Destroy(m_nBtl[i].go);
							m_nBtl[i].go = null;
							m_nBtl[i].s  = null;
						}
						m_nBtl[i] = null;
					}
				}
				if (B_Bg != null)
				{
					Destroy(B_Bg);
				}
				B_Bg = null;
				StartCoroutine_Auto(Plr.setAct(true));
				// Empties slots 1–99 and destroys their objects; slot 0, the player, is kept.
				for (i = 0; i < 100; i++)
				{
					if ((i != 0) && (m_nObj[i] != null))
					{
						if (m_nObj[i].o != null)
						{
							Destroy(m_nObj[i].o);
						}
						m_nObj[i] = null;
					}
				}
				deleteMap();	// 念のため削除
				if (MapEffObj != null)
				{
					Destroy(MapEffObj);
				}
				MapEffObj = null;

				// ついしん //
				m_nCounter.Set(1, -1);
				// Zero cancels any pending map-load countdown.
				m_nML_Cnt	= 0;

//エンディング初回表示変数追加
				load_CP();

				wws_merchandise = loadRecPRIRITEC("PRIRITEC_ME");

				chkTit		= false;
				// Mode 0, sub-mode 0, low byte 2. Bits 16–27 are zero, so the next step runs
				// TitProc.
				m_nEvent	= 2;
				m_nCursor[0].x = 0;
				resetRLF();
				setRLF(27);
				readRLF();

				playBGM(16);

//Google Analytics
				ga_Send(ga_id[10] + m_stOptTxt3[0].Substring(4) + ",1");
			}
			// Every path through the prompt returns here, skipping the mode dispatch and the
			// play-time total.
			m_deltaTime = 0;
			m_bResume = false;
			return ;
		}
		if (bo_c > 0)	{bo_c--;}

		// Map-load countdown. Each processed step lowers m_nML_Cnt by one and returns while it is
		// still above zero. Example: 3 returns twice and loads on the third step. A full garbage
		// collection runs once, when the remaining count equals m_nML_dl - 2.
		if (m_nML_Cnt > 0)
		{
			if ((m_nML_Cnt -= 1) > 0)
			{
				if (m_nML_Cnt == (m_nML_dl - 2))
				{
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
					// The second Collect frees objects whose finalizers ran in between.
					System.GC.Collect();
				}

				m_deltaTime = 0;
				m_bResume = false;
				return ;
			}
			// Types 0 and 1 read the script. Type 0 then moves the player onto object m_nML_o if
			// that slot and its object exist.
			if (m_nML_tp < 2)
			{
				readScrM();
				if ((m_nML_tp == 0) && (m_nML_o >= 0) && (m_nObj[m_nML_o] != null) && (m_nObj[m_nML_o].o != null))
				{
					Plr.transform.position = m_nObj[m_nML_o].o.transform.position;
					Plr.transform.rotation = m_nObj[m_nML_o].o.transform.rotation;
				}
			}
			else
			{
				// Other types restore the map. Slot 1's map prefab is recreated if its object is
				// gone, the other objects are reactivated, and the saved player pose, camera state
				// and fog values are put back.
				if ((m_nObj[1] != null) && (m_nObj[1].o == null))
				{
					m_nObj[1].o = Instantiate(Resources.Load("map/map" + mapEx[m_nMapNo])) as GameObject;
				}
				// できればMAP BOXを見えなくしたいけど(公開不可
				m_nMapBc	= m_nObj[1].o.GetComponent(typeof(BoxCollider)) as BoxCollider;
				for (i = 2; i < 100; i++)
				{
					if ((m_nObj[i] != null) && (m_nObj[i].o != null))
					{
						m_nObj[i].o.SendMessage("setAct", true, SendMessageOptions.DontRequireReceiver);
					}
				}
				Plr.transform.position	= PPosBUp;
				Plr.transform.rotation	= PPosBUr;
				StartCoroutine_Auto(Plr.setAct(true));
				if (plr_v != null)
				{
					PViewPar				= PViewPar_;
					cmr.camera.enabled		= true;
				}
				RenderSettings.fogColor	= FogCBU;
				RenderSettings.fogEndDistance	= FogEBU;
			}
			// Status 2 lets ScriptProc run in the field handler below.
			m_byScriptStatus	= 2;
			m_nAdjustTime		= 0;
		}


		// The mode lives in bits 16 to 27 of m_nEvent; masking with 0x0FFF0000 drops the
		// low sub-mode bytes and the flag bits 28 and up. Example: (1 << 29) + (0x007 << 16) masks
		// to 0x70000 and runs InitProc.
		if ((m_nEvent & 0x0FFF0000) == (0x007 << 16))			InitProc();
		else if ((m_nEvent & 0x0FFF0000) == (0x000 << 16))	TitProc();
		else if ((m_nEvent & 0x0FFF0000) == (0x002 << 16))
		{
			// The camera runs every field step. A script runs whenever status is not 0 or 1; free
			// movement runs only in sub-mode 0.
			cmrProc();
			if ((m_byScriptStatus != 0) && (m_byScriptStatus != 1))		ScriptProc();
			else if ((m_nEvent & 0x0FFFFF00) == (0x002 << 16)) {
				ctrlPlr();
				if (((int)kes & 0x0020) > 0)
				{
					playSE(0);
					// Opens the look-around view as sub-mode 1 of the field.
					m_nEvent	= (1 << 28) + (0x002 << 16) + (0x001 << 8);
					setRLF(0);
					readRLF();
				}
				else if (((int)kes & (0x0040 | 0x20000)) > 0)
				{
					playSE(0);
					// Opens the menu. The file loop stops at the first negative m_nFile entry, so
					// my counts files up to 6 and mx = my - 3, at least 1. Example: 5 files gives
					// my 5 and mx 2; 2 files clamps mx to 1. m_nCursor[5].etc stores the field
					// event to return to.
					m_nEvent	= (1 << 28) + (0x003 << 16) + (0x001 << 8);
					for (i = 0; i < 6; i++)
					{
						m_nCursor[i].Init();
					}
					m_nCursor[0].x	= 0;
					m_nCursor[0].mx	= 6;
					for (i = 0; i < 6; i++)
					{
						if (m_nFile[i] < 0)
						{
							break;
						}
					}
					m_nCursor[4].x		= m_nCursor[4].y	= m_nCursor[4].etc	= 0;
					m_nCursor[4].my = i;
					m_nCursor[4].mx = m_nCursor[4].my - 4 + 1;
					if (m_nCursor[4].mx <= 0)	{m_nCursor[4].mx	= 1;}
					m_nCursor[5].etc	= (1 << 28) + (0x002 << 16) + 0;
					resetRLF(24);
					setRLF(23);
					setRLF(25);
					setRLF(17);
					setRLF(18);
					readRLF();

					cmr.camera.enabled	= false;
					if (plr_v != null)
					{
						plr_v.camera.enabled	= false;
					}
					key_cnsl	= 3;
				}
				else
				{
					// Objects the player touches, skipping type 2 and event 255, show the prompt
					// via setQes. Confirming with 0x10 or a touch starts that object's event, and
					// the first confirmed object wins.
					for (i = 2; i < 100; i++)
					{
						if ((m_nObj[i] != null) && (m_nObj[i].o != null) && (Plr.IsContactObject(m_nObj[i].o)) && (m_nObj[i].e != 255))
						{
							if (m_nObj[i].t == 2)
							{
							continue;
							}

							Plr.setQes(true);
							if (((int)kes & 0x0010) > 0 || chkTchHit(i))
							{
								Plr.LookAt(m_nObj[i].o.transform);
								m_nNowObjectNo	= i;
								beginScrE(m_nObj[i].e);
								readScrE();
								key_cnsl = 3;
								break;
							}
						}
					}
				}
				// m_fVain counts down by elapsed time; while it is above zero, type 2 objects get
				// "proc_" instead of "proc".
				if (m_fVain > 0)	{m_fVain -= (float)m_deltaTime;}
				// 走り落下床はここで実装
				for (i = 2; i < 100; i++)
				{
					if ((m_nObj[i] != null) && (m_nObj[i].o != null) && (m_nObj[i].t == 2))
					{
						m_nObj[i].o.SendMessage((m_fVain <= 0) ? "proc" : "proc_", Plr.gameObject, SendMessageOptions.DontRequireReceiver);
					}
				}

				// Checked again after the contact handling. Type 1 starts event 1. Type 18 starts
				// event 15 when p is 0, otherwise its own event. Type 2 is skipped while m_fVain
				// is above zero. Other types start their own event, and event 255 never starts.
				// The first match ends the loop.
				if ((m_byScriptStatus == 0) || (m_byScriptStatus == 1))
				{
					for (i = 2; i < 100; i++)
					{
						if ((m_nObj[i] != null) && (m_nObj[i].o != null) && (Plr.IsTriggerObject(m_nObj[i].o)))
						{
							if (m_nObj[i].t == 1)
							{
								m_nNowObjectNo	= i;
								beginScrE(1);
								readScrE();
								break;
							}
							else if (m_nObj[i].t == 18)
							{
								if (m_nObj[i].p == 0)
								{
									m_nNowObjectNo	= i;
									beginScrE(15);
									readScrE();
									break;
								}
								else if (m_nObj[i].e != 255)
								{
									m_nNowObjectNo	= i;
									beginScrE(m_nObj[i].e);
									readScrE();
									break;
								}
							}
							else if ((m_nObj[i].t == 2) && (m_fVain > 0))
							{
								continue;
							}
							else if (m_nObj[i].e != 255)
							{
								m_nNowObjectNo	= i;
								beginScrE(m_nObj[i].e);
								readScrE();
								break;
							}
						}
					}
				}
			}
			// 調べるメニュー
			else if ((m_nEvent & 0x0FFFFF00) == ((0x002 << 16) + (0x001 << 8))) if (((int)kes & (0x0020 | 0x10000)) > 0)
			{
				playSE(1);
				m_nEvent	= (1 << 28) + (0x002 << 16) + 0;
				resetRLF(0);
				readRLF();
				// Closing returns to free movement and sets tch_vain.
				tch_vain	= true;
			}
			else if (((int)kes & 0x0004) > 0 || cBtn0(0))
			{
				playSE(2);
				cry0	+= 45;
			}
			else if (((int)kes & 0x0008) > 0 || cBtn0(1))
			{
				playSE(2);
				cry0	-= 45;
			}
			else if (((int)kes & 0x0010) > 0 || cBtn0(2))
			{
				playSE(2);
				// Toggles the pv option and saves it at once.
				m_nOpt.pv = ! m_nOpt.pv;
				m_nOpt.Save();
			}
		}
		else if ((m_nEvent & 0x0FFF0000) == (0x001 << 16))		BtlProc();
		else if ((m_nEvent & 0x0FFF0000) == (0x003 << 16))		MenuProc();
		else if ((m_nEvent & 0x0FFF0000) == (0x004 << 16))		WMProc();
		else if ((m_nEvent & 0x0FFF0000) == (0x005 << 16))		TownProc();
		else if ((m_nEvent & 0x0FFF0000) == (0x006 << 16))
		{
			// The first else binds to the script-status test and the later else-if binds to this
			// sub-mode test. Sub-mode 0 runs a script or an embedded menu; sub-mode 1 is a yes/no
			// prompt.
			if ((m_nEvent & 0x0FFFFF00) == (0x006 << 16))
			if ((m_byScriptStatus != 0) && (m_byScriptStatus != 1))
			{
				TsqrProc();
				ScriptProc();
			}
			else
			{
				i = 0;
				// Cancel while the embedded menu is in state mode 3, sub-mode 8 (0x30800) opens
				// the prompt with cursor 0.
				if ((m_nCursor[0].etc == (0x003 << 16) + (0x008 << 8)) && (((int)kes & (0x0020 | 0x10000)) > 0))
				{
					if (((int)kes & 0x10000) > 0)	{playSE(1);}
					else							{playSE(0);}
					m_nEvent	= (1 << 28) + (0x006 << 16) + (0x001 << 8);
					m_nCursor[1].y	= 0;
					i	= 1;
				}
				if (i == 0)
				{
					// MenuProc runs on the menu state kept in m_nCursor[0].etc. That state is
					// saved back before m_nEvent is reset to mode 6, so the menu state survives
					// and the mode stays 6.
					m_nEvent	= m_nCursor[0].etc;
					MenuProc();
					m_nCursor[0].etc	= m_nEvent;	// 要注意
					m_nEvent	= (1 << 29) + (0x006 << 16) + 0;
				}
			}
			else if ((m_nEvent & 0x0FFFFF00) == ((0x006 << 16) + (0x001 << 8))) if (((int)kes & (0x0020 | 0x10000)) > 0)
			{
				playSE(1);
				m_nEvent	= (1 << 28) + (0x006 << 16) + 0;
			}
			else if (((int)kes & 0x0010) > 0 || cBtn4(m_nCursor[1].y))
			{
				playSE(0);
				if (m_nCursor[1].y == 1)
				{
					// Choice 1 switches to mode 0, sub-mode 1 and plays track 16; choice 0 returns
					// to sub-mode 0.
					m_nEvent	= (1 << 28) + (0x001 << 8);
					resetRLF(23);
					setRLF(27);
					readRLF();
					i = 1;

					playBGM(16);

					Bil.Adv_View_On();
				}
				else		{m_nEvent	= (1 << 28) + (0x006 << 16) + 0;}
			}
			else if (((int)ker & (0x0004 | 0x0008)) > 0 || cBtn2(m_nCursor[1].y ^ 0x0001))
			{
				playSE(2);
				m_nCursor[1].y	^= 0x0001;
			}
		}
		else if ((m_nEvent & 0x0FFF0000) == (0x008 << 16))	PayProc();

		// Updated on every processed step, including steps where no mode matched.
		Plr.setVain((m_fVain > 0));

		m_dTime	+= m_deltaTime;
		// Capped at 359999, which is 99:59:59 if the units are seconds.
		if (m_dTime > 359999)	{m_dTime = 359999;}

		m_deltaTime	= 0;
		// m_bResume stays true for exactly one processed step after a pause.
		m_bResume	= false;
	}

	public virtual void OnApplicationPause(bool pauseStatus)
	{
		// 終了するとき用
		m_bResume		= true;
		// Forces the next FixedUpdate to run a full step.
		m_bGuiCalled	= true;	// stopBGMの呼び出し用
	}

	/// <summary>
	/// A focus change in either direction also forces one processed step.
	/// </summary>
	public virtual void OnApplicationFocus(bool focusStatus)	{m_bGuiCalled	= true;}
}

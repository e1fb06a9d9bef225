/*
 * Holds the stored state of the partial Master MonoBehaviour: public prefab, sound, layout and
 * purchase fields, private input, script, battle, map and message state, and readonly tables of
 * resource names and small constant lists. The RequireComponent attributes make Unity add bil,
 * PlayerController, toStr, ab, rstr_ja and rstr_en whenever Master is added to a GameObject, and
 * keep them from being removed while Master is there. Public fields are serialized and editable in
 * the Inspector unless marked HideInInspector. Fields without an initializer start at the C#
 * defaults: zero, false or null.
 */
using System;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(bil))]
[RequireComponent(typeof(PlayerController))]
[RequireComponent(typeof(toStr))]
[RequireComponent(typeof(ab))]
[RequireComponent(typeof(rstr_ja))]
[RequireComponent(typeof(rstr_en))]
public partial class Master : MonoBehaviour
{
	//	Prefab Setting
	//--------------------------------
	//	Camera			
	public	GameObject	cmr;
	
	//	PreFab:Object (Game)
	//	Player Visual Object
	public 	GameObject	plr_v;

	//	Object (Sound)		
	public 	GameObject	bgm;	
	public 	GameObject	bgm_s;
	public 	GameObject	bgm_v;	
	//--------------------------------

    [HideInInspector]
    private float cry0;
    private float cryb;
    /// <summary>
    /// These uint and int fields have no initializer, so each starts at zero.
    /// </summary>
    private uint xkey;
	private uint key;
	private uint ker;
	private uint kes;
	private uint kbf;
	private int kwait;
	private int key_cnsl;

	private ByteA btno;
	private ByteA btst;
	private uint[] btn;
	private uint[] btr;
	private uint[] bts;
	private uint[] btb;

	//	Touch & Acc
	//--------------------------------
	private Vector3 tch0;//生データ
	private Vector3 tch;
	private Vector3 tch_b;
	private Vector3 defP2C;

	//	Private
	//--------------------------------
	private bool tch_vain;

	public	bool b_shield;
	/// <summary>
	/// bil and PlayerController are both listed in RequireComponent, so a component of each type is
	/// always present on the same GameObject as Master for these public references to point at.
	/// </summary>
	public	bil	Bil;
	public	PlayerController	Plr;

    	
	//	Others
    private float m_fVain;
	
	/// <summary>
	/// Being public, these layout values are serialized, so a value set in the Inspector replaces
	/// the zero default.
	/// </summary>
	public	float	OFFSET_X;
	public	float	OFFSET_Y;
	public	float	SCR_SCL;
	public	float	TXT_SIZE;
	public	int		m_nEvent;

	//--------------------------------
	//	Variable Setting
	//--------------------------------

	private bool	chkTit;
	private int		chkTit_c;
	private int		bo_c;

	public	int[]	m_nBuf;
	private int[]	m_nBuf0;

	private string[]	m_stNameList;

	/// <summary>
	/// Fourteen private strings with no initializer; each is null until assigned.
	/// </summary>
	private string	Cesc;
	private string	Caut;
	private string	Crel;
	private string	Cexe;
	private string	Ctrn;
	private string	Cmnu;
	private string	Cabl;
	private string	Csav;
	private string	Cloa;
	private string	Cshp;
	private string	Ctit;
	private string	Cfb_;
	private string	Coth;
	private string	Cact;

	//	share
	private int m_nMoney;
	/// <summary>
	/// Both time values are double rather than float, which keeps more precision as a running total
	/// grows.
	/// </summary>
	private double m_dTime;
	private double	m_deltaTime;

	//Guild
	public bool	m_bGuiCalled;
    public bool m_bInitAct;
	private bool m_bResume;
	private bool	m_bunGCst;
	private bool	m_bunGCin;

	//Language
	public int Lang;

	//---Polisy
	private readonly string m_stPolisy = "privacy_redikey.html";

	/// <summary>
	/// Unlike the other readonly tables, this one has no initializer, so C# allows it to be
	/// assigned only in a constructor of Master.
	/// </summary>
	private readonly bgmData[]	bgmEx;
	public AudioClip[]	m_SE;
	/// <summary>
	/// Holds 72 names. Index and numeric suffix do not match throughout because "eff1_c1_027" is
	/// absent: index 0 holds 001_2 and index 25 holds 026, but index 26 holds 028. From there on,
	/// index i holds suffix i+2, so index 70 holds 072. Entries 001, 007 and 012 carry an extra
	/// "_2".
	/// </summary>
	private readonly string[]	vceEx = {
		"eff1_c1_001_2",	"eff1_c1_002",		"eff1_c1_003",	"eff1_c1_004",	"eff1_c1_005",
		"eff1_c1_006",		"eff1_c1_007_2",	"eff1_c1_008",	"eff1_c1_009",	"eff1_c1_010",
		"eff1_c1_011",		"eff1_c1_012_2",	"eff1_c1_013",	"eff1_c1_014",	"eff1_c1_015",
		"eff1_c1_016",		"eff1_c1_017",		"eff1_c1_018",	"eff1_c1_019",	"eff1_c1_020",
		"eff1_c1_021",		"eff1_c1_022",		"eff1_c1_023",	"eff1_c1_024",	"eff1_c1_025",
		"eff1_c1_026",		"eff1_c1_028",		"eff1_c1_029",	"eff1_c1_030",	"eff1_c1_031",
		"eff1_c1_032",		"eff1_c1_033",		"eff1_c1_034",	"eff1_c1_035",	"eff1_c1_036",
		"eff1_c1_037",		"eff1_c1_038",		"eff1_c1_039",	"eff1_c1_040",	"eff1_c1_041",
		"eff1_c1_042",		"eff1_c1_043",		"eff1_c1_044",	"eff1_c1_045",	"eff1_c1_046",
		"eff1_c1_047",		"eff1_c1_048",		"eff1_c1_049",	"eff1_c1_050",	"eff1_c1_051",
		"eff1_c1_052",		"eff1_c1_053",		"eff1_c1_054",	"eff1_c1_055",	"eff1_c1_056",
		"eff1_c1_057",		"eff1_c1_058",		"eff1_c1_059",	"eff1_c1_060",	"eff1_c1_061",
		"eff1_c1_062",		"eff1_c1_063",		"eff1_c1_064",	"eff1_c1_065",	"eff1_c1_066",
		"eff1_c1_067",		"eff1_c1_068",		"eff1_c1_069",	"eff1_c1_070",	"eff1_c1_071",
		"eff1_c1_072",		"eff1_c1_073"
	};
   private int nowBgm;

	private AudioClip	playV_ac;

	//--------------------
	//	Resource Flags
	private readonly int bRLFn = 12;
	private byte[] bResLoadFlg;
    private bool bLoading;
	//--------------------

	// ------------------------
	//	VP処理中断用
	private bool	 vp_vain	= false;	//trueなら処理を中断させる
	/// <summary>
	/// The explicit false values equal the bool default, so all three vp_ flags start cleared.
	/// </summary>
	private bool	 vp_force	= false;
	private bool	 vp_enter	= false;

	//	メモリ割合表示
	private float	 vp_par = 0;

	//	Touch Counter
	private float	Tch_cnt = 0;


	//------------------------

	public	Texture[]	f_tex;
	public	float		f_sz0;

	//--------------------------------

	private float	ab_fontSize;

	private bool	ab_init;
	private int 	ab_init_c;
	private GUIContent	str_ctt;

	//--------------------------------
	//
	private readonly int[]	FlipVec = {-1,1};	// 左右反転 GUI

	//--------------------------------
	//	リストバッファ
	private int	m_nListBuf;
	//--------------------------------
	//
	public GUIStyle guistl;
	/// <summary>
	/// m_nOpt is static, so a single value is shared by every Master instance. Unity does not
	/// serialize static fields, so it never appears in the Inspector.
	/// </summary>
	[System.NonSerialized]
	public static COpt	m_nOpt;

	//--------------------------------

	public	CCur[]		m_nCursor;

	/// <summary>
	/// With no access modifier this field is private, the C# default for class members.
	/// </summary>
	int fb_th_stat;

	/// <summary>
	/// ga_sign is public and still serialized, but HideInInspector keeps it out of the Inspector.
	/// </summary>
	[HideInInspector]
	public	bool	ga_sign;

	//--------------------------------
	//	Table

	private CInit[]			m_nCharaIni;		//初期ステータス
	//--------------
	private CPara[]			m_nChara;			//キャラデータ
	private int[]			m_nFile;			//セーブファイル(仮)

	private SPara[]			m_nSkl;				//スキル

	private StyPara[]		m_nStory;			//ストーリー
	private SubPara[]		m_nSub;				//達成メッセージ
	private IntA[]			m_nTrialPres;		// 試練の報酬
	private IntA[]			m_nOrbPres;			//遺跡の報酬

	private SHPara[]		m_nSHdr;

	// ヘルプ概要
	private string[]		m_stHelpIdx;
	private string[]		m_stHelpIdt;
	private	string[]		m_stHelp;
	private	int[]			m_nHelpIdt;

	//	--------------------------------
	//	エネミー用
	private EPara[]			m_nEne;				//敵データ
	private	EneAI[]			m_nEneAi;

	//--------------------------------

	//	--------------------------------
	//	Condition
	private BPara[]			m_nBtl;				//バトルPara

	public	BCmd		bcmd;
	public	BCmd		bcmd_;
	private BNum[]			m_nBNum;
	private	ExPtn[]			m_nEx;

	//	--------------------------------

	//--------------------------------
	//変数

	private int		m_nBtlMapNo;	//バトルマップ番号
	private int		m_nBtlSound;	//バトルマップのサウンド
	private int		m_nBtlNo;		//バトル戦闘パターン記憶


	//バトルシーン以外のプレイヤー状態保存用変数
	private GameObject	B_Bg;
	private Vector3			PPosBUp;
	private Quaternion		PPosBUr;

	private Rect			PViewRBU;
	private float			PViewPar;
	private float			PViewPar_;
	private Color			FogCBU;
	private float			FogEBU;


	private	int	BtlType;
	private int		BtlCnt;


	private int		m_nTurn;
	private int		m_nSp;

	private int[]		m_nBtlDrop;
	private int			m_nBtlExp;		//獲得経験値
	private int			m_nBtlMny;		//獲得マニー

	private int			m_nMsgCnt;
	private string		m_stStrBuf;

	//---------------
	private float		ExeTime;
	private float		ExeTimeInit;
	//---------------
	//エネミーテーブル
	private IntA[]		m_nEneTblE;			//バトル相手
	private IntA[]		m_nEneTblR;			//再出現拡張用

	//---------------
	//オート判定
	private bool		m_bAuto;

	//---------------
	//Effectogenarator
    public GameObject[] m_nEffObj;
    public float m_nEffTime;
	//攻撃してくる時間
	public float m_nVibTime;
	//---------------
	private int[] m_nBtlTgt;

	//---------------
	private readonly string[]	eneEx  ={
		"b50x5",		"b51x1",		"b51x2",		"b51x3",		"b51x4",		
		"b51x5",		"b51x6",		"b51x7",		"b51x8",		"b52x1",		
		"b52x2",		"b52x3",		"b52x4",		"b52x5",		"b52x6",		
		"b52x7",		"b52x8",		"enebu1x1",		"enebu1x2",		"enebu1x3",		
		"enebu2x1",		"enebu2x2",		"enebu2x3",		"enebu3x1",		"enebu3x2",		
		"enebu3x3",		"enebu4x1",		"enebu4x2",		"enebu4x3",		"enebu3x4",		
		"bossa_",		"bossb_",		"bossc_",		"boss1_",		"boss2_",		
		"boss3_"
		};

	/// <summary>
	/// Holds ten effect-related names, indexed 0 to 9.
	/// </summary>
	private readonly string[]	effEx = {
		"hit",		"a_sencho",		"b_sencho",	"heal",		"magic1",	
		"usoburst",	"stnbomb",		"3dice",	"kirasen",	"usosen"
	};
    private RBuf[] ResBuf;
    //	-------------------------
	private int		m_nEneAIVal;

	private	string[] m_stEneMsg;

	//	余興用コメント記憶
	private string[]	m_nCmnt;
	private int			m_nCmntc;

	/// <summary>
	/// Only m_stPass_ex is hidden; m_stPass_st below has no attribute and stays visible in the
	/// Inspector.
	/// </summary>
	[HideInInspector]
	public	string	m_stPass_ex;
	public	string	m_stPass_st;

	//	for 強制ローダー

	private	bool		m_bVDown;		//強制ロードにはいります

	private int			m_nVDownSt;
	private bool		m_bVDownN;
	private float		m_fVDownProg;

	private string		m_stVDownErr;

	/// <summary>
	/// Both names hold the same string, so whichever one is copied into m_stVDown_nm, the result is
	/// identical.
	/// </summary>
	public readonly string		m_stVDown_nm_e = "/wwsd.apk";
	public readonly string		m_stVDown_nm_j = "/wwsd.apk";

	private string		m_stVDown_nm;

	/// <summary>
	/// A const is implicitly static and compiled in as the literal 50, so Unity never serializes it
	/// whatever its attribute.
	/// </summary>
	[System.NonSerialized]
	public const int	TSQR_MAX = 50;
	private TSqr[]		m_nTsqr;



	//-------------------------
	//	gui_setup

	// ページ数
	private readonly int[]	m_l_tit_len = {3,3,4,4,0};		//タイトル
	/// <summary>
	/// Has five entries, like m_l_tit_len above. Zeros sit at indices 1 and 2 here and at index 4
	/// in m_l_tit_len.
	/// </summary>
	private readonly int[]	m_l_itm_len = {2,0,0,3,2};		//アイテムやり取り

	/// <summary>
	/// Holds eight colors built with the three-argument constructor, so alpha is 1. Indices 0, 5, 6
	/// and 7 share the same value (0.8, 0, 0.8).
	/// </summary>
	private	readonly Color[]	m_stat_col = {new Color(0.8f,0.0f,0.8f),new Color(0.8f,0.8f,0.0f),new Color(0.4f,0.4f,0.7f),new Color(0.7f,0.4f,0.4f),new Color(0.0f,0.0f,0.8f),new Color(0.8f,0.0f,0.8f),new Color(0.8f,0.0f,0.8f),new Color(0.8f,0.0f,0.8f)};
	private readonly string[]	m_stOptTxt0 = {"BT","AJ","JO","DC","CC"};
	private readonly string[]	m_stOptTxt1 = {"BIL","PL","EN","ST","TO","SK"};
	private readonly string[]	m_stOptTxt2 = {"こら！","NF"};
	/// <summary>
	/// Unlike the three option lists above, this one is not readonly, so the whole array reference
	/// can be replaced at runtime.
	/// </summary>
	private string[]	m_stOptTxt3 = {"アルタイル","ベガ","デネブ","ネクサス"};

	/// <summary>
	/// Each entry is five times its index plus one: index 0 gives 5 and index 4 gives 25.
	/// </summary>
	private readonly int[]  m_nWmpp = {5,10,15,20,25};

	private IntA[]		m_nShopTbl;



	//-------------------------
	//	gui_map

	private OPara[]		m_nObj;

	/// <summary>
	/// Fifteen names: the first nine share the "ob_00_00_" prefix and the last six share
	/// "ob_00_11_".
	/// </summary>
	private readonly string[] objEx = {
		"ob_00_00_01","ob_00_00_02","ob_00_00_03","ob_00_00_04","ob_00_00_05","ob_00_00_11","ob_00_00_12","ob_00_00_13","ob_00_00_14",
		"ob_00_00_15","ob_00_11_01","ob_00_11_02","ob_00_11_03","ob_00_11_04","ob_00_11_05"
		};

	/// <summary>
	/// Holds 41 names, from index 0 to index 40. "map_570" sits at both index 27 and index 36, so
	/// those two indices name the same entry. "tutorial_teach" is the last, at index 40.
	/// </summary>
	private readonly string[] mapEx = {
		"map_171",	"map_172",	"map_041",	"map_042",	"map_000",	"map_000_rock",	"map_002",	"map_051",	"map_110",	"b_b51",
		"map_241",	"map_200",	"map_201",	"map_120",	"map_000_uso",
		"map_410",	"map_420",	"map_430",	"map_440",	"map_450",	"map_460",	"map_470",	"map_000_eff",	"map_520",	"map_530",	"map_540",
		"map_560",	"map_570",	"map_580",

		"map_620",	"map_630",	"map_640",	"map_660",	"map_710",

		"map_153",	"mapNN",	"map_570",	"map_140",	"mapw0",	"tutorial_fire",

		"tutorial_teach"
	};

	/// <summary>
	/// Six names in two groups of three: indices 3 to 5 repeat the names at 0 to 2 with "_2" added.
	/// </summary>
	private readonly string[] bmapEx = {
		"bmap_04",	"bmap_06",	"bmap_08",	"bmap_04_2",	"bmap_06_2",	"bmap_08_2"
		};

	//-------------------------
	//--------------------------------
	//	Trigger配備

	private Trg[]		m_nTrg;

	//--------------------------------

	public int		m_nNowObjectNo; //現在のスクリプトの所有者



	//--------------------------------
	//*スクリプトで使います

	//メッセージ管理
	private int[]		m_byMsgCharaNo;		//メッセージを話すキャラ
	private string[]	m_stMsg;
	private int			m_byNowMsgWindow;	//どちらの窓にどのキャラ
	private	bool		m_bMsgNotClean;

	//スクリプト管理
	private int			m_byScriptStatus;		//モードチェンジ(のスクリプト)
	/// <summary>
	/// The script position is an offset into a byte array. m_nScriptPos_m is a second int position
	/// kept alongside it.
	/// </summary>
	private int			m_nScriptPos;		//スクリプトの位置	byteの配列
	private int			m_nScriptPos_m;
	private	int			m_byScriptType;		//スクリプトの種類
	private	int			m_nScriptNo;		//現在のスクリプトナンバー
	private	IntA[]		m_nScriptEntry;	//スクリプト種類のエントリーポイントを記録
	private	ByteA[]		m_byScriptData;	//スクリプトの生データ入り

	private int[]		m_nScriptParam;

	private byte[]		str_buf;

	private int			m_nStringPos;
	private int			m_nStrWidth;
	private int			m_byDrawPos;

	private	bool		m_bMsgDraw;

	private int			m_nAdjustTime;

	private Vector3		m_byVQ;
	private int			m_byMsgBack;

	private int			m_nFieldSoundID;
	//--------------------------------

	//	字幕演出用
	private	WipePara	m_nWipeParam;
	private	ScrPara		m_nScr;

	//	メッセージバッファ
	private int			MsgBufMax;
	private int[]			MsgBufIdx;
	private string[]		MsgBuf;	

	private	int			m_nMapNo;
	private	BoxCollider	m_nMapBc;

	private int			m_nML_Cnt;
	private int			m_nML_tp;
	private int			m_nML_o;
	private int			m_nML_dl;
	public bool			m_nML_f;
	public	Color		mmCol;

	private GameObject MapEffObj;

	public float m_fMsgT;
	private PPara[] m_nPay;
	private IntA[] m_nPayUL;

    public int starting;

    // 課金用ポイント
    public int iCurrent_Point;
    public int wws_merchandise;
    public int wws_present;
    public int wws_present_fb;
    public string PAY_STR;

    public int[] PayPointList;
    public string[] PayPointDol;
    /// <summary>
    /// No access modifier, so ga_id is private. As a private field without SerializeField it is not
    /// serialized, and it stays null until assigned.
    /// </summary>
    string[] ga_id;
}

/*
 * Sets up the starting state of the Master component. It allocates the fixed-size buffers the
 * class works with: character settings, enemies, battle, map scripts, multi-touch and purchases.
 * It also fills the lookup tables of asset names for music, standing portraits, enemies, battle
 * effects, map objects and maps. Nothing is loaded or computed here. The tables are plain arrays
 * with no keys, so an entry is reached only by its position, and reordering a table shifts every
 * later index. Several fields start at -1, which is outside the index range of every array built
 * here; the allocated int and byte arrays start as all zeros.
 */
using UnityEngine;

public partial class Master : MonoBehaviour
{
    /// <summary>
    /// Unity creates MonoBehaviour instances itself and may run this constructor more than once,
    /// including in the editor and before it restores serialized fields. Any field set below that
    /// Unity serializes ends up with its saved value, not the one written here. Arrays allocated
    /// here only get their length: each element keeps its type's default value until other code
    /// fills it.
    /// </summary>
    public Master()
    {
        // btno and btst are two separate ByteA instances built from the same argument 7, so a
        // later change through one does not reach the other.
        btno = new ByteA(7);
        btst = new ByteA(7);

        // These four arrays, m_nTsqr and m_nPay all take their length from
        // TSQR_MAX, so changing that constant resizes all of them together.
        btn  = new uint[TSQR_MAX];
        btr  = new uint[TSQR_MAX];
        bts  = new uint[TSQR_MAX];
        btb  = new uint[TSQR_MAX];

        // Unlike the C-prefixed text fields below, these 40 name slots start as null, not as empty
        // strings, so code that reads one before it is filled gets null.
        m_stNameList = new string[40];

        // 汎用テキストのリリースごと切り替え用
        Cesc = string.Empty;
        // Together with Cesc above, all fourteen C-prefixed text fields start as string.Empty
        // rather than null. Reading their Length or joining them with other text works even before
        // any release text is assigned.
        Caut = string.Empty;
        Crel = string.Empty;
        Cexe = string.Empty;
        Ctrn = string.Empty;
        Cmnu = string.Empty;
        Cabl = string.Empty;
        Csav = string.Empty;
        Cloa = string.Empty;
        Cshp = string.Empty;
        Ctit = string.Empty;
        Cfb_ = string.Empty;
        Coth = string.Empty;
        Cact = string.Empty;

        // 起動時の強制再生成
        m_bGuiCalled = true;

        // スタートUIが表示されてからの初期化呼び出し
        m_bInitAct = true;

        // In the BGM table that follows there are 18 tracks, from index 0 "bgm10_town1" to index
        // 17 "bgm81_endingsong". Only the victory (14) and game-over (15) entries pass false as
        // the second bgmData argument; the others use the one-argument form.
        m_stPolisy = "http://www.publisher.example/app_pp/privacy.html";
        //---------------------------------------- BGM関連 ----------------------------------------
        // 再生BGM試聴モードリスト
        bgmEx = new bgmData[] {
            new bgmData("bgm10_town1") , new bgmData("bgm11_town2"),
            new bgmData("bgm20_field1"),
            new bgmData("bgm30_maze1") , new bgmData("bgm31_maze2") , new bgmData("bgm32_maze3") , new bgmData("bgm33_lastmaze"),
            new bgmData("bgm40_event1") , new bgmData("bgm41_event2") , new bgmData("bgm42_event3") , new bgmData("bgm43_event4"),
            new bgmData("bgm50_battle1") , new bgmData("bgm51_battle2") , new bgmData("bgm53_lbattle"),
            new bgmData("bgm71_victory" , false),
            new bgmData("bgm72_gameover" , false),
            new bgmData("bgm80_openingsong"),
            new bgmData("bgm81_endingsong")
        };

        // キャラ・ステータス画面の立ち絵ファイル名の指定リスト
        vceEx = new string[] {
            "a_10" , "a_11" , "a_20" , "a_21" , "a_22" , "a_30" , "a_40" , "a_41" , "a_42" , "a_50" , "a_60" , "a_61" , "a_70" , "a_71" ,
            "b_10" , "b_11" , "b_20" , "b_21" , "b_22" , "b_30" , "b_40" , "b_41" , "b_42" , "b_50" , "b_60" , "b_61" , "b_70" , "b_71" ,
            "c_10" , "c_11" , "c_20" , "c_21" , "c_22" , "c_30" , "c_40" , "c_41" , "c_42" , "c_50" , "c_60" , "c_61" , "c_70" , "c_71" ,
            "d_10" , "d_11" , "d_20" , "d_21" , "d_22" , "d_30" , "d_40" , "d_41" , "d_42" , "d_50" , "d_60" , "d_61" , "d_70" , "d_71" ,
            "e_10" , "e_11" , "e_20" , "e_21" , "e_22" , "e_30" , "e_40" , "e_41" , "e_42" , "e_50" , "e_60" , "e_61" , "e_70" , "e_71" ,
            "f_10" , "f_11" , "f_20" , "f_21" , "f_22" , "f_30" , "f_40" , "f_41" , "f_42" , "f_50" , "f_60" , "f_61" , "f_70" , "f_71" ,
            "g_20" , "g_21" , "g_22" , "g_30" , "g_31" , "g_40" , "g_41" , "g_42" , "h_20" , "h_21" , "h_22" , "h_30" , "h_31" , "h_40" ,
            "h_41" , "h_42" , "i_20" , "i_21" , "i_22" , "i_30" , "i_31" , "i_40" , "i_41" , "i_42" , "j_20" , "j_21" , "j_22" , "j_30" ,
            "j_31" , "j_40" , "j_41" , "j_42" , "k_20" , "k_21" , "k_22" , "k_30" , "k_31" , "k_40" , "k_41" , "k_42" , "l_20" , "l_21" ,
            "l_22" , "l_30" , "l_31" , "l_40" , "l_41" , "l_42" , "f_12" , "g_10" , "h_10" , "h_11" , "i_10" , "j_10" , "j_11" , "j_12" ,
            "k_10" , "l_10" , "g_11" , "f_50" , "g_70" , "h_70" , "h_71" , "i_70" , "j_70" , "j_71" , "j_72" , "k_70" , "l_70" , "g_71" ,

            "a_80" , "a_81" , "a_82" , "a_83" , "a_84" , "a_85" , "a_86" , "a_87" ,
            "b_80" , "b_81" , "b_82" , "b_83" , "b_84" , "b_85" , "b_86" , "b_87" ,
            "c_80" , "c_81" , "c_82" , "c_83" , "c_84" , "c_85" , "c_86" , "c_87" ,
            "d_80" , "d_81" , "d_82" , "d_83" , "d_84" , "d_85" , "d_86" , "d_87" ,
            "e_80" , "e_81" , "e_82" , "e_83" , "e_84" , "e_85" , "e_86" , "e_87" ,
            "f_80" , "f_81" , "f_82" , "f_83" , "f_84" , "f_85" , "f_86" , "f_87" ,
            "g_80" , "g_81" , "g_82" , "g_83" , "g_84" , "g_85" , "g_86" , "g_87" ,

            "h_80" , "h_81" , "h_82" , "h_83" , "h_84" , "h_85" , "h_86" , "h_87" ,
            "j_80" , "j_81" , "j_82" , "j_83" , "j_84" , "j_85" , "j_86" , "j_87" ,
            "k_80" , "k_81" , "k_82" , "k_83" , "k_84" , "k_85" , "k_86" , "k_87"
        };
        //---------------------------------------- BGM関連 ----------------------------------------

        //-------------------------------------- ロード関連 --------------------------------------
        nowBgm = -1;                           // 再生中乱数要素
        // In the portrait list above, the first six rows hold letters a to f, each with the same
        // fourteen suffixes in the same order. A name there sits at row*14+column; for example
        // "c_30" is 2*14+5 = 33. The 80-series block starts at index 154 with eight names per
        // letter, and it has no "i" row. bRLFn must be set before the next line, because
        // bResLoadFlg takes its length from it. With 26, the valid flag indices are 0..25, and
        // each starts at 0, meaning not loaded.
        bRLFn = 26;                            // アセットバンドル(フォルダ別)ロード用フラグ数
        bResLoadFlg = new byte[bRLFn];         // アセットバンドル(フォルダ別)ロード用フラグ（ロードしたらtrue）

        //-------------------------------------- ロード関連 --------------------------------------
        vp_par = 1.25f;                        //ビューポート乗数
        // Both Texture slots start null. Allocating an array of a Unity object type creates no
        // textures.
        f_tex = new Texture[2];
        f_sz0 = 27.25f;
        ab_fontSize = 36;                      // 絶対座標フォントサイズ

        // GUIContent()書き換え用
        str_ctt = new GUIContent();

        // 因子反転ベクトル用
        FlipVec = new int[] {
            1 ,  0 ,
            0 ,  1 ,
            -1 ,  0 ,
            0 ,  1 ,
            1 ,  0 ,
            0 , -1 ,
            -1 ,  0 ,
            0 , -1 ,
            0 ,  1 ,
            -1 ,  0 ,
            0 , -1 ,
            1 ,  0 ,
            0 , -1 ,
            -1 ,  0 ,
            0 ,  1 ,
            1 ,  0
        };

        // FlipVec above holds 32 ints. Taken four at a time, they form eight groups of two (x, y)
        // unit vectors on different axes; for example, ints 4..7 give (-1,0),(0,1). Groups 0 to 3
        // put the x vector first and groups 4 to 7 put the y vector first, and each half covers
        // all four sign combinations once. m_nListBuf starts at -1, below any array index.
        m_nListBuf = -1; // カーソル一時保管

        // ATB用フレームポインタ
        m_nCursor = new CCur[6];
        // m_nCursor above has six slots, as do m_nCharaIni, m_nChara, m_nFile, m_nTrialPres and
        // ResBuf, so one index from 0 to 5 fits all of them. fb_th_stat starts at -1.
        fb_th_stat = -1;
        // -------------------------------- [DAT]キャラ設定 --------------------------------
        m_nCharaIni = new CInit[6];
        // These lines only allocate. Every CPara slot starts at its type's default value, null if
        // CPara is a class, and none is created here.
        m_nChara = new CPara[6];
        m_nFile = new int[6];
        // m_nSkl has room for 400 entries, indices 0 to 399. Going past that throws
        // IndexOutOfRangeException rather than growing the array.
        m_nSkl = new SPara[400];
        m_nStory = new StyPara[25];
        m_nSub = new SubPara[20];
        m_nTrialPres = new IntA[6];
        // m_nOrbPres has seven slots, one more than the six-slot m_nTrialPres on the line above,
        // so the two cannot share one index range at the top.
        m_nOrbPres = new IntA[7];
        m_nSHdr = new SHPara[4];
        m_stHelpIdx = new string[9];
        // m_stHelpIdt, m_stHelp and m_nHelpIdt all have 30 slots, so a single index from 0 to 29
        // fits all three. m_stHelpIdx, on the line above, has only 9.
        m_stHelpIdt = new string[30];
        m_stHelp = new string[30];
        m_nHelpIdt = new int[30];
        // -------------------------------- [DAT]キャラ設定 --------------------------------
        m_nEne = new EPara[150];               // 敵プロファイル
        m_nEneAi = new EneAI[10];              // 敵行動指定
        m_nBtl = new BPara[10];                // 戦闘情報
        // bcmd and bcmd_ are two distinct BCmd objects, so writing into one leaves the other
        // unchanged.
        bcmd = new BCmd();                     // 戦闘用コマンド保持
        bcmd_ = new BCmd();                    // 戦闘用コマンド保持

        m_nBNum = new BNum[30];                // 戦闘時の数値描画用ポインタ
        m_nEx = new ExPtn[20];                 // エクステンド時の特殊表示文字ポインタ
        // The eight drop slots start at zero, as do all ten targets in m_nBtlTgt further down.
        m_nBtlDrop = new int[8];               // 戦績用アイテム抽選用保持パラメータ
        m_nEneTblE = new IntA[50];       // 敵行動抽選用テーブル敵側
        m_nEneTblR = new IntA[20];             // 敵行動抽選用テーブル敵リザーブ

        // Asset paths for enemies, in sixteen rows of ten. Each row is one folder family, and
        // letter variants A, B, C and so on sit at offsets 0, 1, 2. An entry is at
        // family*10+variant; for example, "slime/slimeC" is at 2*10+2 = 22. Empty strings pad the
        // shorter rows so every family keeps the ten-slot stride; "LastBoss/LastBoss" alone fills
        // index 150. Folder names mix letter case ("ookami", "Ghost"), so a case-sensitive path
        // lookup needs the exact spelling.
        eneEx = new string[] {
            "ookami/ookamiA" , "ookami/ookamiB" , "ookami/ookamiC" , "ookami/ookamiD" , "ookami/ookamiE" , "ookami/ookamiF" , "ookami/ookamiG" , "" , "" , "" ,
            "hebi/hebiA" , "hebi/hebiB" , "hebi/hebiC" , "hebi/hebiD" , "hebi/hebiE" , "hebi/hebiF" , "hebi/hebiG" , "" , "" , "" ,
            "slime/slimeA" , "slime/slimeB" , "slime/slimeC" , "slime/slimeD" , "slime/slimeE" , "slime/slimeF" , "slime/slimeG" , "" , "" , "" ,
            "elemental/ElementalA" , "elemental/ElementalB" , "elemental/ElementalC" , "elemental/ElementalD" , "elemental/ElementalE" , "elemental/ElementalF" , "elemental/ElementalG" , "" , "" , "" ,
            "bird/BirdA" , "bird/BirdB" , "bird/BirdC" , "bird/BirdD" , "bird/BirdE" , "bird/BirdF" , "bird/BirdG" , "" , "" , "" ,
            "plant/PlantA" , "plant/PlantB" , "plant/PlantC" , "plant/PlantD" , "plant/PlantE" , "plant/PlantF" , "plant/PlantG" , "" , "" , "" ,
            "Ghost/GhostA" , "Ghost/GhostB" , "Ghost/GhostC" , "Ghost/GhostD" , "Ghost/GhostE" , "Ghost/GhostF" , "Ghost/GhostG" , "" , "" , "" ,
            "Doll/DollA" , "Doll/DollB" , "Doll/DollC" , "Doll/DollD" , "Doll/DollE" , "Doll/DollF" , "Doll/DollG" , "" , "" , "" ,
            "Devil/DevilA" , "Devil/DevilB" , "Devil/DevilC" , "Devil/DevilD" , "Devil/DevilE" , "Devil/DevilF" , "Devil/DevilG" , "" , "" , "" ,
            "Soldier/SoldierA" , "Soldier/SoldierB" , "Soldier/SoldierC" , "Soldier/SoldierD" , "Soldier/SoldierE" , "Soldier/SoldierF" , "Soldier/SoldierG" , "" , "" , "" ,
            "Golem/GolemA" , "Golem/GolemB" , "Golem/GolemC" , "Golem/GolemD" , "Golem/GolemE" , "" , "" , "" , "" , "" ,
            "Demon/DemonA" , "Demon/DemonB" , "Demon/DemonC" , "Demon/DemonD" , "Demon/DemonE" , "" , "" , "" , "" , "" ,
            "Kerberos/KerberosA" , "Kerberos/KerberosB" , "Kerberos/KerberosC" , "Kerberos/KerberosD" , "Kerberos/KerberosE" , "Kerberos/KerberosF" , "" , "" , "" , "",
            "Dragon/DragonA" , "Dragon/DragonB" , "Dragon/DragonC" , "Dragon/DragonD" , "Dragon/DragonE" , "" , "" , "" , "" , "" ,
            "Elucifone/ElucifoneA" , "Elucifone/ElucifoneB" , "Rosenia/Rosenia" , "Celluariete/CelluarieteA" , "Celluariete/CelluarieteB" , "Kyneuss/Kyneuss" , "Eldwars/Eldwars" , "" , "" , "" ,
            "LastBoss/LastBoss" , "" , "" , "" , "" , "" , "" , "" , "" , ""
        };

        // All eleven GameObject slots start null; this line instantiates nothing.
        m_nEffObj = new GameObject[11];   // エフェクトオブジェクト

        // The 166 effect names run ten per row, so the name at row r and column c is at index
        // r*10+c. For example, "Battle_Efect_Heal" in row 6, column 1 is at 61. Some names are
        // spelled "Battle_efect" with a lowercase e, so any case-sensitive match must keep each
        // entry exactly as written.
        effEx = new string[] {
            "Battle_Efect_Aqua1" , "Battle_Efect_Aqua2" , "Battle_Efect_Aqua3" , "Battle_Efect_Assult_E1" , "Battle_Efect_Bravesoul" , "Battle_Efect_Break1" , "Battle_Efect_Break2" , "Battle_Efect_Break3" , "Battle_Efect_Break4" , "Battle_Efect_Break5" ,
            "Battle_Efect_Break6" , "Battle_Efect_Burst1" , "Battle_Efect_CellA" , "Battle_Efect_CellB" , "Battle_Efect_Charge" , "Battle_Efect_Dageki_E1" , "Battle_Efect_Dageki_E2" , "Battle_Efect_Dageki_E3" , "Battle_Efect_Dageki_E4" , "Battle_Efect_Dageki_L1" ,
            "Battle_Efect_Dageki_L2" , "Battle_Efect_Dageki_L3" , "Battle_Efect_Dageki_S" , "Battle_Efect_Death_E1" , "Battle_Efect_Death_E2" , "Battle_Efect_Destroyer" , "Battle_Efect_Dispel" , "Battle_Efect_Dispel_E1" , "Battle_Efect_Dispel_E2" , "Battle_efect_DragonBreathA1" ,
            "Battle_efect_DragonBreathA2" , "Battle_Efect_Drain1" , "Battle_Efect_Drain2" , "Battle_Efect_Earth1" , "Battle_Efect_Earth2" , "Battle_Efect_Earth3" , "Battle_Efect_Earth_test" , "Battle_Efect_ElementalDown_E1" , "Battle_Efect_ElementalDown_E2" , "Battle_Efect_ElementalShield_E1" ,
            "Battle_Efect_ElementalShield_E2" , "Battle_Efect_ElucifoneA" , "Battle_Efect_ElucifoneB" , "Battle_Efect_EnergyClash_E1" , "Battle_Efect_Enhance_E1" , "Battle_Efect_Fireball1" , "Battle_Efect_Fireball2" , "Battle_Efect_Fireball3" , "Battle_Efect_Fire_E1" , "Battle_efect_Fire_E2" ,
            "Battle_efect_Fire_E3" , "Battle_efect_Fire_E4" , "Battle_efect_Fire_E5" , "Battle_Efect_ForceField" , "Battle_Efect_ForceField_E1" , "Battle_Efect_Fortify" , "Battle_Efect_Fortify_E1" , "Battle_Efect_Ground_E1" , "Battle_Efect_Ground_E2" , "Battle_Efect_Ground_E3" ,
            "Battle_Efect_Ground_E4" , "Battle_Efect_Heal" , "Battle_Efect_HealHPMP_I1" , "Battle_Efect_HealHP_I1" , "Battle_Efect_HealMP_I1" , "Battle_Efect_Heal_E1" , "Battle_Efect_Heal_E2" , "Battle_Efect_Heal_E3" , "Battle_Efect_Itemhant1" , "Battle_efect_Kerberos" ,
            "Battle_Efect_KingBlast" , "Battle_Efect_LifeSteal_E1" , "Battle_Efect_MagicDown_E1" , "Battle_Efect_MagicDown_E2" , "Battle_Efect_MagicGuardDown_E1" , "Battle_Efect_MagicGuardDown_E2" , "Battle_Efect_MagicGuard_E1" , "Battle_Efect_MagicGurad_E2" , "Battle_Efect_MagicUp_E1" , "Battle_Efect_MagicUp_E2" ,
            "Battle_Efect_Mana_E1" , "Battle_Efect_Mana_E2" , "Battle_Efect_Mana_E3" , "Battle_Efect_Mana_E4" , "Battle_Efect_MentalBreak_E1" , "Battle_Efect_MentalBreak_E2" , "Battle_Efect_MentalSteal_E1" , "Battle_Efect_Mirage" , "Battle_Efect_Mirage_E1" , "Battle_Efect_Mirage_E2" ,
            "Battle_Efect_Paralysis_E1" , "Battle_Efect_Paralysis_E2" , "Battle_Efect_Plasma1" , "Battle_Efect_Plasma2" , "Battle_Efect_Poison_E1" , "Battle_Efect_Poison_E2" , "Battle_Efect_PowerDown" , "Battle_Efect_PowerDown_E1" , "Battle_Efect_PowerDown_E2" , "Battle_Efect_PowerUp" ,
            "Battle_Efect_PowerUp_E1" , "Battle_Efect_PowerUp_E2" , "Battle_Efect_Protection" , "Battle_Efect_QueenRush" , "Battle_Efect_Qure" , "Battle_Efect_Qure_I1" , "Battle_Efect_Resurrection" , "Battle_Efect_Revive" , "Battle_Efect_Revive_I1" , "Battle_Efect_Rose" ,
            "Battle_Efect_RuneBurst" , "Battle_Efect_SacredBless" , "Battle_Efect_Scope" , "Battle_Efect_ShieldBreak_E1" , "Battle_Efect_ShieldBreak_E2" , "Battle_Efect_Shield_E1" , "Battle_Efect_Shield_E2" , "Battle_Efect_Slash_E1" , "Battle_Efect_Slash_E2" , "Battle_Efect_Slash_E3" ,
            "Battle_Efect_Slash_E4" , "Battle_Efect_Slash_E5" , "Battle_Efect_Slash_E6" , "Battle_Efect_Slash_L" , "Battle_Efect_Slash_L2" , "Battle_Efect_Slash_L3" , "Battle_Efect_Slash_L4" , "Battle_Efect_Slash_S" , "Battle_Efect_Sleep" , "Battle_Efect_Sleep_E1" ,
            "Battle_Efect_Sleep_E2" , "Battle_Efect_Sleep_E3" , "Battle_Efect_Smoke" , "Battle_Efect_Smoke_E1" , "Battle_Efect_Smoke_E2" , "Battle_Efect_SpeedDown_E1" , "Battle_Efect_SpeedDown_E2" , "Battle_Efect_SpeedUp" , "Battle_Efect_SpeedUp_E1" , "Battle_Efect_SpeedUp_E2" ,
            "Battle_Efect_Spellseal_E1" , "Battle_Efect_Spellseal_E2" , "Battle_Efect_Spellseal_E3" , "Battle_Efect_Spellseal_E4" , "Battle_Efect_StanCrash_E1" , "Battle_Efect_StanCrash_E2" , "Battle_Efect_StanCrash_E3" , "Battle_Efect_Thrust1" , "Battle_Efect_Thrust2" , "Battle_Efect_Thrust3" ,
            "Battle_Efect_Thrust4" , "Battle_Efect_Thrust5" , "Battle_Efect_Wall_E1" , "Battle_Efect_Water_E1" , "Battle_Efect_Water_E2" , "Battle_Efect_Water_E3" , "Battle_Efect_Whip1" , "Battle_Efect_Whip2" , "Battle_Efect_Whip3" , "Battle_Efect_Whip4" ,
            "Battle_Efect_Wind1" , "Battle_Efect_Wind2" , "Battle_Efect_Wind3" , "Battle_Efect_Wind_E1" , "Battle_Efect_Wind_E2" , "Battle_Efect_Wind_E3"
        };

        m_nBtlTgt = new int[10];

        // ResBuf has six slots, the same count as the character arrays above.
        ResBuf = new RBuf[6];

        //---------------------------------------------------------------------------------
        //                                        XML領域
        m_stEneMsg = new string[4];
        // m_stEneMsg (4 slots) and m_nCmnt (10 slots) are both string arrays whose slots start as
        // null.
        m_nCmnt = new string[10];

        // 脱獄判定用保持値
        m_stPass_ex = string.Empty;
        // Together with m_stPass_ex above, this starts as string.Empty rather than null.
        m_stPass_st = string.Empty;

        //---------------------------------------------------------------------------------

        m_stVDownErr = "";
        // Two fixed video file names, one ending in "_ENG", are set here. m_stVDown_nm starts
        // empty and is not set to either of them in this constructor. m_stVDownErr also starts as
        // an empty string.
        m_stVDown_nm_e = "OP_TR_ENG.mp4";
        m_stVDown_nm_j = "OP_TR.mp4";
        m_stVDown_nm = "";

        m_nTsqr = new TSqr[TSQR_MAX]; // マルチタッチ配列座標保持用

        //---------------------------------------------------------------------------------
        //---------------------------------------- [共通領域] ----------------------------------------
        m_l_tit_len = new int[] { 98 , 94 , 214 , 146 , 139 , 93 };          //レアリティごとの文字幅-タイトル
        // The title width table has 6 entries and the item width table has 18, so an index above 5
        // is valid only for the item table. The colors below use the three-argument Color
        // constructor, which sets alpha to 1, so all seven are opaque; the integer 1 literals
        // become 1f, and the last color is white.
        m_l_itm_len = new int[] { 89 , 111 , 200 , 133 , 90 , 133 , 133 , 200 , 67 , 89 , 90 , 90 , 199 , 111 , 133 , 134 , 110 , 197 };   //レアリティごとの文字幅-アイテム

        // color
        m_stat_col = new Color[] {
            new Color(0.937f , 0.737f , 0.714f) , new Color(0.678f , 0.925f , 1) , new Color(0.969f , 0.647f , 0.635f) , new Color( 0.635f , 0.996f , 0.651f ) ,
            new Color(0.961f , 1.0f , 0.718f) , new Color(0.557f , 0.78f , 1) , new Color(1,1,1)
        };

        // 言語ごとのタイトル設定保持用
        m_stOptTxt0 = new string[] { string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty };
        // The four option text arrays have 7, 8, 11 and 2 slots. Each slot is string.Empty rather
        // than the null that plain allocation would leave.
        m_stOptTxt1 = new string[] { string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty };
        m_stOptTxt2 = new string[] { string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty };
        m_stOptTxt3 = new string[] { string.Empty , string.Empty };

        // 文字画像対応位置
        m_nWmpp = new int[] {
            28246682 , 27460138 , 19726984 , 29753749 , 0 , 0 , 15204672 , 12976448 , 11665541 , 1900952 , 15204708 , 13435122 , 4522179 , 11797121 ,
            618 , 13959689 , 17432666 , 6947364 , 39715270 , 0 , 35521087 , 28246309 , 22544601 , 18415936 , 0 , 0 , 0 , 0 , 0 , 0
        };
        //---------------------------------------- [共通領域] ----------------------------------------
        //---------------------------------------------------------------------------------


        // Shop [map]
        m_nShopTbl = new IntA[10];

        //---------------------------------------- マップ関連 ----------------------------------------
        m_nObj = new OPara[100];            // MAPオブジェクト用
        // There are 25 object names. Indices 0 and 1 both name "obj/VOID", and "obj/Ene" is at
        // index 2. m_nObj above has 100 slots, which is not tied to this count.
        objEx = new string[] {
            "obj/VOID" , "obj/VOID" , "obj/Ene" , "obj/Cube" , "obj/switch" , "obj/tobira_" , "obj/tama_" , "obj/daiza" , "obj/relief_" , "obj/sekiban" , "obj/takara_" ,
            "obj/kousi" , "obj/books" , "obj/pict" , "obj/chandle" , "obj/block_" , "obj/lay" , "obj/boss" , "obj/warp" , "obj/crystal_" , "obj/crs_sw" ,
            "obj/heal" , "obj/mv" , "obj/c_ast" , "obj/Brinder"
        };

        // Map names are listed sixteen per row in "NN_MM" form, but the order is not purely
        // ascending. "99_00" and "99_01" sit between the 07 and 08 groups, and the 12 group comes
        // before the 11 group. Some names appear more than once: "07_12" to "07_14" twice each,
        // "17_01" five times and "17_03" four times. So several indices lead to the same name, and
        // a name cannot be turned back into a single index.
        mapEx = new string[] {
            "00_00" , "00_01" , "00_02" , "00_03" , "01_00" , "01_01" , "01_02" , "01_03" , "01_04" , "02_00" , "02_01" , "02_02" , "02_03" , "02_04" , "02_05" , "02_06" ,
            "02_07" , "02_08" , "03_00" , "03_01" , "03_02" , "03_03" , "03_04" , "04_00" , "04_01" , "04_02" , "04_03" , "04_04" , "04_05" , "04_06" , "04_07" , "05_00" ,
            "05_01" , "05_02" , "05_03" , "05_04" , "05_05" , "05_06" , "05_07" , "05_08" , "05_09" , "05_10" , "06_00" , "06_01" , "06_02" , "06_03" , "06_04" , "06_05" ,
            "06_06" , "06_07" , "07_00" , "07_01" , "07_02" , "07_03" , "07_04" , "07_05" , "07_06" , "07_07" , "07_08" , "07_09" , "07_10" , "07_11" , "07_12" , "07_13" ,
            "07_14" , "07_15" , "07_16" , "07_17" , "07_18" , "07_19" , "07_20" , "07_21" , "07_12" , "07_13" , "07_14" , "07_22" , "99_00" , "99_01" , "08_00" , "08_01" ,
            "08_02" , "08_03" , "08_04" , "08_05" , "08_06" , "08_07" , "08_08" , "08_09" , "08_10" , "08_11" , "08_12" , "08_13" , "08_14" , "08_15" , "08_16" , "08_17" ,
            "09_00" , "09_01" , "09_02" , "09_03" , "09_04" , "09_05" , "09_06" , "09_07" , "09_08" , "09_09" , "09_10" , "10_00" , "10_01" , "10_02" , "10_03" , "10_04" ,
            "10_05" , "10_06" , "10_07" , "10_08" , "10_09" , "10_10" , "10_11" , "10_12" , "10_13" , "10_14" , "10_15" , "10_16" , "10_17" , "10_18" , "10_19" , "10_20" ,
            "10_21" , "12_00" , "12_01" , "12_02" , "12_03" , "12_04" , "12_05" , "12_06" , "12_07" , "12_08" , "12_09" , "12_10" , "12_11" , "11_00" , "11_01" , "11_02" ,
            "11_03" , "11_04" , "11_05" , "11_06" , "11_07" , "11_08" , "11_09" , "11_10" , "11_11" , "11_12" , "11_13" , "13_00" , "13_01" , "13_02" , "13_03" , "13_04" ,
            "13_05" , "13_06" , "13_07" , "13_08" , "13_09" , "13_10" , "13_11" , "14_00" , "14_01" , "14_02" , "14_03" , "14_04" , "14_05" , "14_06" , "14_07" , "14_08" ,
            "14_09" , "14_10" , "14_11" , "14_12" , "14_13" , "14_14" , "14_15" , "15_00" , "15_01" , "15_02" , "15_03" , "15_04" , "15_05" , "15_06" , "15_07" , "15_08" ,
            "15_09" , "16_00" , "16_01" , "16_02" , "16_03" , "16_04" , "16_05" , "16_06" , "16_07" , "16_08" , "16_09" , "16_10" , "17_00" , "17_01" , "17_01" , "17_01" ,
            "17_01" , "17_01" , "17_02" , "17_03" , "17_03" , "17_03" , "17_03" , "17_04" , "17_05"
        };
        // There are 18 entries, and "03" and "11" each take two slots. Because of that, each
        // number after 03 sits one index higher than itself, and each after 11 sits two higher;
        // for example, "12" is at index 14. "NO" is last, at 17.
        bmapEx = new string[] {
          "00" , "01" , "02" , "03_1" , "03_2" , "04" , "05" , "06" , "07" , "08" , "09" , "10" , "11_1" , "11_2" , "12" , "13" , "14" , "NO"
        };
        // There are 250 trigger slots. These start at default values, like every plain allocation
        // in this constructor.
        m_nTrg = new Trg[250];
        m_nNowObjectNo = -1;
        // Both entries start at -1.
        m_byMsgCharaNo = new int[] { -1 , -1 };
        m_stMsg = new string[9];
        m_bMsgNotClean = true;
        // m_nScriptEntry and m_byScriptData each have two slots, so the index 0 or 1 fits both
        // arrays.
        m_nScriptEntry = new IntA[2];
        m_byScriptData = new ByteA[2];
        // A 1536-byte buffer, zero-filled at allocation; writing past index 1535 throws.
        str_buf = new byte[1536];
        m_byMsgBack = -1;
        m_nFieldSoundID = -1;

        // 画面効果パラメータ用
        m_nWipeParam = new WipePara();

        // m_nWipeParam above and m_nScr are each created once here, as single objects rather than
        // arrays.
        m_nScr = new ScrPara();

        m_nMapNo = -1;
        m_nML_o = -1;
        m_nML_dl = 10;
        // The four-argument Color sets alpha to 0.45, so unlike the status colors above, this
        // color is partly transparent.
        mmCol = new Color( 0.4f , 1.0f , 1.0f , 0.45f );
        // m_fMsgT, like m_nMapNo and m_nML_o above, starts at -1, while m_nML_dl starts at 10.
        m_fMsgT = -1;
        //---------------------------------------- マップ関連 ----------------------------------------

        /////////////////// UnityIAP　関連
        m_nPay = new PPara[TSQR_MAX];
        // m_nPayUL has two slots. m_nPay above takes its length from TSQR_MAX, as the multi-touch
        // arrays do.
        m_nPayUL = new IntA[2];
        // PAY_STR begins with a space, so text built as a number followed by it reads like "600
        // TRP".
        PAY_STR = " TRP";
        // PayPointList and PayPointDol each have four entries, matched by index. For example,
        // index 2 pairs 1250 with "￥ 1,080". The price strings are fixed display text; nothing
        // here formats them from a number.
        PayPointList = new int[] { 100 , 600 , 1250 , 2600 };
        // In the ga_id list below, each entry is comma-separated text. Indices 0 to 4, 10 and 11
        // end with a comma or an underscore, so their last field is open, while the entries from
        // index 12 ("chapter000,1") onward each end with a number. Two item names are written with
        // a full-width ｖ, which an ASCII search for "Lv" would not match.
        PayPointDol = new string[] { "￥ 108" , "￥ 540" , "￥ 1,080", "￥ 2,160"};
        ga_id = new string[] { //アナリティクス送信用配列
            "TearsRevolude_kakin,buy," ,
            "TearsRevolude_kakin,BattleContinue,EneNum_" ,
            "TearsRevolude_progress,clear,",
            "TearsRevolude_option,select_TextOption,",
            "TearsRevolude_option,select_KeyOption,",
            "TearsRevolude_review,tap_reviewButton,menu_review_button,1",
            "TearsRevolude_review,tap_reviewButton,InGame_review_button,1",
            "TearsRevolude_facebook,show_facebookGuideScreen,facebook_button,1",
            "TearsRevolude_facebook,tap_facebookpageButton,facebook_link,1",
            "TearsRevolude_kakin,show_shopScreen,menu,1",
            "TearsRevolude_version,send_versionName,",
            "TearsRevolude_difficulty,select_Level," ,
            "chapter000,1",
            "chapter001,1",
            "chapter002,1",
            "chapter003,1",
            "chapter004,1",
            "chapter005,1",
            "chapter006,1",
            "chapter007,1",
            "chapter008,1",
            "chapter009,1",
            "chapter010,1",
            "chapter011,2",
            "chapter012,3",
            "chapter013,4",
            "Ending,5",
            "UraBOSS,6",
            "Togijo_1,7",
            "Togijo_2,8",
            "Togijo_3,9",
            "TextInstant,1",
            "TextNomal,1",
            "KeyOn,1",
            "KeyOff,1",
            "Easy,1",
            "Normal,1",
            "Hard,1",
            "Chaotic,1",
            "Dungeon1,1",
            "Dungeon2,1",
            "PlusGold,1",
            "item_HpMpStatusCure,5",//Iガイド
            "item_ParaUp_HP,5",
            "item_ParaUp_MP,5",
            "item_ParaUp_ATK,5",
            "item_ParaUp_MAG,5",
            "item_ParaUp_SPD,5",
            "item_BattleContinue,1",
            "item_ForEquipLｖUp,1",
            "item_ForSlotLｖUp,1",
            "Acce_GuardStatus,1",
            "Acce_GoldUp,1",
            "Acce_SkillExpUp,1",
            "JEM_Tate,1",
            "JEM_Senko,1",
            "JEM_Taiyo,1",
            "JEM_Tsuki,1",
            "JEM_Hoshi,1",
            "JEM_Kagerou,1",
            "JEM_Seigi,1",
            "JEM_Yukan,1",
            "JEM_Gen-ei,1",
            "JEM_Keikai,1",
            "JEM_Inori,1",
            "JEM_Enrei,1",
            "JEM_Suirei,1",
            "JEM_Chirei,1",
            "JEM_Furei,1",
            "JEM_Akatsuki,1",
            "JEM_Tasogare,1",
            "JEM_Kakusei,1",
            "JEM_Jiai,1",
            "JEM_Buyu,1",
            "JEM_Toushin,1",
            "JEM_Kenja,1",
            "JEM_Seirei,1",
            "item_SpGageUP,3",//Iガイド
            "Acce_GuardFire,1",//アクセサリガイド
            "Acce_GuardWater,1",
            "Acce_GuardEarth,1",
            "Acce_GuardWind,1"//アクセサリガイド
        };
    }
}

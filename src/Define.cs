/*
 * Gathers the game's shared constants and enums: screen and message-window positions, save file
 * paths, and bit-flag sets for trains, scripts, options, the manager and CPUs. It also holds
 * shader property id slots and script command codes. SearchOrg, SearchMusicType and SearchStory
 * turn a name back into its enum member and fall back to the enum's max member when nothing
 * matches. Flg, Int2Byte and Byte2Int pack four bytes into 32 bits and back, lowest byte first.
 * The CMD_CTRL codes are taken from ScriptCmd, so renumbering ScriptCmd changes them as well.
 */
using UnityEngine;

public class Define
{
  public const int PAD_MAX = 2;
  /// <summary>
  /// Members run from SS = 0 up to Max = 7. Max is both the loop bound and the not-found result of
  /// SearchMusicType, so new types belong before it.
  /// </summary>
  public enum MusicType {
    SS,LS,BS,CS,RS,Menu,Other,Max
  }
  /// <summary>
  /// The menu and battle message-window positions share Y = -440 and differ only in X, 0 against
  /// -350.
  /// </summary>
  public const float MsgWnd_MenuPos_X = 0;
  public const float MsgWnd_MenuPos_Y = -440f;
  public const float MsgWnd_BtlPos_X = -350f;
  public const float MsgWnd_BtlPos_Y = -440f;
  public const float MSGWnd_BtlOffset_X = -590f;
  public const float MSGWnd_BtlOffset_Y = 75f;
  public const int HURIKO_RAILCHK_CNT = 8;
  public const int MAX_TF = 2;
  public const int MAX_TRAIN_SPEED_SCRIPT = 7;
  public const int MAX_BUFF_POS = 2;
  /// <summary>
  /// A float, so divisions by it keep fractions: 30 / FRAME_RATE gives 0.5, not 0.
  /// </summary>
  public const float FRAME_RATE = 60f;
  public const string DL_URL = "http://download.example/d5/";
  /// <summary>
  /// A bare name with no extension, unlike the save paths below.
  /// </summary>
  public const string FILELISTNAME = "file_list";
	public const string APP_VER = "0.99"; // アプリバージョン
	/// <summary>
	/// Includes the leading dot, so joining it to a file name needs no separator.
	/// </summary>
	public const string BundleExp = ".den";
  //=========================================================================
  //画面サイズ
  public const float ScreenX = 1920;
  public const float ScreenY = 1080;
  /// <summary>
  /// The half sizes are literals (960 = 1920 / 2 and 540 = 1080 / 2), so changing ScreenX or
  /// ScreenY means changing these as well.
  /// </summary>
  public const float ScreenX_Half = 960f;
  public const float ScreenY_Half = 540f;
  /// <summary>
  /// These are instance fields, not const or static, so each new Define looks the layer up by name.
  /// LayerMask.NameToLayer gives -1 when no layer has that name.
  /// </summary>
  public int RAILEVENT_LAYER = LayerMask.NameToLayer("Ignore Raycast");
  public int FADE_LAYER = LayerMask.NameToLayer("TransparentFX");

  //車体が平行に戻る時間・・0.5/60秒
  public const float SPEARK_TIME = 30f;
  public const float SPAERK_PARAM = 8f;

  //最大ばんく
  public const float MAX_BANK = 15f;
  /// <summary>
  /// MIN_BANK mirrors MAX_BANK, giving a range from -15 to 15.
  /// </summary>
  public const float MIN_BANK = -15f;

  //エフェクト位置誤差値
  public const float FIT_FIRE_FRAME = 0.5f;
  public const float CPU_WAIT_FRAME = 0.1f;//60分の0.1秒後にコリジョン判定
  public const float ChkFireStop = 0.1f;   //何秒でやめるかどうかチェック
  public const float ClashTime = 0.5f;
  public const float DRIFT2_FIRE_FRAME = 0.5f;

  //=========================================================================
  //保存パス
  public const string InGamePath = "/Demo_GameData/";
  public const string SavePath = "/SystemSS.dat";
  public const string SaveOptionPath = "/Option.dat";
  public const string MusicSavePath = "/MusicList.dat";
  public const string KeySavePath = "/Keyconfig.dat";
  public const string ScreenShotPath = "/ScreenShot/";
  public const string RecordPath = "/Record/";
  /// <summary>
  /// Alone among these paths, DiskInfoPath starts without a slash.
  /// </summary>
  public const string DiskInfoPath = "disk_info_ss.bin";

  //=========================================================================
  //名前から検索
  public static eOrg SearchOrg(string str) {
    // This is a lookup over enum names, and the match is case-sensitive. No match returns
    // SelectMax. ShowMax is never tried, because it is 11 and shares Pano's value, and the loop
    // stops below SelectMax.
    if ( str != null && str != "ShowMax" && System.Enum.IsDefined(typeof(eOrg), str) ) return (eOrg)System.Enum.Parse(typeof(eOrg), str);
    // Reached only when the first test fails. Null never matches here, because string
    // CompareTo(null) returns 1.
    for( int i = 0; i < (int)eOrg.SelectMax; ++i ) {
      var org = (eOrg)i;
      if ( org.ToString().CompareTo(str) == 0 ) return org;
    }
    return eOrg.SelectMax;
  }
  /// <summary>
  /// Tries each member below Max by its name, so "BS" gives BS (2); null, an unknown name and "Max"
  /// itself all return Max.
  /// </summary>
  public static MusicType SearchMusicType(string str) {
    for( int i = 0; i < (int)MusicType.Max; ++i ) {
      var type = (MusicType)i;
      if ( type.ToString().CompareTo(str) == 0 ) return type;
    }
    return MusicType.Max;
  }
  /// <summary>
  /// The same name search over eHX200 = 0 to eTQ8500Last = 6; null or an unknown name gives
  /// eStoryMax (7).
  /// </summary>
  public static eStory SearchStory(string str) {
    for( int i = 0; i < (int)eStory.eStoryMax; ++i ) {
      var story = (eStory)i;
      if ( story.ToString().CompareTo(str) == 0 ) return story;
    }
    return eStory.eStoryMax;
  }
  //=========================================================================
  //フラグ変換
  public static uint Flg(byte flg1,byte flg2,byte flg3,byte flg4) {
    return flg1 + ((uint)flg2 << 8) + ((uint)flg3 << 16) + ((uint)flg4 << 24);
  }
  /// <summary>
  /// Undoes the packing overload: 0x04030201 splits back into flg1 = 0x01 up to flg4 = 0x04.
  /// </summary>
  public static void Flg(uint flg,ref byte flg1,ref byte flg2,ref byte flg3,ref byte flg4) {
    flg4 = (byte)((flg >> 24) & 0xff);
    flg3 = (byte)((flg >> 16) & 0xff);
    flg2 = (byte)((flg >> 8) & 0xff);
    flg1 = (byte)(flg & 0xff);
  }
  /// <summary>
  /// Uses the same low-byte-first order for a signed int; -1 gives four 0xff bytes, since every
  /// byte is masked after the shift.
  /// </summary>
  public static byte[] Int2Byte(int flg) {
    return new byte[] { (byte)(flg & 0xff), (byte)((flg >> 8) & 0xff), (byte)((flg >> 16) & 0xff), (byte)((flg >> 24) & 0xff) };
  }
  /// <summary>
  /// Only the first four bytes are read and any further ones are ignored. A null or shorter array
  /// logs an error and returns 0.
  /// </summary>
  public static int Byte2Int(byte[] p) {
    if ( p == null || p.Length < 4 ) {
      Debug.LogError("Byte2Int Err!!");
      return 0;
    }
    // Shifting p[3] by 24 sets the sign bit when that byte is 0x80 or more, so {0x00, 0x00, 0x00,
    // 0x80} gives int.MinValue, which is what Int2Byte writes for that value.
    return p[0] + (p[1] << 8) + (p[2] << 16) + (p[3] << 24);
  }

  /// <summary>
  /// eStoryMax ends the list as both count and not-found marker, so a new story inserted before it
  /// keeps SearchStory's loop bound right.
  /// </summary>
  public enum eStory { eHX200,eE233,eTQ5050,eTQ5000,eTQ300,eTQ8500,eTQ8500Last,eStoryMax }
  /// <summary>
  /// Members count from 0 to 31 in order and eRF_MAX is 32. The lower-case rail_flg_12, rail_flg_13
  /// and rail_flg_27 hold their places, and removing one would shift every later value.
  /// </summary>
  public enum eRailFlg {
    RAIL_FLG_NO_DRIFT,pRAIL_FLG_BRIDGE,RAIL_FLG_LAST00,RAIL_FLG_LAST01,RAIL_FLG_LAST_POS,RAIL_FLG_TURN,RAIL_FLG_DRIFT_FLY,RAIL_FLG_HUMIKIRI,
    RAIL_FLG_1W_DRIFT_L,RAIL_FLG_1W_DRIFT_R,RAIL_FLG_1W_RET_DRIFT,RAIL_FLG_HUKURO_ONLY,rail_flg_12,rail_flg_13,RAIL_FLG_OTHER_RAIL,RAIL_FLG_CLASH_CAM,
    RAIL_FLG_L_RG,RAIL_FLG_R_RG,RAIL_FLG_DOSAN_R,RAIL_FLG_DOSAN_L,RAIL_FLG_NO_DRAW,RAIL_FLG_ONEWHEEL_L,RAIL_FLG_ONEWHEEL_R,RAIL_FLG_ONEWHEEL_FLY,
    RAIL_FLG_L_DRIFT,RAIL_FLG_R_DRIFT,RAIL_FLG_RET_DRIFT,rail_flg_27,RAIL_FLG_R_RUN,RAIL_FLG_L_RUN,RAIL_FLG_CHANGEPOS,RAIL_FLG_DISABLE,eRF_MAX
  }

  /// <summary>
  /// Hatena = -1 comes first, so GetTrain is 0 and MenuMsg is 2; CustomMusicWnd casts MenuMsg to
  /// int for SearchSysMsgString.
  /// </summary>
  public enum eSysMsgType {
    Hatena = -1,
    GetTrain,
    OpenStory,
    MenuMsg,
    LED_Main,
    LED_Sub,
    BookName,
    PlayMsg
  }
  /// <summary>
  /// The plain members count from H2000 = 0 to MIZ1000 = 33, so SelectMax is 34. The members after
  /// it take explicit values and add no new numbers.
  /// </summary>
  public enum eOrg {
    H2000,X200,H4050,H7011,E233,H8200,TQ5050,TQ5000,TQ9001,TQ300,TQ8500,
    Pano,Mu2000,T50000,T200,DRC,H2800,H9000,KQ21XX,JR2000,Rapit,K8000,
	Arban21000R,H8008,KQ2199,H2300,JR223,K800,H7001,K80,Yuri,AE86,Deki,MIZ1000,SelectMax,
    /// <summary>
    /// ShowMax shares the value 11 with Pano, so ToString on either may give either name.
    /// </summary>
    ShowMax=11,
    // SaveData ignores orgs from EURO up and loops below NUM; both sit on SelectMax so it does not move.
    EURO=SelectMax,
    NUM=SelectMax
  }
  /// <summary>
  /// eTop = 0 through eFree = 4, in the order listed.
  /// </summary>
  public enum eCamPos {
    eTop,eUp,eFront,eDriver,eFree
  }
  public enum eEventType {
    Player,CPU,Fast,Goal,GoalEvent,FreeRunFastEvent
  }

  /// <summary>
  /// Explicit starts split the values into three runs: RainStop = 0 to SoundStart = 5, ToUnder = 10
  /// and FromUnder = 11, and CityPos = 100 to MountPos = 102. Numbers in the gaps, such as 6 or 50,
  /// name no member.
  /// </summary>
  public enum eBtlEventType {
    RainStop,
    RainStart,
    WiperStart,
    WiperStop,
    SoundStop,
    SoundStart,
    ToUnder = 10,
    FromUnder,
    CityPos = 100,
    CityScale,
    MountPos,
  }

  /// <summary>
  /// TrainJump = 10 is the only member, so the enum's default value 0 has no name.
  /// </summary>
  public enum eDosan {
    TrainJump = 10,
  }

  public enum eKoukoku {
    e2x1,e1x2,e1x1
  }

  /// <summary>
  /// eTP_Err = 3 comes last, after the three positions 0 to 2.
  /// </summary>
  public enum eTrainBtlPos {
    eTP_TOP,
    eTP_Btm,
    eTP_Near,
    eTP_Err
  }

  /// <summary>
  /// Eighteen members run from eCPU_NORM = 0 to eCPU_BREAKE_BTM = 17, none with an explicit value,
  /// so inserting one renumbers every member after it.
  /// </summary>
  public enum eCPU {
    eCPU_NORM,
    eCPU_TOP,
    eCPU_W,
    eCPU_BTM,
    eCPU_RYOSUKE_BTM,
    eCPU_RYOSUKE_TOP,
    eCPU_PLAYER,
    eCPU_LENGTH_TOP,
    eCPU_LENGTH_BTM,
    eCPU_BREAKE_TOP,
    eCPU_TOP_AND_SPEED,
    eCPU_BTM_AND_SPEED,
    eCPU_LENGTH_TOP_SPEED,
    eCPU_LENGTH_BTM_SPEED,
    eCPU_PLAYER_LINE,
    eCPU_MY_LINE,
    eCPU_BTM_AND_ATK,
    eCPU_BREAKE_BTM
  }

  public enum ePlayerNo {
    p1P
  }
  // FADE_INOUT's param0: FT_FADE_IN fades in, anything else fades out
  public enum eFADE_TYPE {
    FT_FADE_IN
  }
  // Indexes into a script command's params: MOVE_TRAIN, WAIT_PLAY_SE, ADD_POINT, IF_POINT
  public enum CMT { TrainNo, RailNo, BoneNo }
  /// <summary>
  /// Respons = 4 is the only named index for WAIT_PLAY_SE, so that command's params 0 to 3 have no
  /// name here.
  /// </summary>
  public enum CWP { Respons = 4 }
  /// <summary>
  /// point = 0, the first param of ADD_POINT.
  /// </summary>
  public enum AP { point }
  /// <summary>
  /// The params of IF_POINT are sno = 0, chk = 1, hit = 2 and mis = 3.
  /// </summary>
  public enum IP { sno, chk, hit, mis }

  #region shader
  /// <summary>
  /// These ids are static and start at -1, so all code shares one id per property and reads -1
  /// until some code assigns it.
  /// </summary>
  public static int Shader_Per = -1;
  public static int Shader_MainTex = -1;                //テクスチャ
  public static int Shader_MaskTex = -1;                //テクスチャ
  public static int Shader_Color = -1;
  public static int Shader_AlphaColor = -1;
  public static int Shader_Noise = -1;
  public static int Shader_BlockNoise = -1;
  public static int Shader_Gritch = -1;
  public static int Shader_EffTime = -1;
  public static int Shader_EmissionColor = -1;
  public static int Shader_SpeColor = -1;
  public static int Shader_EmissionMap = -1;
  public static int Shader_RenderTex = -1;
  public static int Shader_TexPos = -1;
  
  public static int Shader_TintColor = -1;
  public static int Shader_Cutoff = -1;
  public static int Shader_Glossiness = -1;
  public static int Shader_BumpMap = -1; 
  public static int Shader_BumpScale = -1; 
  public static int Shader_Cull = -1; 
  public static int Shader_SrcBlend = -1; 
  public static int Shader_DstBlend = -1; 
  public static int Shader_ZWrite = -1;
  public static int Shader_DissolveMaskInvert = -1;
  public static int Shader_DissolveMaskBoundsMin = -1;
  public static int Shader_DissolveMaskBoundsMax = -1; 
  public static int Shader_DissolveMaskTRS = -1; 
  /// <summary>
  /// RGBSplitSize starts at -1 with the ids above, though its name lacks the Shader_ prefix.
  /// </summary>
  public static int RGBSplitSize = -1;
  #endregion

  /// <summary>
  /// PAD_1 and PAD_2 are bits 4 and 5 and the CPU pair is bits 20 and 21, so a player bit and a CPU
  /// bit can share one uint. PAD_NON is 0, with no bit set.
  /// </summary>
  public const uint PAD_NON = 0;
  public const uint PAD_1 =0x10;
  public const uint PAD_2 = 0x20;
  public const uint PAD_CPU_1 = 0x100000;
  public const uint PAD_CPU_2 = 0x200000;

  #region TRAIN_PARAM
  //瞬間ドリフトフラグ
  public const uint TRAIN_PARAM_NONE =		0;			//None
  /// <summary>
  /// Each value is one bit, so a uint can hold any mix of them, and the hex number after × in the
  /// comments is the value. Bits 3, 7, 9, 11, 12 and 31 have no name here, and FRONT_STOP at
  /// 0x40000000 is the highest.
  /// </summary>
  public const uint TRAIN_PARAM_BOOST =	0x00000001;			//× 1 Boost
  public const uint TRAIN_PARAM_BREAKE =	0x00000002;		//× 2 Breake
  public const uint TRAIN_PARAM_SP_BREAKE =	0x00000004;	//× 4 SPBreake
  public const uint TRAIN_PARAM_CLASH =	0x00000010;			//×10 ClashMode
  public const uint TRAIN_PARAM_TOP_OUTRUN =	0x00000020;		//×20 top outrun
  public const uint TRAIN_PARAM_OTHER_OUTRUN = 0x00000040;	//×40 other outrun
  public const uint TRAIN_PARAM_OUT =			0x00000100;	//×100 Out
  public const uint TRAIN_PARAM_BRIDGE_TOP =	0x00000400;	//×400 ブリッジ上部（画面奥窓撃ち抜き）
  public const uint TRAIN_PARAM_SC_FIRE =	0x00002000;		//×2000 SC FIRE
  public const uint TRAIN_PARAM_SLEEP =		0x00004000;			//×4000 傾き無
  public const uint TRAIN_PARAM_SC_KUTEN =	0x00008000;		//×8000 SC
  public const uint TRAIN_PARAM_SC_STOP =	0x00010000;		//×10000 SASHI
  public const uint TRAIN_PARAM_SC_GO =		0x00020000;			//×20000 HIKI
  public const uint TRAIN_PARAM_L_HAKO =	0x00040000;		//×40000 箱根ロング左
  public const uint TRAIN_PARAM_R_HAKO =	0x00080000;		//×80000 箱根ロング右
  public const uint TRAIN_PARAM_DRIFT2 =	0x00100000;		//フラグを操作してドリフトさせる
  public const uint TRAIN_PARAM_ONE_DRIFT_FALSE =	0x00200000;	//片輪ドリフト禁止（必ず脱線）
  public const uint TRAIN_PARAM_BACK =	0x00400000;			//バック
  public const uint TRAIN_PARAM_ALL_FIT =	 0x00800000;		//全会い
  public const uint TRAIN_PARAM_ENGINE =	 0x01000000;	//編成駅間エンジン音
  public const uint TRAIN_PARAM_TARBIN =	 0x02000000;	//特別なたーびん音
  public const uint TRAIN_PARAM_TRUE_OUT =	 0x04000000;	//本気で脱線開始
  public const uint TRAIN_PARAM_RETURN =	 0x08000000;	//帰還
  public const uint TRAIN_PARAM_BRINDATK =	 0x10000000;	//ブリンダO攻撃?
  public const uint TRAIN_PARAM_SOFT_ATK =	 0x20000000;	//やさしいクラッシュ
  public const uint TRAIN_PARAM_FRONT_STOP =	 0x40000000;	//問答無用にアウト
  #endregion
  #region trainflg
  /// <summary>
  /// The only rail-flag constant here, with 0 meaning no bit set.
  /// </summary>
  public const uint RAIL_FLG_NONE    = 0;
  #endregion
  #region COMIC_SCRIPT_FLG
  /// <summary>
  /// One bit each again, with 0x0004 skipped. The binary comments show two bytes, then three from
  /// COMIC_QUICK_SAVE_FLG on.
  /// </summary>
  public const uint COMIC_SCRIPT_FLG_NONE =			0x0000;		//00000000 00000000
  public const uint COMIC_SCRIPT_FLG_START =		0x0001;		//00000000 00000001	開始スクリプト
  public const uint COMIC_SCRIPT_FLG_END =			0x0002;		//00000000 00000010	終了スクリプト
  public const uint COMIC_SCRIPT_FLG_CAM_CTRL =		0x0008;		//00000000 00001000	カメラ操作スクリプト（マニュアル)
  public const uint COMIC_SCRIPT_FLG_SKIP_OK =		0x0010;		//00000000 00010000 ショートカットスクリプト・・を実行するまで止めない
  /// <summary>
  /// The speed-script bits are not contiguous: 1 is at 0x20, 2 at 0x80, 3 at 0x200, 4 at 0x8000,
  /// and 5 to 7 at 0x20000 to 0x80000. So no single shift turns a script number into its bit.
  /// </summary>
  public const uint COMIC_TRAIN_SPEED_SCRIPT_1 =	0x0020;		//00000000 00100000 TRAINの速度を変えるスクリプト０
  public const uint COMIC_TRAIN_FIRE =				0x0040;		//00000000 01000000 TRAINF発火フラグ
  public const uint COMIC_TRAIN_SPEED_SCRIPT_2 =	0x0080;		//00000000 10000000 TRAINの速度を変えるスクリプト０
  public const uint COMIC_TRAIN_FIRE_2 =			0x0100;		//00000001 00000000 TRAINF発火フラグ
  public const uint COMIC_TRAIN_SPEED_SCRIPT_3 =	0x0200;		//00000010 00000000 TRAINの速度を変えるスクリプト
  public const uint COMIC_SCRIPT_FLG_NO_RELEASE =	0x0400;		//00000100 00000000	リリースカウントを起動しない
  public const uint COMIC_SCRIPT_FLG_TITLE_MODE =	0x0800;		//00001000 00000000	OPスクリプト
  public const uint COMIC_SCRIPT_FLG_SET_RELEASE =	0x1000;		//00010000 00000000	リリースカウントを操作
  public const uint COMIC_SCRIPT_FLG_D2_SC_CAM =	0x2000;		//00100000 00000000	D2OP用SCカメラモード
  public const uint COMIC_SCRIPT_FLG_SKIP_ALL =		0x4000;		//01000000 00000000 SKIPVOICEとは違い、基本音常時ON
  public const uint COMIC_TRAIN_SPEED_SCRIPT_4 =	0x8000;		//10000000 00000000 TRAINの速度を変えるスクリプト

  public const uint COMIC_QUICK_SAVE_FLG =			0x10000;	//00000001 00000000 00000000 QUICK保存
  public const uint COMIC_TRAIN_SPEED_SCRIPT_5 =	0x20000;	//00000010 00000000 00000000 TRAINの速度を変えるスクリプト
  public const uint COMIC_TRAIN_SPEED_SCRIPT_6 =	0x40000;	//00000100 00000000 00000000 TRAINの速度を変えるスクリプト
  public const uint COMIC_TRAIN_SPEED_SCRIPT_7 =	0x80000;	//00001000 00000000 00000000 TRAINの速度を変えるスクリプト

  /// <summary>
  /// 0x100000 is the bit just above COMIC_TRAIN_SPEED_SCRIPT_7 at 0x80000, the highest flag in this
  /// group.
  /// </summary>
  public const uint COMIC_SCRIPT_FLG_OFFSET =	0x100000;	//00010000 00000000 00000000
  #endregion

  public const float ONETRACK_HIGHT = 0.05f;
  public const float ONETRACK_X = 4.72f;
  public const float ONETRACK_X_NALLOW = 3.55f;

  public const int MAX_RAILFLG = 1;
  public const int MAX_BTL_POINT_CNT = 3;
  public const int MAX_CPU_PARAM_2ND = 5;

  #region オプション
  /// <summary>
  /// These are bits 0 to 7 in order, so every option fits in the low byte.
  /// </summary>
  public const uint OPTION_LIGHTEFFECT       = 0x00000001;		//ライトエフェクトオン
	public const uint OPTION_RAIN              = 0x00000002;		//雨OF
  public const uint OPTION_REF               = 0x00000004;		//レフレクションOF
  public const uint OPTION_LS_MUSIC          = 0x00000008;		//LS
  public const uint OPTION_BS_MUSIC          = 0x00000010;		//BS
  public const uint OPTION_CS_MUSIC          = 0x00000020;		//CS
  public const uint OPTION_RS_MUSIC          = 0x00000040;		//RS
  public const uint OPTION_OP_TRAIN          = 0x00000080;		//OP曲を就職試験駅周辺曲に変更
  // The names SaveData uses for the bits above (Option.dat holds them)
  public static class eOption {
    public const uint eStar       = OPTION_LIGHTEFFECT;
    public const uint eRain       = OPTION_RAIN;
    public const uint eWaterRef   = OPTION_REF;
    public const uint eLSMusic    = OPTION_LS_MUSIC;
    public const uint eBSMusic    = OPTION_BS_MUSIC;
    public const uint eCSMusic    = OPTION_CS_MUSIC;
    public const uint eRSMusic    = OPTION_RS_MUSIC;
    /// <summary>
    /// eEnemyRand carries OPTION_OP_TRAIN's bit, 0x80, the highest option.
    /// </summary>
    public const uint eEnemyRand  = OPTION_OP_TRAIN;
  }
  #endregion
  #region MGR_FLG
  //管理フラグ
  public const uint MGR_FLG_NONE                = 0x00000000;
  /// <summary>
  /// Bits 0 to 4 run in order, then MGR_FLG_TRAIN_IN sits alone at bit 15 (0x8000); bits 5 to 14
  /// have no name here.
  /// </summary>
  public const uint MGR_FLG_RAIN                = 0x00000001;		//雨
  public const uint MGR_FLG_RACE_START          = 0x00000002;		//レースをはじめるフラグ
  public const uint MGR_FLG_CPU_DRIFT_CHK       = 0x00000004;		//CPUの遅延クラッシュ回避
  public const uint MGR_FLG_NONE_GOAL           = 0x00000008;		//ゴール無
  public const uint MGR_FLG_RACE_END            = 0x00000010;		//終了フラグ
  public const uint MGR_FLG_TRAIN_IN            = 0x00008000;		//TRAIN入場
  #endregion

  #region cpu script flg
  /// <summary>
  /// Bits 0 to 6 run in order, 0x01 to 0x40. CPU_FLG_NONE is 0, a value with none of them set.
  /// </summary>
  public const uint CPU_FLG_NONE        = 0;  //AIスルー
  public const uint CPU_FLG_NO_OUTRUN   = 0x01;  //脱線ビット
  public const uint CPU_FLG_LEFT_LINE   = 0x02;  //常にプレイヤー左行き
  public const uint CPU_FLG_RIGHT_LINE  = 0x04;  //常にプレイヤー右行き
  public const uint CPU_FLG_BREAKE          = 0x08;	//プレイヤーがブレーキを賭けたら　プレイヤーに並走
  public const uint CPU_FLG_SCRIPT_SPEED    = 0x10;	//スクリプトで駅間速度設定する。
  public const uint CPU_FLG_PLAYER_LINE     = 0x20;		//プレイヤーと競うように走る
  public const uint CPU_FLG_MY_LINE         = 0x40;			//予定線路を譲り合う
  #endregion

  #region CMD_CTRL
  /// <summary>
  /// Script command codes as the comic script files hold them: each is the ScriptCmd number of the
  /// command whose case in ScriptEngine.UpDateScript handles it.
  /// </summary>
  public const int CMD_CTRL_END                            = ScriptCmd.End;
  /// <summary>
  /// A const needs a compile-time value, so each ScriptCmd member used here must be an integer
  /// constant. The CMD_CTRL name need not match the command; CMD_CTRL_STOP_ALL_BGM, for one,
  /// carries ScriptCmd.ShowGoal's value.
  /// </summary>
  public const int CMD_CTRL_BTL_START                      = ScriptCmd.RACE_START;
  public const int CMD_CTRL_BTL_END                        = ScriptCmd.RACE_END;
  public const int CMD_CTRL_CHANGE_SCENE                   = ScriptCmd.CHANGE_SCENE;
  public const int CMD_CTRL_SET_COMIC                      = ScriptCmd.SetComic;
  public const int CMD_CTRL_SET_COMIC_POS                  = ScriptCmd.ComicPos;
  public const int CMD_CTRL_SET_COMIC_ALPHA                = ScriptCmd.ComicAlpha;
  public const int CMD_CTRL_WAIT_COMIC_ANIM                = ScriptCmd.ComicWait;
  /// <summary>
  /// BLACK_IN_OUT and BLACK_OUT_IN are separate codes, Scene_to_Comic and ComicSceneStop.
  /// </summary>
  public const int CMD_CTRL_BLACK_IN_OUT                   = ScriptCmd.Scene_to_Comic;
  public const int CMD_CTRL_BG_ON_OFF                      = ScriptCmd.Fill_BG;
  public const int CMD_CTRL_BLACK_OUT_IN                   = ScriptCmd.ComicSceneStop;
  public const int CMD_CTRL_WAIT_PUSH                      = ScriptCmd.BtnWait;
  public const int CMD_CTRL_COMIC_WINDOW                   = ScriptCmd.EyeMove;
  public const int CMD_CTRL_COMIC_WINDOW_SCALE             = ScriptCmd.SetZoom;
  public const int CMD_CTRL_BG_IN_OUT                      = ScriptCmd.BG_Alpha;
  public const int CMD_CTRL_WAIT_BG_IN_OUT                 = ScriptCmd.BG_Wait;
  public const int CMD_CTRL_WAIT_FRAME                     = ScriptCmd.WaitFrame;
  public const int CMD_CTRL_START_FVT                      = ScriptCmd.FTV_Play;
  public const int CMD_CTRL_WAIT_END_FVT                   = ScriptCmd.FTV_Wait;
  public const int CMD_CTRL_CLOSE_MSG_WND                  = ScriptCmd.HideMsgWnd;
  public const int CMD_CTRL_NOWAIT_STOP_FVT                = ScriptCmd.FTV_End;
  public const int CMD_CTRL_SKIP                           = ScriptCmd.SkipEventPoint;
  public const int CMD_CTRL_NO_KEY_PUSH                    = ScriptCmd.SkipEventFlg;
  public const int CMD_CTRL_WAIT_PLAY_SE                   = ScriptCmd.PlayComicSE;
  public const int CMD_CTRL_END_COMIC_SE                   = ScriptCmd.StopComicSE;
  public const int CMD_CTRL_START_ANOTHER_SCRIPT_BGM       = ScriptCmd.PlayComicBGM;
  public const int CMD_CTRL_ANOTHER_STOP_BGM               = ScriptCmd.StopComicBGM;
  public const int CMD_CTRL_ANOTHER_CHG_BGM_VOL            = ScriptCmd.VolComicBGM;
  public const int CMD_CTRL_HIDE_ALL_COMIC                 = ScriptCmd.HideALLComic;
  public const int CMD_CTRL_CHG_BGM_VOL                    = ScriptCmd.Stage_BGM_Vol;
  public const int CMD_CTRL_SET_ENE_BOSSMODE               = ScriptCmd.SET_CPU_MODE;
  /// <summary>
  /// The conditional codes come in pairs drawn from matching ScriptCmd pairs, such as CHK_LENGTH
  /// with END_CHK_LENGTH and CHK_POSTION with END_CHK_POSTION.
  /// </summary>
  public const int CMD_CTRL_IF_CPU_POS2                    = ScriptCmd.CHK_LENGTH;
  public const int CMD_CTRL_END_IF_CPU_POS2                = ScriptCmd.END_CHK_LENGTH;
  public const int CMD_CTRL_IF_CPU_POS                     = ScriptCmd.CHK_POSTION;
  public const int CMD_CTRL_END_IF_CPU_POS                 = ScriptCmd.END_CHK_POSTION;
  public const int CMD_CTRL_CHANGE_SPEED                   = ScriptCmd.CHANGE_SPEED;
  public const int CMD_CTRL_RAIN_CAM                       = ScriptCmd.CHANGE_CAM_TYPE;
  public const int CMD_CTRL_STOP_ALL_BGM                   = ScriptCmd.ShowGoal;
  public const int CMD_CTRL_CHK_WIN                        = ScriptCmd.CHK_WIN_TRAIN;
  public const int CMD_CTRL_END_CHK_WIN_LOSE               = ScriptCmd.END_CHK_WINTRAIN;
  public const int CMD_CTRL_START_TIME_LINE                = ScriptCmd.START_TIME_LINE;
  public const int CMD_CTRL_WAIT_TIME_LINE                 = ScriptCmd.WAIT_TIME_LINE;
  public const int CMD_CTRL_FADE_INOUT                     = ScriptCmd.SCREEN_FADE;
  /// <summary>
  /// Different from CMD_CTRL_CHANGE_SPEED above: that one is ScriptCmd.CHANGE_SPEED and this one is
  /// TRAIN_SPEED.
  /// </summary>
  public const int CMD_CTRL_CHG_SPEED                      = ScriptCmd.TRAIN_SPEED;
  public const int CMD_CTRL_SC_FLG_ON                      = ScriptCmd.TRAIN_FLG;
  public const int CMD_CTRL_SET_TRAIN_NORMAL_RIGHT         = ScriptCmd.R_Drift;
  public const int CMD_CTRL_SET_TRAIN_NORMAL_LEFT          = ScriptCmd.L_Drift;
  public const int CMD_CTRL_MOVE_TRAIN                     = ScriptCmd.TO_RAIL;
  public const int CMD_CTRL_SLEEP                          = ScriptCmd.SLEEP_TRAIN;
  public const int CMD_CTRL_START_SCRIPT                   = ScriptCmd.START_COMIC;
  public const int CMD_CTRL_CHK_TRAIN_SPEED_U              = ScriptCmd.CHK_TRAIN_SPEED_U;
  public const int CMD_CTRL_CHK_TRAIN_SPEED_D              = ScriptCmd.CHK_TRAIN_SPEED_D;
  public const int CMD_CTRL_END_CHK_TRAIN_SPEED_U          = ScriptCmd.END_CHK_TRAIN_SPEED_U;
  public const int CMD_CTRL_END_CHK_TRAIN_SPEED_D          = ScriptCmd.END_CHK_TRAIN_SPEED_D;
  public const int CMD_CTRL_BLUR                           = ScriptCmd.SetComic_Blur;
  public const int CMD_CTRL_CHG_BLUR                       = ScriptCmd.SetComic_Blur_Speed;
  public const int CMD_CTRL_CHK_POINT_P                    = ScriptCmd.ELSE_CHK_POINT;
  public const int CMD_CTRL_CHK_POINT_M                    = ScriptCmd.ELSE_IF_CHK_POINT;
  public const int CMD_CTRL_CHK_POINT_PM                   = ScriptCmd.END_CHK_POINT;
  public const int CMD_CTRL_SET_COMIC_SHAKE                = ScriptCmd.SHEAK_COMIC;
  /// <summary>
  /// CREAR_STORY and CLEAR_STORY are two codes, STORY_OPEN and STORY_CLEAR, despite their
  /// near-identical names.
  /// </summary>
  public const int CMD_CTRL_CREAR_STORY                    = ScriptCmd.STORY_OPEN;
  public const int CMD_CTRL_CLEAR_STORY                    = ScriptCmd.STORY_CLEAR;
  public const int CMD_CTRL_USE_TRAIN                      = ScriptCmd.CHAR_OPEN;
  public const int CMD_CTRL_SAVE                           = ScriptCmd.SAVE_GAME;
  public const int CMD_CTRL_END_CHG_SPEED                  = ScriptCmd.DIS_TRAIN_SPEED;
  public const int CMD_CTRL_END_SCRIPT                     = ScriptCmd.End_Comic;
  public const int CMD_CTRL_END_CHK_TRAIN_RAIL             = ScriptCmd.END_WAIT_RAIL;
  public const int CMD_CTRL_SET_COMIC_SCALE                = ScriptCmd.COMIC_SCALE;
  public const int CMD_CTRL_LABEL                          = ScriptCmd.FROM;
  public const int CMD_CTRL_GOTO_SCRIPT                    = ScriptCmd.GOTO;
  public const int CMD_CTRL_CHK_TRAIN_NO                   = ScriptCmd.CHK_TRAIN_TYPE;
  public const int CMD_CTRL_CHK_TRAIN_RAIL_U               = ScriptCmd.WAIT_RAIL_ONLY;
  public const int CMD_CTRL_NOWAIT_START_FVT               = ScriptCmd.FTV_NEXT_PROC;
  public const int CMD_CTRL_START_BGM                      = ScriptCmd.PLAY_STAGE_BGM;
  public const int CMD_CTRL_WAIT_SCRIPT_END                = ScriptCmd.ENDWAIT_COMIC;
  public const int CMD_CTRL_BG_COLOR                       = ScriptCmd.SET_COMIC_BG_COLOR;
  public const int CMD_CTRL_RETURN_LABEL                   = ScriptCmd.RETURN;
  public const int CMD_CTRL_SET_3D                         = ScriptCmd.STOP_3D;
  public const int CMD_CTRL_STOP_BGM                       = ScriptCmd.STOP_STAGE_BGM;
  public const int CMD_CTRL_TRAIN_UP_DOWN                  = ScriptCmd.TRAIN_UD;
  public const int CMD_CTRL_WHEEL_FIRE                     = ScriptCmd.SET_WHEEL_FIRE;
  public const int CMD_CTRL_IS_STORY                       = ScriptCmd.IS_NO_DRAMA;
  public const int CMD_CTRL_END_ALL_COMIC_SE               = ScriptCmd.STOP_COMIC_SE_ALL;
  /// <summary>
  /// Distinct from CMD_CTRL_NOWAIT_STOP_FVT: this one is FTV_END_INHERIT, that one FTV_End.
  /// </summary>
  public const int CMD_CTRL_NOWAIT_STOP_FVT2               = ScriptCmd.FTV_END_INHERIT;
  public const int CMD_CTRL_SC_TRAIN_DIR                   = ScriptCmd.TRAIN_DIR;
  public const int CMD_CTRL_IS_BTL                         = ScriptCmd.IS_BTL_MODE;
  public const int CMD_CTRL_IS_FREE_RUN                    = ScriptCmd.IS_FREE_MODE;
  public const int CMD_CTRL_WIPER_FOLD                     = ScriptCmd.STOP_WIPER;
  public const int CMD_CTRL_SC_CRASH                       = ScriptCmd.TRUE_CLASH;
  public const int CMD_CTRL_KATARIN                        = ScriptCmd.KATARIN_RUN;
  public const int CMD_CTRL_TIME_UI                        = ScriptCmd.DRAW_UI;
  public const int CMD_CTRL_STOP_SCRIPT_BGM                = ScriptCmd.STOP_SCRIPT_BGM;
  public const int CMD_CTRL_SET_CPU_BASE                   = ScriptCmd.SET_STATION_NO;
  public const int CMD_CTRL_CPU_BREAK_D                    = ScriptCmd.SET_CPU_BREAKE;
  public const int CMD_CTRL_SET_TRAIN_NORMALIZE            = ScriptCmd.Ret_One_Drift;
  public const int CMD_CTRL_SET_TRAIN_JUMP                 = ScriptCmd.TRAIN_JUMP;
  public const int CMD_CTRL_STOP_SCRIPT_BGM_TIME           = ScriptCmd.VOL_SCRIPT_BGM;
  public const int CMD_CTRL_START_BGM_TIME                 = ScriptCmd.PLAY_STAGEBGM_BLOCK;
  public const int CMD_CTRL_START_SCRIPT_BGM               = ScriptCmd.PLAY_SCRIPT_BGM;
  public const int CMD_CTRL_CHG_TRAIN_TEX                  = ScriptCmd.CNG_FOR;
  public const int CMD_CTRL_BODYCHK_MODE                   = ScriptCmd.SET_RAILBLOCK_CHECKER;
  public const int CMD_CTRL_PLAY_COL_SE                    = ScriptCmd.RAIN_SE;
  public const int CMD_CTRL_SET_SURPRISE_EFF_TIME          = ScriptCmd.SCRIPT_RAIN;
  public const int CMD_CTRL_CHK_TRAIN_RAIL                 = ScriptCmd.WAIT_RAIL_MORE_ONLY;
  public const int CMD_CTRL_CHG_SE_VOL                     = ScriptCmd.SET_SE_VOL;
  public const int CMD_CTRL_SET_AMB_MODE                   = ScriptCmd.RAIN_PARTICLE;
  public const int CMD_CTRL_SET_CPU_SPD_MAX                = ScriptCmd.SET_CPU_SPEED;
  public const int CMD_CTRL_CHANGE_BK                      = ScriptCmd.CNG_FADE_SPRITE;
  public const int CMD_CTRL_WAIT_INQ                       = ScriptCmd.INQ_WAIT;
  public const int CMD_CTRL_START_ANOTHER_SCRIPT_BGM_TRACK = ScriptCmd.PLAY_SCRIPT_BGM_TIME;
  public const int CMD_CTRL_CHG_TRAIN_COLOR                = ScriptCmd.CNG_BODY_COLOR;
  public const int CMD_CTRL_BTL_TRAIN                      = ScriptCmd.LOAD_TRAIN;
  public const int CMD_CTRL_CHK_TRAIN_RAIL_B               = ScriptCmd.WAIT_RAIL_MORE_GOTO;
  public const int CMD_CTRL_CREATE_TRAIN_AURA              = ScriptCmd.CREATE_AURA;
  public const int CMD_CTRL_CHG_TRAIN_AURA                 = ScriptCmd.AURA_ALPHA;
  public const int CMD_CTRL_SET_TRAIN_LV_JUMP              = ScriptCmd.SET_LV_JUMP;
  public const int CMD_CTRL_SC_RAIL_RED                    = ScriptCmd.COPY_TRAIN_POS;
  /// <summary>
  /// Not the same as CMD_CTRL_CHG_TRAIN_COLOR: this code is COL_SET, that one CNG_BODY_COLOR.
  /// </summary>
  public const int CMD_CTRL_CHG_TRAIN_COL                  = ScriptCmd.COL_SET;
  public const int CMD_CTRL_SC_CPU                         = ScriptCmd.CNG_CPU_TRAIN;
  public const int CMD_CTRL_BTN_GOTO                       = ScriptCmd.BTN_GOTO;
  public const int CMD_CTRL_SET_NO_TIME                    = ScriptCmd.NO_TIMESCALE_KOMA;
  public const int CMD_CTRL_CHG_HUMIKIRI_VOL               = ScriptCmd.HUMIKIRI_VOL;
  public const int CMD_CTRL_FVT_NO_TIME                    = ScriptCmd.NO_TIMESCALE_FVT;
  public const int CMD_CTRL_ADD_POINT                      = ScriptCmd.SC_ADD_POINT;
  public const int CMD_CTRL_IF_POINT                       = ScriptCmd.CHK_SC_POINT;
  public const int CMD_CTRL_KAISOU_TO_DUEL                 = ScriptCmd.KAISO_TO_DUEL;
  public const int CMD_CTRL_SHOW_STATION                   = ScriptCmd.SHOW_ST;
  public const int CMD_CTRL_SET_LIGHT                      = ScriptCmd.SET_LIGHT_OVER;
  public const int CMD_CTRL_CREATE_STAFF_ROLL              = ScriptCmd.CREATE_STAFFROLL;
  public const int CMD_CTRL_SHOW_STAFF_ROLL                = ScriptCmd.STAFFROLL_START;
  public const int CMD_CTRL_STAFF_ROLL_ANIM                = ScriptCmd.WAIT_STAFFROLL;
  public const int CMD_CTRL_TRAIN_OUTRUN                   = ScriptCmd.SC_OUTRUN;
  public const int CMD_CTRL_EFF_TAKMIS01                   = ScriptCmd.CREATE_TAKMIS;
  public const int CMD_CTRL_SET_TAKMIS_POS                 = ScriptCmd.SET_TAKMIS_POS;
  public const int CMD_CTRL_SET_TAKMIS_ALPHA               = ScriptCmd.SET_TAKMIS_ALPHA;
  public const int CMD_CTRL_FRONT_DOOR                     = ScriptCmd.FRONT_DOOR;
  public const int CMD_CTRL_SET_KOMA_DEPTH                 = ScriptCmd.SET_KOMA_DEPTH;
  public const int CMD_CTRL_CHK_BODY                       = ScriptCmd.AMB_HIT_WAIT;
  public const int CMD_CTRL_SHOW_RECORD                    = ScriptCmd.ShowRecord;
  public const int CMD_CTRL_CHG_FIT                        = ScriptCmd.FIT_PER;
  public const int CMD_CTRL_CRATE_COMIC_LIGGHT             = ScriptCmd.CREATE_COMIC_PC;
  public const int CMD_CTRL_SET_COMIC_LIGGHT               = ScriptCmd.SET_COMIC_PC;
  public const int CMD_CTRL_PAUSE_BGM_VOL                  = ScriptCmd.PAUSE_STAGE_BGM;
  public const int CMD_CTRL_SET_COMIC_KAKAPO               = ScriptCmd.SET_KAKAPO;
  public const int CMD_CTRL_SET_COMIC_KAKAPO_SHOW          = ScriptCmd.KOMA_KAKAPO;
  // No ScriptCmd matches these; codes past SCRIPT_CMD_MAX clash with no case and never come from a file.
  public const int CMD_CTRL_CLEAR_GOTO                     = ScriptCmd.SCRIPT_CMD_MAX + 1;
  public const int CMD_CTRL_MENU_TO_920                    = ScriptCmd.SCRIPT_CMD_MAX + 2;
  public const int CMD_CTRL_SC_AUTO_DRIVE                  = ScriptCmd.SCRIPT_CMD_MAX + 3;
  public const int CMD_CTRL_SC_LOCKON                      = ScriptCmd.SCRIPT_CMD_MAX + 4;
  public const int CMD_CTRL_SC_TRACK                       = ScriptCmd.SCRIPT_CMD_MAX + 5;
  public const int CMD_CTRL_SET_ENE_ODATE                  = ScriptCmd.SCRIPT_CMD_MAX + 6;
  /// <summary>
  /// The extra codes run from SCRIPT_CMD_MAX + 1 to + 7, so another one would take + 8.
  /// </summary>
  public const int CMD_CTRL_SET_MAP_UI                     = ScriptCmd.SCRIPT_CMD_MAX + 7;
  #endregion
}

/// <summary>
/// Gives each script command a fixed integer code as a public int constant. The codes run without
/// gaps from Tx at 0 up to KOMA_KAKAPO at 562, and SCRIPT_CMD_MAX at 563 counts them. The class has
/// no fields other than these constants and no methods. The codes are plain ints rather than an
/// enum, so the type system won't reject a number outside 0 to 562 where a code is expected. C#
/// const values are copied into every assembly that uses them, so renumbering a command only
/// reaches other assemblies once they are rebuilt.
/// </summary>
public class ScriptCmd
{
	/// <summary>
	/// The sequence starts at zero with no gaps. Every code can therefore serve directly as an
	/// index into an array of SCRIPT_CMD_MAX entries.
	/// </summary>
	public const int Tx = 0;
	public const int TxSize = 1;
	public const int Alpha = 2;
	/// <summary>
	/// End at 3 is its own code. Length_End at 28, FTV_End at 71, ComicEnd at 57 and End_Comic at
	/// 187 are all separate values, so names that look alike never share a number.
	/// </summary>
	public const int End = 3;
	public const int Pos = 4;
	public const int ColorALL = 5;
	public const int Move = 6;
	public const int STAGE_BGM = 7;
	public const int SetFlat3D = 8;
	public const int ChangeFlat3D = 9;
	public const int SetCamDir = 10;
	public const int DisCamDir = 11;
	public const int Set3DObj = 12;
	/// <summary>
	/// The world-angle X, Y and Z codes sit at 13, 14 and 15. The local-angle codes follow at 16 to
	/// 18, and the bone versions follow at 19 to 24 in the same world-then-local, X-Y-Z order.
	/// </summary>
	public const int SetWAngleX = 13;
	public const int SetWAngleY = 14;
	public const int SetWAngleZ = 15;
	public const int SetLAngleX = 16;
	public const int SetLAngleY = 17;
	public const int SetLAngleZ = 18;
	public const int SetBoneWAngleX = 19;
	public const int SetBoneWAngleY = 20;
	public const int SetBoneWAngleZ = 21;
	public const int SetBoneLAngleX = 22;
	public const int SetBoneLAngleY = 23;
	public const int SetBoneLAngleZ = 24;
	public const int ShowMesh = 25;
	public const int HideMesh = 26;
	public const int PlayAnime = 27;
	public const int Length_End = 28;
	public const int SetScall = 29;
	public const int RACE_START = 30;
	public const int RACE_END = 31;
	public const int FADE_STAGE_BGM = 32;
	public const int CHANGE_SCENE = 33;
	public const int LPos = 34;
	public const int LMove = 35;
	/// <summary>
	/// The L-prefixed position, move and loop codes take 34 to 38. LLoopX, LLoopY and LLoopZ hold
	/// 36, 37 and 38, so the Y and Z loop codes are the X code plus one and plus two.
	/// </summary>
	public const int LLoopX = 36;
	public const int LLoopY = 37;
	public const int LLoopZ = 38;
	public const int Angle = 39;
	public const int AngleLoop = 40;
	public const int Move2 = 41;
	/// <summary>
	/// PosX, PosY and PosZ are 42, 43 and 44. They are separate from Pos at 4, which has no axis
	/// suffix.
	/// </summary>
	public const int PosX = 42;
	public const int PosY = 43;
	public const int PosZ = 44;
	public const int PlaySE = 45;
	public const int SET_MT_NONE = 46;
	public const int SetCamPos = 47;
	public const int SetCamTarget = 48;
	public const int CamMoveWait = 49;
	public const int SetComic = 50;
	public const int ComicPos = 51;
	public const int ComicAlpha = 52;
	public const int ComicWait = 53;
	public const int Scene_to_Comic = 54;
	public const int SKY_DOME = 55;
	public const int Fill_BG = 56;
	public const int ComicEnd = 57;
	public const int CamComtroll = 58;
	public const int ComicSceneStop = 59;
	public const int BtnWait = 60;
	public const int EyeMove = 61;
	public const int SetZoom = 62;
	public const int BG_Alpha = 63;
	public const int BG_Wait = 64;
	public const int StartCount = 65;
	public const int WaitMoveEye = 66;
	public const int WaitFrame = 67;
	public const int FTV_Play = 68;
	public const int FTV_Wait = 69;
	public const int HideMsgWnd = 70;
	public const int FTV_End = 71;
	public const int SkipEventPoint = 72;
	public const int SkipEventFlg = 73;
	public const int PlayComicSE = 74;
	public const int StopComicSE = 75;
	public const int PlayComicBGM = 76;
	public const int StopComicBGM = 77;
	public const int VolComicBGM = 78;
	public const int HideALLComic = 79;
	public const int Stage_BGM_Vol = 80;
	public const int SET_CPU_FLG = 81;
	public const int SET_CPU_MODE = 82;
	/// <summary>
	/// Opens a pair whose END_ partner, END_CHK_LENGTH, is one higher at 84. The same
	/// open-then-close numbering repeats straight after for CHK_POSTION and END_CHK_POSTION at 85
	/// and 86, then for WAIT_MOTION and END_WAIT_MOTION at 87 and 88.
	/// </summary>
	public const int CHK_LENGTH = 83;
	public const int END_CHK_LENGTH = 84;
	public const int CHK_POSTION = 85;
	public const int END_CHK_POSTION = 86;
	public const int WAIT_MOTION = 87;
	public const int END_WAIT_MOTION = 88;
	public const int CHANGE_SPEED = 89;
	public const int CHANGE_CAM_TYPE = 90;
	public const int Set2P = 91;
	public const int CharChk_and_Tx = 92;
	/// <summary>
	/// ChangeR, ChangeG and ChangeB hold 93, 94 and 95 in red-green-blue order. ChangeColor at 96
	/// follows them.
	/// </summary>
	public const int ChangeR = 93;
	public const int ChangeG = 94;
	public const int ChangeB = 95;
	public const int ChangeColor = 96;
	public const int SetGray = 97;
	/// <summary>
	/// MoveX, MoveY and MoveZ are 98, 99 and 100. Move at 6 and Move2 at 41 are unrelated values.
	/// </summary>
	public const int MoveX = 98;
	public const int MoveY = 99;
	public const int MoveZ = 100;
	public const int SetUV_X = 101;
	public const int RePlay = 102;
	public const int IsStart = 103;
	public const int ShowGoal = 104;
	/// <summary>
	/// Its closing partner is END_CHK_WINTRAIN at 106, spelt without the underscore between WIN and
	/// TRAIN.
	/// </summary>
	public const int CHK_WIN_TRAIN = 105;
	public const int END_CHK_WINTRAIN = 106;
	public const int N_ADD_OBJ = 107;
	public const int N_POS = 108;
	public const int START_TIME_LINE = 109;
	public const int N_MOVE = 110;
	public const int WAIT_TIME_LINE = 111;
	public const int N_DEL_OBJ = 112;
	public const int SCREEN_FADE = 113;
	public const int N_CHANGE_ANIME = 114;
	public const int TRAIN_SPEED = 115;
	public const int TRAIN_FLG = 116;
	public const int SCENE_LIGHT = 117;
	public const int CHANGE_CAM_LENGTH = 118;
	public const int CHANGE_CAM_DIRX = 119;
	public const int CHANGE_CAM_DIRY = 120;
	public const int CHANGE_CAM_DIRZ = 121;
	public const int R_Drift = 122;
	public const int L_Drift = 123;
	public const int IS_TRAIN_HIT = 124;
	public const int TO_RAIL = 125;
	public const int SLEEP_TRAIN = 126;
	public const int RandWAngle = 127;
	public const int RandMove = 128;
	public const int ADD_OBJ = 129;
	public const int START_COMIC = 130;
	public const int SetRand3DObj = 131;
	public const int Offset3DObj = 132;
	public const int RandPos = 133;
	public const int RandPlaySE = 134;
	public const int RandAngleX = 135;
	public const int RandAngleY = 136;
	public const int RandAngleZ = 137;
	public const int CHK_TRAIN_STATE = 138;
	public const int END_CHK_TRAIN_STATE = 139;
	/// <summary>
	/// The two speed checks open at 140 and 141, and their END_ codes follow at 142 and 143 in the
	/// same U-then-D order. The pairs are therefore interleaved, not adjacent: CHK_TRAIN_SPEED_U at
	/// 140 closes with END_CHK_TRAIN_SPEED_U at 142, not with 141.
	/// </summary>
	public const int CHK_TRAIN_SPEED_U = 140;
	public const int CHK_TRAIN_SPEED_D = 141;
	public const int END_CHK_TRAIN_SPEED_U = 142;
	public const int END_CHK_TRAIN_SPEED_D = 143;
	public const int ChkStory_and_Tx = 144;
	public const int ClearStory_and_Tx = 145;
	public const int N_L_ANGLE_X = 146;
	public const int N_L_ANGLE_Y = 147;
	public const int N_L_ANGLE_Z = 148;
	public const int Comic_Glay = 149;
	public const int N_MoveMesh_X = 150;
	public const int N_MoveMesh_Y = 151;
	public const int N_MoveMesh_Z = 152;
	public const int SetComic_Blur = 153;
	public const int SetComic_Blur_Speed = 154;
	public const int TRACK_BOMB = 155;
	public const int Hide_Sky_Doom = 156;
	public const int ADD_POINT = 157;
	/// <summary>
	/// Opens a block of four consecutive codes, 158 to 161. ELSE_CHK_POINT at 159 and
	/// ELSE_IF_CHK_POINT at 160 sit between this opener and END_CHK_POINT at 161.
	/// </summary>
	public const int CHK_POINT = 158;
	public const int ELSE_CHK_POINT = 159;
	public const int ELSE_IF_CHK_POINT = 160;
	public const int END_CHK_POINT = 161;
	public const int GOTO_SCRIPT = 162;
	public const int SHEAK_COMIC = 163;
	public const int STORY_OPEN = 164;
	public const int STORY_CLEAR = 165;
	public const int CHAR_OPEN = 166;
	public const int SAVE_GAME = 167;
	public const int KEISUKE_COUNT = 168;
	public const int RandPlayComicSE = 169;
	public const int TITLE_MODE = 170;
	public const int GOING = 171;
	/// <summary>
	/// RAND_IF, ELSE_RAND_IF and END_RAND_IF take 172, 173 and 174 in that order. RAND_IF_AVG at
	/// 196 lies well outside this run.
	/// </summary>
	public const int RAND_IF = 172;
	public const int ELSE_RAND_IF = 173;
	public const int END_RAND_IF = 174;
	public const int CHK_SP_BREAK = 175;
	public const int END_CHK_SP_BREAK = 176;
	public const int CHK_DRIFT = 177;
	public const int END_CHK_DRIFT = 178;
	public const int ENDING_MODE = 179;
	public const int ChkCause_and_Tx = 180;
	public const int SET_DRAW_TYPE = 181;
	public const int To_TxSize = 182;
	public const int OPEN_CAUSE = 183;
	public const int DIS_TRAIN_SPEED = 184;
	public const int CHK_RACE_TIME = 185;
	public const int END_CHK_RACE_TIME = 186;
	public const int End_Comic = 187;
	public const int WAIT_RAIL = 188;
	public const int END_WAIT_RAIL = 189;
	public const int COMIC_SCALE = 190;
	public const int USO_COUNT = 191;
	public const int WaitRandPlaySE = 192;
	/// <summary>
	/// FROM at 193 and GOTO at 194 are adjacent. FROM_ADDMT at 232, GOTO_SCRIPT at 162, BTN_GOTO at
	/// 524 and WAIT_RAIL_MORE_GOTO at 508 are all separate codes.
	/// </summary>
	public const int FROM = 193;
	public const int GOTO = 194;
	public const int CHK_TRAIN_TYPE = 195;
	public const int RAND_IF_AVG = 196;
	public const int CHK_NOTCH = 197;
	public const int WAIT_RAIL_ONLY = 198;
	public const int ONE_TRACK_DRIFT = 199;
	public const int LAST_STATION = 200;
	public const int OSSAN = 201;
	public const int SET_TAIL_SCALE = 202;
	public const int OPEN_HUTA = 203;
	public const int SET_GN = 204;
	public const int MDL_GETINDEX = 205;
	/// <summary>
	/// The X, Y and Z forms here take consecutive values, 206 to 208. The same holds for the
	/// local-rotation forms at 209 to 211 and for the IB_LI create, set and loop triples at 213 to
	/// 221.
	/// </summary>
	public const int INDEX_BONE_ROT_X = 206;
	public const int INDEX_BONE_ROT_Y = 207;
	public const int INDEX_BONE_ROT_Z = 208;
	public const int INDEX_BONE_L_ROT_X = 209;
	public const int INDEX_BONE_L_ROT_Y = 210;
	public const int INDEX_BONE_L_ROT_Z = 211;
	public const int CREATE_INDEX = 212;
	public const int IB_LI_CREATE_ROT_X = 213;
	public const int IB_LI_CREATE_ROT_Y = 214;
	public const int IB_LI_CREATE_ROT_Z = 215;
	public const int IB_LI_SET_ROT_X = 216;
	public const int IB_LI_SET_ROT_Y = 217;
	public const int IB_LI_SET_ROT_Z = 218;
	public const int IB_LI_SET_LOOP_X = 219;
	public const int IB_LI_SET_LOOP_Y = 220;
	public const int IB_LI_SET_LOOP_Z = 221;
	public const int ADD_MY_OBJ = 222;
	/// <summary>
	/// The local-position bone codes start a fresh X-Y-Z run at 223. The IB_LI create and set
	/// variants follow at 226 to 231, each triple again consecutive.
	/// </summary>
	public const int INDEX_BONE_L_POS_X = 223;
	public const int INDEX_BONE_L_POS_Y = 224;
	public const int INDEX_BONE_L_POS_Z = 225;
	public const int IB_LI_CREATE_L_POS_X = 226;
	public const int IB_LI_CREATE_L_POS_Y = 227;
	public const int IB_LI_CREATE_L_POS_Z = 228;
	public const int IB_LI_SET_L_POS_X = 229;
	public const int IB_LI_SET_L_POS_Y = 230;
	public const int IB_LI_SET_L_POS_Z = 231;
	public const int FROM_ADDMT = 232;
	public const int MOVE_UV_X = 233;
	public const int MOVE_UV_Y = 234;
	/// <summary>
	/// CREATE_UV_MOVE_X is 235, but CREATE_UV_MOVE_Y is 365. Likewise SET_UV_MOVE_X is 255 and
	/// SET_UV_MOVE_Y is 366. The Y code of a UV pair can't be found by adding a fixed offset to its
	/// X code.
	/// </summary>
	public const int CREATE_UV_MOVE_X = 235;
	public const int IB_LI_SET_LOOP_LPOSX = 236;
	public const int IB_LI_SET_LOOP_LPOSY = 237;
	public const int IB_LI_SET_LOOP_LPOSZ = 238;
	public const int RELEASE_ALL_IB_LIST = 239;
	public const int ADD_MY_OBJ_INDEX = 240;
	public const int TO_TAGET_POS = 241;
	public const int ATK_HIT = 242;
	public const int ATK_END = 243;
	public const int SET_RELEASE_PARAM = 244;
	public const int CREATE_LENSFLEAR = 245;
	public const int SET_LENSFLEAR_PARAM = 246;
	public const int SET_LENSFLEAR_MT = 247;
	public const int RAIL_POS_TO_BUFF = 248;
	public const int BUFF_TO_CAM_POS = 249;
	public const int BUFF_TO_TARGET_POS = 250;
	public const int FTV_BASE_PROC = 251;
	public const int FTV_NEXT_PROC = 252;
	public const int MDL_INDEX_TO_VIEW = 253;
	public const int SET_FOG_LENGTH = 254;
	public const int SET_UV_MOVE_X = 255;
	public const int SET_UV_LOOP_X = 256;
	public const int CREATE_MESH_INDEX = 257;
	public const int SET_MESH_INDEX = 258;
	/// <summary>
	/// These additive local-rotation codes take 259 to 261, apart from the non-additive
	/// INDEX_BONE_L_ROT run at 209 to 211.
	/// </summary>
	public const int INDEX_BONE_L_ADD_ROT_X = 259;
	public const int INDEX_BONE_L_ADD_ROT_Y = 260;
	public const int INDEX_BONE_L_ADD_ROT_Z = 261;
	public const int CHANGE_SCALL = 262;
	public const int CHK_CLEAR_STORY = 263;
	public const int CHK_OPEN_STORY = 264;
	public const int SET_LENSFLEAR_ALL_FLG = 265;
	public const int CHK_USE_CHAR = 266;
	public const int SET_OBJ_FOG_NO = 267;
	public const int SET_OBJ_RENDER_ID = 268;
	public const int PLAY_STAGE_BGM = 269;
	public const int CHANGE_TRAIN_FOG = 270;
	public const int FIRST_OBJ_SET_ANIME = 271;
	public const int SET_CAMPOINT_2P2C = 272;
	public const int SET_CAMPOINT_1P2C = 273;
	public const int CAM_POINT_PER = 274;
	public const int CAM_TARGET_PER = 275;
	public const int SET_CAM_POINT_LENGTH = 276;
	public const int SET_CAM_OFFSET = 277;
	public const int START_WIPER = 278;
	public const int CREATE_TRAIN_ORG = 279;
	public const int ORG_SET_RAIL = 280;
	public const int ORG_ADD = 281;
	public const int SET_CAMPOINT_K = 282;
	public const int ORG_SET_POS = 283;
	public const int ORG_SET_FOG = 284;
	public const int ORG_RELEASE = 285;
	public const int PLAY_FTV_END = 286;
	public const int CNG_TRAIN_MAT_COL = 287;
	public const int CNG_ORG_MAT_COL = 288;
	public const int IS_CAUTION = 289;
	public const int ENDWAIT_COMIC = 290;
	public const int SET_COMIC_BG_COLOR = 291;
	public const int TX_2_TRAIN = 292;
	public const int CHANGE_MT_COL_TRAIN = 293;
	public const int CNG_MT_COL = 294;
	public const int RETURN = 295;
	public const int ReLoadSE = 296;
	public const int BASE_POINT_CAM = 297;
	public const int STOP_3D = 298;
	public const int STOP_STAGE_BGM = 299;
	public const int TRAIN_UD = 300;
	public const int SET_CAM_TARGET_OFFSET = 301;
	public const int SET_CAM_POINT_1T_ROT = 302;
	public const int SET_CAM_T_LENGHT = 303;
	public const int SET_CAM_T_ROT_X = 304;
	public const int SET_CAM_T_ROT_Y = 305;
	public const int SET_CAM_T_OFFSET = 306;
	public const int NO_OUTRUN = 307;
	public const int SET_WHEEL_FIRE = 308;
	public const int RELOAD_OP_TRAIN = 309;
	public const int BackR_Drift = 310;
	public const int BackL_Drift = 311;
	public const int CHK_MOTION = 312;
	public const int ORG_SET_STYLE_POS = 313;
	public const int RECREATE_TRAIN = 314;
	public const int SET_CAMPOINT_1P2T = 315;
	public const int BUFF_TO_SC_CAM_POS = 316;
	public const int SC_ORG_MODE_CHANGE = 317;
	public const int SC_ORG_INIT_POS = 318;
	public const int SC_ORG_SET_POS = 319;
	public const int SC_ORG_SET_ROT = 320;
	public const int SC_ORG_SET_X_ROT = 321;
	public const int SC_ORG_SET_Y_ROT = 322;
	public const int SC_ORG_SET_Z_ROT = 323;
	public const int SET_SC_KOTEI_CAM_POS = 324;
	public const int SET_SC_KOTEI_CAM_T_POS = 325;
	public const int START_SC_WIPER = 326;
	public const int SUPER_DRIFT = 327;
	public const int CNG_TRAIN_NO_MAT_COL = 328;
	/// <summary>
	/// ERR_CMD holds 329, in the middle of the ordinary codes rather than at either end. It counts
	/// toward SCRIPT_CMD_MAX like any other entry.
	/// </summary>
	public const int ERR_CMD = 329;
	public const int K_HN = 330;
	public const int TO_TRACK_RAIL = 331;
	public const int IS_NO_DRAMA = 332;
	public const int CNG_TRAIN_NO_MAT_RGBA = 333;
	/// <summary>
	/// SHOW_RECORD is 334, while ShowRecord at 556 differs only in letter case and has its own
	/// value. Code that picks one by name gets a different number from the other.
	/// </summary>
	public const int SHOW_RECORD = 334;
	public const int WAIT_RECORD_END = 335;
	public const int IB_LI_SET_UPDATE_FLG = 336;
	/// <summary>
	/// The particle codes, prefixed PTCL, fill 337 to 350. IB_ADD_PTCL at 346 sits inside that run,
	/// so a test over the whole 337-to-350 range includes it too.
	/// </summary>
	public const int PTCL_SCALL = 337;
	public const int PTCL_COLOR = 338;
	public const int PTCL_ALPHA = 339;
	public const int PTCL_DRAWTYPE = 340;
	public const int PTCL_ANGLE = 341;
	public const int PTCL_RAND_ANGLE = 342;
	public const int PTCL_RAND_COLOR = 343;
	public const int PTCL_RAND_ALPHA = 344;
	public const int PTCL_RAND_SCALL = 345;
	public const int IB_ADD_PTCL = 346;
	public const int PTCL_RAND_TONE_COLOR = 347;
	public const int IS_ALPHA_END = 348;
	public const int PTCL_L_POS = 349;
	public const int PTCL_RAND_L_POS = 350;
	/// <summary>
	/// CREATE_MAT_COLOR_R_INTERLIST is 351, but the G and B creators are 361 and 363, with the
	/// emissive creators at 352, 362 and 364. By contrast, the SET_MAT_COLOR codes here run R, G, B
	/// at 353 to 355, with the loop code at 356.
	/// </summary>
	public const int CREATE_MAT_COLOR_R_INTERLIST = 351;
	public const int CREATE_MAT_EMISSIVE_R_INTERLIST = 352;
	public const int SET_MAT_COLOR_R = 353;
	public const int SET_MAT_COLOR_G = 354;
	public const int SET_MAT_COLOR_B = 355;
	public const int SET_MAT_COLOR_LOOP = 356;
	/// <summary>
	/// The G and B interlist creators for colour and emissive alternate from here: colour G 361,
	/// emissive G 362, colour B 363, emissive B 364.
	/// </summary>
	public const int SET_MAT_EMISSIVE_R = 357;
	public const int SET_MAT_EMISSIVE_G = 358;
	public const int SET_MAT_EMISSIVE_B = 359;
	public const int SET_MAT_EMISSIVE_LOOP = 360;
	public const int CREATE_MAT_COLOR_G_INTERLIST = 361;
	public const int CREATE_MAT_EMISSIVE_G_INTERLIST = 362;
	public const int CREATE_MAT_COLOR_B_INTERLIST = 363;
	public const int CREATE_MAT_EMISSIVE_B_INTERLIST = 364;
	public const int CREATE_UV_MOVE_Y = 365;
	public const int SET_UV_MOVE_Y = 366;
	public const int SET_UV_LOOP_Y = 367;
	/// <summary>
	/// The random rotation and position codes form two consecutive triples, 368 to 370 and 371 to
	/// 373. RAND_SHOW_MESH at 374 separates them from INDEX_RAND_SCALL at 375.
	/// </summary>
	public const int INDEX_RAND_ROT_X = 368;
	public const int INDEX_RAND_ROT_Y = 369;
	public const int INDEX_RAND_ROT_Z = 370;
	public const int INDEX_RAND_POS_X = 371;
	public const int INDEX_RAND_POS_Y = 372;
	public const int INDEX_RAND_POS_Z = 373;
	public const int RAND_SHOW_MESH = 374;
	public const int INDEX_RAND_SCALL = 375;
	public const int ADD_CHILD_OBJ = 376;
	public const int ADD_OBJ_INDEX = 377;
	public const int GAS_TARBIN = 378;
	public const int ENGINE_START = 379;
	public const int CHANGE_CHILDOBJ_ANIME = 380;
	public const int IB_SET_W_MT = 381;
	public const int CHK_OBJ_PARAM = 382;
	public const int SET_OBJ_PARAM = 383;
	public const int INDEX_DIR_CAM = 384;
	public const int CNG_MT_LIGHT = 385;
	public const int ADD_OBJ_INDEX2 = 386;
	public const int CNG_MT_ALPHA = 387;
	public const int CREATE_MAT_ALPHA_INTERLIST = 388;
	public const int SET_MAT_ALPHA = 389;
	public const int RESTART_MESH_LIST = 390;
	public const int RAIL_ANIME_CHANGE = 391;
	public const int STOP_COMIC_SE_ALL = 392;
	public const int HURIKO = 393;
	public const int FTV_PLAY_AND_PREV = 394;
	public const int FTV_END_INHERIT = 395;
	public const int STATION_NAME_PRIORITY = 396;
	public const int ALL_FIT = 397;
	public const int SWAP_TX = 398;
	public const int CNG_TX = 399;
	public const int CHK_CAUSE = 400;
	public const int CNG_ANIME = 401;
	public const int CHK_OUHUKU = 402;
	public const int SET_TRAIN_PTCL_AREA = 403;
	public const int WAIT_DOSAN_LENGTH = 404;
	public const int END_DOSAN_LENGTH = 405;
	public const int DOSANSEN = 406;
	public const int MESH_INDEX_SE_UV_ANIME_FLG = 407;
	public const int WEATHER = 408;
	public const int TRAIN_DIR = 409;
	public const int IS_USE_CHAR = 410;
	public const int QUICK_SAVE_EVENT = 411;
	public const int NONE_GOAL = 412;
	public const int ENGINE_STOP = 413;
	public const int IS_BTL_MODE = 414;
	public const int IS_FREE_MODE = 415;
	public const int FIRST_OBJ_SET_ANIME_SCENE = 416;
	public const int G_HIDE_MESH = 417;
	public const int G_SHOW_MESH = 418;
	public const int STOP_WIPER = 419;
	public const int TRAIN_ANIME_CHANGE = 420;
	public const int MESH_INDEX_UV_RESTRT = 421;
	public const int SET_COMIC_COLOR = 422;
	public const int CHK_OUTRUN_CNT = 423;
	public const int CHK_D_AND_NOTCH = 424;
	public const int ADD_CPU_LEN_OUTRUN = 425;
	public const int ADD_CPU_SPEED_D_AND_NOTCH = 426;
	public const int CHK_HIT_CNT = 427;
	public const int TOP_SPEED_HOSYO = 428;
	public const int SET_ROOT_BLOCK = 429;
	public const int RIFT = 430;
	public const int COLLISION = 431;
	public const int DIR_VIEW_CHANGE = 432;
	public const int CHK_RAIL_NO = 433;
	public const int TRACK_CHANGE = 434;
	public const int CHK_LENGTH_DIR = 435;
	public const int CHK_POS_DIR = 436;
	public const int TRUE_CLASH = 437;
	public const int KATARIN_RUN = 438;
	public const int DRAW_UI = 439;
	public const int STOP_SCRIPT_BGM = 440;
	public const int SET_STATION_NO = 441;
	public const int SET_CPU_BREAKE = 442;
	public const int AMB_ANIME = 443;
	public const int ONE_DRIFT_FALSE = 444;
	public const int L_One_Drift = 445;
	public const int R_One_Drift = 446;
	/// <summary>
	/// R_Drift and L_Drift are 122 and 123, right before left. L_One_Drift and R_One_Drift here are
	/// 445 and 446, left before right, so the two pairs don't share a side order.
	/// </summary>
	public const int Ret_One_Drift = 447;
	public const int FRONT_JUMP = 448;
	public const int REAR_JUMP = 449;
	/// <summary>
	/// FRONT_JUMP, REAR_JUMP and TRAIN_JUMP are 448, 449 and 452. FRONT_MOVE_X and TRACK_MOVE sit
	/// between them at 450 and 451.
	/// </summary>
	public const int FRONT_MOVE_X = 450;
	public const int TRACK_MOVE = 451;
	public const int TRAIN_JUMP = 452;
	public const int SET_LIGHT = 453;
	public const int SET_COL_KASENCHU = 454;
	public const int SET_KAISO = 455;
	public const int SET_FOR = 456;
	public const int CHK_TRAIN_COL = 457;
	public const int VOL_SCRIPT_BGM = 458;
	public const int IF_NOTCH = 459;
	public const int SET_BRIND_SW = 460;
	public const int SET_MIKOSHI = 461;
	public const int ADD_FIRE = 462;
	public const int BREAKE_OR_HIT = 463;
	public const int OUTRUN = 464;
	public const int SOFT_ATK = 465;
	public const int RAIL_STOP = 466;
	public const int CHANGE_OUHUKU_LINE = 467;
	public const int BRIND_ATK = 468;
	public const int OPEN_POS_DLG = 469;
	public const int PLAY_STAGEBGM_BLOCK = 470;
	public const int SET_BTL_POINT = 471;
	public const int CAM_TRAIN = 472;
	public const int PLAY_SCRIPT_BGM = 473;
	public const int CNG_FOR = 474;
	public const int SET_RAILBLOCK_CHECKER = 475;
	public const int RAIN_SE = 476;
	public const int TRAIN_STOP = 477;
	public const int KOTEICAM_BLEND = 478;
	public const int SCRIPT_RAIN = 479;
	public const int LINE_CHANGE = 480;
	public const int WAIT_RAIL_MORE_ONLY = 481;
	public const int SET_SE_VOL = 482;
	public const int CAM_TARGET_TRACK = 483;
	public const int DECAL_D37 = 484;
	public const int DECAL_D39 = 485;
	public const int DECAL_SMOKE = 486;
	public const int RAIL_PRIORITY = 487;
	public const int GET_KEY = 488;
	public const int SHOW_LIGHT = 489;
	public const int SHOW_IN_LIGHT = 490;
	public const int FOG_POW = 491;
	public const int STORY_WIN = 492;
	public const int RAIN_PARTICLE = 493;
	public const int D39_FIRE = 494;
	public const int SET_CPU_SPEED = 495;
	public const int BODY_AUDIO_PLAY = 496;
	public const int BODY_AUDIO_STOP = 497;
	public const int CNG_FADE_SPRITE = 498;
	public const int RAIL_DRIFT_CHK = 499;
	public const int INQ_WAIT = 500;
	public const int CNG_SCCAM_TRAIN = 501;
	public const int STOP_TRAIN_SE = 502;
	public const int PLAY_SCRIPT_BGM_TIME = 503;
	public const int CNG_BODY_COLOR = 504;
	public const int LOAD_TRAIN = 505;
	public const int SHOW_BLOCK = 506;
	public const int UPDATE_LIGHT_FRARE = 507;
	public const int WAIT_RAIL_MORE_GOTO = 508;
	public const int CREATE_AURA = 509;
	public const int AURA_ALPHA = 510;
	public const int SET_LV_JUMP = 511;
	public const int CREATE_EFFECT_CAM = 512;
	public const int TO_EFFECT_CAM = 513;
	public const int EFFECT_CAM_POW = 514;
	public const int EFFECT_CAM_COLOR = 515;
	public const int EFFECT_CAM_ALPHA = 516;
	/// <summary>
	/// The EFFECT_CAM codes run from 512 to 520, but HIDE_LIGHT at 517 sits among them. A test over
	/// 512 to 520 would also match it.
	/// </summary>
	public const int HIDE_LIGHT = 517;
	public const int USE_EFFECT_CAM = 518;
	public const int USE_EFFECT_CAM_RGB = 519;
	public const int EFFECT_CAM_RGB = 520;
	public const int COPY_TRAIN_POS = 521;
	public const int COL_SET = 522;
	public const int CNG_CPU_TRAIN = 523;
	public const int BTN_GOTO = 524;
	public const int NO_TIMESCALE_KOMA = 525;
	/// <summary>
	/// EFFCAM_NOIZE, EFFCAM_GRI and EFFCAM_BLOCKNOISE take 526 to 528. They are separate from the
	/// EFFECT_CAM run that ends at 520.
	/// </summary>
	public const int EFFCAM_NOIZE = 526;
	public const int EFFCAM_GRI = 527;
	public const int EFFCAM_BLOCKNOISE = 528;
	public const int CREATE_TQ5000_FLAGMENT = 529;
	public const int USE_TQ5000_FLAGMENT = 530;
	public const int TQ5000_FLAGPOS = 531;
	public const int HUMIKIRI_VOL = 532;
	public const int TO_EFFECT_CAM_BODY = 533;
	public const int TO_NORM_CAM = 534;
	public const int TO_920 = 535;
	public const int NO_TIMESCALE_FVT = 536;
	public const int CNG_TARGET_BODY = 537;
	public const int SC_ADD_POINT = 538;
	/// <summary>
	/// SC_ADD_POINT at 538 and CHK_SC_POINT at 539 are their own codes, distinct from ADD_POINT at
	/// 157 and CHK_POINT at 158.
	/// </summary>
	public const int CHK_SC_POINT = 539;
	public const int KAISO_TO_DUEL = 540;
	public const int SHOW_ST = 541;
	public const int ORG_UPDATE = 542;
	public const int SET_RAILBLOCK_POS = 543;
	public const int SET_LIGHT_OVER = 544;
	public const int CREATE_STAFFROLL = 545;
	public const int STAFFROLL_START = 546;
	/// <summary>
	/// CREATE_STAFFROLL, STAFFROLL_START and WAIT_STAFFROLL take 545, 546 and 547 consecutively.
	/// </summary>
	public const int WAIT_STAFFROLL = 547;
	public const int SC_OUTRUN = 548;
	public const int CREATE_TAKMIS = 549;
	public const int SET_TAKMIS_POS = 550;
	public const int SET_TAKMIS_ALPHA = 551;
	public const int FRONT_DOOR = 552;
	public const int SET_KOMA_DEPTH = 553;
	public const int D37_FIRE = 554;
	public const int AMB_HIT_WAIT = 555;
	public const int ShowRecord = 556;
	public const int FIT_PER = 557;
	public const int CREATE_COMIC_PC = 558;
	public const int SET_COMIC_PC = 559;
	public const int PAUSE_STAGE_BGM = 560;
	public const int SET_KAKAPO = 561;
	public const int KOMA_KAKAPO = 562;
	/// <summary>
	/// SCRIPT_CMD_MAX is one above the highest command, KOMA_KAKAPO at 562. It equals the number of
	/// codes, because they run from 0 to 562 without gaps, and an array of this length can be
	/// indexed by any of them. A new command given 563 would need this raised to 564 to keep that
	/// true.
	/// </summary>
	public const int SCRIPT_CMD_MAX = 563;
}

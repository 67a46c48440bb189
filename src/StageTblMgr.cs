/*
 * Loads a stage's course tables from text into public arrays that other code reads. Open clears
 * the old tables with Remove and splits the text into lines through cGameMgr.ReadTblLine. It then
 * finds each section by a marker string such as "RailCnt:" and splits each header and row into
 * fields with ReadTbl. A header's field 1 is its row count, and its rows follow directly below it.
 * Besides filling its own fields, Open writes comic asset names into the comic manager and sets
 * the narrow-track setting. OpenAmb reloads only the ambient list from a flat token stream.
 */
using UnityEngine;
using System;

[Serializable]
public class StageTblMgr : ClassBase {
	
	public Define.eStory		Story;		// デバックメニューに渡すストーリー
	public int					Dir;		// デバックメニューに渡す下り・上り
	public int					Track;		// 体験モードを広軌にするか？

	/// <summary>
	/// Start positions, one per row under the "RailPos:" header: rail and no from fields 0 and 1,
	/// position p from field 2.
	/// </summary>
	public rail_pos[]			RailPos;
	/// <summary>
	/// Read from the single row after the "FreeRun:" header, in the same three-field layout as
	/// RailPos.
	/// </summary>
	public rail_pos				FreeRunRailPos;
	public rail_pos[]			VSRailPos;
	/// <summary>
	/// Taken from field 1 of the "VSStation:" header line itself; that section has no rows.
	/// </summary>
	public int					VS_Start_Station;

	/// <summary>
	/// When the table has no "FadeImage:" header, Open leaves FadeImgCnt and FadeImageList as they
	/// were, since Remove does not touch them.
	/// </summary>
	public int					FadeImgCnt;
	public StageResData[]		FadeImageList;
	
	/// <summary>
	/// Row counts for StageResDataList and TexInfoDataList; each list is allocated only when its
	/// count is above zero.
	/// </summary>
	public int					StegeResCnt;
	public int					TexInfoCnt;

	public mdl_list[]			MdlList;
	public rail_list[]			RailList;
	public rail_pri_list[]		RailPriList;
	public rail_pri_list[]		NoDriftList;
	public amb_list[]			AmbList;
	
	public StationData[]		StationDataList;
	public StageResData[]		StageResDataList;
	public TexInfoData[]		TexInfoDataList;
	public cpu_data[]			CpuDataList;
	public event_data[]			EventDataList;
	public event_data[]			RainDataList;
	public event_data[]			DosanList;

	/// <summary>
	/// These counts hold -1 until Open parses them from field 1 of their headers.
	/// </summary>
	public int					ComicBinCnt = -1;
	public int					ComicImgCnt = -1;
	public int					ComicSECnt = -1;

	public int					Station_Cnt = -1;

	/// <summary>
	/// Drops references to the parsed arrays so a new load starts empty; the scalar counts,
	/// Story/Dir/Track and the fade image data are left as they are.
	/// </summary>
	public void Remove() {
		RailPos = null;

		FreeRunRailPos = null;
		VSRailPos = null;

		MdlList = null;	
		RailList = null;
		RailPriList = null;
		NoDriftList = null;
		AmbList = null;
		
		StationDataList = null;
		StageResDataList = null;
		TexInfoDataList = null;
		
		CpuDataList = null;
		EventDataList = null;
		RainDataList = null;
		DosanList = null;
	}

	
	#region	編集環境用	アンビエント読込
	/// <summary>
	/// Rebuilds only AmbList from t, which ReadTbl turns into one flat token sequence. The token
	/// after the one containing "AmbCnt:" is the record count, the next is the version, and records
	/// start three tokens after the count. Each record is rail_no, length, a model count, that many
	/// model blocks, then one trailing token when the count is positive. Returns false on the first
	/// parse error and true otherwise.
	/// </summary>
	public bool OpenAmb(string t) {
		string[] sRead = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl(t);

		int	i,j;

		int line = -1;
		for(i = 0; i < sRead.Length; i++){
			if(sRead[i].Contains("AmbCnt:")){
				line = i+1;
			}
			if(line >= 0)break;
		}

		int	amb_cnt = int.Parse(sRead[line]);
		
		int Ver = 0;
		// With fewer than three tokens Ver stays 0, so no record carries a size_per token.
		if(sRead.Length >= 3){
			Ver = int.Parse(sRead[line+1]);
		}

		AmbList = new amb_list[ amb_cnt ];

		int readIndex = 3;

		// A model block is 13 tokens, or 14 when Ver is 1 or more. Example with Ver 1 and two
		// models: 3 + 2*14 + 1 = 32 tokens for the record.
		for(i = 0; i < amb_cnt; i++){
			// Running out of tokens logs the record index and stops; later AmbList entries stay
			// null and the method still returns true.
			if(line + readIndex >= sRead.Length) {
				Debug.LogError("file end!! " + i);
				break;
			}
			
			try{
			AmbList[i] = new amb_list();
			AmbList[i].rail_no = int.Parse(sRead[line + readIndex++]);
			AmbList[i].length = float.Parse(sRead[line + readIndex++]);
			// A non-positive length is only logged; the record is kept.
			if(AmbList[i].length <= 0){
				Debug.LogError(i + "Err!!");
			}
			int mdl_cnt = int.Parse(sRead[line + readIndex++]);
			for(j = 0; j < mdl_cnt; j++){
				amb_data dat = new amb_data();
				dat.mdl_no = int.Parse(sRead[line + readIndex++]);
				dat.parentindex = int.Parse(sRead[line + readIndex++]);
				float x = float.Parse(sRead[line + readIndex++]);
				float y = float.Parse(sRead[line + readIndex++]);
				float z = float.Parse(sRead[line + readIndex++]);
				
				dat.offsetpos = new Vector3(x,y,z);
				
				float ax = float.Parse(sRead[line + readIndex++]);
				float ay = float.Parse(sRead[line + readIndex++]);
				float az = float.Parse(sRead[line + readIndex++]);
				
				dat.dir = new Vector3(ax,ay,az);
				
				float jx = float.Parse(sRead[line + readIndex++]);
				float jy = float.Parse(sRead[line + readIndex++]);
				float jz = float.Parse(sRead[line + readIndex++]);
				
				dat.joint_dir = new Vector3(jx,jy,jz);
				dat.per = float.Parse(sRead[line + readIndex++]);
				// Defaults to full size for version-0 data that has no size column.
				dat.size_per = 1.0f;
				if(Ver >= 1){
					dat.size_per =  float.Parse(sRead[line + readIndex++]);
				}
				AmbList[i].datalist.Add(dat);
			}
			// Skips the closing token that follows a record's model blocks; records without models
			// have none.
			if(mdl_cnt > 0) readIndex++; // CC
			} catch(Exception e){
				// Logs the token at the failing read position, then abandons the whole load.
				Debug.LogError("amb:" + i + " " + sRead[line + readIndex] + " " + e);
				return false;
			}
		}
		return true;
	}
	#endregion
	
	#region	編集環境用	コース/アンビエント読込
	/// <summary>
	/// Parses a full course table into the fields above. It returns false only when splitting an
	/// ambient row fails, and true otherwise. Parse errors outside the guarded rail, texture-info
	/// and ambient sections propagate out of the method. Models are parsed before rails because
	/// rail flags copy bits from their model.
	/// </summary>
	public bool Open(string t) 
	{
		Remove();
		
		// Clearing first and forcing a collection lets the previous stage's arrays be reclaimed
		// before the new ones are built.
		System.GC.Collect();
		
		// ReadTblLine yields whole lines; each line is later split into fields with ReadTbl.
		string[]	sRead = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTblLine(t);
		
		int	i;

		int	tblLine_Story = -1;
		int	tblLine_Dir = -1;
		int	tblLine_Track = -1;

		int	tblLine_COMIC_DATA = -1;
		int	tblLine_COMIC_IMG = -1;
		int	tblLine_COMIC_SE = -1;

		int	tblLine_RailPos = -1;
		int	tblLine_FreeRun = -1;
		int	tblLine_VSPos = -1;
		int	tblLine_VSStation = -1;

		int	tblLine_FADE_IMG = -1;

		int	tblLine_StageRes = -1;
		int	tblLine_SetTexInfo = -1;
		int	tblLine_STCnt = -1;

		int	tblLine_CPU	= -1;
		int	tblLine_ComicScript = -1;

		int	tblLine_RainChecker = -1;
		int	tblLine_DosanInfo = -1;

		int tblLine_MdlCnt = -1;
		int tblLine_RailCnt = -1;
		int tblLine_RailPri = -1;
		int tblLine_NoDriftRail = -1;
		int tblLine_AmbCnt = -1;
		// Each line is tested against the markers in this order and assigned to the first one it
		// contains, so the chain order decides ties. Once "MdlCnt:", "RailCnt:" and "AmbCnt:" have
		// all been seen, the first line with no marker ends the scan, so every marker must appear
		// before that point.
		for(i = 0; i < sRead.Length; i++){
			if(sRead[i].Contains("Story:")) 			tblLine_Story = i;
			else if(sRead[i].Contains("Track:")) 		tblLine_Track = i;
			else if(sRead[i].Contains("Dir:")) 			tblLine_Dir = i;

			else if(sRead[i].Contains("COMIC_DATA"))	tblLine_COMIC_DATA = i;
			else if(sRead[i].Contains("COMIC_IMAGE"))	tblLine_COMIC_IMG = i;
			else if(sRead[i].Contains("COMIC_SE"))		tblLine_COMIC_SE = i;

			else if(sRead[i].Contains("RailPos:"))		tblLine_RailPos = i;
			else if(sRead[i].Contains("FreeRun:"))		tblLine_FreeRun = i;
			else if(sRead[i].Contains("VSPos:"))		tblLine_VSPos = i;
			else if(sRead[i].Contains("VSStation:"))	tblLine_VSStation = i;

			else if(sRead[i].Contains("FadeImage:"))	tblLine_FADE_IMG = i;

			else if(sRead[i].Contains("StageRes:"))		tblLine_StageRes = i;
			else if(sRead[i].Contains("SetTexInfo:"))	tblLine_SetTexInfo = i;
			else if(sRead[i].Contains("STCnt:"))		tblLine_STCnt = i;

			else if(sRead[i].Contains("CPU:")) 			tblLine_CPU = i;
			else if(sRead[i].Contains("ComicScript:"))	tblLine_ComicScript = i;

			else if(sRead[i].Contains("RainChecker:"))	tblLine_RainChecker = i;
			else if(sRead[i].Contains("DosanInfo:"))	tblLine_DosanInfo = i;

			else if(sRead[i].Contains("MdlCnt:"))		tblLine_MdlCnt = i;
			else if(sRead[i].Contains("RailCnt:"))		tblLine_RailCnt = i;
			else if(sRead[i].Contains("RailPri:"))		tblLine_RailPri = i;
			else if(sRead[i].Contains("NoDriftRail:"))	tblLine_NoDriftRail = i;
			else if(sRead[i].Contains("AmbCnt:")) 		tblLine_AmbCnt = i;

			else if(tblLine_MdlCnt >= 0 && tblLine_RailCnt >= 0 && tblLine_AmbCnt >= 0)
				break;
		}	

		string[]	sLine_Story = null;
		// Story, Dir, Track, FadeImage, SetTexInfo and NoDriftRail are optional; a missing one
		// leaves its split line null and a default is used below. The other headers are read
		// unconditionally.
		if(tblLine_Story >= 0){
			sLine_Story = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_Story ] );
		}
		string[]	sLine_Dir = null;
		if(tblLine_Dir > 0){
			sLine_Dir = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_Dir ] );
		}
		string[]	sLine_Track = null;
		if(tblLine_Track > 0){
			sLine_Track = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_Track ] );
		}

		string[]	sLine_COMIC_DATA = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_COMIC_DATA ] );
		string[]	sLine_COMIC_IMG = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_COMIC_IMG ] );
		string[]	sLine_COMIC_SE = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_COMIC_SE ] );
		
		string[]	sLine_RailPos = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_RailPos ] );
		// The FreeRun header is split, but its fields are not kept; only the row below it is used.
		SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_FreeRun ] );
		string[]	sLine_VSPos = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_VSPos ] );
		string[]	sLine_VSStation = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_VSStation ] );

		string[]	sLine_FADE_IMG = null;
		if(tblLine_FADE_IMG > 0){
			sLine_FADE_IMG = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_FADE_IMG ] );
		}
		
		string[]	sLine_StageRes = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_StageRes ] );
		string[]	sLine_SetTexInfo = null;
		if(tblLine_SetTexInfo > 0){
			sLine_SetTexInfo = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_SetTexInfo ] );
		}
		string[]	sLine_STCnt = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_STCnt ] );

		string[]	sLine_CPU = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_CPU ] );
		string[]	sLine_ComicScript = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_ComicScript ] );

		string[]	sLine_RainChecker = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_RainChecker ] );
		string[]	sLine_DosanInfo = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_DosanInfo ] );
		
		string[]	sLine_MdlCnt = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_MdlCnt ] );
		string[]	sLine_RailCnt = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_RailCnt ] );
		string[]	sLine_RilPri = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_RailPri ] );
		string[]	sLine_NoDrift = null;
		if(tblLine_NoDriftRail > 0){
			sLine_NoDrift = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_NoDriftRail ] );
		}
		string[]	sLine_AmbCnt = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_AmbCnt ] );

		// Rows for a header start on the next line, so row i sits at header index + 1 + i.
		int	   MdlCnt = int.Parse(sLine_MdlCnt[1]);
		int	  RailCnt = int.Parse(sLine_RailCnt[1]);
		int	RilPriCnt = int.Parse(sLine_RilPri[1]);
		int	NoDriftCnt = 0;
		if(sLine_NoDrift != null){
			NoDriftCnt = int.Parse(sLine_NoDrift[1]);
		}
		int	 AmbCnt = int.Parse(sLine_AmbCnt[1]);
		// An optional field 2 of the AmbCnt header is the table version; version 1 or more adds a
		// size_per column to each ambient model block.
		int TblVer = 0;
		if(sLine_AmbCnt.Length >= 3){
			TblVer = int.Parse(sLine_AmbCnt[2]);
		}
		int RailPosCnt = int.Parse(sLine_RailPos[1]);
		int VSPosCnt = int.Parse(sLine_VSPos[1]);
		int CpuCnt = int.Parse(sLine_CPU[1]);
		int ComicCnt = int.Parse(sLine_ComicScript[1]);
		int RainCnt = int.Parse(sLine_RainChecker[1]);
		int DosanCnt = int.Parse(sLine_DosanInfo[1]);

		// Defaults when the line is absent: Story eStoryMax, Dir 1, Track 1.
		if(sLine_Story != null){
			Story = Define.SearchStory(sLine_Story[1]);				// デバックメニューに渡すストーリー
		}else{
			Story = Define.eStory.eStoryMax;
		}

		if(sLine_Dir != null){
			Dir = int.Parse(sLine_Dir[1]);							// デバックメニューに渡す下り・上り
		}else{
			Dir = 1;
		}

		if(sLine_Track != null){
			Track = int.Parse(sLine_Track[1]);						// 体験モードを広軌にするか？
		}else{
			Track = 1;
		}

		// True whenever Track is positive, so the default of 1 also yields true.
		SingletonMonoBehaviour< cGameMgr >.Instance.SetNarrowTrack(Track > 0 ? true : false);

		ComicBinCnt = int.Parse(sLine_COMIC_DATA[1]);
		ComicImgCnt	= int.Parse(sLine_COMIC_IMG[1]);
		ComicSECnt = int.Parse(sLine_COMIC_SE[1]);

		Station_Cnt = int.Parse( sLine_STCnt[1] );

		RailPos			= new rail_pos[RailPosCnt];
		FreeRunRailPos	= new rail_pos();
		VSRailPos		= new rail_pos[VSPosCnt];

		CpuDataList		= new cpu_data[CpuCnt];
		EventDataList	= new event_data[ComicCnt];
		RainDataList	= new event_data[RainCnt];
		DosanList		= new event_data[DosanCnt];

		MdlList 	= new mdl_list[MdlCnt];
		RailList 	= new rail_list[RailCnt];
		RailPriList	= new rail_pri_list[RilPriCnt];
		if(NoDriftCnt > 0){
			NoDriftList	= new rail_pri_list[NoDriftCnt];
		}
		AmbList 	= new amb_list[AmbCnt];

		// The comic manager's three asset lists are cleared and refilled from field 0 of each row,
		// so they hold only this table's names.
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicData_AssetList.Clear();
		
		for(i = 0; i < ComicBinCnt; i++ ){
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_COMIC_DATA + 1 + i ] );
		
			SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicData_AssetList.Add(A[0]);
		}
		
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicImage_AssetList.Clear();

		for(i = 0; i < ComicImgCnt; i++ ){
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_COMIC_IMG + 1 + i ] );
			
			SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicImage_AssetList.Add(A[0]);
		}
		
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicSE_AssetList.Clear();

		for(i = 0; i < ComicSECnt; i++ ){
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_COMIC_SE + 1 + i ] );
			
			SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicSE_AssetList.Add(A[0]);
		}

		// ポジ
		int j,line;
		// RailPos rows use fields 0 to 2 directly, unlike most later sections, whose rows skip
		// field 0 and start at field 1.
		for(i = 0; i < RailPosCnt; i++ ){
			j = 0;
			
			RailPos[i] = new rail_pos();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_RailPos + 1 + i ] );

			RailPos[i].r = new rail_data();
			RailPos[i].r.rail = int.Parse(A[j++]);
			RailPos[i].r.no = int.Parse(A[j++]);
			RailPos[i].p = float.Parse(A[j++]);
		}
		
		string[] FreeLine = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_FreeRun + 1 ] );
		FreeRunRailPos.r = new rail_data();
		FreeRunRailPos.r.rail = int.Parse(FreeLine[0]);
		FreeRunRailPos.r.no = int.Parse(FreeLine[1]);
		FreeRunRailPos.p = float.Parse(FreeLine[2]);
		
		VS_Start_Station = int.Parse(sLine_VSStation[1]);

		// Fade images are rebuilt only when the header exists and its count is positive; each row
		// gives ab from field 0 and res_name from field 1.
		if(sLine_FADE_IMG != null){
			FadeImgCnt	= int.Parse(sLine_FADE_IMG[1]);
			if(FadeImgCnt > 0){
				FadeImageList = new StageResData[FadeImgCnt];
				for(i = 0; i < FadeImgCnt; i++){
					string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[ tblLine_FADE_IMG + 1 + i ] );

					FadeImageList[i] = new StageResData();
					FadeImageList[i].ab = A[0];
					FadeImageList[i].res_name = A[1];
				}
			}
		}
		
		// 駅名
		StationDataList = new StationData[Station_Cnt];
		// Station rows give Index, Rail and Offset from fields 1 to 3. StationName and Hurigana
		// come from fields 4 and 5 only when present; otherwise they are left unset.
		for(i = 0; i < Station_Cnt; i++ ){
			j = 1;
			StationDataList[i] = new StationData();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_STCnt + 1 + i ] );
			StationDataList[i].Index = int.Parse(A[j++]);
			StationDataList[i].Rail = int.Parse(A[j++]);
			StationDataList[i].Offset = float.Parse(A[j++]);
			if(A.Length > j){
				StationDataList[i].StationName = A[j++];
			}
			if(A.Length > j){
				StationDataList[i].Hurigana = A[j++];
			}
		}
		
		// 追加ステージリソース(リアル達成度用)
		StegeResCnt = int.Parse( sLine_StageRes[1] );
		// With a count of zero, StageResDataList stays null after Remove.
		if(StegeResCnt > 0){
			StageResDataList = new StageResData[StegeResCnt];
			for(i = 0; i < StegeResCnt; i++ ){
				j = 1;
				string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_StageRes + 1 + i ] );
				StageResDataList[i] = new StageResData();
				StageResDataList[i].ab = A[j++];
				StageResDataList[i].res_name = A[j++];
			}
		}
		
		// TexInfoCnt is 0 when the header is missing, so TexInfoDataList stays null.
		TexInfoCnt = (sLine_SetTexInfo != null) ? int.Parse( sLine_SetTexInfo[1] ) : 0;
		if(TexInfoCnt > 0){
			TexInfoDataList	= new TexInfoData[TexInfoCnt];
			// iError tracks the row being parsed so the log names it; after a failure the
			// remaining rows stay null and loading goes on.
			int iError = 0;
			try{
				for(i = 0; i < TexInfoCnt; i++ ){
					iError = i;
					j = 1;
					string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_SetTexInfo + 1 + i ] );
					
					TexInfoDataList[i] = new TexInfoData();
					TexInfoDataList[i].amb = int.Parse(A[j++]);
					TexInfoDataList[i].amb_child = int.Parse(A[j++]);
					TexInfoDataList[i].res_data_index = int.Parse(A[j++]);
					TexInfoDataList[i].tex_type = int.Parse(A[j++]);
					TexInfoDataList[i].change_index = int.Parse(A[j++]);
					TexInfoDataList[i].mat_index = int.Parse(A[j++]);
		
					// Only rows with tex_type 31 and extra columns carry the two floats f1 and f2.
					if(TexInfoDataList[i].tex_type == 31 && A.Length > j){
						TexInfoDataList[i].f1 = float.Parse(A[j++]);
						TexInfoDataList[i].f2 = float.Parse(A[j++]);
					}
				}
			} catch {
				Debug.LogError("InfoTex " + iError.ToString() + " Err!!");
			}
		}
		
		// CPU用読込
		for(i = 0; i < CpuCnt; i++){
			j = 1;
			CpuDataList[i] = new cpu_data();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_CPU + 1 + i ] );
	
			CpuDataList[i].rail = int.Parse(A[j++]);
			CpuDataList[i].train_no = int.Parse(A[j++]);
			CpuDataList[i].run_type = int.Parse(A[j++]);
			CpuDataList[i].min_len = int.Parse(A[j++]);
			CpuDataList[i].max_len = int.Parse(A[j++]);
			CpuDataList[i].max_speed = int.Parse(A[j++]);
			CpuDataList[i].min_speed = int.Parse(A[j++]);
			// At this point j is 8, so A[8] is the next field; p1 is read only when that field
			// exists and does not begin with "//".
			if(A.Length > 8 && A[8].IndexOf("//") != 0){
				CpuDataList[i].p1 = float.Parse(A[j++]);
			}
		}

		for(i = 0; i < RainCnt; i++){
			j = 1;
			RainDataList[i] = new event_data();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_RainChecker + 1 + i ] );
			
			RainDataList[i].event_no = int.Parse(A[j++]);
			RainDataList[i].event_type = int.Parse(A[j++]);
			RainDataList[i].rail_no = int.Parse(A[j++]);
			RainDataList[i].offset = int.Parse(A[j++]);
			// Every field after offset gets a param slot. Parsing stops at the first field that
			// begins with "//", leaving the later slots 0. Example: trailing fields 1.5, 2, //x
			// give param {1.5, 2, 0}.
			if(A.Length > j){
				line = A.Length - j;
				RainDataList[i].param = new float[line];
				for(int k = 0; k < line; k++){
					string work = A[j++];
					if(work.IndexOf("//") == 0){
						break;
					} else {
						RainDataList[i].param[k] = float.Parse(work);
					}
				}
			}
		}
		
		// 道材チェック用読込
		for(i = 0; i < DosanCnt; i++){
			j = 1;
			DosanList[i] = new event_data();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_DosanInfo + 1 + i ] );
		
			DosanList[i].event_no = int.Parse(A[j++]);
			DosanList[i].event_type = int.Parse(A[j++]);
			DosanList[i].rail_no = int.Parse(A[j++]);
			DosanList[i].offset = int.Parse(A[j++]);
			// Unlike the rain rows, every trailing field here is parsed as a float with no "//"
			// check.
			if(A.Length > j){
				line = A.Length - j;
				DosanList[i].param = new float[line];
				for(int k = 0; k < line; k++){
					DosanList[i].param[k] = float.Parse(A[j++]);
				}
			}
		}
		
		// コミックイベント用読込
		for(i = 0; i < ComicCnt; i++){
			j = 1;
			EventDataList[i] = new event_data();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_ComicScript + 1 + i ] );
			
			EventDataList[i].event_no = int.Parse(A[j++]);
			EventDataList[i].event_type = int.Parse(A[j++]);
			EventDataList[i].rail_no = int.Parse(A[j++]);
			// Unlike the rain and dosan rows, the comic event offset is parsed as a float.
			EventDataList[i].offset = float.Parse(A[j++]);
		}
	
		// モデル情報作成
		for(i = 0; i < MdlCnt; i++){
			j = 1;
			MdlList[i] = new mdl_list();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_MdlCnt + 1 + i ] );

			MdlList[i].mdl_name			= A[j++];
			int b0 = int.Parse(A[j++]);
			int b1 = int.Parse(A[j++]);
			// The two flag bytes are packed low byte first: b0 32 and b1 1 give 0x120.
			MdlList[i].flg				= (uint)(b0 + (b1<<8));
			MdlList[i].kasenchu_mdl		= int.Parse(A[j++]);
		}

		// An exception in this section logs and abandons the remaining rails, leaving them null,
		// but Open carries on.
		try {
			// レール情報
			for(i = 0; i < RailCnt; i++){
				j = 1;
				RailList[i] = new rail_list();
				string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_RailCnt + 1 + i ] );

				RailList[i].prev_rail = int.Parse(A[j++]);
				RailList[i].block = int.Parse(A[j++]);
				// A negative block is only logged.
				if(RailList[i].block < 0){
					Debug.LogError("Block Err!!" + i);
				}

				float ox = float.Parse(A[j++]);
				float oy = float.Parse(A[j++]);
				float oz = float.Parse(A[j++]);
				
				RailList[i].offsetpos = new Vector3(ox,oy,oz);
				
				float dx = float.Parse(A[j++]);
				float dy = float.Parse(A[j++]);
				float dz = float.Parse(A[j++]);
				
				RailList[i].dir = new Vector3(dx,dy,dz);
				RailList[i].mdl_no = int.Parse(A[j++]);
				RailList[i].kasenchu_mdl_no = int.Parse(A[j++]);
				RailList[i].per = float.Parse(A[j++]);
	
				byte b0 = byte.Parse(A[j++]);
				byte b1 = byte.Parse(A[j++]);
				byte b2 = byte.Parse(A[j++]);
				byte b3 = byte.Parse(A[j++]);
				
				RailList[i].flg = Define.Flg( b0, b1, b2, b3 );
				// Model flag bits are copied into rail flag bits: 0x20 to 0x2, 0x100 to 0x1,
				// 0x8000 to 0x40, 0x2000 to 0x200000, 0x4000 to 0x400000 and 0x1000 to 0x800000. A
				// model flg of 0x120 thus adds 0x3. Rails whose mdl_no is out of range keep only
				// their own bytes.
				if(RailList[i].mdl_no >= 0 && RailList[i].mdl_no < MdlCnt){
					if((MdlList[RailList[i].mdl_no].flg & 0x20ul) > 0){
						RailList[i].flg |= 0x2u;
					}
					if((MdlList[RailList[i].mdl_no].flg & 0x100ul) > 0){
						RailList[i].flg |= 0x1u;
					}
					if((MdlList[RailList[i].mdl_no].flg & 0x8000ul) > 0){
						RailList[i].flg |= 0x40u;
					}
					if((MdlList[RailList[i].mdl_no].flg & 0x2000ul) > 0){
						RailList[i].flg |= 0x200000u;
					}
					if((MdlList[RailList[i].mdl_no].flg & 0x4000ul) > 0){
						RailList[i].flg |= 0x400000u;
					}
					if((MdlList[RailList[i].mdl_no].flg & 0x1000ul) > 0){
						RailList[i].flg |= 0x800000u;
					}
				}

				// Size is the number of link entries; each takes four fields in order: next rail,
				// next no, prev rail, prev no.
				int Size = int.Parse(A[j++]);
				// A size of zero is logged and gives an empty link array.
				if(Size <= 0){
					Debug.LogError("RailErr!! " + i);
				}
				RailList[i].r = new rail_data_list[Size];
					
				// A bad link only logs with the rail index; that rail's remaining links stay null
				// and the next rail is still parsed.
				try{
				for(int k = 0; k < Size; k++){
					RailList[i].r[k] = new rail_data_list();
					RailList[i].r[k].prev = new rail_data();
					RailList[i].r[k].next = new rail_data();
					RailList[i].r[k].next.rail = int.Parse(A[j++]);
					RailList[i].r[k].next.no = int.Parse(A[j++]);
					RailList[i].r[k].prev.rail = int.Parse(A[j++]);
					RailList[i].r[k].prev.no = int.Parse(A[j++]);
				}
				} catch(Exception e) {
					Debug.LogError(i + " " + e);
				}
				
				j++; // CC
			}
				
		} catch(Exception e) {
			Debug.LogError(e);
			}
		
		// レール優先度割り当て
		for(i = 0; i < RilPriCnt; i++){
			int j2 = 0;
			RailPriList[i] = new rail_pri_list();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_RailPri + 1 + i ] );
			
			RailPriList[i].rail_index = int.Parse(A[j2++]);
			RailPriList[i].pri_rail_index = int.Parse(A[j2++]);
		}

		// Runs zero times when there is no "NoDriftRail:" header, which matches the null
		// NoDriftList.
		for(i = 0; i < NoDriftCnt; i++){
			int j2 = 0;
			NoDriftList[i] = new rail_pri_list();
			string[] A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_NoDriftRail + 1 + i ] );
			
			NoDriftList[i].rail_index = int.Parse(A[j2++]);
			NoDriftList[i].pri_rail_index = int.Parse(A[j2++]);
		}
			
			// アンビエント
		for(i = 0; i < AmbCnt; i++){
			int j2 = 1;
			
			string[] A = null;
			try {
				// A row past the end of the text logs and stops, leaving later entries null while
				// still returning true; a failure while splitting the row returns false.
				if(tblLine_AmbCnt + 1 + i >= sRead.Length) {
					Debug.LogError("AMBCnt Err!!" + i);
					break;
				}
				A = SingletonMonoBehaviour< cGameMgr >.Instance.ReadTbl( sRead[  tblLine_AmbCnt + 1 + i ] );
			} catch(Exception e){
				Debug.LogError(e + "AMB:" + i);
				return false;
			}
			// Parse errors from here on are not caught within this method.
			AmbList[i] = new amb_list();
			AmbList[i].rail_no = int.Parse(A[j2++]);
			AmbList[i].length = float.Parse(A[j2++]);
				
			// Each ambient row has rail_no, length and a model count, then 13 fields per model, or
			// 14 when TblVer is at least 1 and the row has them.
			int size = int.Parse(A[j2++]);
			for(int j3 = 0; j3 < size; j3++){
				amb_data dat = new amb_data();
				dat.mdl_no = int.Parse(A[j2++]);
				dat.parentindex = int.Parse(A[j2++]);
				float x = float.Parse(A[j2++]);
				float y = float.Parse(A[j2++]);
				float z = float.Parse(A[j2++]);
				
				dat.offsetpos = new Vector3(x,y,z);
				
				float ax = float.Parse(A[j2++]);
				float ay = float.Parse(A[j2++]);
				float az = float.Parse(A[j2++]);
				
				dat.dir = new Vector3(ax,ay,az);
				
				float jx = float.Parse(A[j2++]);
				float jy = float.Parse(A[j2++]);
				float jz = float.Parse(A[j2++]);
				
				dat.joint_dir = new Vector3(jx,jy,jz);
				
				dat.per = float.Parse(A[j2++]);
				dat.size_per = 1.0f;
				// size_per keeps 1.0 unless the table is version 1 or more and another field
				// remains.
				if(TblVer >= 1 && A.Length > j2){
					dat.size_per =  float.Parse(A[j2++]);
				}
				
				AmbList[i].datalist.Add(dat);
			}
			if(size > 0)j2++; // CC
		}
		return true;
	}
	#endregion 

}

/// <summary>
/// Pairs a Sprite with a Texture2D.
/// </summary>
public class Tex {
	public Sprite		sp;
	public Texture2D	tex2d;
}

/*
 * Lets the player pick a folder in a Windows folder dialog, scans every file under it, and unlocks
 * characters and music in the cGameMgr singleton based on what it finds. OpenFolder passes the
 * chosen path to OpenDir. OpenDir runs one of three checks, chosen by the first matching file:
 * size matching of .exe and .Pack files into per-set counters, parsing .cda files into CDDA
 * records, or handing .mp3/.ogg files to cGameMgr. The counters, the cdda list and the is_dd flags
 * are fields that these checks fill and OpenDir then reads. OpenAudioCD saves the unlocks and
 * writes a binary track info file.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using UnityEngine;

public class FileCheker : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before OpenAudioCD runs, because MakeSoundTrackInfo calls WriteEncryPath on
	/// it inside its try block.
	/// </summary>
	public Encry mEncry = null;

	/// <summary>
	/// Tracks read from .cda files. Only ChkAudioDisk and OnDrive clear and fill this list; OpenDir
	/// hands it to cGameMgr.SearchCDData to find a known disc.
	/// </summary>
	List<CDDA> cdda = new List<CDDA>();
	/// <summary>
	/// Per-set counters of recognised files, in _cd and _dl groups. ChkGameDir resets and fills the
	/// ls, bs and cs pairs, and OpenDir compares them with fixed thresholds.
	/// </summary>
	int is_ls_cd = 0;
	int is_bs_cd = 0;
	int is_cs_cd = 0;
	int is_rs_cd = 0;
	int is_ls_dl = 0;
	int is_bs_dl = 0;
	int is_cs_dl = 0;
	int is_rs_dl = 0;

	//ゲームフォルダを開く
	public bool OpenFolder()
	{
		string path = _OpenFolder();
		// Null means the dialog was not confirmed, so nothing is unlocked and false is returned.
		if (path == null)
		{
			return (false);
		}
		return (OpenDir(path));
	}

	private string _OpenFolder()
	{

		FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
		// ShowDialog blocks until the dialog closes; any result other than OK gives null.
		if(folderBrowser.ShowDialog() == DialogResult.OK)
		{
			return folderBrowser.SelectedPath;
		}
		return null;
	}

	bool OpenDir(string path)
	{
		// Set to true once any character or music unlock is applied; OpenFolder returns it.
		bool ret = false;
		// AllDirectories includes files in nested folders, and each check receives this whole
		// array, not just the file that matched.
		FileInfo[] info = new DirectoryInfo(path).GetFiles("*.*", SearchOption.AllDirectories);
		// The first file whose name contains one of the extensions picks the one check that runs,
		// so array order decides. Contains matches anywhere in the name, so a name like
		// "a.exe.bak" also counts.
		for (int i = 0; i < info.Length; i++)
		{
			if (info[i].Name.Contains(".exe"))
			{
				ChkGameDir(info);
				break;
			}
			else if (info[i].Name.Contains(".cda"))
			{
				ChkAudioDisk(info);
				break;
			}
			else if (info[i].Name.Contains(".mp3") || info[i].Name.Contains(".ogg"))
			{
				ChkDDData(info);
				break;
			}
		}

		// Each set has its own pair of thresholds; e.g. is_bs_cd reaching 4 or is_bs_dl reaching 5
		// unlocks it. Counters keep their earlier values when this call ran a different check,
		// because only ChkGameDir resets them.
		if(is_ls_cd >= 3 || is_ls_dl >= 3)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenLSChara();
			ret = true;
		}
		if (is_bs_cd >= 4 || is_bs_dl >= 5)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenBSChara();
			ret = true;
		}
		if (is_cs_cd >= 3 || is_cs_dl >= 10)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenCSChara();
			ret = true;
		}
		if (is_rs_cd >= 0 || is_rs_dl >= 0)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenRSChara();
			ret = true;
		}

		// A negative result from SearchCDData means no disc matched; any other value becomes the
		// cd_no for OpenAudioCD. The list may still hold tracks from an earlier scan.
		if (cdda.Count > 0)
		{
			int sd_num = SingletonMonoBehaviour<cGameMgr>.Instance.SearchCDData(cdda);
			if (sd_num >= 0)
			{
				//CD-DAソング情報を解除
				OpenAudioCD(sd_num);
				ret = true;
			}
		}

		//フルDLトラック
		if (is_dd_ls_audio == true)
		{
			OpenAudioCD(0);
			ret = true;
		}
		if (is_dd_bs_audio == true)
		{
			OpenAudioCD(1);
			ret = true;
		}
		if (is_dd_cs_audio == true)
		{
			OpenAudioCD(14);
			ret = true;
		}
		if (is_dd_rs_audio == true)
		{
			OpenAudioCD(15);
			ret = true;
		}

		return (ret);
	}

	//ゲームフォルダチェック
	
	void ChkGameDir(FileInfo[] info) 
	{
		// Resets only the counters this scan fills, then counts each .exe and .Pack file whose
		// byte length equals one of the listed values.
		is_ls_cd = 0;
		is_bs_cd = 0;
		is_cs_cd = 0;

		is_ls_dl = 0;
		is_bs_dl = 0;
		is_cs_dl = 0;
		for (int i = 0; i < info.Length; i++)
		{			
			if (info[i].Name.Contains(".exe"))
			{
				// The branches are exclusive, so each .exe raises at most one counter.
				if (info[i].Length == 413184 || info[i].Length == 1412608)
				{
					is_ls_cd++;
				}
				else if (info[i].Length == 1526784)
				{
					is_ls_dl++;
				}
				else if (info[i].Length == 1511424)
				{
					is_bs_cd++;
				}
				else if (info[i].Length == 2209280)
				{
					is_bs_dl++;
				}
				else if (info[i].Length == 1294336)
				{
					is_cs_cd++;
				}
				else if (info[i].Length == 1338368)
				{
					is_cs_dl++;
				}
			}
			else if (info[i].Name.Contains(".Pack"))
			{
				// This first test stands apart from the chain below, so a file can count for
				// is_ls_cd and still be tested against the later lengths. The bs and cs lengths
				// raise both their _cd and _dl counters; e.g. one .Pack of 273011543 bytes adds
				// one to is_bs_cd and one to is_bs_dl.
				if (info[i].Length == 350228659)
				{
					is_ls_cd++;
				}

				if (info[i].Length == 365564062 || info[i].Length == 568758322)
				{
					is_ls_dl ++;
				}
				else if (info[i].Length == 273011543 || info[i].Length == 187702956 || info[i].Length == 113054909 || info[i].Length == 91632512)
				{
					is_bs_dl ++;
					is_bs_cd ++;
				}
				else if (info[i].Length == 211814590 || info[i].Length == 445227742 || info[i].Length == 60372426 || info[i].Length == 54256969 || info[i].Length == 11011591 || info[i].Length == 4538765 || info[i].Length == 764540 || info[i].Length == 53924908 || info[i].Length == 626947)
				{
					is_cs_dl ++;
					is_cs_cd ++;
				}
			}
		}
	}

	//オーディオディスク情報取得

	void ChkAudioDisk(FileInfo[] info)
	{
		// Replaces any earlier list. The byte at 0x16 is read as the track number, and the bytes
		// at 0x29 and 0x2A as seconds and minutes; e.g. 30 and 3 give 3*60+30 = 210 seconds.
		// ReadByte returns -1 past the end of the file instead of throwing.
		cdda.Clear();
		for (int i = 0; i < info.Length; i++)
		{
			if (info[i].Name.Contains(".cda"))
			{
				FileStream fs = File.OpenRead(info[i].FullName);

				CDDA t = new CDDA();

				fs.Seek(0x16, SeekOrigin.Begin);
				t.track = fs.ReadByte();

				fs.Seek(0x29, SeekOrigin.Begin);
				int sec = fs.ReadByte();
				int min = fs.ReadByte() * 60;

				t.time = min + sec; //秒

				fs.Close();

				cdda.Add(t);
			}
		}
	}

	//DDデータチェック
	bool is_dd_ls_audio = false;
	bool is_dd_bs_audio = false;
	bool is_dd_cs_audio = false;
	bool is_dd_rs_audio = false;
	
	void ChkDDData(FileInfo[] info) 
	{
		// The flags are cleared, then cGameMgr.SearchDDData is asked about each .mp3/.ogg file.
		// The parameterless overload runs only if at least one call returned true.
		is_dd_ls_audio = false;
		is_dd_bs_audio = false;
		is_dd_cs_audio = false;
		is_dd_rs_audio = false;

		bool chk = false;
		for (int i = 0; i < info.Length; i++)
		{
			if (info[i].Name.Contains(".mp3") || info[i].Name.Contains(".ogg"))
			{
				if(SingletonMonoBehaviour<cGameMgr>.Instance.SearchDDData(info[i]) == true)
				{
					chk = true;
				}
			}
		}

		if(chk)
		{
			ChkDDData();
		}
	}

	void ChkDDData()
	{
		// This method calls itself again after each code, so it keeps reading codes until
		// cGameMgr.ChkDDData returns a negative value. Flags are only ever set here, so they
		// accumulate over the codes; a code outside 0 to 5 sets nothing.
		int ret = SingletonMonoBehaviour<cGameMgr>.Instance.ChkDDData();
		if(ret < 0)
		{
			return;
		}

		switch(ret)
		{
		case 0:
			is_dd_ls_audio = true;
			is_dd_bs_audio = true;
			is_dd_cs_audio = true;
			break;

		case 1:
			is_dd_ls_audio = true;
			break;

		case 2:
			is_dd_bs_audio = true;
			break;

		case 3:
			is_dd_cs_audio = true;
			break;

		case 4:
			is_dd_rs_audio = true;
			break;

		case 5:
			is_dd_ls_audio = true;
			is_dd_bs_audio = true;
			is_dd_cs_audio = true;
			is_dd_rs_audio = true;
			break;
		}

		ChkDDData();
	}

	public void OpenAudioCD(int cd_no)
	{
		if(cd_no < 0)
		{
			return;
		}

		// Values of 27 or more become 18, which reaches the default branch that unlocks all four
		// music sets, as do 2 to 13 and 17 to 26. The folded value also names the info file; e.g.
		// 30 writes Sound18Info.dat.
		if (cd_no >= 27)
		{
			cd_no = 18;
		}
		//-----------------------------

		switch (cd_no)
		{
		// Each disc case unlocks its own music set plus Euro and Sme; 15 and 16 share one set.
		case 0:
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenLSMusic(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenEuro(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenSme(true);
			break;

		case 1:
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenBSMusic(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenEuro(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenSme(true);
			break;

		case 14:
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenCSMusic(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenEuro(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenSme(true);
			break;

		case 15:
		case 16:
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenRSMusic(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenEuro(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenSme(true);
			break;

		default:		//全解禁
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenLSMusic(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenBSMusic(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenCSMusic(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenRSMusic(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenEuro(true);
			SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.OpenSme(true);
			break;
		}

		// The unlocks are saved before the info file is written, so a failed write does not reach
		// them.
		SingletonMonoBehaviour<cGameMgr>.Instance.SaveOption();

		//Sound情報をファイルで作成
		MakeSoundTrackInfo(cd_no);
	}

	void MakeSoundTrackInfo(int cd_no)
	{
		//CD_Track_Info
		string str="";
		// The cases mirror OpenAudioCD, giving each disc number one label for the file header.
		switch(cd_no)
		{
		case 0:
			str = "LS_Sound";
			break;

		case 1:
			str = "BS_Sound";
			break;

		case 14:
			str = "CS_Sound";
			break;

		case 15:
		case 16:
			str = "RS_Sound";
			break;

		default:
			str = "CD_Sound";
			break;
		}

		// The title is a fixed 10-byte field. Each char is cast to one byte, longer labels are cut
		// at 10 and shorter ones are left zero-padded; e.g. "LS_Sound" fills 8 bytes and leaves 2
		// zeros.
		byte[] title = new byte[10];
		char[] c = str.ToCharArray();
		for(int i = 0; i < c.Length; ++i)
		{
			if(i >= title.Length)
			{
				break;
			}

			title[i] = (byte)c[i];
		}

		// Any exception while creating or writing the file is caught and dropped, so OpenAudioCD
		// gets no sign of failure.
		try
		{
			// "D02" pads cd_no to two digits, e.g. 1 gives Sound01Info.dat. The layout after the
			// title is track_cnt as a 4-byte int, each track time, then the total, each widened
			// from short to a 4-byte int through tr_time. mCD_Track_InfoList must have an entry at
			// cd_no whose track_time holds track_cnt values.
			FileStream fs = File.Create(SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/Sound" + cd_no.ToString("D02") + "Info.dat");
			BinaryWriter bw = new BinaryWriter(fs);
			bw.Write(title);
			bw.Write(SingletonMonoBehaviour<cGameMgr>.Instance.mCD_Track_InfoList[cd_no].track_cnt);
			
			int tr_time;
			for(int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.mCD_Track_InfoList[cd_no].track_cnt; ++i)
			{
				tr_time = SingletonMonoBehaviour<cGameMgr>.Instance.mCD_Track_InfoList[cd_no].track_time[i];
				bw.Write(tr_time);
			}
			tr_time = SingletonMonoBehaviour<cGameMgr>.Instance.mCD_Track_InfoList[cd_no].total_time;
			bw.Write(tr_time);

			//Decの値を暗号化ファイルパスに付加
			byte dec_num = (byte)Random.Range(3, 250);
			bw.Write(dec_num);
			mEncry.WriteEncryPath(bw, dec_num);

			bw.Flush();
			bw.Close();

			fs.Close();

		}
		catch
		{

		}

	}

	/// <summary>
	/// Lets the user pick a folder and writes a tab-separated text listing of every file under it
	/// to the app path. Along the way it refills cdda from any .cda files.
	/// </summary>
	void OnDrive()
	{
		FileInfo[] info = null;
		FolderBrowserDialog dialog = new FolderBrowserDialog();
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			info = new DirectoryInfo(dialog.SelectedPath).GetFiles("*.*", SearchOption.AllDirectories);
		}

		if (info == null || info.Length == 0)
		{
			return;
		}

		cdda.Clear();

		// The listing is named after the first file's directory; a name containing a backslash is
		// replaced by a fixed name.
		string dirname = info[0].Directory.Name;

		if (dirname.Contains(@"\"))
		{
			dirname = "ファイル一覧";
		}

		string path = null;

		path = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + dirname + ".txt";

		if (path != null && path.Length > 0)
		{
			StreamWriter sw = File.CreateText(path);

			string out_str  = "FileCount:\t" + info.Length.ToString() + "\t4";
			sw.WriteLine(out_str);

			for (int i = 0; i < info.Length; i++)
			{


				// Parsed the same way as in ChkAudioDisk. These tracks are written after the file
				// lines, followed by the sum of their times in seconds.
				if (info[i].Name.Contains(".cda"))
				{
					FileStream fs = File.OpenRead(info[i].FullName);

					CDDA t = new CDDA();

					fs.Seek(0x16, SeekOrigin.Begin);
					t.track = fs.ReadByte();

					fs.Seek(0x29, SeekOrigin.Begin);
					int sec = fs.ReadByte();
					int min = fs.ReadByte() * 60;

					t.time = min + sec; //秒

					fs.Close();

					cdda.Add(t);

					continue;
				}

				out_str = "\t" + (i + 1).ToString() + "\t" + info[i].Name + "\t" + info[i].Length.ToString();
				sw.WriteLine(out_str);
			}

			int cdda_time_all = 0;

			if (cdda.Count > 0)
			{
				out_str = "CDTrackCount:\t" + cdda.Count.ToString();
				sw.WriteLine(out_str);

				for (int k = 0; k < cdda.Count; k++)
				{
					cdda_time_all += cdda[k].time;

					out_str = "\t" + cdda[k].track.ToString() + "\t" + cdda[k].time.ToString();
					sw.WriteLine(out_str);
				}
			}

			if (cdda.Count > 0)
			{
				out_str = "Total\t\t" + cdda_time_all.ToString();
				sw.WriteLine(out_str);
			}

			if (sw != null)
			{
				sw.Flush();
				sw.Close();
			}
		}
	}
}

/// <summary>
/// Track layout of one known disc. IsCD compares track_time directly with CDDA.time, so both must
/// be in seconds.
/// </summary>
public class CD_Track_Info
{
	public int track_cnt;
	public short[] track_time;
	public short total_time;

	public CD_Track_Info()
	{
		track_cnt = 0;
		track_time = null;
		total_time = 0;
	}

	public void Create(int cnt)
	{
		Release();

		// Entries start at -1. A time read from a complete .cda header is min*60+sec with bytes 0
		// to 255, so it is 0 or more and never matches an unfilled slot.
		track_cnt = cnt;
		track_time = new short[track_cnt];
		for (int i = 0; i < track_cnt; ++i)
		{
			track_time[i] = -1;
		}
	}

	public void Release()
	{
		track_time = null;
	}

	public bool IsCD(List<CDDA> cdda)
	{
		// Sorts the caller's list in place by track number, then requires the same count and equal
		// times position by position. Track numbers only set the order; e.g. tracks read as 3, 1,
		// 2 are compared as 1, 2, 3 against track_time[0..2].
		cdda.Sort(delegate(CDDA x, CDDA y)
		{
			return x.track - y.track;
		});
		if(track_cnt != cdda.Count)
		{
			return false;
		}

		for(int i = 0; i < cdda.Count; ++i)
		{
			if(track_time[i] != cdda[i].time)
			{
				return false;
			}
		}

		return true;
	}

}

public class DD_Data
{
	public int data_cnt;
	public int data_type;
	public bool is_open;
	public uint[] size;
	public bool[] dd_ok;

	public DD_Data()
	{
		data_cnt = 0;
		is_open = false;
		size = null;
		dd_ok = null;
	}

	public void Create(int cnt)
	{
		// Both arrays get cnt entries, starting at 0 and false.
		data_cnt = cnt;
		size = new uint[data_cnt];
		dd_ok = new bool[data_cnt];
		for (int i = 0; i < data_cnt; ++i)
		{
			size[i] = 0;
			dd_ok[i] = false;
		}
	}

}

/// <summary>
/// One track from a .cda file: its track number and its length in seconds (minutes*60+seconds).
/// </summary>
public class CDDA
{
	public int track;
	public int time;
}

public class FileVerTbl
{
	public string	path;
	public string	file_name;
}

public class FileTbl
{
	public List<FileVerTbl> DLTbl;
	/// <summary>
	/// Must be called before AddFile, because DLTbl starts null.
	/// </summary>
	public void Init()
	{
		DLTbl = new List<FileVerTbl>();
	}
	public void AddFile(FileVerTbl p)
	{
		DLTbl.Add(p);
	}
}

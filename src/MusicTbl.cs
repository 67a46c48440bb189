/// <summary>
/// One row of tbl/music_list. Init derives MusicType from the type column and Story from the story
/// table (the story whose track list holds FileName, else eStoryMax), so the story table must be
/// loaded first.
/// </summary>
public class MusicTbl
{
	public string _MusicType = "";
	public Define.MusicType MusicType = Define.MusicType.Other;
	public Define.eStory Story = Define.eStory.eStoryMax;
	public int TrackNo;
	public string FileName = "";
	public string Title = "";
	public string Info = "";
	public string Album = "";
	public string URL = "";

	public void Init()
	{
		MusicType = Define.SearchMusicType(_MusicType);

		Story = Define.eStory.eStoryMax;
		var story_tbl = SingletonMonoBehaviour<cGameMgr>.Instance.mStoryTbl;
		for (int i = 0; i < story_tbl.Count; ++i)
		{
			if (story_tbl[i].MusicList.IndexOf(FileName) >= 0)
			{
				Story = story_tbl[i].Story;
				break;
			}
		}
	}

	/// <summary>
	/// Tracks of the other discs are open once that disc has been found; the rest are always open.
	/// </summary>
	public bool IsOpenMusic()
	{
		SaveData save = SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData;
		switch (MusicType)
		{
			case Define.MusicType.LS: return save.IsLSMusic();
			case Define.MusicType.BS: return save.IsBSMusic();
			case Define.MusicType.CS: return save.IsCSMusic();
			case Define.MusicType.RS: return save.IsRSMusic();
			default: return true;
		}
	}
}

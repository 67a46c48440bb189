using System.Collections.Generic;

/// <summary>
/// One row of tbl/story_tbl: the story, its stage data, its trains, its tracks, rain and books.
/// </summary>
public class StoryTbl
{
	public Define.eStory Story = Define.eStory.eStoryMax;
	public string StageDataName = "";
	public List<Define.eOrg> TrainList = new List<Define.eOrg>();
	public List<string> MusicList = new List<string>();
	// 0より大きいと雨
	public int IsRain = 0;
	// 本の番号 (1つか2つ)
	public List<int> BookNo = new List<int>();
}

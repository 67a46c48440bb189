/*
 * Boots the game with prepared data files and checks which texts and numbers it reads. The caution
 * title and menu labels follow the language saved in Option.dat. A use_mod.txt marker makes the
 * sys_msg and fvt texts come from the mod folder, and a ja-JP.txt marker sets the culture the
 * tables' numbers are parsed in.
 */
using System.Globalization;
using System.IO;
using Xunit;

public class TextsTest
{
	static cGameMgr Mgr => cGameMgr.Instance;

	static string CautionTitle() => Mgr.mOpening.mCaution.CautionTitle.text;

	/// <summary>
	/// Creates the path's folders first, so that a file can go into a folder that does not exist
	/// yet.
	/// </summary>
	static void Write(string folder, string file, string text)
	{
		string path = Path.Combine(folder, file);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	[Fact]
	public void TheOpeningAndTheMenuShowSysMsgInTheChosenLanguage()
	{
		// language 0 by default; the choice is saved with the options
		var player = Game.Boot();
		Assert.True(player.RunUntil(() => Mgr.mOpening != null && Mgr.mOpening.mOPCamLight != null, 900));
		Assert.Equal("注意", CautionTitle());
		Mgr.SetLang(1);
		Assert.True(Mgr.SaveOption());
		string options = Path.Combine(Game.Folder, "Option.dat");

		// the next start reads the language from Option.dat: column 1 of each row
		player = Game.Boot(folder => File.Copy(options, Path.Combine(folder, "Option.dat")));
		Assert.True(player.RunUntil(() => Mgr.mOpening != null && Mgr.mOpening.mOPCamLight != null, 900));
		Assert.Equal(1, Mgr.Langage);
		Assert.Equal("Caution", CautionTitle());
		// Each Return moves the opening one mode on, and SpeedUp then takes mode 2 to the menu.
		player.Key(player.Frame + ":Return");
		Assert.True(player.RunUntil(() => Mgr.mOpening.Mode == 1, 60));
		player.Key(player.Frame + ":Return");
		Assert.True(player.RunUntil(() => Mgr.mOpening.Mode == 2, 120));
		player.Key(player.Frame + ":" + Mgr.mKeyData[0].SpeedUp);
		Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null && Mgr.mMenuSceneMgr.IsInit, 900));
		var menu = Mgr.mMenuSceneMgr;
		Assert.Equal("Play the story", menu.mLED.DetailText[0].text);
		Assert.Equal("Yes", menu.IsEndWnd.YesBtn.BtnLabel.text);
		Assert.Equal("Title", menu.IsEndWnd.OtherBtn.BtnLabel.text);
	}

	[Fact]
	public void UseModTakesSysMsgAndFvtTextsFromTheModFolder()
	{
		Game.Boot(folder =>
		{
			Write(folder, "use_mod.txt", "");
			// The base row has every column, while the mod row gives only the id and its text; the
			// assert on Str shows that <BR> becomes a newline.
			Write(folder, "Demo_GameData/fvt/fvt_data.txt", "fvt_cnt:\t1\n7\t0\t0\t0\t1\t1\t0\t-1\tBase text\n");
			Write(folder, "Demo_GameData/mod/fvt_data.txt", "fvt_cnt:\t1\n7\tMod<BR>text\n");
			// This row replaces the caution title, and language 0 takes the first of its two
			// texts.
			Write(folder, "Demo_GameData/mod/sys_msg.txt", "2\t300\t-\t改造\tModded\n");
		}).RunUntil(() => Mgr.mOpening != null && Mgr.mOpening.mOPCamLight != null, 900);
		Assert.True(Mgr.IsUseMod);
		Assert.Equal("改造", CautionTitle());
		Assert.Equal("Mod\ntext", Mgr.FVTMgr.mFVTData[0].Str);
	}

	// the tables' numbers go through float.Parse in the current culture: ja-JP.txt makes that ja-JP
	[Fact]
	public void JaJpTxtSetsTheCultureTheTablesAreReadIn()
	{
		var culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // reads "0.5" as 5
			Game.Boot(folder =>
			{
				Write(folder, "ja-JP.txt", "");
				Write(folder, "Demo_GameData/fvt/fvt_data.txt", "fvt_cnt:\t1\n7\t0\t0.5\t0\t1\t1\t0\t-1\tText\n");
			}).RunUntil(() => Mgr.IsInit, 600);
			Assert.Equal("ja-JP", CultureInfo.CurrentCulture.Name);
			// The value is 0.5 and not 5, so the table was parsed after the culture switch.
			Assert.Equal(0.5f, Mgr.FVTMgr.mFVTData[0].r.x);
		}
		finally
		{
			// Restores the runner's culture whether or not the asserts pass, since CurrentCulture
			// stays set for later code on this thread.
			CultureInfo.CurrentCulture = culture;
		}
	}
}

using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class OpeningTest
{
	static cGameMgr Mgr => cGameMgr.Instance;

	// the caution has shown itself and waits (the opening has made its camera light after Caution.Show)
	static bool CautionWaits() => Mgr.mOpening != null && Mgr.mOpening.mOPCamLight != null && Mgr.mOpening.Mode == 0;

	static void Press(Player player, KeyCode key) => player.Key(player.Frame + ":" + key);

	// boots and takes the opening to its logo with skip keys: the first skips the caution, the second the intro
	public static Player ToLogo()
	{
		var player = Game.Boot();
		Assert.True(player.RunUntil(CautionWaits, 900));
		Press(player, KeyCode.Return);
		Assert.True(player.RunUntil(() => Mgr.mOpening.Mode == 1, 60));
		Press(player, KeyCode.Return);
		Assert.True(player.RunUntil(() => Mgr.mOpening.Mode == 2, 120));
		return player;
	}

	[Fact]
	public void TheCautionGivesWayToTheIntroOnOpRailThenTheLogoAndItsScriptLeadsToTheMenu()
	{
		var player = Game.Boot();
		Assert.True(player.RunUntil(CautionWaits, 900));
		var op = Mgr.mOpening;
		Assert.True(op.mCaution.gameObject.activeSelf);
		// the caution's wait runs out by itself; the intro plays its track with the trains on op_rail
		Assert.True(player.RunUntil(() => op.Mode == 1, 400));
		Assert.False(op.mCaution.gameObject.activeSelf);
		Assert.Equal(10, Mgr.CreatedOPTrainCnt);
		// the intro's cues follow the track's time: the first name slides out at 2 s, the second is in at 2.5 s
		Assert.True(op.Kiyo.gameObject.activeSelf);
		player.Run(player.Frame + 180);
		Assert.False(op.Kiyo.gameObject.activeSelf);
		Assert.True(op.Jinushi.gameObject.activeSelf);
		Press(player, KeyCode.Return);
		Assert.True(player.RunUntil(() => op.Mode == 2, 120));
		Assert.True(op.mLogo.gameObject.activeSelf);

		Press(player, Mgr.mKeyData[0].SpeedUp);
		Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null && Mgr.mMenuSceneMgr.IsInit, 900));
		Assert.True(Mgr.mOpening == null);
	}

	[Fact]
	public void EachSkipKeyFirstEndsTheCautionThenJumpsFromTheIntroToTheLogo()
	{
		var player = Game.Boot();
		Assert.True(player.RunUntil(CautionWaits, 900));
		var op = Mgr.mOpening;
		var keys = Mgr.mKeyData[0];
		// the caution waits 3 s and fades 1 s by itself; a skip key ends it at once
		Press(player, keys.EBreake);
		Assert.True(player.RunUntil(() => op.Mode == 1, 30));
		player.Run(player.Frame + 60);
		// in the intro a skip key fades the track out and starts the logo
		Press(player, keys.LDrift);
		Assert.True(player.RunUntil(() => op.Mode == 11, 5));
		Assert.True(player.RunUntil(() => op.Mode == 2, 120));
		// at the logo the skip keys lead nowhere: only the logo's script goes to the menu
		Press(player, keys.RDrift);
		player.Run(player.Frame + 200);
		Press(player, KeyCode.Return);
		player.Run(player.Frame + 200);
		Assert.Equal(2, op.Mode);
		Assert.True(Mgr.mMenuSceneMgr == null);
	}

	// the script-code join: comic4002.bin holds ScriptCmd codes, and ScriptEngine runs the CMD_CTRL cases they name
	[Fact]
	public void TheLogoScriptWaitsForSpeedUpReleasedThenChangesTheSceneToTheMenu()
	{
		var player = ToLogo();
		var logo = Mgr.mComicMgr.SearchScriptLine(4002);
		Assert.Equal(new[] { Define.CMD_CTRL_WAIT_PUSH, Define.CMD_CTRL_CHANGE_SCENE, Define.CMD_CTRL_END },
			logo.sc.ScriptCmdList.Select(c => (int)c.cmd));
		Assert.True(logo.IsStart);

		// WAIT_PUSH holds while SpeedUp is down
		int f = player.Frame;
		player.Key(f + ":" + Mgr.mKeyData[0].SpeedUp + ":60");
		player.Run(f + 55);
		Assert.Equal(0, logo.PutScliptNo);
		// released: CHANGE_SCENE fades out and goes to the menu, END closes the line
		player.Run(f + 63);
		Assert.True(logo.IsEnd);
		Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null, 300));
	}
}

using Host;
using UnityEngine;
using Xunit;

public class StaffRollTest
{
	static cGameMgr Mgr => cGameMgr.Instance;
	static KeyData Keys => Mgr.mKeyData[0];

	static float RollY => Mgr.mStaffRoll.StaffTree.transform.localPosition.y;

	// the goal script offers the staff roll after saving: a push then (BTN_GOTO) creates Prefab/ED and shows the roll,
	// which rises 108 a second, five times as fast with SpeedUp held, to its end; then the logo, a push, the menu
	[Fact]
	public void APushAfterTheGoalRunsTheStaffRollWhichSpeedUpHurriesToItsEndThenTheMenu()
	{
		var player = StoryTest.ToStory();
		string log = Game.Logged(() =>
		{
			// the start key skips the race's opening comic; the CPU reaches the goal
			player.Key(player.Frame + ":" + Keys.StartKey);
			Assert.True(player.RunUntil(() => Mgr.WinTrain >= 0, 1800));
			var goal = StoryTest.Line(1002);
			StoryTest.ToPushWait(player, goal);
			StoryTest.Push(player);
			Assert.True(player.RunUntil(() => goal.BtnGotoNo == 40, 30));
			StoryTest.Push(player);
			Assert.True(player.RunUntil(() => Mgr.mStaffRoll != null, 10));

			var roll = Mgr.mStaffRoll;
			Assert.Same(Mgr.mComicMgr.ComicKomaTree.transform, roll.StaffTree.transform.parent);
			player.Run(player.Frame + 2);
			float y = RollY;
			player.Run(player.Frame + 60);
			Assert.Equal(108f, RollY - y, 0);

			int f = player.Frame;
			player.At(f, () => EngineLoop.SetKey(Keys.SpeedUp, true));
			player.Run(f + 61);
			y = RollY;
			player.Run(player.Frame + 60);
			Assert.Equal(540f, RollY - y, 0);
			Assert.True(player.RunUntil(() => roll.IsEnd(), 1500));
			Assert.True(RollY >= 12000f);

			// the logo slides in and waits for a push: not the release of the SpeedUp held since, a new one; then the
			// menu, which takes the roll away
			StoryTest.ToPushWait(player, goal, 10);
			Assert.True(roll.mLogo.LogoOffset.localPosition.x < -100f);
			player.At(player.Frame, () => EngineLoop.SetKey(Keys.SpeedUp, false));
			player.Run(player.Frame + 5);
			Assert.Equal(Define.CMD_CTRL_WAIT_PUSH, StoryTest.Cmd(goal));
			StoryTest.Push(player);
			Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null && Mgr.mMenuSceneMgr.IsInit, 300));
			Assert.Null(Mgr.mStaffRoll);
		});
		Assert.DoesNotContain("Exception", log);
	}
}

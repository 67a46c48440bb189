using System.Linq;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// the rules of ScriptEngine the story's scripts rest on, each with a script of its own as the race's start script
public class ScriptTest
{
	static cGameMgr Mgr => cGameMgr.Instance;
	static KeyData Keys => Mgr.mKeyData[0];

	static float[] C(int code, params float[] p)
	{
		var c = new float[p.Length + 1];
		c[0] = code;
		p.CopyTo(c, 1);
		return c;
	}

	// the story's race with comic1000 replaced by the given script
	static ScriptLine Run(out Player player, params float[][] cmds)
	{
		var bin = Game.Script(cmds);
		player = StoryTest.ToStory(folder => File.WriteAllBytes(Path.Combine(folder, "Demo_GameData", "comic", "comic1000.bin"), bin));
		return StoryTest.Line(1000);
	}

	[Fact]
	public void GotoJumpsForwardToItsLabelAndIfPointTakesTheHitLabelOnlyOnceTheScriptsPointsReachTheCheck()
	{
		var line = Run(out var player,
			C(Define.CMD_CTRL_ADD_POINT, 2),
			C(Define.CMD_CTRL_IF_POINT, 1000, 3, 10, 20),
			C(Define.CMD_CTRL_LABEL, 10),
			C(Define.CMD_CTRL_WAIT_PUSH),           // 3: the hit, with 2 points
			C(Define.CMD_CTRL_LABEL, 20),
			C(Define.CMD_CTRL_ADD_POINT, 1),
			C(Define.CMD_CTRL_GOTO_SCRIPT, 40),
			C(Define.CMD_CTRL_WAIT_PUSH),           // 7: gone past
			C(Define.CMD_CTRL_LABEL, 40),
			C(Define.CMD_CTRL_IF_POINT, 1000, 3, 50, 60),
			C(Define.CMD_CTRL_LABEL, 60),
			C(Define.CMD_CTRL_WAIT_PUSH),           // 11: the miss, with 3 points
			C(Define.CMD_CTRL_LABEL, 50),
			C(Define.CMD_CTRL_WAIT_PUSH),           // 13
			C(Define.CMD_CTRL_END));
		player.Run(player.Frame + 5);
		Assert.Equal(13, line.PutScliptNo);
		Assert.Equal(3, line.ScPoint);
	}

	// one press passes one wait, and a SpeedUp already held when the line comes to a wait does not pass it when let go
	[Fact]
	public void AWaitForAPushPassesOnANewPressOnlyAndOnePressPassesOneWait()
	{
		var line = Run(out var player,
			C(Define.CMD_CTRL_WAIT_FRAME, 30),
			C(Define.CMD_CTRL_WAIT_PUSH),
			C(Define.CMD_CTRL_WAIT_PUSH),
			C(Define.CMD_CTRL_END));
		player.Key(player.Frame + ":" + Keys.SpeedUp + ":60");
		player.Run(player.Frame + 40);
		Assert.Equal(1, line.PutScliptNo);
		player.Run(player.Frame + 40);
		Assert.Equal(1, line.PutScliptNo);

		StoryTest.Push(player);
		player.Run(player.Frame + 5);
		Assert.Equal(2, line.PutScliptNo);
		StoryTest.Push(player);
		player.Run(player.Frame + 5);
		Assert.True(line.IsEnd);
	}

	// the start key (released) jumps a line that NO_KEY_PUSH made skippable to its next SKIP, which ends skipping
	[Fact]
	public void TheStartKeySkipsASkippableLineToItsSkipPointAndNoFurther()
	{
		var line = Run(out var player,
			C(Define.CMD_CTRL_NO_KEY_PUSH, 1),
			C(Define.CMD_CTRL_WAIT_PUSH),
			C(Define.CMD_CTRL_WAIT_PUSH),
			C(Define.CMD_CTRL_SKIP),
			C(Define.CMD_CTRL_WAIT_PUSH),           // 4
			C(Define.CMD_CTRL_SKIP),
			C(Define.CMD_CTRL_END));
		player.Run(player.Frame + 2);
		Assert.Equal(1, line.PutScliptNo);
		player.Key(player.Frame + ":" + Keys.StartKey);
		player.Run(player.Frame + 5);
		Assert.Equal(4, line.PutScliptNo);
		Assert.False(line.IsSkip);

		player.Key(player.Frame + ":" + Keys.StartKey);
		player.Run(player.Frame + 5);
		Assert.Equal(4, line.PutScliptNo);
	}

	// a failed point check jumps on to the next check with its id, here the end, and does not stay on itself
	[Fact]
	public void AFailedPointCheckJumpsToTheNextCheckOfItsId()
	{
		var line = Run(out var player,
			C(Define.CMD_CTRL_CHK_POINT_M, 0, 5),
			C(Define.CMD_CTRL_CHK_POINT_PM, 0),
			C(Define.CMD_CTRL_WAIT_PUSH),
			C(Define.CMD_CTRL_END));
		player.Run(player.Frame + 5);
		Assert.Equal(2, line.PutScliptNo);
	}

	// the stage music paused and resumed by script comes back at the volume it played at, under the BGM volume
	[Fact]
	public void StageMusicResumedAfterAPauseComesBackAtItsVolume()
	{
		Run(out var player,
			C(Define.CMD_CTRL_START_BGM, 0),
			C(Define.CMD_CTRL_PAUSE_BGM_VOL, -1, 1),
			C(Define.CMD_CTRL_PAUSE_BGM_VOL, -1, 0),
			C(Define.CMD_CTRL_WAIT_PUSH),
			C(Define.CMD_CTRL_END));
		player.Run(player.Frame + 90);
		var music = Mgr.SoundMgr.BGM_Player.First(p => p.BGMNo == -1000);
		Assert.True(music.IsPlay());
		Assert.True(Mgr.MasterBGMVol.Get() < 1f);
		Assert.Equal(Mgr.MasterBGMVol.Get(), music.Loop_Player.volume, 3);
	}
}

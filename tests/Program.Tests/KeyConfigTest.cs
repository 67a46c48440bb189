using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The option window's key config (KeyConfigUI): a slot's button waits for the next key, closing the window saves
/// Keyconfig.dat, and the next boot's LoadKeyConfig gives those keys to the game.
/// </summary>
public class KeyConfigTest
{
	static cGameMgr Mgr => cGameMgr.Instance;
	static KeyConfigUI Keys => Mgr.mMenuSceneMgr.mOptionWnd.mKeyConfigUI;

	// a slot's button, then the key it takes
	static void Bind(Player player, string button, KeyCode key)
	{
		OptionTest.Click(player, "mKeyConfigUI." + button);
		Assert.True(Keys.InputTree.activeSelf);
		SelectTest.Push(player, key);
		Assert.False(Keys.InputTree.activeSelf);
	}

	[Fact]
	public void KeysTakenInTheWindowReachKeyconfigDatAndDriveTheNextBoot()
	{
		string log = Game.Logged(() =>
		{
			var player = OptionTest.ToOptions();
			OptionTest.Click(player, "KeyConfigBtn");
			Assert.True(Keys.gameObject.activeSelf);
			Bind(player, "ABtn", KeyCode.Z);
			Bind(player, "BBtn", KeyCode.X);
			Bind(player, "CBtn", KeyCode.C);
			Bind(player, "LBtn", KeyCode.A);
			Bind(player, "RBtn", KeyCode.S);
			Bind(player, "SkipBtn", KeyCode.Q);
			var k = Mgr.mKeyData[0];
			Assert.Equal(new[] { KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.A, KeyCode.S, KeyCode.Q },
				new[] { k.SpeedUp, k.Breake, k.EBreake, k.LDrift, k.RDrift, k.StartKey });
			Assert.Equal("Z", Keys.ABtnLabel.text);

			// Return closes the key config; the option window takes the change and writes it
			SelectTest.Push(player, KeyCode.Escape);
			Assert.False(Keys.gameObject.activeSelf);
			Assert.Null(Mgr.mMenuSceneMgr.mOptionWnd.ChildTree);
			var r = new BinaryReader(new MemoryStream(File.ReadAllBytes(Path.Combine(Game.Folder, "Keyconfig.dat"))));
			Assert.Equal(1u, r.ReadUInt32());
			Assert.Equal(new uint[] { (uint)KeyCode.Z, (uint)KeyCode.X, (uint)KeyCode.C, (uint)KeyCode.A, (uint)KeyCode.S, (uint)KeyCode.Q },
				Enumerable.Range(0, 6).Select(_ => r.ReadUInt32()));

			// the next boot: the caution gives way to the new SpeedUp key
			string saved = Game.Folder;
			player = Game.Boot(folder => File.Copy(Path.Combine(saved, "Keyconfig.dat"), Path.Combine(folder, "Keyconfig.dat")));
			Assert.True(player.RunUntil(() => Mgr.mOpening != null && Mgr.mOpening.mOPCamLight != null && Mgr.mOpening.Mode == 0, 900));
			Assert.Equal(KeyCode.Q, Mgr.mKeyData[0].StartKey);
			SelectTest.Push(player, KeyCode.Z, 1);
			Assert.True(player.RunUntil(() => Mgr.mOpening.Mode == 1, 60));
		});
		Assert.DoesNotMatch("(?m)^Exception:", log);
	}

	[Fact]
	public void EscapeCancelsAWaitMouseButtonsAreNotTakenAndDefaultRestoresThePadKeys()
	{
		var player = OptionTest.ToOptions();
		OptionTest.Click(player, "KeyConfigBtn");
		OptionTest.Click(player, "mKeyConfigUI.ABtn");
		int f = player.Frame;
		player.At(f, () => EngineLoop.SetMouseButton(0, true));
		player.At(f + 1, () => EngineLoop.SetMouseButton(0, false));
		player.Run(f + 20);
		Assert.True(Keys.InputTree.activeSelf);
		SelectTest.Push(player, KeyCode.Escape);
		Assert.False(Keys.InputTree.activeSelf);
		Assert.Equal(KeyCode.Joystick1Button0, Mgr.mKeyData[0].SpeedUp);
		// the key config stays open after the cancel
		Assert.True(Keys.gameObject.activeSelf);

		Bind(player, "ABtn", KeyCode.Z);
		Assert.Equal(KeyCode.Z, Mgr.mKeyData[0].SpeedUp);
		OptionTest.Click(player, "mKeyConfigUI.DefaultBtn");
		Assert.Equal(KeyCode.Joystick1Button0, Mgr.mKeyData[0].SpeedUp);
		Assert.Equal("Joystick1Button0", Keys.ABtnLabel.text);
	}
}

using Host;
using UnityEngine;
using Xunit;

public class MuseumTest
{
	static cGameMgr Mgr => cGameMgr.Instance;

	// the ring's Train slot (two to the left of Story), its train select, the museum
	static MenuSceneMgr ToMuseum(Player player, System.Action inTrainSelect = null)
	{
		var menu = Mgr.mMenuSceneMgr;
		SelectTest.Push(player, KeyCode.LeftArrow, 40);
		SelectTest.Push(player, KeyCode.LeftArrow, 40);
		SelectTest.Push(player, KeyCode.Return);
		Assert.Equal((int)MenuModeSelect._MenuMode.TrainMode, menu.SelectedMode);
		Assert.True(menu.mTrainSelect.IsActiveMode());
		inTrainSelect?.Invoke();
		SelectTest.Push(player, KeyCode.Return, 1);
		Assert.True(player.RunUntil(() => menu.MusiumMode && Mgr.mFade.IsFadeStop(), 600));
		return menu;
	}

	[Fact]
	public void TrainModeShowsTheChosenTrainInTheMuseumTheMouseMovesTheCameraAndEscapeGoesBack()
	{
		var player = SelectTest.ToMenu();
		string log = Game.Logged(() =>
		{
			var menu = ToMuseum(player, () => SelectTest.Push(player, Mgr.mKeyData[0].RDrift));
			Assert.True(Mgr.IsMusiumMode());
			var train = Mgr.mTrainOrg[0];
			Assert.Equal(Define.eOrg.H2000, train.mBtlTrain.OrgInfo.Org);
			Assert.Equal(1, train.BodyColorIndex);
			var wnd = menu.mOptionWnd.mMusiumWnd;
			Assert.True(wnd.gameObject.activeSelf);
			Assert.True(wnd.IsActiveMode());
			// the menu's models are put away while the museum shows
			Assert.False(menu.MdlTree[0].activeSelf);

			// button 0 held: a sideways drag slides the camera along the train, a vertical one lowers it
			var cam = Mgr.mSceneMgr.mMainCamera.transform;
			Vector3 from = cam.position;
			int f = player.Frame;
			player.At(f, () => { EngineLoop.SetMouseButton(0, true); EngineLoop.SetAxis("MouseX", 5f); EngineLoop.SetAxis("MouseY", 5f); });
			player.At(f + 10, () => { EngineLoop.SetMouseButton(0, false); EngineLoop.SetAxis("MouseX", 0f); EngineLoop.SetAxis("MouseY", 0f); });
			player.Run(f + 60);
			Assert.True(cam.position.z < from.z - 1f, cam.position + " from " + from);
			Assert.True(cam.position.y < from.y, cam.position + " from " + from);
			Assert.Equal(0f, Vector3.Angle(cam.forward, menu.mMusiumCamera.MusiumCamTarget.position - cam.position), 1);
			// without the button the mouse does nothing
			Vector3 still = cam.position;
			player.At(player.Frame, () => EngineLoop.SetAxis("MouseX", 5f));
			player.Run(player.Frame + 20);
			Assert.Equal(still, cam.position);
			EngineLoop.SetAxis("MouseX", 0f);

			// Escape leaves: the train goes, the window hides, the camera goes back to the menu's and the train
			// select takes keys again
			SelectTest.Push(player, KeyCode.Escape, 1);
			Assert.True(player.RunUntil(() => !menu.MusiumMode && Mgr.mFade.IsFadeStop(), 600));
			Assert.Null(Mgr.mTrainOrg);
			Assert.False(wnd.gameObject.activeSelf);
			Assert.True(menu.MdlTree[0].activeSelf);
			Assert.Same(menu.CamTree.transform, cam.parent);
			Assert.True(menu.mTrainSelect.IsActiveMode());
			Assert.False(EngineLoop.QuitRequested);
		});
		Assert.DoesNotContain("Exception", log);
	}

	// MusiumWnd's close button leaves as the return key does; back in the train select a locked train stays out of
	// the museum (no story assigns it there) and a usable one goes in
	[Fact]
	public void TheWindowsCloseButtonLeavesAndOnlyAUsableTrainGoesIntoTheMuseum()
	{
		var player = SelectTest.ToMenu();
		var menu = ToMuseum(player);
		player.Click(player.Frame + ":MenuSceneMgr.mOptionWnd.mMusiumWnd.CloseBtn");
		Assert.True(player.RunUntil(() => !menu.MusiumMode && Mgr.mFade.IsFadeStop(), 600));
		Assert.Null(Mgr.mTrainOrg);
		Assert.True(player.RunUntil(() => Mgr.UIBlockTime <= 0, 200));

		var trains = menu.mTrainSelect;
		SelectTest.Push(player, KeyCode.RightArrow);
		Assert.Equal((int)Define.eOrg.X200, trains.Cur[0]);
		SelectTest.Push(player, KeyCode.Return, 60);
		Assert.False(menu.IstoMusium || menu.MusiumMode);

		for (int i = 0; i < 4; i++) SelectTest.Push(player, KeyCode.RightArrow);
		Assert.Equal((int)Define.eOrg.H8200, trains.Cur[0]);
		SelectTest.Push(player, KeyCode.Return, 1);
		Assert.True(player.RunUntil(() => menu.MusiumMode && Mgr.mFade.IsFadeStop(), 600));
		Assert.Equal(Define.eOrg.H8200, Mgr.mTrainOrg[0].mBtlTrain.OrgInfo.Org);
	}
}

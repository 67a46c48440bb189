using UnityEngine;
using Xunit;

/// <summary>
/// The tweens (cInter, cListInter) through the game's code that drives them.
/// </summary>
public class TweenTest
{
	[Fact]
	public void FadeRampsLinearlyAndATimeOfZeroLandsAtOnce()
	{
		var player = Game.Boot();
		var mgr = cGameMgr.Instance;
		Assert.True(player.RunUntil(() => mgr.IsInit, 600));

		mgr.FadeIn(0f);
		Assert.Equal(0f, mgr.mFade.FadeAlpha.Get());
		Assert.True(mgr.mFade.IsFadeStop());

		mgr.FadeOut(1f);
		mgr.mFade.FadeUpdate(0.25f);
		Assert.Equal(0.25f, mgr.mFade.FadeAlpha.Get(), 3);
		Assert.Equal(1f, mgr.mFade.FadeAlpha.GetLast());
		Assert.False(mgr.mFade.IsFadeStop());
		mgr.mFade.FadeUpdate(1f);
		Assert.Equal(1f, mgr.mFade.FadeAlpha.Get());
		Assert.True(mgr.mFade.IsFadeStop());
	}

	[Fact]
	public void AutoRotYSpinsOutAndBackAndLoops()
	{
		var player = Game.Boot();
		var mgr = cGameMgr.Instance;
		Assert.True(player.RunUntil(() => mgr.IsInit, 600));

		// set up while inactive, as a prefab's values are there before Awake
		var go = new GameObject("AutoRotY");
		go.SetActive(false);
		var rot = go.AddComponent<AutoRotY>();
		rot.To = 90f; rot.Sec = 1f; rot.RetSec = 1f;
		go.SetActive(true);

		float elapsed = 0f;
		float Spin(float seconds)
		{
			while (elapsed < seconds - 0.0001f) { player.Step(); elapsed += mgr.MgrUpdate; }
			return rot.transform.localEulerAngles.y;
		}
		Assert.Equal(45f, Spin(0.5f), 0);   // half way out (ease in-out is symmetric)
		Assert.Equal(90f, Spin(1f), 0);     // out
		Assert.Equal(45f, Spin(1.5f), 0);   // half way back
		Assert.Equal(0f, Spin(2f) % 360f, 0); // back, and round again
		Assert.Equal(45f, Spin(2.5f), 0);
	}
}

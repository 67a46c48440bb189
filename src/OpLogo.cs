/*
 * Animates a title logo built from several mesh pieces, each with a black counterpart, plus two
 * light sprites, a light particle system and four effect bars on a rotating parent. Each animated
 * property is a cInter or cListInter. Only Set calls change them, and LogoUpdate, which the owner
 * must call every frame, advances them. Show is a coroutine that stages the entrance and waits on
 * these interpolators, so it cannot progress unless LogoUpdate is running. The effect bars loop on
 * their own: once all five lists end, they restart after about one second of unscaled time.
 */
using System.Collections;
using UnityEngine;

public class OpLogo : MonoBehaviour
{
	public Transform PosOffsetTree;
	public Transform RotTree;
	public Transform LogoOffset;
	public MeshRenderer Logo;
	public MeshRenderer LogoBlack;
	public Transform WinOffset;
	public MeshRenderer Win;
	public MeshRenderer WinBlack;
	public Transform ShiningLogoOffset;
	public MeshRenderer ShiningLogo;
	public MeshRenderer ShiningLogoBlack;
	public Transform ShiningOffset;
	public MeshRenderer Shining;
	public MeshRenderer ShiningBlack;

	public MeshRenderer LightSprite;
	public MeshRenderer LightOverSprite;
	public Material LightBaseMat;
	public Material LightOverBaseMat;
	/// <summary>
	/// Public, but Awake replaces it with a material made from LightBaseMat; LightOverMat is
	/// treated the same way.
	/// </summary>
	public Material LightMat;
	public Material LightOverMat;
	public ParticleSystem LightParticle;

	public Transform EffectRot;
	public MeshRenderer EffL;
	public MeshRenderer EffU;
	public MeshRenderer EffR;
	public MeshRenderer EffD;

	private cInter PosOffsetX = new cInter();
	private cInter RotY = new cInter();
	private cInter LogoScaleZ = new cInter();
	private cInter ShiningLogoScaleZ = new cInter();
	private cInter BlackPosPer = new cInter();
	private cInter PosX = new cInter();
	private cInter WinPosX = new cInter();
	private cInter ShiningLogoPosX = new cInter();
	private cInter ShiningPosX = new cInter();
	private cInter LightAlpha = new cInter();

	public float EffRotOffset = 4.3f;
	private cListInter EffRot = new cListInter();
	private cListInter EffLScale = new cListInter();
	private cListInter EffUScale = new cListInter();
	private cListInter EffRScale = new cListInter();
	private cListInter EffDScale = new cListInter();

	/// <summary>
	/// Awake resets this to 1, so a value set in the inspector is overwritten.
	/// </summary>
	public float RotWait = 1f;

	private Vector3 eff_rot = Vector3.zero;
	private float t;

	private void Awake()
	{
		LightMat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(LightBaseMat);
		// Only LightMat gets this _Speed value; LightOverMat keeps the value from its base
		// material.
		LightMat.SetFloat("_Speed", 0.8f);
		LightOverMat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(LightOverBaseMat);
		LightSprite.material = LightMat;
		LightOverSprite.material = LightOverMat;
		LightAlpha.Set();
		UpdateLight();

		float s = 1f;

		// EffRot steps through -90, -180, -270 and -360, holding at -180 for one step because
		// entry 2 has equal start and end values. The last entry returns to 0 with 0 as its time
		// value, so the next loop starts from 0.
		EffRot.Create(6);
		EffRot.Set(0, cInter.eInter.eAdd, 0f, -90f, s);
		EffRot.Set(1, cInter.eInter.eSub, -90f, -180f, s);
		EffRot.Set(2, cInter.eInter.eAdd, -180f, -180f, s);
		EffRot.Set(3, cInter.eInter.eAdd, -180f, -270f, s);
		EffRot.Set(4, cInter.eInter.eSub, -270f, -360, s);
		EffRot.Set(5, cInter.eInter.eSub, -360f, 0f, 0f);
		UpdateEffRot();

		// Each bar's X scale moves between 0.16 and 1, with each list starting at a different
		// point. If the last argument is the step time, EffRot, EffLScale, EffRScale and EffDScale
		// each total 5 (D: 1 + 0.5 + 1.5 + 1 + 1), while EffUScale totals 4.5. The restart in
		// LogoUpdate waits for all five lists.
		EffLScale.Create(5);
		EffLScale.Set(0, cInter.eInter.eSub, 1f, 0.16f, s);
		EffLScale.Set(1, cInter.eInter.eAdd, 0.16f, 0.75f, s);
		EffLScale.Set(2, cInter.eInter.eAdd, 0.75f, 0.75f, s);
		EffLScale.Set(3, cInter.eInter.eSub, 0.75f, 0.16f, s);
		EffLScale.Set(4, cInter.eInter.eAdd, 0.16f, 1f, s);
		EffUScale.Create(5);
		EffUScale.Set(0, cInter.eInter.eAdd4, 0.16f, 0.75f, s);
		EffUScale.Set(1, cInter.eInter.eSub, 0.75f, 0.16f, s);
		EffUScale.Set(2, cInter.eInter.eAdd4, 0.16f, 0.16f, s);
		EffUScale.Set(3, cInter.eInter.eAdd4, 0.16f, 1f, s);
		EffUScale.Set(4, cInter.eInter.eSub, 1f, 0.16f, s / 2f);
		EffRScale.Create(5);
		EffRScale.Set(0, cInter.eInter.eSub, 0.75f, 0.16f, s);
		EffRScale.Set(1, cInter.eInter.eAdd, 0.16f, 1f, s);
		EffRScale.Set(2, cInter.eInter.eAdd, 1f, 1f, s);
		EffRScale.Set(3, cInter.eInter.eSub, 1f, 0.16f, s);
		EffRScale.Set(4, cInter.eInter.eAdd, 0.16f, 0.75f, s);
		EffDScale.Create(5);
		EffDScale.Set(0, cInter.eInter.eAdd4, 0.16f, 1f, s);
		EffDScale.Set(1, cInter.eInter.eSub, 1f, 0.16f, s / 2f);
		EffDScale.Set(2, cInter.eInter.eSub, 0.16f, 0.16f, s * 1.5f);
		EffDScale.Set(3, cInter.eInter.eAdd4, 0.16f, 0.75f, s);
		EffDScale.Set(4, cInter.eInter.eSub, 0.75f, 0.16f, s);
		UpdateEffScale();

		RotWait = 1f;
	}

	public IEnumerator Show()
	{
		// Every property is first set to a fixed starting value and applied, so each Show begins
		// from the same pose whatever a previous run left behind.
		gameObject.SetActive(true);
		ShiningLogoOffset.gameObject.SetActive(true);
		RotY.Set(-15f);
		UpdateRot();
		LogoScaleZ.Set(5f);
		ShiningLogoScaleZ.Set(10f);
		UpdateLogoScale();
		PosOffsetX.Set(110f);
		UpdateOffset();
		LightAlpha.Set();
		UpdateLight();

		// The light particles stay stopped until the first slide-in has finished.
		LightParticle.Stop();

		// LogoOffset slides from -1700 and ShiningLogoOffset from 1800 to 0 over 0.5. Win and
		// Shining are held at the same start positions until the second stage.
		PosX.Set(cInter.eInter.eSub, -1700f, 0f, 0.5f);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(LogoOffset, PosX);
		ShiningLogoPosX.Set(cInter.eInter.eSub, 1800f, 0f, 0.5f);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(ShiningLogoOffset, ShiningLogoPosX);
		WinPosX.Set(-1700);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(WinOffset, WinPosX);
		ShiningPosX.Set(1800);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(ShiningOffset, ShiningPosX);
		BlackPosPer.Set();
		UpdateBlackPos();
		LightAlpha.Set(cInter.eInter.eAdd, 0f, 0.3f, 1f);
		// Only PosX is polled; ShiningLogoPosX uses the same 0.5 duration.
		while (!PosX.IsStop())
		{
			yield return null;
		}

		UpdateLight();
		LightParticle.Play();

		// This pause uses realtimeSinceStartup, so like the unscaled interpolators it ignores the
		// time scale.
		float r = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - r < 0.5f)
		{
			yield return null;
		}

		WinPosX.Set(cInter.eInter.eSub, -1700f, 0f, 0.5f);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(WinOffset, WinPosX);
		ShiningPosX.Set(cInter.eInter.eSub, 1800f, 0f, 0.5f);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(ShiningOffset, ShiningPosX);

		while (!WinPosX.IsStop())
		{
			yield return null;
		}
		// Final stage: rotation goes from -15 to 0, logo Z scales go from 5 and 10 down to 0.1,
		// and the tree offset goes from 110 to 0, all over 0.5. BlackPosPer goes from 0 to 1 over
		// 2. The coroutine ends right after starting them, and LogoUpdate finishes them. Rotation
		// and black positions are applied here; scale and offset are first applied on the next
		// LogoUpdate.
		RotY.Set(cInter.eInter.eSub, -15f, 0f, 0.5f);
		LogoScaleZ.Set(cInter.eInter.eSub, 5f, 0.1f, 0.5f);
		ShiningLogoScaleZ.Set(cInter.eInter.eSub, 10f, 0.1f, 0.5f);
		PosOffsetX.Set(cInter.eInter.eSub2, 110f, 0f, 0.5f);
		UpdateRot();
		BlackPosPer.Set(cInter.eInter.eFlat, 0f, 1f, 2f);
		UpdateBlackPos();

		yield break;
	}

	/// <summary>
	/// Interpolator state is left as it is; the next Show resets it.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		return;
	}

	private void UpdateLight()
	{
		if (LightMat != null)
		{
			LightMat.SetFloat(Define.Shader_AlphaColor, LightAlpha.Get());
		}
		if (LightOverMat != null)
		{
			LightOverMat.SetFloat(Define.Shader_AlphaColor, LightAlpha.Get());
		}
		return;
	}

	private void UpdateLogoScale()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScaleZ(Logo.transform, LogoScaleZ);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScaleZ(ShiningLogo.transform, ShiningLogoScaleZ);
		return;
	}

	private void UpdateRot()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetRotY(RotTree, RotY);
		return;
	}

	private void UpdateOffset()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(PosOffsetTree, PosOffsetX);
		return;
	}

	private void UpdateBlackPos()
	{
		// All four black pieces share BlackPosPer, and each gets its own pair of numbers passed to
		// SetPos.
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPos(WinBlack.transform, BlackPosPer, 0.005f, -0.07f);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPos(LogoBlack.transform, BlackPosPer, 0.2f, -0.2f);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPos(ShiningLogoBlack.transform, BlackPosPer, 0.3f, -0.3f);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPos(ShiningBlack.transform, BlackPosPer, 0.008f, -0.04f);
		return;
	}

	private void UpdateEffRot()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetRotZ(EffectRot, EffRot, EffRotOffset);
		return;
	}

	private void UpdateEffScale()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScaleX(EffL.transform, EffLScale);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScaleX(EffU.transform, EffUScale);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScaleX(EffR.transform, EffRScale);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScaleX(EffD.transform, EffDScale);
		return;
	}

	public void LogoUpdate()
	{
		// Unscaled delta time keeps the logo animating while the game is paused by time scale.
		t = Time.unscaledDeltaTime;

		// Each single interpolator is advanced and applied only while it is running, so once it
		// stops its last applied value stays on the transform.
		if (!PosX.IsStop())
		{
			PosX.UpDate(t);
			SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(LogoOffset, PosX);
		}
		if (!ShiningLogoPosX.IsStop())
		{
			ShiningLogoPosX.UpDate(t);
			SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(ShiningLogoOffset, ShiningLogoPosX);
		}
		if (!WinPosX.IsStop())
		{
			WinPosX.UpDate(t);
			SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(WinOffset, WinPosX);
		}
		if (!ShiningPosX.IsStop())
		{
			ShiningPosX.UpDate(t);
			SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(ShiningOffset, ShiningPosX);
		}
		if (!LightAlpha.IsStop())
		{
			LightAlpha.UpDate(t);
			UpdateLight();
		}
		if (!RotY.IsStop())
		{
			RotY.UpDate(t);
			UpdateRot();
		}
		// Both scales are advanced together when either is running, because UpdateLogoScale writes
		// both transforms.
		if (!LogoScaleZ.IsStop() || !ShiningLogoScaleZ.IsStop())
		{
			LogoScaleZ.UpDate(t);
			ShiningLogoScaleZ.UpDate(t);
			UpdateLogoScale();
		}
		if (!BlackPosPer.IsStop())
		{
			BlackPosPer.UpDate(t);
			UpdateBlackPos();
		}
		if (!PosOffsetX.IsStop())
		{
			PosOffsetX.UpDate(t);
			UpdateOffset();
		}

		// The effect lists are advanced and applied every frame, whether or not Show has run.
		EffRot.UpDate(t);
		UpdateEffRot();
		EffLScale.UpDate(t);
		EffUScale.UpDate(t);
		EffRScale.UpDate(t);
		EffDScale.UpDate(t);
		UpdateEffScale();
		// Example: RotWait starts at 1. Once all five lists have ended, each frame subtracts t, so
		// at 60 fps the lists restart after about 60 frames. The next time they all end, RotWait
		// is at or below 0 and is reset to 1 first. If any list never ends, no restart happens.
		if (EffRot.IsEnd() && EffLScale.IsEnd() && EffUScale.IsEnd() && EffRScale.IsEnd() && EffDScale.IsEnd())
		{
			if (RotWait <= 0f)
			{
				RotWait = 1f;
			}
			RotWait -= t;
			if (RotWait <= 0f)
			{
				EffRot.ReStart();
				EffLScale.ReStart();
				EffUScale.ReStart();
				EffRScale.ReStart();
				EffDScale.ReStart();
			}
		}

		return;
	}
}

/*
 * Runs two screen fades. One is a masked fade: the material made from BaseMat takes its mask
 * texture and progress value Per, and two particle systems run during fade-in. The other is a
 * plain alpha fade on a UI sprite driven by NormAlpha. FadeIn, FadeOut, NormFadeIn and NormFadeOut
 * set an interpolator and apply its current value straight away. Update then advances every
 * interpolator still running by unscaled delta time and reapplies it, so fades keep moving while
 * Time.timeScale is zero. Awake must run before any fade call, because it creates FadeMat and
 * caches both emission modules.
 */
using UnityEngine;

public class OPFade : MonoBehaviour
{
	public SpriteRenderer mSprite;
	public Material BaseMat;
	/// <summary>
	/// Created from BaseMat in Awake and owned by this component; OnDestroy destroys it and clears
	/// the sprite's reference to it.
	/// </summary>
	private Material FadeMat;

	public Texture FadeInSprite;
	public Texture FadeOutSprite;
	public cInter Per = new cInter();

	public UI2DSprite NormFadeSprite;
	public cInter NormAlpha = new cInter();

	public ParticleSystem mParticle;
	public ParticleSystem.EmissionModule mEmitter;
	public ParticleSystem mSubParticle;
	public ParticleSystem.EmissionModule mSubEmitter;

	/// <summary>
	/// Returns true while either interpolator is still running, and false only once both report
	/// stopped.
	/// </summary>
	public bool IsFade()
	{
		bool flag = true;
		if (Per.IsStop() && NormAlpha.IsStop())
		{
			flag = false;
		}
		return flag;
	}

	/// <summary>
	/// Checks only the alpha fade, so a masked fade still in progress does not affect the result.
	/// </summary>
	public bool IsFadeComp()
	{
		bool flag = false;
		if (NormAlpha.Get() >= 1f)
		{
			flag = true;
		}
		return flag;
	}

	private void Awake()
	{
		FadeMat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(BaseMat);
		mSprite.material = FadeMat;
		// The emission modules are cached so FadeIn and FadeOut can switch emission on and off
		// without reading them again.
		mEmitter = mParticle.emission;
		mSubEmitter = mSubParticle.emission;
		return;
	}

	public void FadeIn(float t)
	{
		Per.Set(cInter.eInter.eFlat, 1f, t);
		FadeMat.SetTexture(Define.Shader_MaskTex, FadeInSprite);
		FadeMat.SetFloat(Define.Shader_Per, Per.Get());
		// Enabling emission alone does not start a stopped system, so each system is started here
		// first if it is not already playing.
		if (!mParticle.isPlaying)
		{
			mParticle.Play();
		}
		if (!mSubParticle.isPlaying)
		{
			mSubParticle.Play();
		}
		mEmitter.enabled = true;
		mSubEmitter.enabled = true;
		return;
	}

	public void FadeOut(float t)
	{
		Per.Set(cInter.eInter.eFlat, 0f, t);
		FadeMat.SetTexture(Define.Shader_MaskTex, FadeOutSprite);
		FadeMat.SetFloat(Define.Shader_Per, Per.Get());
		// Only emission is turned off and the systems keep playing, so particles already emitted
		// can finish.
		mEmitter.enabled = false;
		mSubEmitter.enabled = false;
		return;
	}

	public void NormFadeIn(float t, Color fade_col)
	{
		// The colour is applied first and the alpha is then written from NormAlpha's current
		// value.
		NormFadeSprite.color = fade_col;
		NormAlpha.Set(cInter.eInter.eFlat, 1f, t);
		NormFadeSprite.alpha = NormAlpha.Get();
		return;
	}

	public void NormFadeOut(float t)
	{
		NormAlpha.Set(cInter.eInter.eFlat, 0f, t);
		NormFadeSprite.alpha = NormAlpha.Get();
		return;
	}

	private void Update()
	{
		if (!Per.IsStop())
		{
			Per.UpDate(Time.unscaledDeltaTime);
			FadeMat.SetFloat(Define.Shader_Per, Per.Get());
		}
		if (!NormAlpha.IsStop())
		{
			NormAlpha.UpDate(Time.unscaledDeltaTime);
			NormFadeSprite.alpha = NormAlpha.Get();
		}
		return;
	}

	private void OnDestroy()
	{
		DestroyImmediate(FadeMat);
		FadeMat = null;
		mSprite.material = null;
		return;
	}

	public OPFade()
	{
		return;
	}
}

/*
 * Fades three mesh materials and an optional particle system together by driving one shared alpha
 * value. Init takes per-renderer material copies and starts at alpha 0; SetAlpha starts a change,
 * and AuraUpdate advances it with t on each call, writing the current alpha to the materials and
 * the particle start color. When a change ends at zero the object is deactivated. Remove passes
 * the three materials to the game manager.
 */
using UnityEngine;

public class TrainAura : MonoBehaviour
{
    public MeshRenderer FrontMesh;
    public MeshRenderer BackMesh;
    public MeshRenderer SideMesh;
    public ParticleSystem mParticle;
    public Material FrontMat;
    public Material BackMat;
    public Material SideMat;
    public ParticleSystem.MainModule mm;
    public ParticleSystem.MinMaxGradient mParticle_Gra;
    public Color ParticleColor;

    private cInter Alpha = new cInter();
    public void Init()
    {
        GetMat();
        Alpha.Set(0);
        UpdateAlpha();
    }

    public void SetAlpha(float alpha,float t)
    {
        // Activated first so the object is visible while the change runs; it is switched off again
        // only if the change has already stopped at zero.
        gameObject.SetActive(true);

        Alpha.Set(cInter.eInter.eFlat, alpha, t);
        UpdateAlpha();
        if (Alpha.IsStop())
        {
            gameObject.SetActive(Alpha.Get() != 0);
        }
    }

    public float GetAlpha()
    {
        return Alpha.Get();
    }
    void GetMat()
    {
        // Reading Renderer.material returns this renderer's own material instance, so alpha
        // changes do not reach other objects sharing the source material.
        FrontMat = FrontMesh.material;
        BackMat = BackMesh.material;
        SideMat = SideMesh.material;
        if (mParticle != null)
        {
            // MainModule writes through to the particle system, so setting mm.startColor changes
            // the live system.
            mm = mParticle.main;
            mParticle_Gra = mParticle.main.startColor;
            ParticleColor = mParticle_Gra.color;
        }
        FrontMesh.material = FrontMat;
        BackMesh.material = BackMat;
        SideMesh.material = SideMat;

    }

    public void Remove()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(FrontMat);
        SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(BackMat);
        SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(SideMat);
    }

    public void AuraUpdate(float t)
    {
        // Does nothing once the change has stopped, so idle auras cost only this check.
        if (!Alpha.IsStop())
        {
            Alpha.UpDate(t);
            UpdateAlpha();
            if (Alpha.IsStop())
            {
                gameObject.SetActive(Alpha.Get() != 0);
            }
        }
    }

    void UpdateAlpha()
    {
        if (FrontMat != null)
            FrontMat.SetFloat(Define.Shader_AlphaColor, Alpha.Get());
        if (BackMat != null)
            BackMat.SetFloat(Define.Shader_AlphaColor, Alpha.Get());
        if (SideMat != null)
            SideMat.SetFloat(Define.Shader_AlphaColor, Alpha.Get());

        if (mParticle!=null)
        {
            ParticleColor.a = Alpha.Get();
            mParticle_Gra.color = ParticleColor;
            mm.startColor = ParticleColor;
        }
    }
}

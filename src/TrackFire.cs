/*
 * Drives a wheel fire effect. Init caches the particle emission and the starting size, speed and
 * lifetime ranges. Each UpdateFire scales those ranges by per times xy_per and keeps three random
 * animations cycling for scale and Y and Z rotation, which LateUpdate applies to the transform.
 * Hide turns the mesh and emission off, and the next UpdateFire turns them back on. Init must run
 * before UpdateFire, because UpdateFire and Hide depend on em and the cached base values.
 */
using UnityEngine;

public class TrackFire : MonoBehaviour {
    public bool IsLeft;
    public ParticleSystem FireParticle;
    public ParticleSystem.MinMaxCurve mmcarv;
    public ParticleSystem.MinMaxCurve mscarv;
    public ParticleSystem.MinMaxCurve mlcarv;
    public ParticleSystem.EmissionModule em;

    public ParticleSystem WorldFireParticle;

    public Material[] FireUV;
    public MeshRenderer mMesh;

    cInter FireRotY = new cInter();
    cInter FireRotZ = new cInter();

    cInter3D WheelFire = new cInter3D();
    Vector3 FireScale;

    public bool IsDebug;

    float fire_size_min;
    float fire_size_max;
    float fire_spped_min;
    float fire_spped_max;
    float fire_life_min;
    float fire_life_max;

    public void Remove()
    {
        FireParticle = null;
        SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(FireUV);
    }

    public void Hide()
    {
        mMesh.enabled = false;
        em.enabled = false;
    }

    public void UpdateFire(float t, float per, float xy_per)
    {
        // The mesh's enabled flag stands for whether the fire is showing, so the restart below
        // only runs on the first update after the mesh was disabled.
        if (!mMesh.enabled) {
            mMesh.enabled = true;
            if (!FireParticle.isPlaying) {
                FireParticle.Play();
            }
            em.enabled = true;
        }

        // Size is capped: with a base of 0.03 to 0.08 and per times xy_per of 1, min becomes 0.02
        // and max 0.05, while speed and lifetime are not capped.
        mmcarv.constantMin = fire_size_min * per * xy_per;
        mmcarv.constantMax = fire_size_max * per * xy_per;
        if (mmcarv.constantMin > 0.02f) {
            mmcarv.constantMin = 0.02f;
        }
        if (mmcarv.constantMax > 0.05f) {
            mmcarv.constantMax = 0.05f;
        }
        mscarv.constantMin = fire_spped_min * per * xy_per;
        mscarv.constantMax = fire_spped_max * per * xy_per;
        mlcarv.constantMin = fire_life_min * per * xy_per;
        mlcarv.constantMax = fire_life_max * per * xy_per;
        // MainModule is a view onto the particle system, so assigning its curves here changes the
        // system directly.
        ParticleSystem.MainModule main = FireParticle.main;
        main.startSize = mmcarv;
        main.startSpeed = mscarv;
        main.startLifetime = mlcarv;

        WheelFire.UpDate(t);
        // Each time the scale animation stops, a new random target of 0.8 to 1.5 per axis times
        // per starts; for example, per 2 and xy_per 0.5 give x and y between 0.8 and 1.5 and z
        // between 1.6 and 3.0.
        if (WheelFire.IsStop()) {
            FireScale.Set(Random.Range(0.8f, 1.5f), Random.Range(0.8f, 1.5f), Random.Range(0.8f, 1.5f));
            FireScale *= per;
            if (xy_per != 1f) {
                FireScale.x *= xy_per;
                FireScale.y *= xy_per;
            }
            WheelFire.Set(cInter.eInter.eSub, FireScale, Random.Range(0.3f, 0.5f));
        }

        FireRotY.UpDate(t);
        if (FireRotY.IsStop()) {
            // Left fires get Y values from 0 to 30 and right fires the mirrored 0 to -30, so the
            // two sides are mirror images.
            if (IsLeft) {
                FireRotY.Set(cInter.eInter.eSub, Random.Range(  0f, 30f), Random.Range(55f, 65f));
            } else {
                FireRotY.Set(cInter.eInter.eSub, -Random.Range(0f, 30f), Random.Range(55f, 65f));
            }
        }

        FireRotZ.UpDate(t);
        if (FireRotZ.IsStop()) {
            FireRotZ.Set(cInter.eInter.eSub, Random.Range(0f, 15f), Random.Range(15f, 25f));
        }

    }


    public void UpdateUV(Vector2 offset)
    {
        for (int i = 0; i < FireUV.Length; ++i) {
            FireUV[i].SetTextureOffset(Define.Shader_MainTex, offset);
        }
    }

    public void ShowWorldFire()
    {
        WorldFireParticle.Play();
    }

    public void Init()
    {
        if (mMesh != null) {
            // Reading materials gives this renderer its own copies, and writing them back keeps
            // those copies on the mesh, so UpdateUV only affects this fire and Remove can pass
            // them to RemoveMat.
            FireUV = mMesh.materials;
            UpdateUV(Vector2.zero);
            mMesh.materials = FireUV;
        }
        em = FireParticle.emission;

        // The authored ranges are read once as the base values, because UpdateFire later
        // overwrites the curves with scaled ones.
        mmcarv = FireParticle.main.startSize;
        fire_size_min = mmcarv.constantMin;
        fire_size_max = mmcarv.constantMax;
        mscarv = FireParticle.main.startSpeed;
        fire_spped_min = mscarv.constantMin;
        fire_spped_max = mscarv.constantMax;
        mlcarv = FireParticle.main.startLifetime;
        fire_life_min = mlcarv.constantMin;
        fire_life_max = mlcarv.constantMax;
    }

    void LateUpdate()
    {
        // LateUpdate applies the animations after all UpdateFire calls in the frame, so the
        // transform shows that frame's values.
        transform.localRotation = Quaternion.Euler(0f, FireRotY.Get(), FireRotZ.Get());
        transform.localScale = WheelFire.Get();
    }

}

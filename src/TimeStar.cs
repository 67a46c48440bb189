/*
 * Animates one bonus star with three two-stage cListInter tracks, for the sprite's scale, the
 * sprite's alpha and the overlay's alpha, all built once in Create. Init restarts the tracks and
 * then calls SetEnd on each. StarStart restarts them and stops the particle. StarUpdate advances
 * all three by t until every track has ended, playing the particle the first time Alpha.Get() is
 * at least 0.
 */
using UnityEngine;

public class TimeStar : MonoBehaviour {
    public UI2DSprite BG;
    public UI2DSprite Sp;
    public UI2DSprite Over;

    public ParticleSystem mParticle;

    bool IsParticle;

    public cListInter Scale = new cListInter();
    public cListInter Alpha = new cListInter();
    public cListInter OverAlpha = new cListInter();

    Vector3 v = new Vector3();

    public void Create()
    {
        Scale.Create(2);
        Scale.Set(0, cInter.eInter.eAdd, 1f, 0.45f, 0.3f);
        Scale.Set(1, cInter.eInter.eSub, 0.45f, 0.5f, 0.2f);
        Scale.SetEnd();


        Alpha.Create(2);
        Alpha.Set(0, cInter.eInter.eAdd, 0f, 1f, 0.3f);
        Alpha.Set(1, cInter.eInter.eSub, 1f, 1f, 0.2f);
        Alpha.SetEnd();

        OverAlpha.Create(2);
        OverAlpha.Set(0, cInter.eInter.eAdd, 0f, 1f, 0.3f);
        OverAlpha.Set(1, cInter.eInter.eSub, 1f, 0.5f, 0.2f);
        OverAlpha.SetEnd();
    }

    public void Init()
    {
        // Restarting and then calling SetEnd applies the tracks' end values, so the sprite is
        // drawn from those values until StarStart.
        Scale.ReStart();
        Alpha.ReStart();
        OverAlpha.ReStart();

        Scale.SetEnd();
        Alpha.SetEnd();
        OverAlpha.SetEnd();

        UpdateSprite();
    }

    public void StarStart()
    {
        // Clearing this flag lets StarUpdate play the particle once more for this run.
        IsParticle = false;

        Scale.ReStart();
        Alpha.ReStart();
        OverAlpha.ReStart();

        UpdateSprite();

        // The particle is stopped here and played again from StarUpdate, so every restart fires it
        // anew.
        mParticle.Stop();
    }

    void UpdateSprite()
    {
        v.x = Scale.Get();
        // The scale is uniform in x and y, and z stays at 1 so the flat sprite keeps its depth.
        v.y = v.x;
        v.z = 1f;
        Sp.transform.localScale = v;

        Sp.alpha = Alpha.Get();
        Over.alpha = OverAlpha.Get();
    }

    public void StarUpdate(float t)
    {
        // Updating stops only when all three tracks have ended, so a shorter track is not updated
        // alone.
        if (!(Scale.IsEnd() && Alpha.IsEnd() && OverAlpha.IsEnd())) {
            Scale.UpDate(t);
            Alpha.UpDate(t);
            OverAlpha.UpDate(t);

            UpdateSprite();

            if (!IsParticle) {
                if (Alpha.Get() >= 0f) {
                    mParticle.Play();
                    IsParticle = true;
                }
            }
            
        }
    }

}

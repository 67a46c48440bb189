/*
 * Sets up one car of a TQ9001 formation. Init shifts BodyOffset, FJ, BJ and PantaTree by their
 * offsets, gives car 7 a half-turn, and links the previous car's back attachment points to this
 * car. After the formation is built, TrainOrgCreateComp captures the number-plate materials, loads
 * number textures by car position and colors the lights of cars 0 and 7. ChangeColor puts the
 * captured materials back on BodyNo before the base class runs.
 */
using UnityEngine;

public class TQ9001Body : TrainBodyData
{
    [Header("TQ9001Body")]
    public MeshRenderer BodyNo;
    /// <summary>
    /// Renderer instances from BodyNo: slot 0 takes the "b" number texture on every car, slot 1 the
    /// plain one on cars 0 and 7.
    /// </summary>
    Material[] BodyNoMat;

    public override void InitTrainBodyData(TrainOrg p)
    {
        base.InitTrainBodyData(p);
        Init();
    }
    void Init()
    {
        if (BodyOffset != null)
        {
            BodyOffset.localPosition += new Vector3(0, 0, fBodyOffset);
            mBody.FJ.transform.localPosition += new Vector3(0, 0, FJOffset);
            mBody.BJ.transform.localPosition += new Vector3(0, 0, BJOffset);
            mBody.PantaTree.transform.localPosition += new Vector3(0, 0, PantaOffset);
        }

        if (mBody.m_OrgNo == 0)
        {

        }
        else if (mBody.m_OrgNo == 7)
        {
            // Car 7 is given a half-turn, so the previous car links to its back points, with the
            // left and right hoses crossed because the turn swaps its sides.
            transform.localRotation = Quaternion.Euler(0, 180, 0);

            if (mBody.PrevTrainBody != null)
            {
                mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = BackHolo;
                mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = BackRen;
                mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = BackR_Hose;
                mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = BackL_Hose;
            }
        }
        else
        {
            // Middle cars link the previous car's back points to this car's front points.
            if (mBody.PrevTrainBody != null)
            {
                mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = FrontHolo;
                mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = FrontRen;
                mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = FrontL_Hose;
                mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = FrontR_Hose;
            }
        }
    }
    public override void TrainOrgCreateComp()
    {
        base.TrainOrgCreateComp();

        BodyNoMat = BodyNo.materials;
        int orgNo = mBody.m_OrgNo;
        // Reversed layout counts from the other end: with 8 bodies, car 1 gives 8 - 1 - 1 = 6.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
        {
            orgNo = mTrainOrg.BodyList.Length - 1 - mBody.m_OrgNo;
        }
        // The "b" texture goes into slot 0 for every car before the per-position cases.
        SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq9001_no" + orgNo.ToString() + "b", BodyNoMat[0]);
        switch (mBody.m_OrgNo)
        {
            case 0:
                SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq9001_no" + orgNo.ToString(), BodyNoMat[1]);
                SetShowTailLight(false);
                // Car 0 is lit as the front: white and tripled-white emission, with OutLightMat 2
                // a dim red.
                OutLightMat[0].SetColor(Define.Shader_EmissionColor, Color.white);
                OutLightMat[1].SetColor(Define.Shader_EmissionColor, Color.white * 3);

                OutLightMat[2].SetColor(Define.Shader_Color, new Color(0.2f, 0, 0));
                OutLightMat[2].SetColor(Define.Shader_EmissionColor, new Color(0.1f, 0, 0));

                break;
            case 7:
                SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq9001_no" + orgNo.ToString(), BodyNoMat[1]);
                // Car 7 is lit as the rear: grey emission on the first two materials, full red on
                // the third, lights off and tail light shown.
                OutLightMat[0].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
                OutLightMat[1].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
                OutLightMat[2].SetColor(Define.Shader_Color, Color.red);
                OutLightMat[2].SetColor(Define.Shader_EmissionColor, Color.red);
                SetActiveLight(false);
                SetShowTailLight(true);
                break;
            default:
                SetShowTailLight(false);
                break;
        }
        // Stores each light material's final emission color; LightEmission must be at least as
        // long as OutLightMat.
        for (int i = 0; i < OutLightMat.Length; i++)
        {
            LightEmission[i] = OutLightMat[i].GetColor(Define.Shader_EmissionColor);
        }
    }
    public override void ChangeColor(int body_color)
    {
        SetTex(body_color);

        base.ChangeColor(body_color);
    }
    void SetTex(int body_color)
    {
        if (BodyNo != null) BodyNo.materials = BodyNoMat;
    }

}

/*
 * Sets up one car of a TQ8500 formation and its number, light and decoration visuals. When body
 * data is initialized, Init shifts BodyOffset, FJ, BJ and PantaTree along local z, turns car 9
 * around, and points the previous car's back attachment points at this car's front or back ones.
 * Once the formation is built, TrainOrgCreateComp captures the number-plate materials, loads
 * textures keyed by car position and sets the light colors of cars 0 and 9. ChangeColor reapplies
 * those captured materials, toggles decoration objects on cars 0 and 9, then calls the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class TQ8500Body : TrainBodyData
{
    [Header("TQ8500Body")]
    public MeshRenderer BodyNo;
    /// <summary>
    /// Per-renderer instances taken from BodyNo in TrainOrgCreateComp; slot 1 gets the plain number
    /// texture, slot 0 the "b" texture, and SetTex writes this array back onto the renderer.
    /// </summary>
    Material[] BodyNoMat;

    public MeshRenderer FrontRedLine;
    Material FrontRedMat;


    public GameObject IzuObj;
    public GameObject ChichibuObj;
    public GameObject JakaltaObj;


    public override void InitTrainBodyData(TrainOrg p)
    {
        base.InitTrainBodyData(p);
        Init();
    }
    void Init()
    {
        // The offsets are added with +=, so each call moves the parts again; only BodyOffset is
        // null-checked, and FJ, BJ and PantaTree must exist.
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
        else if (mBody.m_OrgNo == 9)
        {
            // Car 9 is given a half-turn so its back end meets the previous car, which is why the
            // previous car's left hose targets this car's right hose and vice versa.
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
            // Middle cars link the previous car's back points to this car's front points; bodies
            // without a BackHolo are skipped.
            if (mBody.PrevTrainBody != null && mBody.PrevTrainBody.mTrainBodyData.BackHolo != null)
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
        // In the reversed layout the number counts from the other end: with 10 bodies, car 2 gives
        // 10 - 1 - 2 = 7, so "tq8500_no7b"; the switch below still picks its case from the
        // unreversed m_OrgNo.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
        {
            orgNo = mTrainOrg.BodyList.Length - 1 - mBody.m_OrgNo;
        }

        switch (mBody.m_OrgNo)
        {
            case 0:
                SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq8500_no" + orgNo.ToString(), BodyNoMat[1]);
                SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq8500_no" + orgNo.ToString() + "b", BodyNoMat[0]);
                SetShowTailLight(false);
                // Car 0 is lit as the front: OutLightMat 0 glows white, OutLightMat 1 glows white
                // with components tripled, and OutLightMat 2 is a dim red.
                OutLightMat[0].SetColor(Define.Shader_EmissionColor, Color.white);
                OutLightMat[1].SetColor(Define.Shader_EmissionColor, Color.white * 3);

                OutLightMat[2].SetColor(Define.Shader_Color, new Color(0.5f, 0, 0));
                OutLightMat[2].SetColor(Define.Shader_EmissionColor, new Color(0.1f, 0, 0));



                break;
            case 9:
                SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq8500_no" + orgNo.ToString(), BodyNoMat[1]);
                SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq8500_no" + orgNo.ToString() + "b", BodyNoMat[0]);

                // Car 9 is lit as the rear: the first two materials drop to grey emission,
                // OutLightMat 2 turns full red, lights are switched off and the tail light is
                // shown.
                OutLightMat[0].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
                OutLightMat[1].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));

                OutLightMat[2].SetColor(Define.Shader_Color, Color.red);
                OutLightMat[2].SetColor(Define.Shader_EmissionColor, Color.red);
                SetActiveLight(false);
                SetShowTailLight(true);


                break;
            default:
                // Middle cars load only the "b" number texture, into slot 0.
                SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq8500_no" + orgNo.ToString() + "b", BodyNoMat[0]);
                SetShowTailLight(false);
                break;
        }
        // Caches each light material's final emission color after the switch has set it;
        // LightEmission must be at least as long as OutLightMat.
        for (int i = 0; i < OutLightMat.Length; i++)
        {
            LightEmission[i] = OutLightMat[i].GetColor(Define.Shader_EmissionColor);
        }
    }
    public override void ChangeColor(int body_color)
    {
        // SetTex runs before base.ChangeColor, so the captured materials are back on BodyNo when
        // the base class runs.
        SetTex(body_color);

        base.ChangeColor(body_color);
    }
    void SetTex(int body_color)
    {
        if (BodyNo != null) BodyNo.materials = BodyNoMat;

        switch (mBody.m_OrgNo)
        {
            case 0:
            case 9:
                UpdateColor(body_color);
                break;
        }
    }
    void UpdateColor(int body_color)
    {
        // Indices 0 to 5 show only FrontRedLine, 6 adds IzuObj, 7 and 8 hide FrontRedLine and show
        // ChichibuObj or JakaltaObj; any other index leaves all four unchanged.
        switch (body_color)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                FrontRedLine.gameObject.SetActive(true);
                IzuObj.SetActive(false);
                ChichibuObj.SetActive(false);
                JakaltaObj.SetActive(false);
                break;
            case 6:
                FrontRedLine.gameObject.SetActive(true);
                IzuObj.SetActive(true);
                ChichibuObj.SetActive(false);
                JakaltaObj.SetActive(false);
                break;
            case 7:
                FrontRedLine.gameObject.SetActive(false);
                IzuObj.SetActive(false);
                ChichibuObj.SetActive(true);
                JakaltaObj.SetActive(false);
                break;
            case 8:
                FrontRedLine.gameObject.SetActive(false);
                IzuObj.SetActive(false);
                ChichibuObj.SetActive(false);
                JakaltaObj.SetActive(true);
                break;
        }
    }

}

/*
 * Customizes three train car body types by the car's position in the formation (m_OrgNo).
 * InitTrainBodyData runs the base setup and then Init, which shifts offsets, turns the car at one
 * end by 180 degrees and points the previous car's rear gangway and hose objects at this car.
 * TrainOrgCreateComp runs after the formation exists: it sets the light material colors for each
 * end car and then stores each light's emission color in LightEmission. UpdateProc steps a
 * 5-second LED timer, BlindAtk toggles the tail light of the turned end car, and ChangeColor picks
 * number textures and visible parts before calling the base.
 */
using UnityEngine;

//=========================================================
// 3000系
//=========================================================
public class TQ300Body : TrainBodyData
{
    /// <summary>
    /// Hidden in Init on car 1 only, with no null check, so it must be assigned on any car that
    /// ends up as car 1.
    /// </summary>
    public GameObject Bridgh_Obj;

    [Button("Init", "再設定", new object[0])]
    public int _init = 0;

    /// <summary>
    /// Seconds left until the next LED frame. It starts at 5, so the first change comes 5 seconds
    /// in.
    /// </summary>
    private float led_update_t = 5f;
    /// <summary>
    /// Only y changes. It cycles 0, then -0.5, then reaches -1 and is reset to 0, so only two
    /// offsets are ever applied.
    /// </summary>
    private Vector2 led_uv = Vector2.zero;

    public MeshRenderer BodyNo;
    /// <summary>
    /// Index into BodyNo's material array of the material that shows the car number.
    /// </summary>
    public int BodyNoMatIndex;
    private Material BodyNoMat;

    //-------------------
    // 車体初期処理
    //-------------------
    public override void InitTrainBodyData(TrainOrg p)
    {
        // The base setup runs before Init, so Init's position checks and offsets act on the state
        // the base leaves behind.
        base.InitTrainBodyData(p);
        Init();
    }

    //-------------------
    // 初期化
    //-------------------    
    private void Init()
    {
        //-----------------
        // 先頭車
        //-----------------
        if(mBody.m_OrgNo == 1)
        {
            // Assigns absolute positions, unlike TQ5000Body and TQ5050Body, which add their
            // offsets to the current positions.
            mBody.FJ.transform.localPosition = new Vector3(0f, 0f, FJOffset);
            // Turns car 1 to face the other way about the vertical axis.
            this.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            if(BodyOffset != null)
            {
                BodyOffset.localPosition = new Vector3(0f, 0f, fBodyOffset);
            }

            // Reached only when m_OrgNo is 1. Other cars keep Bridgh_Obj as it is in the prefab.
            Bridgh_Obj.SetActive(false);

            // 前方車両ホロの調整
            if(mBody.PrevTrainBody != null)
            {
                // This car is turned 180 degrees, so its Back parts face the previous car. The
                // previous car's rear parts therefore target this car's Back parts, and left and
                // right hoses are crossed because the turn mirrors the sides.
                mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = this.BackHolo;
                mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = this.BackR_Hose;
                mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = this.BackL_Hose;
            }
        }
    }

    //-------------------
    // 車体後処理
    //-------------------    
    public override void TrainOrgCreateComp()
    {
        // Base completion runs first, and the per-position light colors are set after it.
        base.TrainOrgCreateComp();

        //-----------------
        // デフォルト最後尾車
        //-----------------				
        if(mBody.m_OrgNo == 0)
        {
            // テールライト ON
            SetShowTailLight(false);
            // Car 0 gets a dim grey on slot 3 and a warm color scaled by 1.3 on slot 4, which
            // gives about (1.3, 1.09, 0.53), an emission above 1.
            OutLightMat[3].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));	//std
            OutLightMat[4].SetColor(Define.Shader_EmissionColor, new Color(1f, 0.837f, 0.411f) * 1.3f);	//std
        }
        //-----------------
        // デフォルト先頭車
        //-----------------				
        else if(mBody.m_OrgNo == 1)
        {
            // テールライト OFF
            OutLightMat[3].SetColor(Define.Shader_EmissionColor, Color.white);	//std
            // Car 1 mirrors car 0: slot 3 becomes white and slot 4 the dim grey.
            OutLightMat[4].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));	//std
            // ブレーキライト OFF
            SetActiveLight(false);
            // SetActiveLight(false) is called before SetShowTailLight(true) for the turned end
            // car.
            SetShowTailLight(true);

            // 先頭車両のトラックを非表示
            mBody.pTrack(0).SetDraw(false);

            // 先頭車両のトラックを連動
            mTrainOrg.BodyList[1].pTrack(0).SetCopyTrack(mTrainOrg.BodyList[0].pTrack(1));
            // The indexes are fixed at 0 and 1 whichever car runs this, so the formation needs at
            // least two bodies. BodyList[1]'s first track copies BodyList[0]'s second track, and
            // its collider is reparented to that track.
            mTrainOrg.BodyList[1].TrackCol.ChangeParentTrack(mTrainOrg.BodyList[0].pTrack(1));
        }

        //-----------------
        // オリジナルカラー保管
        //-----------------
        for(int i = 0; i < OutLightMat.Length; i++)
        {
            // Runs after the per-position colors are set, so LightEmission stores the configured
            // values and not the prefab defaults. LightEmission must be at least as long as
            // OutLightMat.
            LightEmission[i] = OutLightMat[i].GetColor(Define.Shader_EmissionColor);
        }
    }

    //-------------------
    // アップデート処理
    //-------------------   
    public override void UpdateProc(float t)
    {
        // t is subtracted from the countdown, so it is treated as seconds elapsed since the last
        // call.
        base.UpdateProc(t);

        //-----------------
        // LED 表示
        //-----------------				
        led_update_t -= t;
        if(led_update_t <= 0f)
        {
            // Adding 5 instead of resetting carries the overshoot over. For example, 0.1 left and
            // t = 0.3 gives -0.2, then 4.8.
            led_update_t += 5f;
            led_uv.y -= 0.5f;
            // At -1 the offset is set back to 0 before it is applied, so the material alternates
            // between y = 0 and y = -0.5 every 5 seconds.
            if(led_uv.y <= -1f)
            {
                led_uv.y = 0f;
            }

            // The LED material is taken from the first MeshTexList entry, at that entry's material
            // index.
            MeshTexList[0].Target.materials[MeshTexList[0].MatIndex].SetTextureOffset(Define.Shader_MainTex, led_uv);
        }
    }

    //-----------------------
    // ブラインド攻撃発生フラグ
    //-----------------------      
    public override void BlindAtk(bool flg)
    {
        // Only car 1, the turned car, reacts. The tail light flag is set to the opposite of flg.
        base.BlindAtk(flg);

        //-----------------
        // 最後尾車
        //-----------------
        int no = mBody.m_OrgNo;
        if(no == 1)
        {
            // テールライトON
            SetShowTailLight(!flg);
        }
    }

    // Assetに制御
    public override void ChangeColor(int body_color)
    {
        // The number texture is set before the base color change runs.
        SetTex(body_color);

        base.ChangeColor(body_color);
    }

    //-------------------
    // 色設定
    //-------------------    
    private void SetTex(int body_color)
    {
        //-----------------
        // 号車番
        //-----------------   
        if(BodyNo != null)
        {
            BodyNoMat = BodyNo.materials[BodyNoMatIndex];
            // The texture name comes from the color index. For example, body_color 2 gives
            // "col2_no".
            SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("col" + body_color.ToString() + "_no", BodyNoMat, FilterMode.Bilinear, TextureWrapMode.Clamp);

            // 上に表示する場合(号車0の場合上)
            if(SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
            {
                // When IsTrainRect() is true, car 1 gets the 0.52 upward offset. Otherwise car 0
                // gets it. All other cars use a zero offset in both cases.
                if(mBody.m_OrgNo == 1)
                {
                    BodyNoMat.SetTextureOffset(Define.Shader_MainTex, new Vector2(0f, 0.52f));
                }
                else
                {
                    BodyNoMat.SetTextureOffset(Define.Shader_MainTex, Vector2.zero);
                }
            }
            // 上に表示する場合(号車0の場合上)
            else if(mBody.m_OrgNo == 0)
            {
                BodyNoMat.SetTextureOffset(Define.Shader_MainTex, new Vector2(0f, 0.52f));
            }
            else
            {
                BodyNoMat.SetTextureOffset(Define.Shader_MainTex, Vector2.zero);
            }

            // Writes the updated material back into the renderer's array slot.
            BodyNo.materials[BodyNoMatIndex] = BodyNoMat;
        }
    }
}

//=========================================================
// 5000系
//=========================================================
public class TQ5000Body : TrainBodyData
{
    [Header("TQ5000Body")]
    public MeshRenderer BodyNo;
    /// <summary>
    /// Captured in TrainOrgCreateComp and reassigned in SetTex, so SetTex depends on
    /// TrainOrgCreateComp having run first.
    /// </summary>
    private Material BodyNoMat;

    public MeshRenderer TKK;
    public MeshRenderer Logo;

    /// <summary>
    /// Dir and Duel are shown or hidden by ChangeForTex. Each is optional.
    /// </summary>
    public GameObject Dir;
    public GameObject Duel;

    //-------------------
    // 車体初期処理
    //-------------------
    public override void InitTrainBodyData(TrainOrg p)
    {
        base.InitTrainBodyData(p);
        Init();
    }

    //-------------------
    // 初期化
    //-------------------    
    private void Init()
    {
        // ボディオフセット設定
        if(BodyOffset != null)
        {
            // The offsets are added, not assigned, and all four are applied only when BodyOffset
            // is set. FJ, BJ and PantaTree are then used without null checks.
            BodyOffset.localPosition += new Vector3(0f, 0f, fBodyOffset);
            mBody.FJ.transform.localPosition += new Vector3(0f, 0f, FJOffset);
            mBody.BJ.transform.localPosition += new Vector3(0f, 0f, BJOffset);
            mBody.PantaTree.transform.localPosition += new Vector3(0f, 0f, PantaOffset);
        }

        // Car 0 needs no changes. Car 7 is turned and linked by its Back parts. Every other car
        // links the previous car's rear parts to its own Front parts without crossing the hoses.
        switch(mBody.m_OrgNo)
        {
            //-----------------
            // デフォルト最後尾車
            //-----------------			
            case 0:

                break;
            //-----------------
            // デフォルト先頭車
            //-----------------			
            case 7:
                // Turns car 7, the default front car for this type, by 180 degrees.
                this.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                // 前方車両ホロの調整
                if(mBody.PrevTrainBody != null)
                {
                    mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = this.BackHolo;
                    // Unlike TQ300Body, this type also links the BackRen part.
                    mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = this.BackRen;
                    mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = this.BackR_Hose;
                    mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = this.BackL_Hose;
                }
                break;
            //-----------------
            // その他
            //-----------------
            default:
                // 前方車両ホロの調整
                if(mBody.PrevTrainBody != null)
                {
                    // Cars in the middle are not turned, so their Front parts face the previous
                    // car and left maps to left.
                    mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = this.FrontHolo;
                    mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = this.FrontRen;
                    mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = this.FrontL_Hose;
                    mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = this.FrontR_Hose;
                }
                break;
        }
    }

    //-------------------
    // 車体後処理
    //-------------------    
    public override void TrainOrgCreateComp()
    {
        base.TrainOrgCreateComp();

        //-----------------
        // 号車番
        //-----------------   
        if(BodyNo != null)
        {
            // The material instance is kept so SetTex can put it back later.
            BodyNoMat = BodyNo.material;
            int no = mBody.m_OrgNo;
            if(SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
            {
                // When IsTrainRect() is true, numbering counts from the other end. With 8 bodies,
                // car 2 becomes 8 - 1 - 2 = 5, which selects "tq5000_no5".
                no = mTrainOrg.BodyList.Length - 1 - mBody.m_OrgNo;
            }

            SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq5000_no" + no.ToString(), BodyNoMat, FilterMode.Bilinear, TextureWrapMode.Clamp);
        }

        switch(mBody.m_OrgNo)
        {
            //-----------------
            // デフォルト最後尾車
            //-----------------				
            case 0:
                // テールライトON
                SetShowTailLight(false);
                // Car 0 gets bright white emission on slots 0 and 1 (×5 and ×3) and dark red on
                // slots 2 and 3.
                OutLightMat[0].SetColor(Define.Shader_EmissionColor, Color.white * 5f);	//std
                OutLightMat[1].SetColor(Define.Shader_EmissionColor, Color.white * 3f);	//std

                OutLightMat[2].SetColor(Define.Shader_Color, new Color(0.5f, 0f, 0f));
                OutLightMat[3].SetColor(Define.Shader_Color, new Color(0.5f, 0f, 0f));

                OutLightMat[2].SetColor(Define.Shader_EmissionColor, new Color(0.1f, 0f, 0f));	//std
                OutLightMat[3].SetColor(Define.Shader_EmissionColor, new Color(0.1f, 0f, 0f));	//std
                break;
            //-----------------
            // デフォルト先頭車
            //-----------------				
            case 7:
                // Car 7 is the inverse: slots 0 and 1 are dimmed to grey, and slots 2 and 3 get
                // full red color and emission.
                OutLightMat[0].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));	//std				
                OutLightMat[1].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));	//std

                OutLightMat[0].SetColor(Define.Shader_Color, new Color(0.2f, 0.2f, 0.2f));	//std				
                OutLightMat[1].SetColor(Define.Shader_Color, new Color(0.2f, 0.2f, 0.2f));	//std

                OutLightMat[2].SetColor(Define.Shader_Color, Color.red);
                OutLightMat[3].SetColor(Define.Shader_Color, Color.red);

                OutLightMat[2].SetColor(Define.Shader_EmissionColor, Color.red);	//std
                OutLightMat[3].SetColor(Define.Shader_EmissionColor, Color.red);	//std

                //テールライトに
                SetActiveLight(false);
                // SetActiveLight(false) comes before SetShowTailLight(true), in the same order as
                // the other types.
                SetShowTailLight(true);
                break;
            //-----------------
            // デフォルトその他
            //-----------------				
            default:
                // Middle cars get no color changes, only the tail light flag.
                SetShowTailLight(false);
                break;
        }

        //-----------------
        // オリジナルカラー保管
        //-----------------
        for(int i = 0; i < OutLightMat.Length; i++)
        {
            // The snapshot runs after the switch, so each end car's light colors are what
            // LightEmission stores.
            LightEmission[i] = OutLightMat[i].GetColor(Define.Shader_EmissionColor);
        }
    }


    //-----------------------
    // ブラインド攻撃発生フラグ
    //-----------------------      
    public override void BlindAtk(bool flg)
    {
        // Only car 7, the turned car, toggles its tail light, opposite to flg.
        base.BlindAtk(flg);

        int no = mBody.m_OrgNo;
        switch(no)
        {
            //-----------------
            // 最後尾車
            //-----------------
            case 7:
                SetShowTailLight(!flg);
                break;
            //-----------------
            // その他
            //-----------------
            default:
                break;
        }
    }

    // Assetに制御
    public override void ChangeColor(int body_color)
    {
        // The number material is restored before the base color change runs.
        SetTex(body_color);

        base.ChangeColor(body_color);
    }

    //-------------------
    // 色設定
    //-------------------    
    private void SetTex(int body_color)
    {
        //-----------------
        // 号車番
        //-----------------   
        if(BodyNo != null)
        {
            // Puts back the material captured in TrainOrgCreateComp. If that method has not run
            // yet, BodyNoMat is still unset.
            BodyNo.material = BodyNoMat;
        }
    }

    // Assetで制御する
    public override void ChangeForTex(int no)
    {
        // Texture variants 1 and 2 hide Dir and Duel. Any other value shows them. Each object is
        // checked for null on its own.
        base.ChangeForTex(no);

        // 非表示が設定されていたら消す
        if(no == 1 || no == 2)
        {
            if(Dir != null)
            {
                Dir.gameObject.SetActive(false);
            }
            if(Duel != null)
            {
                Duel.gameObject.SetActive(false);
            }
        }
        else
        {
            if(Dir != null)
            {
                Dir.gameObject.SetActive(true);
            }
            if(Duel != null)
            {
                Duel.gameObject.SetActive(true);
            }
        }
    }
}

//=========================================================
// 5050系
//=========================================================
public class TQ5050Body : TrainBodyData
{
    [Header("TQ5050Body")]
    public GameObject Hashigo;
    public MeshRenderer Logo;
    public MeshRenderer FrontLineColor;
    public MeshRenderer YellowLine;

    /// <summary>
    /// BodyNo's material is also given to BodyNo2 in SetTex.
    /// </summary>
    public MeshRenderer BodyNo;
    private Material BodyNoMat;

    public MeshRenderer Front515R;
    private Material Front515RMat;

    /// <summary>
    /// Side515RMat is also assigned to Kaeru_No, Hikarie_No and Hikarie_No2, so the side number
    /// shows on all of them.
    /// </summary>
    public MeshRenderer Side515R;
    private Material Side515RMat;


    public MeshRenderer KaeruWave;


    public MeshRenderer TKK;

    public MeshRenderer Kaeru_No;

    public MeshRenderer HikarieRap;
    public MeshRenderer Hikarie_No;


    public MeshRenderer HikarieRap2;
    public MeshRenderer Hikarie_No2;
    public MeshRenderer BodyNo2;

    /// <summary>
    /// These two alternate every 5 seconds in UpdateProc. SIDE_LED_E is only touched when
    /// SIDE_LED_J is set, and then it is used without a null check.
    /// </summary>
    public GameObject SIDE_LED_J;
    public GameObject SIDE_LED_E;

    private float led_update_t = 5f;

    //-------------------
    // 車体初期処理
    //-------------------
    public override void InitTrainBodyData(TrainOrg p)
    {
        base.InitTrainBodyData(p);
        Init();
    }

    //-------------------
    // 初期化
    //-------------------    
    private void Init()
    {
        // ボディオフセット設定
        if(BodyOffset != null)
        {
            // Additive offsets, as in TQ5000Body. They are applied only when BodyOffset is set.
            BodyOffset.localPosition += new Vector3(0f, 0f, fBodyOffset);
            mBody.FJ.transform.localPosition += new Vector3(0f, 0f, FJOffset);
            mBody.BJ.transform.localPosition += new Vector3(0f, 0f, BJOffset);
            mBody.PantaTree.transform.localPosition += new Vector3(0f, 0f, PantaOffset);
        }

        // For this type the end-car light colors are set here in Init, not in TrainOrgCreateComp.
        switch(mBody.m_OrgNo)
        {
            //-----------------
            // デフォルト最後尾車
            //-----------------			
            case 0:
                // テールライトON
                SetShowTailLight(false);
                // Car 0 gets white emission ×2 on slot 0 and dim grey on slot 1.
                OutLightMat[0].SetColor(Define.Shader_EmissionColor, Color.white * 2f);	//std
                OutLightMat[1].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));	//std
                break;
            //-----------------
            // デフォルト先頭車
            //-----------------			
            case 7:
                // Car 7 inverts car 0: slot 0 is dimmed and slot 1 turns red.
                OutLightMat[0].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));	//std				
                OutLightMat[1].SetColor(Define.Shader_EmissionColor, Color.red);	//std

                // ブレーキライトに
                SetActiveLight(false);
                SetShowTailLight(true);

                // The turn happens after the lights are set, and car 7's Back parts are then
                // linked with crossed hoses, as in the other types.
                this.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                // 前方車両ホロの調整

                if(mBody.PrevTrainBody != null)
                {
                    mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = this.BackHolo;
                    mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = this.BackRen;
                    mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = this.BackR_Hose;
                    mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = this.BackL_Hose;
                }
                break;
            //-----------------
            // デフォルトその他
            //-----------------			
            default:
                // Middle cars clear the tail light flag and link by their Front parts.
                SetShowTailLight(false);

                // 前方車両ホロの調整
                if(mBody.PrevTrainBody != null)
                {
                    mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = this.FrontHolo;
                    mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = this.FrontRen;
                    mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = this.FrontL_Hose;
                    mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = this.FrontR_Hose;
                }
                break;
        }

        //-----------------
        // オリジナルカラー保管
        //-----------------
        for(int i = 0; i < OutLightMat.Length; i++)
        {
            // The snapshot is taken at the end of Init, after the switch has set the end-car
            // colors.
            LightEmission[i] = OutLightMat[i].GetColor(Define.Shader_EmissionColor);
        }
    }


    //-------------------
    // 車体後処理
    //-------------------    
    public override void TrainOrgCreateComp()
    {
        // Adds nothing to the base, because the light work already happened in Init.
        base.TrainOrgCreateComp();
    }

    //-------------------
    // アップデート処理
    //-------------------   
    public override void UpdateProc(float t)
    {
        base.UpdateProc(t);

        // Without the side LED object only the LED step is skipped.
        if(SIDE_LED_J == null)
        {
            return;
        }

        //-----------------
        // LED 表示
        //-----------------				
        led_update_t -= t;
        // Same countdown as TQ300Body. The overshoot carries over because 5 is added.
        if(led_update_t <= 0f)
        {
            led_update_t += 5f;

            // The state flips based on SIDE_LED_J alone. If both objects start active, the first
            // tick turns J off and E on, and from then on they stay opposite.
            if(SIDE_LED_J.activeSelf)
            {
                SIDE_LED_J.SetActive(false);
                SIDE_LED_E.SetActive(true);
            }
            else
            {
                SIDE_LED_J.SetActive(true);
                SIDE_LED_E.SetActive(false);
            }
        }
    }


    //-----------------------
    // ブラインド攻撃発生フラグ
    //-----------------------      
    public override void BlindAtk(bool flg)
    {
        // Only car 7 toggles its tail light.
        base.BlindAtk(flg);

        int no = mBody.m_OrgNo;
        switch(no)
        {
            //-----------------
            // 最後尾車
            //-----------------
            case 7:
                SetShowTailLight(!flg);
                break;
            //-----------------
            // その他
            //-----------------
            default:
                break;
        }
    }

    // Assetに制御
    public override void ChangeColor(int body_color)
    {
        //-----------------
        // 先頭/後尾
        //-----------------   
        switch(mBody.m_OrgNo)
        {
            // The end cars 0 and 7 use ChangeColor_Top_Last. Middle cars use ChangeColor_Other,
            // which runs the same step and then adjusts the second Hikarie set.
            case 0:
            case 7:
                ChangeColor_Top_Last(body_color);
                break;
            default:
                ChangeColor_Other(body_color);
                break;
        }

        // Visibility is set before the number materials, and the base change runs last.
        SetTex(body_color);

        base.ChangeColor(body_color);
    }

    //-------------------
    // 色設定
    //-------------------    
    private void SetTex(int body_color)
    {
        // The position used to pick the number textures.
        int no = mBody.m_OrgNo;

        // 逆にひっくり返してる場合は後ろから数える
        if(SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
        {
            // Reversed numbering. With 8 bodies, car 1 becomes 6.
            no = mTrainOrg.BodyList.Length - 1 - mBody.m_OrgNo;
        }

        //-----------------
        // 号車番
        //-----------------   
        if(BodyNo != null)
        {
            BodyNoMat = BodyNo.material;
            // For example, position 3 loads "tq5050_side_no3" into BodyNo's material.
            SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("tq5050_side_no" + no.ToString(), BodyNoMat, FilterMode.Bilinear, TextureWrapMode.Clamp);
            BodyNo.material = BodyNoMat;
        }
        if(BodyNo2 != null)
        {
            // BodyNo2 shares BodyNo's material. If BodyNo is missing, BodyNoMat keeps whatever an
            // earlier call left in it.
            BodyNo2.material = BodyNoMat;
        }

        //-----------------
        // 515r
        //-----------------       
        if(Front515R != null)
        {
            Front515RMat = Front515R.material;
            // The front and side number plates load the same "515r_no_" texture for a position.
            SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("515r_no_" + no.ToString(), Front515RMat, FilterMode.Bilinear, TextureWrapMode.Clamp);
        }
        if(Side515R != null)
        {
            Side515RMat = Side515R.material;
            SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("515r_no_" + no.ToString(), Side515RMat, FilterMode.Bilinear, TextureWrapMode.Clamp);
        }
        if(Kaeru_No != null)
        {
            // These three reuse the side number material. If Side515R is missing, they get
            // Side515RMat from an earlier call.
            Kaeru_No.material = Side515RMat;
        }
        if(Hikarie_No != null)
        {
            Hikarie_No.material = Side515RMat;
        }
        if(Hikarie_No2 != null)
        {
            Hikarie_No2.material = Side515RMat;
        }

        // Plate colors by body_color: 0 gives a black front and white side, 1 to 3 give a white
        // front and black side, 4 sets only the side to white, and 5 makes both yellow. Other
        // values, such as 6, leave the colors unchanged.
        switch(body_color)
        {
            case 0:
                if(Front515R != null)
                {
                    Front515R.material.SetColor(Define.Shader_Color, Color.black);
                    Front515R.material.SetColor(Define.Shader_EmissionColor, Color.black);
                }
                if(Side515R != null)
                {
                    Side515R.material.SetColor(Define.Shader_Color, Color.white);
                    Side515R.material.SetColor(Define.Shader_EmissionColor, new Color(0.25f, 0.25f, 0.25f));
                }

                break;
            case 1:
            case 2:
            case 3:
                if(Front515R != null)
                {
                    Front515R.material.SetColor(Define.Shader_Color, Color.white);
                    Front515R.material.SetColor(Define.Shader_EmissionColor, new Color(0.25f, 0.25f, 0.25f));
                }
                if(Side515R != null)
                {
                    Side515R.material.SetColor(Define.Shader_Color, Color.black);
                    Side515R.material.SetColor(Define.Shader_EmissionColor, Color.black);
                }
                break;
            case 4:
                if(Side515R != null)
                {
                    Side515R.material.SetColor(Define.Shader_Color, Color.white);
                    Side515R.material.SetColor(Define.Shader_EmissionColor, new Color(0.25f, 0.25f, 0.25f));
                }
                break;
            case 5:
                if(Front515R != null)
                {
                    Front515R.material.SetColor(Define.Shader_Color, Color.yellow);
                    Front515R.material.SetColor(Define.Shader_EmissionColor, new Color(0.25f, 0.25f, 0f));
                }
                if(Side515R != null)
                {
                    Side515R.material.SetColor(Define.Shader_Color, Color.yellow);
                    Side515R.material.SetColor(Define.Shader_EmissionColor, new Color(0.25f, 0.25f, 0f));
                }
                break;
        }

        // The captured material instances are assigned back to the plates after coloring.
        if(Front515R != null)
        {
            Front515R.material = Front515RMat;
        }
        if(Side515R != null)
        {
            Side515R.material = Side515RMat;
        }
    }

    //-------------------
    // 先頭、後尾
    //-------------------    
    private void ChangeColor_Top_Last(int body_color)
    {
        // Only FrontLineColor is null-checked here, so the other parts toggled below must be
        // assigned on every car of this type. Values not listed, such as 7, change nothing.
        switch(body_color)
        {
            //-----------------
            // 電照
            //-----------------	
            case 0:
            case 1:
            case 2:
            case 3:
            case 6:
                Logo.gameObject.SetActive(true);
                if(FrontLineColor != null)
                {
                    FrontLineColor.gameObject.SetActive(true);
                }
                // In this group the yellow line shows for 1, 2, 3 and 6 but not for 0.
                YellowLine.gameObject.SetActive(body_color != 0);
                Side515R.gameObject.SetActive(true);
                KaeruWave.gameObject.SetActive(false);
                TKK.gameObject.SetActive(false);
                Kaeru_No.gameObject.SetActive(false);
                HikarieRap.gameObject.SetActive(false);
                Hikarie_No.gameObject.SetActive(false);
                break;
            //-----------------
            // 銀色帯
            //-----------------	
            case 4:
                // Value 4 switches to the Kaeru parts and hides the logo, lines and side plate.
                Logo.gameObject.SetActive(false);
                if(FrontLineColor != null)
                {
                    FrontLineColor.gameObject.SetActive(false);
                }
                YellowLine.gameObject.SetActive(false);
                Side515R.gameObject.SetActive(false);
                KaeruWave.gameObject.SetActive(true);
                TKK.gameObject.SetActive(true);
                Kaeru_No.gameObject.SetActive(true);
                HikarieRap.gameObject.SetActive(false);
                Hikarie_No.gameObject.SetActive(false);
                break;
            //-----------------
            // ヒカリエ	
            //-----------------
            case 5:
                // Value 5 shows the logo and the first Hikarie wrap and number, and hides the
                // line, plate and Kaeru parts.
                Logo.gameObject.SetActive(true);
                if(FrontLineColor != null)
                {
                    FrontLineColor.gameObject.SetActive(false);
                }
                YellowLine.gameObject.SetActive(false);
                Side515R.gameObject.SetActive(false);
                KaeruWave.gameObject.SetActive(false);
                TKK.gameObject.SetActive(false);
                Kaeru_No.gameObject.SetActive(false);
                HikarieRap.gameObject.SetActive(true);
                Hikarie_No.gameObject.SetActive(true);
                break;
        }
    }

    //-------------------
    // 中間
    //-------------------    
    private void ChangeColor_Other(int body_color)
    {
        //-----------------
        // 先頭/後尾
        //-----------------   
        ChangeColor_Top_Last(body_color);

        //-----------------
        // 中間車
        //-----------------   
        if(body_color == 5)
        {
            // For value 5, odd cars 1, 3 and 5 swap the first Hikarie set for the second. Even
            // cars 2, 4 and 6 hide the second set and keep the first one from
            // ChangeColor_Top_Last. Other positions keep the second set as it was.
            switch(mBody.m_OrgNo)
            {
                case 1:
                case 3:
                case 5:
                    HikarieRap.gameObject.SetActive(false);
                    Hikarie_No.gameObject.SetActive(false);
                    HikarieRap2.gameObject.SetActive(true);
                    Hikarie_No2.gameObject.SetActive(true);
                    BodyNo2.gameObject.SetActive(true);
                    break;
                case 2:
                case 4:
                case 6:
                    HikarieRap2.gameObject.SetActive(false);
                    Hikarie_No2.gameObject.SetActive(false);
                    BodyNo2.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            // For any other color, the second Hikarie wrap, its number and BodyNo2 are hidden.
            HikarieRap2.gameObject.SetActive(false);
            Hikarie_No2.gameObject.SetActive(false);
            BodyNo2.gameObject.SetActive(false);
        }
    }
}

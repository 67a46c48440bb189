/*
 * Builds and maintains a stage's AmbObj instances from the stage tables in
 * cGameMgr.Instance.mStageTblMgr. CreateStage starts a coroutine that loads the stage textures,
 * creates each table group's models through MdlMgr, attaches the first entry of a group to a rail
 * from RailMgr and chains the rest onto earlier entries, then applies Koukoku and per-object
 * textures before raising CreateComp. Objects find each other only through the (ParentAmbNo,
 * ParentAmbIndex) pair, looked up in AmbList by Search. The coroutine spreads its work over frames
 * by yielding once about 16 ms have passed since the last yield. OnDestroy or DeleteAmbList later
 * releases the asset bundles and textures.
 */
using UnityEngine; // Debug.Log() をするために必要
using System.Collections;
using System.Collections.Generic;
using System;

public class AmbMgr : ClassBase
{
    /// <summary>
    /// Every created AmbObj, in creation order. Each object's AmbIndex is its position here, and
    /// Search scans this list in order.
    /// </summary>
    public List<AmbObj> AmbList=new List<AmbObj>();
    /// <summary>
    /// Raised with true at the end of _CreateStage. It starts as an empty delegate, so invoking it
    /// does nothing until a handler is assigned.
    /// </summary>
    public Action<bool> CreateComp = delegate (bool a){   };
    /// <summary>
    /// Stage textures loaded by LoadStageTex, one per StageResDataList entry in the same order.
    /// TexInfoDataList's res_data_index values index this list.
    /// </summary>
    public List<Texture2D> TexList=new List<Texture2D>();


    /// <summary>
    /// Set by CreateStage. Only the creation path and ChangeMdlTex read it.
    /// </summary>
    private MdlMgr mMdlMgr;
    /// <summary>
    /// Set by CreateStage. UpdateAll and UpdateIndex fill it from a RailMgr on the same GameObject
    /// if it is still null.
    /// </summary>
    private RailMgr mRailMgr;

    /// <summary>
    /// Shared teardown: it restores Koukoku materials first, then releases the asset bundles and
    /// textures. Both steps do nothing outside play mode.
    /// </summary>
    private void Remove()
    {
        RemoveKoukoku();
        RemoveResData();
    }
    void OnDestroy()
    {
        Remove();
    }
    /// <summary>
    /// Destroys every non-null listed object immediately, runs the shared teardown, then starts a
    /// fresh empty list, so Search finds nothing afterwards.
    /// </summary>
    public void DeleteAmbList()
    {
        for (int i = 0; i < AmbList.Count; i++)
        {
            if (AmbList[i] == null) continue;
            DestroyImmediate(AmbList[i].gameObject);
        }
        Remove();
        AmbList = new List<AmbObj>();
        GC.Collect();
    }

    /// <summary>
    /// A negative index is logged and ignored. Any other value is used directly as a position in
    /// AmbList.
    /// </summary>
    public void Init(int index)
    {
        if (index < 0)
        {
            Debug.LogError("AmbMgr Init Err!!");
            return;
        }
        Init(AmbList[index]);
    }
    /// <summary>
    /// Re-initialises one object after editing. It runs the auto setup once if the object was never
    /// initialised, recomputes its direction only when a tracked value differs from its stored old_
    /// copy, reapplies the KasenChu scale, re-attaches the object, and then refreshes every
    /// following entry in its group.
    /// </summary>
    public void Init(AmbObj p)
    {
        p.SetAmbMgr(this);
        if (p.InitFlg == false)
        {
            p.CallAutoSet();
        }
        if (p.JointDir != p.old_joint_dir || p.BaseRot != p.old_base_rot || p.BasePos != p.old_base_rot || p.LengthPer != p.old_length_per)
        {
            p.UpDateDir(true);
        }
        if (p.mKasenChu != null)
        {
            p.mKasenChu.SetScale(p.KasenChuScale);
        }
        UpdateIndex(p);
        UpdateChild(p);
    }


    /// <summary>
    /// Stores both managers so that the coroutine and its helpers can use them. The stage is built
    /// asynchronously, and completion is signalled only through CreateComp.
    /// </summary>
    public void CreateStage(MdlMgr m,RailMgr r)
    {
        mMdlMgr = m;
        mRailMgr = r;
        StartCoroutine(_CreateStage());
    }

    /// <summary>
    /// The steps run in this order: load textures, change model textures, create objects group by
    /// group, attach all objects, activate blocks, load and apply Koukoku and per-object textures,
    /// then deactivate blocks. Each frame-budget check compares against t, which is reset after
    /// every yield.
    /// </summary>
    private IEnumerator _CreateStage()
    {
        var t = Time.realtimeSinceStartup;
        LoadStageTex();
        if (Time.realtimeSinceStartup - t >= 0.016f)
        {
            yield return null;
            t = Time.realtimeSinceStartup;
        }
        // Runs before any object is created, so it edits the models held by MdlMgr rather than the
        // instances.
        ChangeMdlTex();
        // Tracks the table group index i, including skipped groups, so every object in group i
        // gets ParentAmbNo equal to i.
        var parentno = 0;
        if (cGameMgr.Instance.mStageTblMgr.AmbList != null)
        {
            for (int i = 0; i < cGameMgr.Instance.mStageTblMgr.AmbList.Length; i++)
            {
                if (cGameMgr.Instance.mStageTblMgr.AmbList[i] == null)
                {
                    Debug.LogError("cGameMgr.Instance.mStageTblMgr.AmbList [i] Null!!" + i);
                    parentno++;
                    continue;
                }
                // A group without a rail is skipped entirely, and none of its entries are created.
                if (cGameMgr.Instance.mStageTblMgr.AmbList[i].rail_no < 0)
                {
                    Debug.LogError("AMB" + i + " NoCreate!");
                    parentno++;
                    continue;
                }
                for (int amb = 0; amb < cGameMgr.Instance.mStageTblMgr.AmbList[i].datalist.Count; amb++)
                {
                    var mdl_no = cGameMgr.Instance.mStageTblMgr.AmbList[i].datalist[amb].mdl_no;

                    // An out-of-range model number stops the rest of this group. Entries already
                    // created stay in AmbList.
                    if (mdl_no < 0 || mdl_no >= mMdlMgr.MdlList.Count)
                    {
                        Debug.LogError("CreateStage AmbMdl_no Err!!:" + i + " " + mdl_no);
                        break;
                    }
                    var data = cGameMgr.Instance.mStageTblMgr.AmbList[i].datalist[amb];

                    // The model is created under the rail manager's BlockTree. The branches below
                    // then reparent it.
                    var parent = mMdlMgr.MdlCreate(mdl_no, false, mRailMgr.BlockTree);

                    if (parent != null)
                    {
                        AmbObj a = parent.GetComponent<AmbObj>();
                        if (a != null)
                        {
                            // Entry 0 is the group root and is placed on the rail. Later entries
                            // are parented to this manager until UpdateIndex moves them.
                            if (amb == 0)
                            {
                                a.ParentRailNo = cGameMgr.Instance.mStageTblMgr.AmbList[i].rail_no;

                                a.ParentAmbNo = parentno;
                                a.ParentAmbIndex = -1;
                                if (a.ParentRailNo >= 0 && a.ParentRailNo < mRailMgr.RailList.Count)
                                {
                                    cGameMgr.Instance.InitTransform(mRailMgr.RailList[a.ParentRailNo].transform, a.transform);
                                }
                            }
                            else
                            {
                                a.transform.parent = transform;
                                a.ParentRailNo = -1;
                                a.ParentAmbNo = parentno;
                                a.ParentAmbIndex = amb - 1;
                            }
                            a.MdlNo = mdl_no;
                            // The table's parentindex replaces the index chosen above. UpdateIndex
                            // later sets a rail-attached root back to -1.
                            a.ParentAmbIndex = data.parentindex;
                            a.BasePos = data.offsetpos;
                            a.BaseRot = data.dir;
                            a.JointDir = data.joint_dir;
                            a.LengthPer = data.per;
                            a.KasenChuScale = data.size_per;
                            if (a.mKasenChu != null)
                            {
                                a.mKasenChu.SetScale(a.KasenChuScale);
                            }


                            // The count is read before Add, so this equals the object's position
                            // in AmbList.
                            a.AmbIndex = AmbList.Count;

                            // Appends group, entry and model numbers; for example, group 3, entry
                            // 2 and model 7 give "[3-2-7]".
                            a.name = a.name + "[" + i + "-" + amb + "-" + mdl_no + "]";
                            a.GetKoukoku();
                            a.GetSkinnedMeshRenderer();

                            a.ReBounds();

                            AmbList.Add(a);
                        }
                        else
                        {
                            Debug.LogError("amb_obj Err!!");
                        }
                    }
                    if (Time.realtimeSinceStartup - t >= 0.016f)
                    {
                        cGameMgr.Instance.mLoadingBar.SetLabel("Create:" + parent.name);
                        yield return null;
                        t = Time.realtimeSinceStartup;
                    }
                }
                parentno++;
                // Progress is the fraction of groups started; for example, i = 5 of 20 groups
                // gives 0.25.
                cGameMgr.Instance.mLoadingBar.Set((float)i / (float)cGameMgr.Instance.mStageTblMgr.AmbList.Length, 0.1f);

                if (Time.realtimeSinceStartup - t >= 0.016f)
                {
                    cGameMgr.Instance.mLoadingBar.SetLabel("AMB:" + i + "/" + cGameMgr.Instance.mStageTblMgr.AmbList.Length);
                    yield return null;
                    t = Time.realtimeSinceStartup;
                }
            }
        }
        // Attaches and orients every created object before the blocks are switched on.
        yield return StartCoroutine(_UpdateAll());

        t = Time.realtimeSinceStartup;
        // All blocks are switched on while Koukoku and per-object textures are applied, then
        // switched off again at the end.
        for (int i = 0; i < mRailMgr.BlockList.Count; i++)
        {
            mRailMgr.BlockList[i].SetActive(true);
            if (Time.realtimeSinceStartup - t >= 0.016f)
            {
                yield return null;
                t = Time.realtimeSinceStartup;
            }
        }
        if (Time.realtimeSinceStartup - t >= 0.016f)
        {
            yield return null;
            t = Time.realtimeSinceStartup;
        }
        // Texture loading and application run only in play mode.
        if (Application.isPlaying)
        {
            if (mRailMgr != null && mRailMgr.mKoukoku2x1 != null)
            {
                // Both Koukoku sets finish loading before SetKoukoku picks random textures from
                // them.
                yield return StartCoroutine(mRailMgr.mKoukoku2x1.Load("img_2x1"));
            }
            if (mRailMgr != null && mRailMgr.mKoukoku1x1 != null)
            {
                yield return StartCoroutine(mRailMgr.mKoukoku1x1.Load("img_1x1"));
            }
            if (mRailMgr != null)
            {
                SetKoukoku();
            }
            SetTex();
        }
        for (int i = 0; i < mRailMgr.BlockList.Count; i++)
        {
            mRailMgr.BlockList[i].SetActive(false);
            if (Time.realtimeSinceStartup - t >= 0.016f)
            {
                yield return null;
                t = Time.realtimeSinceStartup;
            }
        }
        if (CreateComp!=null)
        {
            CreateComp(true);
        }
        yield break;
    }

    /// <summary>
    /// For every Koukoku slot whose material index is in range, it picks a random texture from the
    /// matching set and writes it to both the main and emission slots. Any exception is logged with
    /// the object index and its rail index, and the loop then moves on to the next object.
    /// </summary>
    private void SetKoukoku()
    {
        for (int i = 0; i < AmbList.Count; i++)
        {
            try
            {
                if (AmbList[i].mKoukoku != null)
                {
                    for (int k = 0; k < AmbList[i].mKoukoku.Length; k++)
                    {
                        if (AmbList[i].mKoukoku[k] != null && AmbList[i].mKoukoku[k].Mesh != null && AmbList[i].mKoukoku[k].Mesh.materials != null && AmbList[i].mKoukoku[k].Mesh.materials.Length > AmbList[i].mKoukoku[k].MatIndex)
                        {
                            // The material array is edited as a whole and assigned back, so the
                            // change is applied to the mesh.
                            var mat = AmbList[i].mKoukoku[k].Mesh.materials;
                            Texture2D tex = null;
                            if (AmbList[i].mKoukoku[k].KoukokuType == Define.eKoukoku.e2x1)
                            {
                                tex = mRailMgr.mKoukoku2x1.GetRandTex();
                            }
                            else if (AmbList[i].mKoukoku[k].KoukokuType == Define.eKoukoku.e1x1)
                            {
                                tex = mRailMgr.mKoukoku1x1.GetRandTex();
                            }

                            // A KoukokuType that matches neither set leaves tex null, and that
                            // null is written into the slots.
                            mat[AmbList[i].mKoukoku[k].MatIndex].SetTexture(Define.Shader_MainTex, tex);
                            mat[AmbList[i].mKoukoku[k].MatIndex].SetTexture(Define.Shader_EmissionMap, tex);
                            AmbList[i].mKoukoku[k].Mesh.materials = mat;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (AmbList[i].ParentRail != null)
                {
                    Debug.LogError(ex.Message + i + " " + AmbList[i].ParentRail.RailIndex);
                }
                else
                {
                    Debug.LogError(ex.Message + i + " NoParent");
                }
            }

        }
    }

    /// <summary>
    /// Play mode only. It destroys and clears the material at MatIndex for e2x1 slots; other types
    /// are left as they are. Errors for one object are logged and the loop continues.
    /// </summary>
    private void RemoveKoukoku()
    {
        if (Application.isPlaying)
        {
            for (int i = 0; i < AmbList.Count; i++)
            {
                try
                {
                    if (AmbList[i].mKoukoku != null)
                    {
                        for (int k = 0; k < AmbList[i].mKoukoku.Length; k++)
                        {
                            if (AmbList[i].mKoukoku[k] != null && AmbList[i].mKoukoku[k].KoukokuType == Define.eKoukoku.e2x1 && AmbList[i].mKoukoku[k].Mesh != null && AmbList[i].mKoukoku[k].Mesh.materials != null && AmbList[i].mKoukoku[k].Mesh.materials.Length > AmbList[i].mKoukoku[k].MatIndex)
                            {
                                DestroyImmediate(AmbList[i].mKoukoku[k].Mesh.materials[AmbList[i].mKoukoku[k].MatIndex]);
                                AmbList[i].mKoukoku[k].Mesh.materials[AmbList[i].mKoukoku[k].MatIndex] = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
            }
        }
    }


    /// <summary>
    /// All asset bundles are registered before any texture is loaded. Textures are appended in
    /// table order, so TexList position i matches StageResDataList entry i.
    /// </summary>
    private void LoadStageTex()
    {
        if (Application.isPlaying)
        {
            if (cGameMgr.Instance.mStageTblMgr.StageResDataList != null)
            {
                for (int i = 0; i < cGameMgr.Instance.mStageTblMgr.StageResDataList.Length; i++)
                {
                    MaterialMgr.Instance.AddAssetBundle((cGameMgr.Instance.mStageTblMgr.StageResDataList[i].ab));
                }
                for (int i = 0; i < cGameMgr.Instance.mStageTblMgr.StageResDataList.Length; i++)
                {
                    TexList.Add(MaterialMgr.Instance.LoadTex(cGameMgr.Instance.mStageTblMgr.StageResDataList[i].res_name, FilterMode.Bilinear, TextureWrapMode.Repeat, false));
                }
            }
        }
    }

    /// <summary>
    /// Releases each stage asset bundle, then hands TexList to cGameMgr.DestroyTex. TexList itself
    /// is not cleared here.
    /// </summary>
    private void RemoveResData()
    {
        if (Application.isPlaying)
        {
            if (cGameMgr.Instance.mStageTblMgr.StageResDataList != null)
            {
                for (int i = 0; i < cGameMgr.Instance.mStageTblMgr.StageResDataList.Length; i++)
                {
                    MaterialMgr.Instance.RemoveAssetBundle((cGameMgr.Instance.mStageTblMgr.StageResDataList[i].ab));
                }
            }
            cGameMgr.Instance.DestroyTex(TexList);
        }
    }

    /// <summary>
    /// Handles only entries with a negative amb. It looks up the model by amb_child in MdlMgr and
    /// changes line materials for tex_type 10 (GetLEDBord) or 11 (GetHQLEDBord). Entries with amb
    /// &gt;= 0 are handled by SetTex after creation.
    /// </summary>
    private void ChangeMdlTex()
    {
        if (Application.isPlaying)
        {
            if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList != null)
            {
                for (int i = 0; i < cGameMgr.Instance.mStageTblMgr.TexInfoDataList.Length; i++)
                {
                    if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].amb < 0)
                    {
                        var a = mMdlMgr.GetMdl(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].amb_child);
                        if (a != null)
                        {
                            var amb = a.GetComponent<AmbObj>();
                            if (amb != null)
                            {
                                if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 10)
                                {
                                    var e = amb.GetLEDBord(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].change_index);
                                    if (e != null)
                                    {
                                        e.ChangeLineMat(TexList[cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].res_data_index]);
                                    }
                                }
                                else if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 11)
                                {
                                    var e = amb.GetHQLEDBord(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].change_index);
                                    if (e != null)
                                    {
                                        e.ChangeLineMat(TexList[cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].res_data_index]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when one TexInfoDataList entry matches all five values exactly. amb_index is compared
    /// to amb_child as given, without the minus-one offset that SetTex uses.
    /// </summary>
    public bool IsTexInfo(int amb, int amb_index, int tex_type, int res_data_index, int mat_index)
    {
        if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList != null)
        {
            for (int i = 0; i < cGameMgr.Instance.mStageTblMgr.TexInfoDataList.Length; i++)
            {
                if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].amb == amb && cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].amb_child == amb_index && cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == tex_type && cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].res_data_index == res_data_index && cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].mat_index == mat_index)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Applies every entry with amb &gt;= 0 to a created instance, dispatching on tex_type to the
    /// Ekihyo, Home or TexUV component found by change_index. A missing instance is logged by entry
    /// number.
    /// </summary>
    private void SetTex()
    {
        if (Application.isPlaying)
        {
            if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList != null)
            {
                for (int i = 0; i < cGameMgr.Instance.mStageTblMgr.TexInfoDataList.Length; i++)
                {
                    if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].amb >= 0)
                    {
                        // amb_child is stored one higher than ParentAmbIndex: amb_child 0 finds
                        // the group root (index -1), and amb_child 2 finds index 1.
                        AmbObj a = Search(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].amb, cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].amb_child-1);
                        if (a != null)
                        {
                            if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 0 || cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 2)
                            {
                                var e = a.GetEkihyo(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].change_index);
                                if (e != null)
                                {
                                    e.ChangeBord(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type, TexList[cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].res_data_index], cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].mat_index);
                                }
                            }
                            else if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 1)
                            {
                                var e = a.GetEkihyo(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].change_index);
                                if (e != null)
                                {
                                    e.ChangeBord(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type, TexList[cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].res_data_index], cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].mat_index);
                                }
                            }
                            else if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 20)
                            {
                                var e = a.GetHome(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].change_index);
                                if (e != null)
                                {
                                    e.ChangeHomeMat(TexList[cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].res_data_index], cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].mat_index);
                                }
                            }
                            else if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 30)
                            {
                                var e = a.GetTexUV(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].change_index);
                                if (e != null)
                                {
                                    e.ChangeTex(TexList[cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].res_data_index], cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].mat_index);
                                }
                            }
                            else if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 31)
                            {
                                var e = a.GetTexUV(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].change_index);
                                if (e != null)
                                {
                                    // Type 31 uses f1 and f2 as the two components of the UV
                                    // value, not as a texture.
                                    e.ChangeUV(new Vector2(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].f1, cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].f2), cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].mat_index);
                                }
                            }
                            else if (cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].tex_type == 32)
                            {
                                var e = a.GetTexUV(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].change_index);
                                if (e != null)
                                {
                                    // Type 32 passes res_data_index itself to ChangeActive instead
                                    // of indexing TexList with it.
                                    e.ChangeActive(cGameMgr.Instance.mStageTblMgr.TexInfoDataList[i].res_data_index);
                                }
                            }
                        }
                        else
                        {
                            Debug.LogError("NoAmb!! " + i);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Synchronous version of _UpdateAll: it attaches and orients every listed object in list
    /// order.
    /// </summary>
    public void UpdateAll()
    {
        if (mRailMgr == null)
        {
            mRailMgr = GetComponent<RailMgr>();
        }
        for (int i = 0; i < AmbList.Count; i++)
        {
            UpdateIndex(i);
        }
    }

    /// <summary>
    /// Same work as UpdateAll, but it yields once the frame budget is used and updates the loading
    /// bar with the fraction done and the current object's name.
    /// </summary>
    private IEnumerator _UpdateAll()
    {
        if (mRailMgr == null)
        {
            mRailMgr = GetComponent<RailMgr>();
        }
        var t = Time.realtimeSinceStartup;
        for (int i = 0; i < AmbList.Count; i++)
        {
            UpdateIndex(i);
            if (Time.realtimeSinceStartup - t >= 0.016f)
            {
                cGameMgr.Instance.mLoadingBar.Set((float)i / (float)AmbList.Count, 0.1f);
                cGameMgr.Instance.mLoadingBar.SetLabel(AmbList[i].name);
                yield return null;
                t = Time.realtimeSinceStartup;
            }
        }
        yield break;
    }

    /// <summary>
    /// The index must be within AmbList. No range check is made here.
    /// </summary>
    private void UpdateIndex(int index)
    {
        if (mRailMgr == null)
        {
            mRailMgr = GetComponent<RailMgr>();
        }
        UpdateIndex(AmbList[index]);
    }

    /// <summary>
    /// Attaches one object. A rail-parented object is parented to its rail and zeroed locally. A
    /// chained object takes the same parent as its group root and is moved to its parent object's
    /// LastTrans. A chained object can be positioned only after that parent has been placed.
    /// </summary>
    private void UpdateIndex(AmbObj p)
    {
        p.SetAmbMgr(this);

        if (p.ParentRailNo >= 0)
        {
            // An out-of-range rail number is logged, but the local position and rotation are still
            // zeroed under the current parent.
            if (p.ParentRailNo >= mRailMgr.RailList.Count)
            {
                Debug.LogError("Amb UpdateAll " + p.name + "Err!!");
            }
            else
            {
                p.ParentRail = mRailMgr.RailList[p.ParentRailNo];
                p.transform.parent = mRailMgr.RailList[p.ParentRailNo].transform;
                p.gameObject.SetActive(true);
                // Turns the object into the group root, which Search(no, -1) finds.
                p.ParentAmbIndex = -1;
            }
            p.transform.localPosition = Vector3.zero;
            p.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            // Looks up the parent entry; for example, ParentAmbIndex 0 looks up (no, -1), the
            // group root.
            AmbObj a = Search(p.ParentAmbNo,p.ParentAmbIndex-1);
            if (a != null)
            {
                p.ParentAmb = a;
                // The group root's parent, its rail, becomes this object's parent, so the whole
                // chain sits under the same transform.
                var b = Search(p.ParentAmbNo, -1);
                if (b != null)
                {
                    p.transform.parent = b.transform.parent;
                    p.gameObject.SetActive(true);
                }


                if (p.transform.parent == null)
                {
                    Debug.LogError("p.transform.parent Null!! " + p.name);
                }
                if (p.ParentAmb != null)
                {
                    p.transform.position = p.ParentAmb.LastTrans.position;
                    p.transform.rotation = p.ParentAmb.LastTrans.rotation;
                }

            }
            else
            {
                Debug.LogError("UpdateIndex Err!! " + p.name + " " + p.ParentAmbNo + "/" + (p.ParentAmbIndex - 1));
            }
        }
        p.UpDateDir(true);
    }


    /// <summary>
    /// Refreshes the chain starting at this object's own key, so the object and every later index
    /// in its group are re-placed.
    /// </summary>
    public void UpdateChild(AmbObj p)
    {
        var no = p.ParentAmbNo;
        var index = p.ParentAmbIndex;

        UpdateIndex(no, index);
    }
    /// <summary>
    /// Walks index, index+1, ... through group no until Search finds no entry, with a cap of 999
    /// steps. Each object is re-attached from the ParentRail and ParentAmb it already holds,
    /// without looking them up again.
    /// </summary>
    public void UpdateIndex(int no, int index)
    {
        for (int i = index; i < 999; i++)
        {
            AmbObj p = Search(no, i);
            if (p == null) break;

            if (p.ParentRail != null)
            {
                p.transform.parent = p.ParentRail.transform;
                p.gameObject.SetActive(true);
                p.transform.localPosition = Vector3.zero;
                p.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }

            if (p.ParentAmb != null)
            {
                var b = Search(no, -1);
                if (b != null)
                {
                    p.transform.parent = b.transform.parent;
                    p.gameObject.SetActive(true);
                }
                // The parent object is placed earlier in this same walk, so each child follows its
                // updated LastTrans.
                p.transform.position = p.ParentAmb.LastTrans.position;
                p.transform.rotation = p.ParentAmb.LastTrans.rotation;
            }
            p.UpDateDir(false);
        }
    }
    /// <summary>
    /// Returns the first non-null listed object whose group number and index both match, or null if
    /// none does. If two objects share a key, only the earlier one in AmbList is ever found.
    /// </summary>
    public AmbObj Search(int amb, int index)
    {
        for (int i = 0; i < AmbList.Count; i++)
        {
            if (AmbList[i] == null) continue;
            if (AmbList[i].ParentAmbNo == amb && AmbList[i].ParentAmbIndex == index)
            {
                return AmbList[i];
            }
        }
        return null;
    }
}

/*
 * Turns one track piece into a grid of track points: up to four parallel tracks (RailCnt, found as
 * descendants named R000, R100, R200 or R300) by JointList.Length bones, kept as Transforms in
 * RailList with one RailLine component each in RailLineList. AutoSet rebuilds everything in a
 * fixed order: count tracks, collect joints, build the grid, link each point to its neighbours on
 * the same track and to the same bone on the other tracks, then find the Kasen children and their
 * line ends. MathLength measures every segment and records, for each track, which piece and bone
 * it leads into and comes from. SetUpPos and UpDateDir re-place the piece and refresh its
 * measurements after it moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 線路
/// 配置の基本はBone
/// </summary>
public class Rail : JointMdl
{
    public event_data DosanData;

    /// <summary>
    /// Number of parallel tracks counted by GetRailCnt, from 0 to 4; it is the first dimension of
    /// RailList and RailLineList.
    /// </summary>
    public int RailCnt;
    /// <summary>
    /// Count of Kasen components under this object, set in GetKasen; it sizes LineStart and
    /// LineEnd.
    /// </summary>
    private int kasen_cnt;

    //開始地点可否
    public bool InitPosFlg = false;

    // 線路配置場所
    public Transform[,] RailList;
    // 線路配置時の繋がりデータ
    public RailLine[,] RailLineList;

    // 車両停止のオブジェクト
    public GameObject LeftObject = null;
    public GameObject RightObject = null;
    /// <summary>
    /// Found by SearchChildKasenchu, kept at the first joint's position with only its yaw, and
    /// destroyed together with this rail in OnDestroy.
    /// </summary>
    public GameObject KasenchuObject = null;

    /// <summary>
    /// どこに他レールからの繋ぎ先があるか
    /// 開始地点に置く
    /// </summary>
    public Kasen[] KasenObject;

    // 次 直線フラグ
    public Transform[] LineStart;
    /// <summary>
    /// Filled by GetKasen: entry i is the first Transform that FindChildToAddList finds for prefix
    /// L under the last bone of track i; LineStart does the same under the first bone.
    /// </summary>
    public Transform[] LineEnd;

    /// <summary>
    /// 前に繋がるレール情報
    /// </summary>
    public Rail PrevRail = null;

    /// <summary>
    /// 座標取得Position
    /// </summary>
    public Transform GetPosTransform;

    /// <summary>
    /// Set by UpdateLv: pitch (x) and roll (z) Euler angles at the first joint and at LastTrans,
    /// folded into -180..180, and the start-minus-end differences.
    /// </summary>
    public float StartLv = 0.0f;
    public float EndLv = 0.0f;
    public float LvSub = 0.0f;
    public float StartKnt = 0.0f;
    public float EndKnt = 0.0f;
    public float KntSub = 0.0f;

    /// <summary>
    /// 繋がるレールリスト
    /// </summary>
    public List<Rail> NextRail = new List<Rail>();
    /// <summary>
    /// 方向転換しない繋がるレールリスト
    /// RailIndexが入る
    /// </summary>
    public List<int> NoDriftRail = new List<int>();
    /// <summary>
    /// 前につながるレール情報番号
    /// KasenHitに入る
    /// </summary>
    public int PrevRailIndex = -1;

    /// <summary>
    /// A single 32-bit flag word; UpdateObject reads the RAIL_FLG_L_RG and RAIL_FLG_R_RG bits to
    /// show or hide LeftObject and RightObject.
    /// </summary>
    public cBit32Array mRailFlg=new cBit32Array(1);

    /// <summary>
    /// Identifies this piece: RailLine.IsRailLine compares it, and MathLength writes it into
    /// NextRail_No and PrevRail_No of linked pieces.
    /// </summary>
    public int RailIndex = -1;

    public int MdlIndex = -1;

    public int Kasenchu_Index = -1;

    /// <summary>
    /// Rebuilt by MathLength while the rail manager's AllInit is set: one entry per track, holding
    /// the RailIndex and bone number of the linked piece, or -1 when there is no link.
    /// </summary>
    public List<int> NextRail_No = new List<int>();
    public List<int> NextRail_Index = new List<int>();
    public List<int> PrevRail_No = new List<int>();
    public List<int> PrevRail_Index = new List<int>();

    /// <summary>
    /// 立ち上げ時に最低限のことをする起動
    /// </summary>
    public bool InitFlg = false;
    public float ZeroParam = 0;
    public int BlockNo = -1;

    /// <summary>
    /// Builds the grid first if it is missing, then collects every Kasen component under this
    /// object. Kasen index i reads track i, so the Kasen count must not exceed RailCnt or the
    /// RailList index goes out of range. RailList.Length / RailCnt - 1 is the last bone column: for
    /// 2 tracks by 5 bones, 10 / 2 - 1 = 4.
    /// </summary>
    public void GetKasen()
    {
        if (RailList == null || RailLineList == null)
        {
            FindRailLine();
        }
        kasen_cnt = 0;
        // 開始地点に置くとよい
        KasenObject = transform.GetComponentsInChildren<Kasen>();
        if (KasenObject != null && KasenObject.Length > 0)
        {
            kasen_cnt = KasenObject.Length;
        }
        // kasenがあるとき
        if (kasen_cnt > 0)
        {
            {
                LineStart = new Transform[kasen_cnt];
                for (int i = 0; i < kasen_cnt; i++)
                {
                    // BuffList is a scratch list shared with the other searches, so it is cleared
                    // before each search and index 0 then holds only this search's first match.
                    BuffList.Clear();
                    FindChildToAddList(RailList[i, 0], "L", "D3", i * 100);
                    if (BuffList.Count > 0)
                    {
                        LineStart[i] = BuffList[0];
                    }
                }
            }
            {
                LineEnd = new Transform[kasen_cnt];
                for (int i = 0; i < kasen_cnt; i++)
                {
                    BuffList.Clear();
                    // Search numbers are 100*i + 1 at the end and 100*i at the start, so Kasen 1
                    // looks for 101 here and 100 above.
                    FindChildToAddList(RailList[i, RailList.Length / RailCnt - 1], "L", "D3", 100 * i + 1);
                    if (BuffList.Count > 0)
                    {
                        LineEnd[i] = BuffList[0];
                    }
                }
            }
            // KasenObject is set just above, so every Kasen found gets its direction refreshed
            // here.
            UpdateKasenDir();
        }
    }
    private void OnDestroy()
    {
        if (KasenchuObject != null)
        {
            DestroyImmediate(KasenchuObject);
        }

    }

    /// <summary>
    /// Out-of-range input is logged and still answered: a bad rail_no returns [0,0], and a bone_no
    /// outside 0..JointList.Length-2 returns bone 0 of that track, so callers always receive a
    /// Transform.
    /// </summary>
    public Transform GetRailTransform(int rail_no, int bone_no)
    {
        if (rail_no < 0 || rail_no >= RailCnt)
        {
            Debug.LogError("GetPos Rail Err!!");
            return RailList[0, 0];
        }
        if (bone_no < 0 || bone_no >= JointList.Length - 1)
        {
            Debug.LogError("GetPos Bone Err!!");
            return RailList[rail_no, 0];
        }
        return RailList[rail_no, bone_no];
    }
    /// <summary>
    /// A missing grid is rebuilt through AutoSet first. A bad rail_no returns null, while a bad
    /// bone_no (valid range 0..JointList.Length-2) falls back to bone 0 of that track.
    /// </summary>
    public RailLine GetRailLine(int rail_no, int bone_no)
    {
        if (RailLineList == null)
        {
            AutoSet();
            if (RailLineList == null)
            {
                Debug.LogError("RailList Null!!");
                return null;
            }
        }
        if (rail_no < 0 || rail_no >= RailCnt)
        {
            Debug.LogError("GetPos Rail Err!!");
            return null;
        }
        if (bone_no < 0 || bone_no >= JointList.Length - 1)
        {
            Debug.LogError("GetPos Bone Err!!");
            return RailLineList[rail_no, 0];
        }
        return RailLineList[rail_no, bone_no];
    }
    public void AddNoDriftRail(int rail)
    {
        // No duplicate check, so the same RailIndex can appear more than once; IsNoDrift is
        // unaffected.
        NoDriftRail.Add(rail); //入れるだけでOK,実行中では使わない筈
    }

    //ポイント状態で、方向転換ができるかを返す
    public bool IsNoDrift(int rail)
    {
        if (NoDriftRail.Count <= 0)
            return false; //一個もなければ常にできない

        return NoDriftRail.IndexOf(rail) >= 0;
    }

    /// <summary>
    /// 次を登録したポイントにする
    /// Rail切り替え時用で各rail_no毎に登録しなおしている
    /// </summary>
    /// <param name="rail_index">次の車両にかかわるレールナンバー</param>
    public void NextSort(int rail_index)
    {
        // Runs over every point, including the last bone column, so each point's links into piece
        // rail_index get Priority 2 and sort first. The raised priority stays until
        // RailLine.MathLength resets it to 0 or 1.
        for (int i = 0; i < RailCnt; i++)
        {
            for (int j = 0; j <= JointList.Length - 1; j++)
            {
                RailLineList[i, j].NextSort(rail_index);
            }
        }
    }

    public void AddNextRail(Rail r)
    {
        // Compares by reference, so adding the same piece twice leaves one entry.
        for (int i = 0; i < NextRail.Count; i++)
        {
            if (NextRail[i] == r)
            {
                return;
            }
        }
        NextRail.Add(r);
    }
    /// <summary>
    /// 前のRailの位置を自分の位置にする
    /// </summary>
    public void SetUpPos()
    {
        // Registers this piece in the predecessor's NextRail and snaps it to the predecessor's
        // LastTrans. The refresh calls that follow run even when there is no predecessor, and
        // JointDir is then stored as old_joint_dir.
        if (PrevRail != null)
        {
            PrevRail.AddNextRail(this);
            if (PrevRail.LastTrans != null)
            {
                transform.position = PrevRail.LastTrans.position;
                transform.rotation = PrevRail.LastTrans.rotation;
            }
        }
        UpdateObject();
        UpdateOffsetPos();
        UpDateJointDir();
        old_joint_dir = JointDir;
    }

    /// <summary>
    /// boneの長さ計測
    /// </summary>
    public bool MathLength()
    {
        // Returns false only when the grid cannot be built. Each segment except the last column is
        // measured. List n collects segments whose first Next lies in another piece, and the k-th
        // of them is assigned to track k. This pairing assumes each track, scanned in order, has
        // at most one exit: exits on track 0 and then track 1 give NextRail_No [A, B].
        UpdateObject();

        if (RailList == null || RailLineList == null)
        {
            FindRailLine();
            if (RailList == null || RailLineList == null)
            {
                Debug.LogError("RailList Null!!");
                return false;
            }
        }
        if (cGameMgr.Instance.mRailMgr.AllInit)
        {
            List<RailLine> n = new List<RailLine>();
            for (int i = 0; i < RailCnt; i++)
            {
                for (int j = 0; j < JointList.Length - 1; j++)
                {
                    RailLine r = GetRailLine(i, j);
                    if (r != null)
                    {
                        r.MathLength();
                    }
                    else
                    {
                        Debug.LogError("RailLineList[" + i + "," + j + "] Err!!");
                    }
                    // This reads r even when GetRailLine returned null and the error above was
                    // logged.
                    if (r.Next != null && r.Next.Count > 0)
                    {
                        if (r.Next[0].Parent.gameObject != gameObject)
                        {
                            n.Add(r);
                        }
                    }
                }
            }
            // The four lists are cleared and refilled to exactly RailCnt entries; -1 marks a track
            // with no link.
            NextRail_No.Clear();
            NextRail_Index.Clear();
            PrevRail_No.Clear();
            PrevRail_Index.Clear();
            for (int i = 0; i < RailCnt; i++)
            {
                if (i < n.Count && i < RailCnt)
                {
                    NextRail_No.Add(n[i].Next[0].Parent.RailIndex);
                    NextRail_Index.Add(n[i].Next[0].BoneNo);
                }
                else
                {
                    NextRail_No.Add(-1);
                    NextRail_Index.Add(-1);
                }

                // The incoming link is read from each track's first bone, using its first Prev
                // entry.
                if (RailLineList[i, 0].Prev == null || RailLineList[i, 0].Prev.Count <= 0)
                {
                    PrevRail_No.Add(-1);
                    PrevRail_Index.Add(-1);
                }
                else
                {
                    PrevRail_No.Add(RailLineList[i, 0].Prev[0].Parent.RailIndex);
                    PrevRail_Index.Add(RailLineList[i, 0].Prev[0].BoneNo);
                }
            }
        }
        // Needs KasenObject to have been set by GetKasen; UpdateKasenDir loops over it directly.
        UpdateKasenDir();
        return true;
    }
    public void UpdateObject()
    {
        if (LeftObject != null)
        {
            // Each bit sets the object's active state, so clearing a flag hides the stop object
            // the next time this runs.
            LeftObject.SetActive(mRailFlg.ChkFlg((int)Define.eRailFlg.RAIL_FLG_L_RG));
        }
        if (RightObject != null)
        {
            RightObject.SetActive(mRailFlg.ChkFlg((int)Define.eRailFlg.RAIL_FLG_R_RG));
        }
    }
    public void CallAutoSet()
    {
        AutoSet();
    }
    /// <summary>
    /// InitFlg stays false while the rebuild runs and becomes true only at the end. Steps run in a
    /// fixed order: track count, joints, direction, grid, links, Kasen, offsets. Linking needs the
    /// grid from FindRailLine, and GetKasen needs the grid as well.
    /// </summary>
    private void AutoSet()
    {
        InitFlg = false;
        if (BaseJoint == null)
        {
            BaseJoint = transform;
        }
        GetRailCnt();
        if (LineStart != null)
        {
            LineStart.Initialize();
        }
        if (LineEnd != null)
        {
            LineEnd.Initialize();
        }
        GetJointTransForm();
        old_joint_dir = Vector3.zero;
        UpDateJointDir();
        FindRailLine();
        // For RailCnt 2 and 3 joints, point [0,1] gets Next [0,2], Prev [0,0] and Group [1,1].
        // AddNext is passed false so links into other pieces are kept.
        for (int i = 0; i < RailCnt; i++)
        {
            for (int j = 0; j <= JointList.Length - 1; j++)
            {
                RailLineList[i, j].Parent = this;

                if (j < JointList.Length - 1)
                {
                    RailLineList[i, j + 1].Parent = this;
                    RailLineList[i, j].AddNext(RailLineList[i, (j + 1)], false);
                }
                for (int k = 0; k < RailCnt; k++)
                {
                    if (k != i)
                    {
                        RailLineList[i, j].AddGroup(RailLineList[k, j]);
                    }
                }
                if (j > 0)
                {
                    RailLineList[i, j].AddPrev(RailLineList[i, (j - 1)]);
                }
            }
        }
        GetKasen();
        BuffList.Clear();

        //BGレール再更新
        UpdateOffsetPos();
        InitFlg = true;
    }

    /// <summary>
    /// RailR000を探す
    /// </summary>
    private void GetRailCnt()
    {
        // Counts the names R000, R100, R200 and R300 among BaseJoint's descendants. The result is
        // a count, not a highest index: R000 plus R200 gives 2.
        string rail_name;
        RailCnt = 0;
        //0, 100, 200, 300
        List<Transform> list = cGameMgr.Instance.SearchChild<Transform>(BaseJoint);
        for (int i = 0; i < 4; i++)
        {
            rail_name = "R" + (i * 100).ToString("D3");
            if (list.Find(x => x.name == rail_name) != null)
            {
                RailCnt++;
            }
        }
    }

    /// <summary>
    /// もとのレールの線路情報を結合して計測
    /// </summary>
    public void FindRailLine()
    {
        if (RailList != null)
        {
            RailList.Initialize();
        }
        if (RailLineList != null)
        {
            RailLineList.Initialize();
        }
        BuffList.Clear();
        RailList = new Transform[RailCnt, JointList.Length];
        RailLineList = new RailLine[RailCnt, JointList.Length];
        // 000からRailCntまでの子が入る
        for (int z = 0; z < RailCnt; z++)
        {
            //Jointの長さだけ
            for (int x = 0; x < JointList.Length; x++)
            {
                FindChildToAddList(JointList[x], "R", "D3", z * 100);
            }
            //ソートで000から数値でソート
            BuffList.Sort(delegate (Transform obj1, Transform obj2) { return string.Compare(obj1.name, obj2.name); });
            // 追加
            for (int x = 0; x < JointList.Length; x++)
            {
                // Needs at least JointList.Length matches for the track, or BuffList[x] throws.
                RailList[z, x] = BuffList[x];
            }
            BuffList.Clear();
        }
        //Bone数
        for (int z = 0; z < RailCnt; z++)
        {
            //縦L
            for (int x = 0; x < JointList.Length; x++)
            {
                if (RailList[z, x].GetComponent<RailLine>() == null)
                {
                    RailList[z, x].gameObject.AddComponent<RailLine>();
                }
                RailLineList[z, x] = RailList[z, x].GetComponent<RailLine>();
                RailLineList[z, x].GetBoneNo();
            }
        }
    }
    /// <summary>
    /// 線路のRailLineコンポーネントを削除
    /// </summary>
    public void DeleteRailLineClass()
    {
        if (RailList == null)
            return;
        // 000からRailCntまでの子が入る
        for (int z = 0; z < RailCnt; z++)
        {
            //縦L
            for (int x = 0; x < JointList.Length - 1; x++)
            {
                if (RailList[z, x] != null)
                {
                    Destroy(RailList[z, x].GetComponent<RailLine>());
                }
            }
        }
    }

    /// <summary>
    /// 開始地点の方向情報を更新
    /// </summary>
    private void UpdateKasenDir()
    {
        for (int i = 0; i < KasenObject.Length; i++)
        {
            KasenObject[i].SetDir();
        }
    }

    /// <summary>
    /// Coroutine: waits one frame, then re-places the pieces in NextRail one per frame in list
    /// order.
    /// </summary>
    private IEnumerator UpdateNext()
    {
        yield return null;
        for (int i = 0; i < NextRail.Count; i++)
        {
            NextRail[i].SetUpPos();
            yield return null;
        }
    }

    /// <summary>
    /// 方向だけ更新
    /// </summary>
    public void UpDateDir()
    {
        // Direction first, then Kasen direction and segment lengths, then pitch and roll.
        // KasenchuObject follows the first joint's position and yaw only.
        UpDateJointDir();
        UpdateKasenDir();
        MathLength();
        old_joint_dir = JointDir;
        UpdateLv();

        if (KasenchuObject != null)
        {
            KasenchuObject.transform.position = JointList[0].position;
            KasenchuObject.transform.rotation = Quaternion.Euler(0, JointList[0].rotation.eulerAngles.y, 0);
        }
        UpdateOffsetPos();
    }
    public void UpdateLv()
    {
        // eulerAngles returns values in 0..360, so only the > 180 branch changes them: x = 350
        // becomes -10. A start of -10 and an end of 5 give LvSub = -15.
        StartLv = JointList[0].rotation.eulerAngles.x;
        EndLv = LastTrans.rotation.eulerAngles.x;
        if (StartLv < -180.0f)
        {
            StartLv += 360.0f;
        }
        else if (StartLv > 180.0f)
        {
            StartLv -= 360.0f;
        }
        if (EndLv < -180.0f)
        {
            EndLv += 360.0f;
        }
        else if (EndLv > 180.0f)
        {
            EndLv -= 360.0f;
        }
        // The pitch change along the piece, taken as start minus end.
        LvSub = StartLv - EndLv;
        // Roll is folded the same way: z = 270 becomes -90.
        StartKnt = JointList[0].rotation.eulerAngles.z;
        EndKnt = LastTrans.rotation.eulerAngles.z;
        if (StartKnt < -180.0f)
        {
            StartKnt += 360.0f;
        }
        else if (StartKnt > 180.0f)
        {
            StartKnt -= 360.0f;
        }
        if (EndKnt < -180.0f)
        {
            EndKnt += 360.0f;
        }
        else if (EndKnt > 180.0f)
        {
            EndKnt -= 360.0f;
        }
        KntSub = StartKnt - EndKnt;
    }

    public void SearchChildKasenchu()
    {
        // Checks direct children only, with a case-insensitive substring match, and keeps the
        // first child that matches.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name.ToLower().IndexOf("kasenchu") >= 0)
            {
                KasenchuObject = transform.GetChild(i).gameObject;
                break;
            }
        }
        if (KasenchuObject != null)
        {
            KasenchuObject.transform.position = JointList[0].position;
            KasenchuObject.transform.rotation = Quaternion.Euler(0, JointList[0].rotation.eulerAngles.y, 0);
        }
    }

    /// <summary>
    /// Called once the piece is placed: switches on the AudioSources the piece carries (crossing bells and the like).
    /// </summary>
    public void EnableSound()
    {
        // The true argument also returns components on inactive children.
        AudioSource[] a = GetComponentsInChildren<AudioSource>(true);
        for (int i = 0; i < a.Length; i++)
        {
            a[i].enabled = true;
        }
    }
}

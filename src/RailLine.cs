/*
 * One point on a track, linked forward (Next), backward (Prev) and sideways to the same bone on
 * parallel tracks (Group). Rail.AutoSet builds these links and sets Parent. MathLength prunes bad
 * links, ranks Next so links into another piece come first, and measures Length to Next[0].
 * Traversal helpers always follow the first entry, so Next order decides which branch is taken,
 * and NextSort can raise one piece to the top.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 他の線路をたどる
/// </summary>
public class RailLine : MonoBehaviour
{
    /// <summary>
    /// Bit indices into Rail.mRailFlg (cBit32Array.ChkFlg takes an index); eFlgN is N, as Define.eRailFlg orders them.
    /// </summary>
    public static class eFlg
    {
        public const int eFlg0 = 0, eFlg1 = 1, eFlg6 = 6, eFlg8 = 8, eFlg9 = 9, eFlg10 = 10;
        public const int eFlg21 = 21, eFlg22 = 22, eFlg23 = 23, eFlg24 = 24, eFlg25 = 25, eFlg26 = 26, eFlg30 = 30;
    }

    //boneの次(他の線路)
    public List<RailLine> Next = new List<RailLine>();
    //boneの前(他の線路)
    public List<RailLine> Prev = new List<RailLine>();
    public List<RailLine> Group = new List<RailLine>();
    public Rail Parent;
    /// <summary>
    /// Written on link targets: 0 for the same piece, 1 for another piece, 2 when chosen by
    /// NextSort; higher values sort first. A node linked from several points shares one value.
    /// </summary>
    public int Priority = 0;
    public int BoneNo = -1;
    /// <summary>
    /// Distance to Next[0] as measured by MathLength; set to 0 when no valid next remains.
    /// </summary>
    public float Length = 0.0f;

    /// <summary>
    /// 判定
    /// </summary>
    public bool IsRailLine(RailLine r)
    {
        if (Parent == null)
        {
            return false;
        }
        if (r.BoneNo == BoneNo && r.Parent.RailIndex == Parent.RailIndex)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Follows Next[0] until it reaches a node whose piece differs from r. Returns null if the
    /// chain ends inside r.
    /// </summary>
    public RailLine GetNextParentRail(Rail r)
    {
        if (Parent.RailIndex != r.RailIndex)
        {
            return this;
        }
        if (Next == null || Next.Count <= 0)
        {
            return null;
        }
        return Next[0].GetNextParentRail(r);
    }
    /// <summary>
    /// Mirror of GetNextParentRail, walking Prev[0] backward.
    /// </summary>
    public RailLine GetPrevParentRail(Rail r)
    {
        if (Parent.RailIndex != r.RailIndex)
        {
            return this;
        }
        if (Prev == null || Prev.Count <= 0)
        {
            return null;
        }
        return Prev[0].GetPrevParentRail(r);
    }
    public RailLine GetPrevRailLine()
    {
        if (Prev == null || Prev.Count <= 0)
        {
            return null;
        }
        return Prev[0];
    }
    public RailLine GetNextRailLine()
    {
        if (Next == null || Next.Count <= 0)
        {
            return null;
        }
        return Next[0];
    }

    /// <summary>
    /// Nextを優先度順に並び直す
    /// </summary>
    public void NextSort(int rail_index)
    {
        for (int j = 0; j < Next.Count; j++)
        {
            if (Next[j].Parent.RailIndex == rail_index)
            {
                Next[j].Priority = 2;
            }
        }
        if (Next.Count > 1)
        {
            Next.Sort(delegate (RailLine obj1, RailLine obj2) { return Sort(obj1, obj2); });
        }
    }
    /// <summary>
    /// オブジェクト名からBoneのIndex取得
    /// </summary>
    public void GetBoneNo()
    {
        Regex regex = new Regex(@"[^0-9]");
        BoneNo = int.Parse(regex.Replace(gameObject.name, ""));
    }

    /// <summary>
    /// Boneの長さ計測
    /// </summary>
    public void MathLength()
    {
        // The first check runs before pruning and the second after it, because NullRemove can
        // empty the list.
        if (Next.Count <= 0)
        {
            Debug.LogError("No Next!!");
            return;
        }
        if (BoneNo < 0)
        {
            GetBoneNo();
        }
        NullRemove(Next);
        NullRemove(Prev);
        if (Next.Count <= 0)
        {
            if (Parent != null)
            {
                Debug.LogError(Parent.name);
            }
            Debug.LogError("NullRemove Next!!");
            return;
        }
        for (int j = 0; j < Next.Count; j++)
        {
            if (Next[j].Parent != Parent)
            {
                Next[j].Priority = 1;//他の線路は高い
            }
            else
            {
                Next[j].Priority = 0;
            }
        }
        if (Next.Count > 1)
        {
            Next.Sort(delegate (RailLine obj1, RailLine obj2) { return Sort(obj1, obj2); });
        }
        if (Next == null || Next.Count <= 0 || Next[0] == null)
        {
            Debug.LogError("Next Null!!");
            Length = 0;
            return;
        }
        // Length is measured to Next[0] only, so it reflects whichever link sorted first.
        Length = Vector3.Distance(transform.position, Next[0].transform.position);
    }

    /// <summary>
    /// 優先度並び替え
    /// </summary>
    private static int Sort(RailLine obj1, RailLine obj2)
    {
        if (obj1.Priority > obj2.Priority)
        {

            return -1;

        }
        else if (obj1.Priority < obj2.Priority)
        {

            return 1;
        }
        return 0;
    }
    /// <summary>
    /// NULL削除
    /// </summary>
    public void NullRemove(List<RailLine> list)
    {
        //中身がnullか
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                list.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = 0; j < list.Count; j++)
            {
                if (i != j)
                {
                    if (list[i] == list[j])
                    {
                        list.RemoveAt(i);
                    }
                }
            }
        }
        //遠すぎるものは
        for (int i = 0; i < list.Count; i++)
        {
            if (Vector3.Distance(transform.position, list[i].transform.position) > 100)
            {
                Debug.LogError(Parent.name + " " + name + " Length100!!");
                list.RemoveAt(i);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                list.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 繋がるボーンリストに登録(自身より前に繋がるボーン)
    /// </summary>
    public void AddNext(RailLine r,bool is_this_trans_del)
    {
        NullRemove(Next);
        if (is_this_trans_del == true)
        {
            for (int i = 0; i < Next.Count; i++)
            {
                if (Next[i].Parent == Parent)
                {
                    //自分と同じ親なら消しちゃう
                    Next.RemoveAt(i);
                }
            }
        }
        for (int i = 0; i < Next.Count; i++)
        {
            if (Next[i] == r)
            {
                return;
            }
        }
        Next.Add(r);
        if (r.Parent == null)
        {
            Debug.LogError("Parent Null!!");
        }
    }
    /// <summary>
    /// 繋がるボーンリストに登録(自身より後ろに繋がるボーン)
    /// </summary>
    public void AddPrev(RailLine r)
    {
        NullRemove(Prev);
        for (int i = 0; i < Prev.Count; i++)
        {
            if (Prev[i] == r)
            {
                return;
            }
        }
        Prev.Add(r);
    }
    /// <summary>
    /// 同じ位置にある他の線路のボーンを登録
    /// </summary>
    public void AddGroup(RailLine r)
    {
        NullRemove(Group);
        for (int i = 0; i < Group.Count; i++)
        {
            if (Group[i] == r)
            {
                return;
            }
        }
        Group.Add(r);
    }
}

/*
 * Shows a window of blocks from RailMgr.BlockList around the current block, and slides blocks to
 * target local positions. ChangeBlock keeps prev_show blocks on one side and next_show on the
 * other, swapping the two counts when dir is not positive. MoveBlock creates a TransformMover for
 * a block on first use, and UpdateBlockPos advances every mover by t each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class RailBlockMgr{
    public RailMgr mRailMgr;
    public int NowBlock;

    public List<TransformMover> mMoveBlock = new List<TransformMover>();

    public RailBlockMgr(RailMgr mgr)
    {
        mRailMgr = mgr;
    }

    /// <summary>
    /// Example: NowBlock 5 with defaults 1 and 3 gives blocks 4..8 active when dir &gt; 0, and
    /// blocks 2..6 when dir &lt;= 0. Every other block is deactivated.
    /// </summary>
    public void ChangeBlock(int dir,int block_no,int rail_no=-1, int prev_show=1, int next_show=3)
    {
        NowBlock = block_no;

        if (dir > 0)
        {
            for (int i = 0; i < mRailMgr.BlockList.Count; i++)
            {
                //NowBlockから-1以上でどんどん増やす,NowBlockから+1以下でどんどん増やす
                mRailMgr.BlockList[i].gameObject.SetActive(i<NowBlock-prev_show ? false: i>NowBlock+next_show ? false :true);
            }
        }
        else
        {
            for (int i = 0; i < mRailMgr.BlockList.Count; i++)
            {
                //NowBlockから-1以上でどんどん増やす,NowBlockから+1以下でどんどん増やす
                mRailMgr.BlockList[i].gameObject.SetActive(i < NowBlock - next_show ? false : i > NowBlock + prev_show ? false : true);
            }
        }
    }

    /// <summary>
    /// 指定したブロックを表示する
    /// 指定なしは全部だけど上の処理でもり込まれている?
    /// </summary>
    /// <param name="no"></param>
    /// <param name="flg"></param>
    public void BlockSet(int no, bool flg)
    {
        //-1~Max-1
        if (no >= 0 && no < mRailMgr.BlockList.Count)
        {
            mRailMgr.BlockList[no].gameObject.SetActive(flg);
        }
        else
        {
            for (int i = 0; i < mRailMgr.BlockList.Count; i++)
            {
                mRailMgr.BlockList[i].gameObject.SetActive(flg);
            }
        }
    }

    public void AddMoveBlock(int block_no)
    {
        TransformMover mv = new TransformMover();
        mv.BlockNo = block_no;
        mv.Target = mRailMgr.BlockList[block_no].transform;
        mMoveBlock.Add(mv);
    }

    public void UpdateBlockPos(float t)
    {
        for (int i = 0; i < mMoveBlock.Count; i++)
        {
            mMoveBlock[i].Update(t);
        }
    }

    private Vector3 v = new Vector3();
    /// <summary>
    /// Sets the mover's target and writes toPos.Get() to the block immediately; later
    /// UpdateBlockPos calls continue the motion. block_no must be a valid BlockList index when no
    /// mover exists yet.
    /// </summary>
    public void MoveBlock(int block_no,cInter.eInter inter,float x,float y,float z,float t)
    {
        TransformMover mv = SearchMover(block_no);
        if (mv == null)
        {
            AddMoveBlock(block_no);
            mv = SearchMover(block_no);
        }
        if (mv != null)
        {
            v.x = x;
            v.y = y;
            v.z = z;
            mv.toPos.Set(inter, v, t);
            mv.Target.localPosition = mv.toPos.Get();
        }
    }

    /// <summary>
    /// Linear search that returns the first mover whose BlockNo matches.
    /// </summary>
    private TransformMover SearchMover(float block_no)
    {
        for (int i = 0; i < mMoveBlock.Count; i++)
        {
            if (mMoveBlock[i].BlockNo == block_no)
            {
                return mMoveBlock[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Only drops the movers; the blocks keep their current positions.
    /// </summary>
    public void ClearMover()
    {
        for (int i = 0; i < mMoveBlock.Count; i++)
        {
            mMoveBlock[i] = null;
        }
        mMoveBlock.Clear();
    }
}
[System.Serializable]
public class TransformMover
{
    public Transform Target;
    public int BlockNo;

    public cInter3D toPos;
    public TransformMover()
    {
        toPos = new cInter3D();
    }

    /// <summary>
    /// Advances and applies toPos only while it is not stopped.
    /// </summary>
    public void Update(float t)
    {
        if (!toPos.IsStop())
        {
            toPos.UpDate(t);
            Target.localPosition = toPos.Get();
        }
    }
}

/*
 * Moves one wheel of a train along a graph of RailLine segments, holding its place as a current
 * rail plus a distance z on the WheelPos child. Wheels are chained: ParentWheel is the wheel ahead
 * and PrevWheel the wheel behind. Speed from AddSpeed flows back through the chain first, and then
 * the head wheel, the one without a parent, calls UpdatePos. UpdatePos handles rail changes,
 * orientation and bank for the head wheel and then for every trailing wheel. SetRailPos and
 * InitRailPos place the whole chain, putting each trailing wheel WheelLength behind along the
 * rails. While the derail flag is set, speed advances a DosanLine distance instead of moving the
 * wheel along the rails.
 */
using UnityEngine;

/////////////////////////////////////
//列車の車輪としてのオブジェクト
/////////////////////////////////////

public class TrainWheel : MonoBehaviour
{
    /// <summary>
    /// Per-call movement; only z is used, and its sign also steers which neighbouring rail
    /// ChkNextRail picks.
    /// </summary>
    public Vector3 Add = Vector3.zero;
    //今のレール
    public RailLine NowRail;
    //車輪のTransform
    public Transform WheelPos;
    public Transform CamPos;
    //車輪の方向
    public Transform FW_Pos;
    /// <summary>
    /// Last speed applied; InitRailPos resets it to 0 for this wheel and the one behind.
    /// </summary>
    public float Old_Add;                                 

    //次のレール
    public RailLine NextRail;

    //列車方向
    public int Dir = 1;

    /// <summary>
    /// Set to Dir &lt; 0 by ChangeDir, but SetRailPos also sets it from the sign of the resolved
    /// position.
    /// </summary>
    public bool IsBack;

    /// <summary>
    /// Bit flags: IS_DOSAN switches AddSpeed to derail movement, and IS_RETURN reverses the sign of
    /// the speed it is given.
    /// </summary>
    private cBit32 WheelFlg = new cBit32();
	public const uint RESV_DOSAN = 1;					//脱線
	public const uint IS_DOSAN = 2;						//脱線中
	public const uint IS_RETURN = 8;					//逆走中
    public DosanLine mDosanLine = new DosanLine();		//脱線用のライン

    /// <summary>
    /// Once set, ChkRailPos and AddSpeed do nothing; trailing wheels copy the parent's value in
    /// each AddSpeed, and SetRailPos clears it.
    /// </summary>
    public bool WheeleStop;
    public bool CamTargetFlg;

    /// <summary>
    /// Blend of the current and next rail rotations computed by MathRailPer, used for banking and
    /// by GetCenterRot.
    /// </summary>
    public Quaternion RailBank = Quaternion.identity;


    //子供の車輪
    public TrainWheel PrevWheel;

    //親の車輪
    public TrainWheel ParentWheel;

    public float WheelLength;
    public float RailPosPer;

    public bool DebugDraw;

    public bool InitFlg;

    public float DebugAdd;
    public bool DebugAddFlg;

    public bool DebugAddPos;				//位置セットフラグ
    public float DebugGetPos;				//位置を取得
    public RailLine DebugAddRail;           //レールをセット
    public float DebugAddRailPos;           //レール位置をセット
    public bool SetBackWheel;

    public TrainTrack ParentTrack;

    public MatCenter mMatCenter;
	

	/// <summary>
	/// Sets the direction for this wheel and, recursively, for every wheel behind it, so the whole
	/// chain shares one Dir.
	/// </summary>
	public void ChangeDir(int dir)
	{
		Dir = dir;

		IsBack = (Dir < 0) ? true : false;

		if(PrevWheel != null)
		{
			PrevWheel.ChangeDir(Dir);
		}
	}


	//脱線中かのチェック
    public bool IsDosan()
    {
        return WheelFlg.ChkFlg(IS_DOSAN);
    }

    void Awake()
    {
        //車輪のバンク初期化
        RailBank = Quaternion.identity;

        WheelFlg.Init();
    }

    /// <summary>
    /// Puts the wheel behind WheelLength back along the rails. With Dir 1, WheelLength 2 and this
    /// wheel at z 5, GetPrev is asked for 5 - 2 = 3, which fits on the current rail, so the
    /// trailing wheel goes to z 3 there. A null result leaves the trailing wheel where it was.
    /// </summary>
    void ChkBackWheel()
    {
        if (PrevWheel == null)
        {
            return;
        }

        RailPos r = GetRailPos( -WheelLength * Dir);

        if (r == null)
        {
            return;
        }

        PrevWheel.SetRailPos(r.r, r.p);
    }

    /// <summary>
    /// Refreshes this wheel from its rail state and then recurses backward through the chain; abs
    /// forces the bank to be recomputed even when Add.z is zero.
    /// </summary>
    public void UpdatePos(bool abs)
    {
        //レールがない場合は前の車輪のひとつ後ろに配置するだけ
        if (NowRail == null)
        {
            // A wheel without a rail is placed one WheelLength behind the parent's z on the
            // parent's rail and then updated again; a head wheel without a rail does nothing.
            if (ParentWheel != null)
            {
                SetRailPos(ParentWheel.NowRail, ParentWheel.WheelPos.localPosition.z - WheelLength * Dir);
                UpdatePos(abs);
            }
            return;
        }

        //次のレールをチェック
        ChkNextRail();

        //レールによって状況が変わるようなら解除
        ChkRailPos();
        // Rail switches are settled before the bank is worked out, so MathRailPer sees the rails
        // the wheel actually sits between.
        if (Add.z != 0 || abs)
        {
            MathRailPer();
        }

        // The wheel root sits at the rail's origin, and the distance along the rail lives in
        // WheelPos's local z; LookAt toward the next rail gives that z its direction.
        transform.position = NowRail.transform.position;

        if (NextRail != null)
        {
            transform.LookAt( NextRail.transform.position );
        }
        else
        {
            transform.rotation = NowRail.transform.rotation;
        }

        //一番後ろの車輪になるまで更新
        if (PrevWheel != null)
        {
            // Trailing wheels update after this one, so each one sees its parent already placed.
            PrevWheel.UpdatePos(abs);
        }

        //バンク効果
        if (ParentWheel != null)
        {
            // Only trailing wheels apply the bank, through mMatCenter.
            mMatCenter.Math(RailBank, Dir);
        }
    }

    //初めのレールが切り替わり始まって、終わるまでの割合
    void MathRailPer()
    {
        if (NextRail == null || NowRail == null)
        {
            return;
        }

        if (IsBack)
        {
            // Going back, the fraction is measured on NextRail and inverted, and the Lerp undoes
            // the inversion; z 2 on a NextRail of length 8 gives RailPosPer 0.75 and a blend of
            // 0.25 toward NextRail.
            RailPosPer = WheelPos.localPosition.z / NextRail.Length;
            RailPosPer = 1f - RailPosPer;
            RailBank = Quaternion.Lerp(NowRail.transform.rotation,
                                        NextRail.transform.rotation, 1f - RailPosPer);
        }
        else
        {
            // Going forward, z 3 on a NowRail of length 10 gives RailPosPer 0.3, so RailBank is
            // 30% of the way from NowRail's rotation to NextRail's.
            RailPosPer = WheelPos.localPosition.z / NowRail.Length;
            RailBank = Quaternion.Lerp(NowRail.transform.rotation,
                                        NextRail.transform.rotation, RailPosPer);
        }
    }


    /// <summary>
    /// Copies the rail, the distance and the world pose onto w, giving it this wheel's exact place;
    /// Add, Dir and the flags are not copied.
    /// </summary>
    public  void CopyPos(ref TrainWheel w)
    {
        w.NowRail  = NowRail;
        w.NextRail = NextRail;
        w.WheelPos.localPosition = WheelPos.localPosition;
        w.RailPosPer = RailPosPer;
        w.transform.position = transform.position;
        w.transform.rotation = transform.rotation;
    }

    /// <summary>
    /// Picks a NextRail only when none is set, always taking the first linked rail. Dir and the
    /// sign of Add.z together choose the list: with Dir &gt; 0, Add.z &gt;= 0 uses Next and Add.z
    /// &lt; 0 uses Prev, and Dir &lt;= 0 swaps these. A null or empty list leaves NextRail null.
    /// </summary>
    void ChkNextRail()
    {
        if (NextRail == null)
        {
            if (Dir > 0)
            {
                if (Add.z >= 0)
                {   //順行

                    if (NowRail.Next != null && NowRail.Next.Count > 0)
                    {
                        NextRail = NowRail.Next[0];
                    }
                }
                else
                if (Add.z <= 0)
                {   //逆行

                    if (NowRail.Prev != null && NowRail.Prev.Count > 0)
                    {
                        NextRail = NowRail.Prev[0];
                    }
                }
            }
            else
            {
                if (Add.z >= 0)
                {   //順行

                    if (NowRail.Prev != null && NowRail.Prev.Count > 0)
                    {
                        NextRail = NowRail.Prev[0];
                    }
                }
                else
                if (Add.z <= 0)
                {   //逆行

                    if (NowRail.Next != null && NowRail.Next.Count > 0)
                    {
                        NextRail = NowRail.Next[0];
                    }
                }
            }
        }
    }



    /// <summary>
    /// Scratch length for ChkRailPos: the distance at which the wheel leaves its segment.
    /// </summary>
    float len;
    /// <summary>
    /// Moves the wheel onto the next rail once z passes the segment length, carrying the overshoot,
    /// and recurses so that an overshoot spanning several rails is used up. Where no further rail
    /// exists, the wheel is clamped and WheeleStop is set.
    /// </summary>
    void ChkRailPos()
    {
        if( WheeleStop ) return;

        // Going back, progress is measured against NextRail's length, and a missing NextRail stops
        // the wheel at 0.
        if (IsBack)
        {
            if (NextRail == null)
            {
                WheelPos.localPosition = Vector3.zero;
                WheeleStop = true;
                return;
            }

            if( Dir > 0 ) len = NextRail.Length;
            else          len = NextRail.Length;

            if (WheelPos.localPosition.z >= len)
            {

                if (NextRail != null)
                {
                    //次のレールの終端まで行くと切り替え
                    NowRail = NextRail;
                    NextRail = null;
                }
                else
                {
                    NextRail = null;

                    WheelPos.localPosition = Vector3.zero;
                    WheeleStop = true;

                    return;
                }

                ChkNextRail();

                if (NextRail == null)
                {
                    WheelPos.localPosition = Vector3.zero;
                    WheeleStop = true;
                    return;
                }

                // The overshoot is kept: z 9.5 past a length of 8 continues at 1.5 on the new
                // rail.
                _pos.z = WheelPos.localPosition.z - len;
                WheelPos.localPosition = _pos;

                ChkRailPos();
                return;
            }
        }
        else
        {
            if (Dir > 0)
            {
                len = NowRail.Length;
            }
            else
            {
                // With Dir <= 0 the limit is NextRail's length, and the wheel stops if there is no
                // NextRail or it has no Prev links.
                if( NextRail == null || NextRail.Prev == null || NextRail.Prev.Count <= 0 )
                {
                    WheeleStop = true;
                    return;
                }

                len = NextRail.Length;
            }

            if (WheelPos.localPosition.z >= len)
            {

                if (NextRail != null)
                {
                    //次のレールの終端まで行くと切り替え
                    if (NextRail.Next == null || NextRail.Next.Count <= 0)
                    {
                        WheeleStop = true;
                        _pos.z = len;
                        WheelPos.localPosition = _pos;

                        return;
                    }
                    else
					{
						// The overshoot is carried over: z 10.4 on a rail of length 10 becomes 0.4
						// on NextRail.
						_pos.z = WheelPos.localPosition.z - len;
						WheelPos.localPosition = _pos;
					}

					NowRail = NextRail;
					NextRail = null;
                }
                else
                {
                    //切り替え済みなのでとりあえず一番後ろに飛ばしておく
                    NextRail = null; 
                    _pos.z = len;
                    WheelPos.localPosition = _pos;

                    WheeleStop = true;
                    return;
                }

                // The recursive check needs a fresh next rail; without one the wheel resets to 0
                // and stops.
                ChkNextRail();

                if (NextRail == null)
                {
                     WheelPos.localPosition = Vector3.zero;
                     WheeleStop = true;
                     return;
                }

                ChkRailPos();
            }
        }
    }

    public  void SetRailPos(RailPos r)
    {
        SetRailPos(r.r, r.p);
    }

    /// <summary>
    /// Places the wheel at pos on rail r and resets its motion; a negative pos is first resolved
    /// backward from r through GetRailPos.
    /// </summary>
    public void SetRailPos(RailLine r, float pos)
    {
        NowRail = r;

        if (pos < 0)
        {
            WheelPos.localPosition = Vector3.zero;

            RailPos rr = GetRailPos(pos);
            NowRail = rr.r;
            pos = rr.p;
        }
            
        NextRail = null;

        _pos.z = pos;
        WheelPos.localPosition = _pos;

        WheeleStop = false;

        // A tiny speed of matching sign is set so that ChkNextRail picks the neighbour on the
        // correct side, and IsBack follows the sign; a negative position also moves NowRail to its
        // first Next rail when one exists.
        if (pos >= 0)
        {
            Add.z = 0.0001f;
            IsBack = false;
        }
        else
        {
            Add.z = -0.0001f;
            IsBack = true;

            //if this is the first rail, there is no ritrival rail, so stop here
            if ( NowRail.Next != null && NowRail.Next.Count > 0 )
            {
                NowRail = NowRail.Next[0];
            }
        }

		Old_Add = Add.z;

        ChkNextRail();

        // The next rail is picked first, because ChkRailPos needs it to know where the segment
        // ends.
        ChkRailPos();

        // Only when a wheel is behind is the chain placed and redrawn from here.
        if (PrevWheel != null)
        {
            ChkBackWheel();

            UpdatePos(true);
        }
    }


    //速度を設定する(汽車進行方向向いて)
    //add：4：今のスピード
    public void AddSpeed(float add)
    {
        // Trailing wheels copy the parent's stop state on every call, so the whole chain halts
        // together.
        if (ParentWheel != null)
        {
            WheeleStop = ParentWheel.WheeleStop;
        }

        if (WheeleStop)
        {
            return;
        }

		// IS_RETURN reverses the given speed.
		if(this.WheelFlg.ChkFlg( IS_RETURN ))
			this.Add.z = -add;
		else
            this.Add.z =  add;

		//脱線前に走っていた方向に走らせる
		if( this.WheelFlg.ChkFlg( IS_DOSAN ))
        {
            // While the wheel is derailed, speed only advances the derail line; there is no rail
            // movement and no propagation to the wheels behind.
            DosanAdd();
            return;
        }

        // Zero speed still propagates down the chain and aims the wheels, and the head calls
        // UpdatePos with abs false, so positions refresh without the bank being recomputed.
        if (Add.z == 0)
        {   //スピードがなければ何もしない

            if (PrevWheel != null)
            {
                PrevWheel.AddSpeed(Add.z);
            }

            if (ParentWheel != null)
            {
                WheelPos.LookAt(ParentWheel.WheelPos.position);
            }

            if (ParentWheel == null)
            {
                UpdatePos(Add.z == 0 ? false : true);
            }

            return;
        }

        if (!WheeleStop)
        {
            // Passing the segment end clears NextRail, so the next rail check chooses again from
            // the current rail's links.
            WheelPos.localPosition += Add;

            if ((!IsBack && WheelPos.localPosition.z >= NowRail.Length) ||
                (IsBack  && NextRail != null && WheelPos.localPosition.z >= NextRail.Length))
            {
                NextRail = null;
            }
        }
        
        Old_Add = Add.z;

        // Speed flows back through the chain first, and only afterwards does the head's UpdatePos
        // reposition every wheel, so each wheel has already moved its z by then.
        if (PrevWheel != null)
        {   //列車の最後尾が見つかったらあとは開放
            PrevWheel.AddSpeed(Add.z);
        }

        if (ParentWheel != null)
        {
            // Trailing wheels point WheelPos at the wheel ahead.
            WheelPos.LookAt(ParentWheel.WheelPos.position);
        }

        if (ParentWheel == null)
        {
            UpdatePos( Add.z == 0 ? false : true );
        }
    }

    //脱線中の動き
    void DosanAdd()
    {
        // A line of length 5 with a speed of 0.5 per call ends the derail after 10 calls.
        mDosanLine.MoveLength += Add.z;

        if (mDosanLine.MoveLength >= mDosanLine.Length)
        {   //脱線終わり
            DisableDosan();
        }
    }

    //中心パラメータの取得
    public Quaternion GetCenterRot()
    {
        // The centre rotation always comes from the head wheel, halfway between its bank and the
        // bank of the wheel behind it.
        if (ParentWheel != null)
        {
            return ParentWheel.GetCenterRot();
        }

        if (PrevWheel != null)
        {
            return Quaternion.Lerp(RailBank, PrevWheel.RailBank, 0.5f);
        }

        return RailBank;
    }

    public Vector3 GetWheelPos()
    {
        return WheelPos.position;
    }

    //車がしっかりレールに乗っているかどうかのチェック
    public Vector3 GetUp()
    {
        // The head wheel returns the rail's up vector doubled, and a wheel with no rail returns
        // world up.
        if (NowRail != null)
        {
            if (ParentWheel != null)
            {
                return NowRail.transform.up;
            }


            return NowRail.transform.up * 2;
        }

        return Vector3.up;
    }

    //車輪のバンク初期化
    public void InitRailBank()
    {
        // Resets the bank to identity on this wheel and on every wheel behind it.
        RailBank = Quaternion.identity;

        if (PrevWheel != null)
        {
            PrevWheel.InitRailBank();
        }
    }

    //車輪の位置を初期化
    public void InitRailPos(RailPos r)
    {
        Add.z = 0f;

        // Always handled by the head wheel, after this wheel's speed is zeroed.
        if( ParentWheel != null )
        {
            ParentWheel.InitRailPos( r );
            return;
        }

        // With Dir < 0, a position of 0 becomes the length of r, placed on r's first Next rail;
        // this writes into the caller's RailPos object.
        if( Dir < 0 && r.p == 0 )
        {
            r.p = r.r.Length;
            r.r = r.r.Next[0];
        }

        // Negative distances are resolved backward, after which r refers to this wheel's shared
        // ret object.
        if (r.p < 0)
        {
            NowRail = r.r;
            WheelPos.localPosition = Vector3.zero;
            r = GetRailPos(r.p);
        }

        NextRail = null;
        NowRail = r.r;

        _pos.z = r.p;

        WheelPos.localPosition = _pos;

        ChkNextRail();

        ChkRailPos();

        // Places the chain: first the wheel behind, then UpdatePos(true) for full orientation and
        // bank.
        ChkBackWheel();

        UpdatePos(true);

        // A camera target wheel skips the track lift and the Old_Add reset.
        if( CamTargetFlg )  return;

        //全体の底上げ
        ParentTrack.AddTrack( 0, 0, true, 0f );
		Old_Add = 0f;

        if (PrevWheel != null)
        {
			PrevWheel.Old_Add = 0f;
		}
    }

	/// <summary>
	/// Single result object reused by GetRailPos, GetNext and GetPrev; each call overwrites it, so
	/// a returned value must be read before the next lookup on this wheel.
	/// </summary>
	RailPos ret;
    /// <summary>
    /// Resolves a point add ahead of the wheel (positive) or behind it (negative), measured from z
    /// * Dir; an add of 0 returns the current rail and z unchanged.
    /// </summary>
    public RailPos GetRailPos(float add)
    {
        if( ret == null ) ret = new RailPos();

        if( add == 0 )
        {
            ret.r = NowRail;
            ret.p = WheelPos.localPosition.z;
            return ret;
        }

        if( add > 0 )
        {
            return GetNext(NowRail, WheelPos.localPosition.z * Dir + add);
        }
        else
        {
            return GetPrev(NowRail, WheelPos.localPosition.z * Dir + add);
        }
    }


	float sub;
	/// <summary>
	/// Walks forward through first Next links, subtracting each rail's length. With two rails of
	/// length 10 and add 14, 14 &gt;= 10, so 4 carries onto the next rail and (next, 4) is
	/// returned. Past the last rail the point clamps to its end. With Dir &lt; 0 the result is
	/// re-expressed as Length - p on the first Next rail.
	/// </summary>
	public RailPos GetNext(RailLine r, float add)
    {
        if (ret == null) ret = new RailPos();

        if (add >= r.Length)
        {
            add -= r.Length;

            if (r.GetNextRailLine() != null)
            {
                return GetNext(r.Next[0], add);
            }
            else
            {
                ret.r = r;
                ret.p = r.Length;

                if (Dir < 0 && r.Next.Count > 0)
                {
                    sub = ret.r.Length - ret.p;
                    ret.r = ret.r.Next[0];
                    ret.p = sub;
                }

                return ret;
            }
        }
        else
        {
            ret.r = r;
            ret.p = add;

            if (Dir < 0)
            {
                sub = ret.r.Length - ret.p;
                ret.r = ret.r.Next[0];
                ret.p = sub;
            }

            return ret;
        }
    }

    /// <summary>
    /// Walks backward through first Prev links, adding each previous rail's length until add is
    /// positive. From rail A with add -3 and a previous rail of length 8, add becomes 5 and GetPrev
    /// runs on that previous rail. Because the Prev count is checked first, a rail without Prev
    /// links gives an error log and null.
    /// </summary>
    public RailPos GetPrev(RailLine r, float add)
    {
        if (ret == null) ret = new RailPos();

        if (r == null || r.Prev.Count <= 0)
        {
            Debug.LogError("GetPrev Err!!" + r + " " + (r != null ? r.Prev.Count : 0));
            return null;
        }

        if (add <= 0)
        {
            if (r.Prev[0] != null)
            {
                add += r.Prev[0].Length;
                return GetPrev(r.Prev[0], add);
            }
            else
            {
                Debug.Log("GetPrev Null!!");

                ret.r = r;
                ret.p = 0f;

                if (Dir < 0)
                {
                    sub = ret.r.Length - ret.p;
                    ret.r = ret.r.Next[0];
                    ret.p = sub;
                }

                return ret;
            }
        }
        else
        {
            ret.r = r;
            ret.p = add;

            if (Dir < 0)
            {
                sub = ret.r.Length - ret.p;
                ret.r = ret.r.Next[0];
                ret.p = sub;
            }

            return ret;
        }
    }

    //傾きの強さ（y方向）
    public float GetCarb_Y()
    {
        // Without a rail or a rail parent, this logs an error and returns 0; otherwise it returns
        // the y of the parent's JointDir.
        if (NowRail == null || NowRail.Parent == null)
        {
            Debug.LogError("GetRailCurv Err!!");
            return 0;
        }

        return NowRail.Parent.JointDir.y;
    }




    /// <summary>
    /// Scratch vector for WheelPos; in this class only its z is ever written, so WheelPos's local x
    /// and y become 0 whenever it is applied.
    /// </summary>
    private Vector3 _pos = Vector3.zero;

    //脱線の開始
    public void EnableDosan(int dosan_data_no, Vector3 start_pos, Vector3 end_pos)
    {
        // Sets up the derail line from start_pos to end_pos with their distance as its length, so
        // (0,0,0) to (3,0,4) gives 5, and sets IS_DOSAN so that AddSpeed runs DosanAdd until that
        // length is covered.
        mDosanLine.Create();

        mDosanLine.DataNo = dosan_data_no;

        mDosanLine.StartPos.position = start_pos;
        mDosanLine.EndPos.position    = end_pos;
        mDosanLine.StartPos.LookAt(end_pos);

        mDosanLine.Length = Vector3.Distance(start_pos, end_pos);
        WheelFlg.SetFlg(IS_DOSAN, true);
    }

    //脱線終わり
    void DisableDosan()
    {
        // Clearing IS_DOSAN returns AddSpeed to rail movement.
        WheelFlg.SetFlg(IS_DOSAN, false);
    }
}

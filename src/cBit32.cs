/*
 * Stores flags: cBit32 wraps one 32-bit unsigned mask, and cBit32Array spreads flag numbers over
 * an array of them, with flag p in element p / 32 at bit p % 32. Get and Set(uint[]) copy the
 * whole array out as plain uints and load it back.
 */
using System;
using UnityEngine;

[Serializable]
public class cBit32
{
    public void Init(){ m_Flg = 0; }
    /// <summary>
    /// True when any bit of flg is set, not only when all of them are.
    /// </summary>
    public bool ChkFlg ( uint flg ){ return ( ( m_Flg & flg) != 0 ); }
    /// <summary>
    /// When b is true the bits are ORed in; when false they are cleared with the complement mask.
    /// </summary>
    public void SetFlg ( uint flg , bool b = true ){ if( b ){ m_Flg |= flg; }else{ m_Flg &= ~flg; } }
    public uint GetFlg(){ return m_Flg; }
    public void Set ( uint f ) { m_Flg = f; }

    private uint m_Flg;
}

[Serializable]
public class cBit32Array
{
  /// <summary>
  /// Existing elements are dropped and m_BitArray nulled so that Create does not refuse. Then one
  /// cBit32 is made per input uint and loaded with it.
  /// </summary>
  public void Set( uint[] p)
  {
    for( int i=0 ; i< m_Flg_Cnt ; i++ ){
      m_BitArray[ i ] = null;
    }
    m_BitArray = null;

    Create( p.Length );

    for ( int i=0 ; i<m_Flg_Cnt ; i++ ) Set(i,p[i]);
  }

  //-------------------------------------------
  // 
  //-------------------------------------------
  public cBit32Array( int cnt )
  {
    Create( cnt );
  }

  public void Create( int cnt )
  {
    // Create refuses to run while an array exists; callers clear m_BitArray first, as Set(uint[])
    // does.
    if( m_BitArray != null ){
      Debug.LogError("cBit32Array::Create");
      return;
    }
    m_Flg_Cnt = cnt;

    // A count of zero or less leaves m_BitArray null.
    if( m_Flg_Cnt > 0 ){
      m_BitArray = new cBit32[ m_Flg_Cnt ];
      for( int i=0 ; i<m_Flg_Cnt ; i++ ){
        m_BitArray[ i ] = new cBit32();
      }
    }
  }

  public void Init()
  {
    for( int i=0 ; i<m_Flg_Cnt ; i++ ){
      m_BitArray[ i ].Init();
    }
  }

  public uint[] Get()
  {
    uint[] array = new uint[ m_Flg_Cnt ];
    for( int i=0 ; i<m_Flg_Cnt ; i++ ) array[i] = m_BitArray[i].GetFlg();
    return array;
  }

  public bool ChkFlg( int p )
  {
    // For example, p = 70 gives element 2 and bit 6, so the mask is 1u << 6 = 64.
    int div = p / 32;
    int mod = p % 32;
    // An element index at or past the count logs and returns false.
    if( div <0 || div >= m_Flg_Cnt ){
      Debug.LogError("cBit32Array::ChkFlg");
      return false;
    }

    return m_BitArray[ div ].ChkFlg( 1u << mod );
  }

  public uint GetFlg( int no ){
    if( no < 0 || no >= m_Flg_Cnt ){
      Debug.LogError("cBit32Array::GetFlg");
    }
    return m_BitArray[ no ].GetFlg();
  }

  public void Set(int p , uint flg)
  {
    m_BitArray[p].Set( flg );
  }

  public void SetFlg(int p , bool flg)
  {
    int div = p / 32;
    int mod = p % 32;
    if( div <0 || div >= m_Flg_Cnt ){
      Debug.LogError("cBit32Array::SetFlg");
    }

    m_BitArray[ div ].SetFlg( 1u << mod , flg );
  }

  /// <summary>
  /// Returns the element itself, so changes made through it alter this array; an out-of-range index
  /// logs and returns null.
  /// </summary>
  public cBit32 pBit( int no ){
    if( no < 0 || no >= m_Flg_Cnt ){
      Debug.LogError("cBit32Array pBit Err");
      return null;
    }
    return m_BitArray[ no ];
  }

  private void Release()
  {
    m_BitArray = null;
    m_Flg_Cnt=0;
  }
  private cBit32[] m_BitArray;
  private int m_Flg_Cnt;
}

/*
 * Holds a position on a rail as rail index, point number and length, where -1, -1 and 0 mark the
 * unset state that Init restores and IsEnable rejects.
 */
using UnityEngine;

public class RailPoint {
  public int rail, no;
  public float length;

  public RailPoint() { Init(); }
  public void Init() {
    rail = -1;
    no   = -1;
    length = 0.0f;
  }

  public void Set( int r, int n, float l) {
    rail = r;
    no = n;
    length = l;
  }
  public void Set( RailPoint r) {
    rail = r.rail;
    no = r.no;
    length = r.length;
  }

  // rail,no,length 全部一緒か調べる.
  public bool Chk( RailPoint r) {
    // Length is compared with exact float equality, so values that differ only by rounding do not
    // match.
    if( ( rail == r.rail) && ( no == r.no) && ( length == r.length)) return true;
    return false;
  }

  // rail,no が一緒か.
  public bool Chk_RN( RailPoint r) {
    if( ( rail == r.rail) && ( no == r.no)) return true;
    return false;
  }
  // rail, no, length 全部有効かどうか.
  public bool IsEnable() {
    if( ( rail != -1) && ( no != -1) && ( length != 0.0f)) return true;
    return false;
  }
}

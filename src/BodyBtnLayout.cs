/*
 * Parses rows of string columns into body-color data. BodyColor.ReadBody reads a header row with
 * the body part and counts, and each ReadMat row then becomes a BodyMatTbl of texture and emission
 * pairs that SearchBodyMatTbl finds by exact name. ReadBody must run before ReadMat, because
 * ReadMat uses the ColorCnt it sets.
 */
using UnityEngine;
using System.Collections.Generic;

//　外見ボタン
//  本体色
//  色と発光色
[System.Serializable]
public class BodyColor {
	public Define.eOrg Body;
	public int MatNameCnt;
	public int ColorCnt;

	public bool ReadBody( string[] t ) {
		Body = Define.SearchOrg( t[ 0 ] );
        if ( Body == Define.eOrg.SelectMax ) {
			Debug.LogError( "No Data!!" );
            return false;
        }
		MatNameCnt	= int.Parse( t[ 1 ] );
		// Column 2 counts texture and emission columns together, so a value of 6 gives 3 pairs.
		ColorCnt	= int.Parse( t[ 2 ] ) / 2;

		return true;
	}

	public bool ReadMat( string[] t ) {
		BodyMatTbl tbl = new BodyMatTbl();
		tbl.ReadColor( ColorCnt, t );
		mBodyMat.Add( tbl );
        return true;
	}

	public List<BodyMatTbl> mBodyMat = new List<BodyMatTbl>();

	public BodyMatTbl SearchBodyMatTbl( string tbl_name ) {
        for ( int i = 0 ; i < mBodyMat.Count ; i++ ) {
            if ( mBodyMat[ i ].name.Length == tbl_name.Length &&
                 mBodyMat[ i ].name.CompareTo( tbl_name ) == 0 ) {
                return mBodyMat[ i ];
            }
        }
        Debug.LogError( "NoName!!" + tbl_name );
        return null;
	}
}

[System.Serializable]
public class BodyMatTbl {
	public string name;

	public bool ReadColor( int color_cnt, string[] t ) {
		name = t[ 0 ];
		for ( int i = 0 ; i < color_cnt ; i++ ) {
			BodyTex tbl = new BodyTex();
			// Pair i sits at columns 1+2i and 2+2i, and a short row leaves a missing field null.
			// For example, 4 columns with 2 pairs gives the second pair a texture but no emission.
			if ( ( 1 + i * 2 ) < t.Length ) {
				tbl.tex 	= t[ 1 + i * 2 ];
			}
			if ( ( 2 + i * 2 ) < t.Length ) {
				tbl.emi_tex 	= t[ 2 + i * 2 ];
			}
			mBodyTexList.Add( tbl );
		}
		return true;
	}

	public List<BodyTex>	mBodyTexList = new List<BodyTex>();

}

[System.Serializable]
public class BodyTex {
	public string tex;
	public string emi_tex;
}

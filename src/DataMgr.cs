/*
 * Keeps lists of the Unity objects it creates or loads so they can be destroyed together. Each
 * MgrInstantiate overload records its clones in its own list, and RemoveInstantiateGameObject
 * destroys both lists. CreateRenderTex records textures, and ChkRenderTex later drops the
 * destroyed ones. Battle trains in BtlTrainOrg are pruned before adds and array reads, and
 * ClearBtlTrainOrg destroys them. AddData registers loaded objects in LoadData under unique names,
 * reparents them here and deactivates them; GetLoadData and IsLoad find them and Remove destroys
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataMgr : ClassBase {

  private List<GameObject> InstantiateGameObject = new List<GameObject>();
  public List<Object> InstantiateObject = new List<Object>();
  private List<RenderTexture> RenderTexList = new List<RenderTexture>();
  public List<TrainOrg> BtlTrainOrg = new List<TrainOrg>();
	//=========================================================================
	// プリハブのインスタンス生成
	//=========================================================================
  public GameObject MgrInstantiate(GameObject p) {
    if ( p != null ) {
      var ins = Instantiate(p) as GameObject;
      InstantiateGameObject.Add( ins );
      return ins;
    }
    Debug.LogError("No Instantiate");
    return null;
  }
  /// <summary>
  /// The clone is recorded even if the cast to T yields null, so it is still destroyed later.
  /// </summary>
  public T MgrInstantiate<T>(Object p) where T : class {
    if ( p != null ) {
      var ins = Instantiate(p);
      InstantiateObject.Add( ins );
      return ins as T;
    }
    Debug.LogError("No Instantiate");
    return null;
	}
	//=========================================================================
	//レンダーテクスチャー作成
	//=========================================================================
  public RenderTexture CreateRenderTex(int w,int h,int depth,RenderTextureFormat format = RenderTextureFormat.ARGB32) {
    var ret = new RenderTexture(w,h,depth,format);
    RenderTexList.Add(ret);
    return ret;
  }
	//=========================================================================
	//=========================================================================
  public void ChkRenderTex() {
    // The null test uses Unity's equality, so textures destroyed elsewhere are dropped. Stepping i
    // back after RemoveAt re-checks the slot the next entry moved into; [a, null, null, b] ends as
    // [a, b].
    for(int i = 0; i < RenderTexList.Count; ++i ){
      if ( RenderTexList[i] == null ) {
        RenderTexList.RemoveAt(i);
        --i;
      }
    }
  }
	//=========================================================================
	//プリハブのインスタンス解放
	//=========================================================================
  public void RemoveInstantiateGameObject() {
    for( int i = 0; i < InstantiateGameObject.Count; ++i ) {
      if ( InstantiateGameObject[i] != null ) {
        DestroyImmediate(InstantiateGameObject[i].gameObject);
        InstantiateGameObject[i] = null;
      }
    }
    InstantiateGameObject.Clear();
    for( int i = 0; i < InstantiateObject.Count; ++i ) {
      if ( InstantiateObject[i] != null ) {
        // A component clone takes its whole GameObject with it; any other object is destroyed by
        // itself.
        var comp = InstantiateObject[i] as Component;
        DestroyImmediate( comp != null ? comp.gameObject : InstantiateObject[i] );
        InstantiateObject[i] = null;
      }
    }
    InstantiateObject.Clear();
  }
  //バトル用機関車削除
	//=========================================================================
	//=========================================================================
  public void ClearBtlTrainOrg() {
    for( int i = 0; i < BtlTrainOrg.Count; ++i ) {
      if ( BtlTrainOrg[i] != null ) {
        // Unlike the DestroyImmediate calls elsewhere here, Destroy takes effect at the end of the
        // frame, while the list is cleared at once.
        Destroy(BtlTrainOrg[i].gameObject);
      }
    }
    BtlTrainOrg.Clear();
	}
  //Null除外
	//=========================================================================
	//=========================================================================
  void NullChkBtlTrainOrg() {
    for( int i = 0; i < BtlTrainOrg.Count; ++i ) {
      if ( BtlTrainOrg[i] == null ) {
        BtlTrainOrg.RemoveAt(i);
        --i;
      }
    }
  }
	//=========================================================================
	//=========================================================================
  public void AddBtlTrainOrg(TrainOrg t) {
    NullChkBtlTrainOrg();
    BtlTrainOrg.Add(t);
  }
  /// <summary>
  /// Reads the list as it stands, with no pruning, so indexes also count destroyed entries.
  /// </summary>
  public TrainOrg GetBtlTrainOrg(int index) {
    return BtlTrainOrg[index];
  }
  public TrainOrg SearchBtlTrainOrg(Define.eOrg org) {
    // Returns the first match by org, or null when none matches; the list is not pruned first.
    for( int i = 0; i < BtlTrainOrg.Count; ++i ) {
      if ( BtlTrainOrg[i].mBtlTrain.OrgInfo.Org == org ) {
        return BtlTrainOrg[i];
      }
    }
    return null;
  }
  public TrainOrg[] GetBtlTrainOrg() {
    NullChkBtlTrainOrg();
    // ToArray returns a copy, so changing the array leaves BtlTrainOrg unchanged.
    return BtlTrainOrg.ToArray();
  }
	//=========================================================================
	// 名前でデータ取得
	//=========================================================================
  public GameObject GetLoadData(string data_name) {
    for ( int i = 0; i < LoadData.Count; ++i ) {
      if ( LoadData[i].name == data_name ) return LoadData[i];
    }
    return null;
  }
  public bool IsLoad(string data_name ) {
    for( int i = 0; i < LoadData.Count; ++i ) {
      if ( LoadData[i].name == data_name ) return true;
    }
    return false;
  }
  //ロードしたデータ登録
	//=========================================================================
	// データを登録
	//=========================================================================
  public void AddData(GameObject p) {
    if ( p == null ) {
      Debug.LogError("AddData Null!!");
      return;
    }
    // Rejecting duplicate names keeps names unique, so GetLoadData and IsLoad match at most one
    // entry.
    for ( int i = 0; i < LoadData.Count; ++i ) {
      if (LoadData[i].name == p.name ) {
        Debug.LogError("AddData Err!!");
        return;
      }
    }
    p.transform.parent = this.transform;
    LoadData.Add(p);
    p.gameObject.SetActive(false);
  }
  public List<GameObject> LoadData = new List<GameObject>();
	//=========================================================================
	//----------
  public void Remove() {
    // Destroys only LoadData; the clone and train lists have their own cleanup methods.
    for ( int i = 0; i < LoadData.Count; ++i ) {
      if ( LoadData[i] != null ) {
        DestroyImmediate(LoadData[i]);
        LoadData[i] = null;
      }
    }
    LoadData.Clear();
  }
}

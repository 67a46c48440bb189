/*
 * Loads asset bundles (DataPath + name + ".den") and turns their contents into BGM, MoterSound,
 * text, bytes, textures, sprites and models. When a bundle or an asset is missing, several loaders
 * fall back to plain files under DataPath. GetAssetBundle and LoadAsync cache opened bundles by
 * name in mAssetBundleList for reuse. The synchronous loaders share LoadBundle and IsLoad: Init
 * unloads the previous LoadBundle, then the loader fetches a bundle, reads from it and calls
 * Unload(false) so the loaded objects survive. MaterialMgr is told when bundles are unloaded or
 * dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class cAssetLoader : ClassBase
{
    //----------------------------------------------------------
    // 
    //----------------------------------------------------------
    public List<AssetBundle> mAssetBundleList = new List<AssetBundle>(); // totla AssetBundle List

    /// <summary>
    /// The bundle the current synchronous loader is working on; Init unloads it with true at the
    /// start of the next load.
    /// </summary>
    public AssetBundle LoadBundle;	// ローディングバー計算用
    /// <summary>
    /// Set while a synchronous load runs; Init logs an error if it is still set when another load
    /// starts.
    /// </summary>
    public bool IsLoad = false;		// 

    //------------------------------------------------------------------------
    // アンロード
    //------------------------------------------------------------------------
    public void UnLoadAll()
    {
     if( LoadBundle != null ){
        LoadBundle.Unload( true );
     }
     LoadBundle = null;

	    // Null entries are removed and the index reset. Non-null bundles are unloaded with true,
	    // which destroys their loaded objects. Unload also destroys the bundle object itself, so
	    // the entry then tests as null and later scans prune it.
	    for( int i=0 ; i<mAssetBundleList.Count ; i++ ){
 		  if( mAssetBundleList[i] == null ){
			 mAssetBundleList.RemoveAt(i);
			 i = 0;
			 continue;
		  }
		  mAssetBundleList[i].Unload( true );
	    }

      if( SingletonMonoBehaviour<MaterialMgr>.Instance != null ){
        SingletonMonoBehaviour<MaterialMgr>.Instance.UpdateAB();
      }
    }

    //------------------------------------------------------------------------
    // 任意読み込みAssetリストから削除
    //------------------------------------------------------------------------
    public void OutofAssetList( string asset_name ){
     // Only references are dropped here; unlike UnloadAssetBundle, nothing is unloaded.
     if( LoadBundle != null ){
		  if( LoadBundle.name.CompareTo( asset_name ) == 0 ){
            LoadBundle = null;
		  }
	    }

	    for( int i=0 ; i<mAssetBundleList.Count ; i++ ){
		  if( mAssetBundleList[i] == null ){
			 continue;
		  }

		  // A matching entry is removed from the list without being unloaded.
		  if( mAssetBundleList[i].name.CompareTo( asset_name ) == 0 ){
			 mAssetBundleList.RemoveAt(i);
			 i = 0;
		  }
	    }

      if( SingletonMonoBehaviour<MaterialMgr>.Instance != null ){
        SingletonMonoBehaviour<MaterialMgr>.Instance.OutofAssetList( asset_name );
      }
    }

    //------------------------------------------------------------------------
    // 
    //------------------------------------------------------------------------
    void Init()
    {
	    // Called first by each synchronous loader.
	    if( IsLoad ) Debug.LogError("IsLoad!");
     if( LoadBundle != null ) LoadBundle.Unload( true );
	    LoadBundle = null;
    }

    //------------------------------------------------------------------------
    // BGM Tableローダー
    //------------------------------------------------------------------------
    public void LoadBGM(string name , BGM bgm)
    {
	    float aa=Time.realtimeSinceStartup;
	    Init();
	    IsLoad = true;

	    // Music bundles are looked up as "bgm/" plus the track name, reusing a cached bundle or
	    // opening DataPath + name + ".den".
	    LoadBundle = GetAssetBundle("bgm/"+name);
	    if( LoadBundle == null ){
		  Debug.LogError("LoadBGM "+name+"Null!!");
		  IsLoad = false;
		  return;
	    }

	    TextAsset t;
	    string[] tbl_all_name = LoadBundle.GetAllAssetNames();
	    bool bEnbTable = false;
	    // The test > 0 requires the word after the first character. For example, "assets/main.wav"
	    // matches at index 7, but a name that starts with "main" gives 0 and does not count.
	    for( int i=0 ; i<tbl_all_name.Length ; i++ ){
	 	  if( tbl_all_name[i].LastIndexOf("main") > 0 || tbl_all_name[i].LastIndexOf("table") > 0 ){
		 	 bEnbTable = true;
		 	 break;
	 	  }
	    }

	    // The table is split on newlines and tabs with empty entries removed, and its fields 0 to
	    // 3 are title, start, loop and end. For example, "Song\t1.5\t10\t60" gives StartTime 1.5,
	    // LoopTime 10 and EndTime 60. Fewer than four fields throws.
	    if( bEnbTable ){
		  t = LoadBundle.LoadAsset("table") as TextAsset;
		  string[] sp = { "\n","\t" };  // 改行
		  string[] table = t.text.Split(sp,System.StringSplitOptions.RemoveEmptyEntries);

		  bgm.sound_table = new SoundTable();
		  bgm.sound_table.Title = table[0];
		  bgm.sound_table.StartTime = float.Parse(table[1]);
		  bgm.sound_table.LoopTime = float.Parse(table[2]);
		  bgm.sound_table.EndTime = float.Parse(table[3]);

	    	bgm.SetBGM((AudioClip)LoadBundle.LoadAsset("main"));
		   // Once its values are copied, the TextAsset is destroyed, with asset destruction
		   // allowed.
		   UnityEngine.Object.DestroyImmediate(t, true); t = null;
	    }else{
		  bgm.SetBGM((AudioClip)LoadBundle.LoadAsset("loop"));
	    }
	    // Unload(false) releases the bundle but keeps the clip loaded from it alive inside bgm.
	    LoadBundle.Unload( false );
	    IsLoad = false;
    }

    //------------------------------------------------------------------------
    // BGM Tableローダー
    //------------------------------------------------------------------------
    public void LoadBGM(AssetBundle ab , BGM bgm)
    {
	    // Same parsing as the name-based overload, but on a bundle the caller owns: no Init, no
	    // IsLoad, and the bundle stays loaded.
	    if( ab == null ){
		  Debug.LogError("LoadBGM "+this.name+"Null!!");
		  return;
	    }

	    TextAsset t;
	    string[] tbl_all_name = ab.GetAllAssetNames();
	    bool bEnbTable = false;
	    for( int i=0 ; i<tbl_all_name.Length ; i++ ){
	 	  if( tbl_all_name[i].LastIndexOf("main") > 0 || tbl_all_name[i].LastIndexOf("table") > 0 ){
		 	 bEnbTable = true;
		 	 break;
	 	  }
	    }

	    if( bEnbTable ){
		  t = ab.LoadAsset("table") as TextAsset;
		  string[] sp = { "\n","\t" };  // 改行
		  string[] table = t.text.Split(sp,System.StringSplitOptions.RemoveEmptyEntries);

		  bgm.sound_table = new SoundTable();
		  bgm.sound_table.Title = table[0];
		  bgm.sound_table.StartTime = float.Parse(table[1]);
		  bgm.sound_table.LoopTime = float.Parse(table[2]);
		  bgm.sound_table.EndTime = float.Parse(table[3]);

	    	bgm.SetBGM((AudioClip)ab.LoadAsset("main"));
		   UnityEngine.Object.DestroyImmediate(t, true); t = null;
	    }else{
		  bgm.SetBGM((AudioClip)ab.LoadAsset("loop"));
	    }
    }

    public void LoadBGMAsync(string bgm_name , AssetBundleRequest load_data , Action<string , BGM> cb)
    {
      // Works on assets already loaded by an async request and always reports through cb, with a
      // null BGM when there is nothing to read.
      TextAsset tbl_text = null;
      UnityEngine.Object main , loop;
      main = loop = null;

	    if( load_data == null || load_data.allAssets == null ){
	     cb(bgm_name,null);
	     return;
	    }

	    for( int i=0 ; i<load_data.allAssets.Length ; i++ ){

	 	  // Here a match at index 0 counts, unlike the > 0 test in LoadBGM. A name holding "main"
	 	  // becomes the main clip, otherwise one with "loop" becomes the loop clip, and anything
	 	  // else is taken as the table. When several assets fall into a branch, the last one wins.
	 	  if( load_data.allAssets[i].name.LastIndexOf("main") >= 0 ){
			 main = load_data.allAssets[i];
		  }else if( load_data.allAssets[i].name.LastIndexOf("loop") >= 0 ){
		    loop = load_data.allAssets[i];
		  }else{
		    tbl_text = load_data.allAssets[i] as TextAsset;
		  }
	    }

	    BGM new_bgm = new BGM(bgm_name);

	    // The table path needs both a main clip and text. Otherwise the loop clip is used, and if
	    // none was found SetBGM(null) leaves the clip empty.
	    if( main && tbl_text ){
		  string[] sp = { "\n","\t" };  // 改行
		  string[] table = tbl_text.text.Split(sp,System.StringSplitOptions.RemoveEmptyEntries);

		  new_bgm.sound_table = new SoundTable();
		  new_bgm.sound_table.Title = table[0];
		  new_bgm.sound_table.StartTime = float.Parse(table[1]);
		  new_bgm.sound_table.LoopTime = float.Parse(table[2]);
		  new_bgm.sound_table.EndTime = float.Parse(table[3]);

		  new_bgm.SetBGM((AudioClip)main);
		  UnityEngine.Object.DestroyImmediate(tbl_text, true); tbl_text = null;
	    }else{
		  new_bgm.SetBGM((AudioClip)loop);
	    }

	    cb(bgm_name,new_bgm);
    }

    //------------------------------------------------------------------------
    // MoterSound Loader
    //------------------------------------------------------------------------
    public void LoadMoterSound(string asset_name , string tbl_name , string clip_name, MoterSound moter)
    {
      Init();
      IsLoad = true;

	 LoadBundle = GetAssetBundle(asset_name);
      // A missing bundle returns with moter left unchanged.
      if( LoadBundle == null ){
		  IsLoad = false;
		  return;
      }

	    TextAsset t = LoadBundle.LoadAsset(tbl_name) as TextAsset;
      if( t != null ){
         string[] sp = { "\n","\t","\n" };
         string[] table = t.text.Split(sp,System.StringSplitOptions.RemoveEmptyEntries);

         // Field 0 is the clip count, and each clip then has four fields, so clip i reads fields
         // 1+4i to 4+4i; for example, clip 2 reads fields 9 to 12. A count of zero or less leaves
         // moter's arrays untouched.
         int cnt = int.Parse(table[0]);
         if( cnt > 0 ){
            moter.moter_clip = new AudioClip[cnt];
            moter.moter_tbl = new SoundTable[cnt];
            for( int i=0 ; i<cnt ; i++ ){
               // Clip assets are named clip_name plus a two-digit index; for example, "se" with i
               // = 3 gives "se03".
               string name = clip_name + i.ToString("D2");
               moter.moter_clip[i] = (AudioClip)LoadBundle.LoadAsset(name);
               moter.moter_tbl[i] = new SoundTable();
               moter.moter_tbl[i].Title = table[1+(i*4)];
               moter.moter_tbl[i].StartTime = float.Parse(table[2+(i*4)]);
               moter.moter_tbl[i].LoopTime = float.Parse(table[3+(i*4)]);
               moter.moter_tbl[i].EndTime = float.Parse(table[4+(i*4)]);
            }
         }

         UnityEngine.Object.DestroyImmediate(t, true); t = null;
      }else{
         Debug.LogError(tbl_name+"Null!!");
      }
      // The bundle is unloaded with false even when the table is missing, so the clips already
      // loaded stay valid.
      LoadBundle.Unload( false );
      IsLoad = false;
    }

    //------------------------------------------------------------------------
    // AudioClip Loader
    //------------------------------------------------------------------------
    public AudioClip LoadAudioClip(AssetBundle ab , string file_name)
    {
	    // ab must be non-null, and Contains checks the asset name before any load.
	    if( !ab.Contains(file_name) ){
			  Debug.LogWarning( ab.name+"/"+file_name + " None!! toDirectLoad " );
			  return LoadAudioClip_Direct( ab.name , file_name );
	    }

	    AudioClip bp = ab.LoadAsset(file_name) as AudioClip;

	    return bp;
    }

    //------------------------------------------------------------------------
    // AudioClip Loader ダイレクトロード
    //------------------------------------------------------------------------
    AudioClip LoadAudioClip_Direct( string path , string file_name )
    {
    return null;
    }

    //------------------------------------------------------------------------
    // パクリ
    //
    //------------------------------------------------------------------------
    private float[] ConvertByteToFloat(byte[] array)
    {
        float[] floatArr = new float[array.Length / 4];
        for (int i = 0; i < floatArr.Length; i++)
        {
            if (BitConverter.IsLittleEndian){Array.Reverse(array, i * 4, 4);}
            floatArr[i] = BitConverter.ToSingle(array, i * 4);
        }
        return floatArr;
    }

    //------------------------------------------------------------------------
    // 
    //------------------------------------------------------------------------
    public string LoadString(string asset_name , string file_name)
    {
      Init();
      IsLoad = true;

	 LoadBundle = GetAssetBundle(asset_name);
      if( LoadBundle == null ){
		  IsLoad = false;
          // With no bundle, the text is read from DataPath + asset_name + "/" + file_name +
          // ".txt". An asset that exists but is not text gives null further down.
          return LoadTextString_Direct( SingletonMonoBehaviour<cGameMgr>.Instance.DataPath+asset_name+"/"+file_name+".txt" );
      }

      UnityEngine.Object u;
      TextAsset t = null;
      u = LoadBundle.LoadAsset(file_name);
      if( u != null ){
         t = u as TextAsset;
      }

      LoadBundle.Unload( false );
      IsLoad = false;

      if( t == null ){
         return null;
      }

      return t.text;
    }

    //------------------------------------------------------------------------
    // テキストアセット取得
    //------------------------------------------------------------------------
    public TextAsset LoadTextAsset(string asset_name , string file_name)
    {
      Init();
      IsLoad = true;

      LoadBundle = GetAssetBundle(asset_name);
      if( LoadBundle == null ){
 	  IsLoad = false;
	  return null;
      }

      // A missing asset returns before Unload, so the bundle stays loaded until the next Init
      // unloads it with true.
      UnityEngine.Object u = LoadBundle.LoadAsset(file_name);
      if( u == null ){
        IsLoad = false;
        return null;
      }

      TextAsset t = u as TextAsset;

      // Unload(false) keeps the returned TextAsset valid after the bundle is released.
      LoadBundle.Unload( false );
      IsLoad = false;

      return t;
    }

    public TextAsset LoadTextAsset(AssetBundle ab , string file_name)
    {
      if( ab == null ){
        Debug.LogError("LoadTextAsset Err!!");
        return null;
      }

      TextAsset t = ab.LoadAsset(file_name) as TextAsset;
      // Logs the problem but still returns the asset or null, so callers must check the result.
      if( t == null || t.bytes == null ){
        Debug.LogError(ab.name+" "+file_name + " Null!!");
      }

      return t;
    }

    //------------------------------------------------------------------------
    // ダイレクトロード
    //------------------------------------------------------------------------
    public string LoadTextString_Direct( string path )
    {
      if( !System.IO.File.Exists(path) ){
        Debug.LogError(path + " Err!!");
        return null;
      }

	 return System.IO.File.ReadAllText( path );
    }

    //------------------------------------------------------------------------
    // 
    //------------------------------------------------------------------------
    public byte[] LoadByte(string asset_name , string file_name , string direct_bin)
    {
	    Init();
	    IsLoad = true;

	    LoadBundle = GetAssetBundle(asset_name);
      TextAsset t = null;
      // A missing bundle returns null. A missing asset inside an existing bundle falls back to
      // DataPath + asset_name + "/" + file_name + direct_bin, so direct_bin must carry its own
      // dot, e.g. ".bin".
      if( LoadBundle == null ){
 		  IsLoad = false;
		  return null;
      }

      UnityEngine.Object o;
      o = LoadBundle.LoadAsset(file_name);
      if( o != null ){
        t = o as TextAsset;
      }else{
        LoadBundle.Unload( false );
        IsLoad = false;

        return LoadByte_Direct( SingletonMonoBehaviour<cGameMgr>.Instance.DataPath+asset_name+"/"+file_name+direct_bin );
      }

      LoadBundle.Unload( false );
      IsLoad = false;

      return t.bytes;
    }

    //------------------------------------------------------------------------
    // ダイレクトロード
    //------------------------------------------------------------------------
    public byte[] LoadByte_Direct( string path )
    {
      if( !System.IO.File.Exists(path) ){
        Debug.LogError(path + " Err!!");
        return null;
      }

	    return System.IO.File.ReadAllBytes( path );
    }

    //------------------------------------------------------------------------
    // Texture2D
    //------------------------------------------------------------------------
    public Texture2D LoadTex( AssetBundle ab , string file_name , FilterMode fil = FilterMode.Bilinear)
    {
	    // The asset is expected to be encoded image bytes stored as a TextAsset. When it is
	    // missing, the load is retried by bundle name, which ends at the .png file under DataPath.
	    TextAsset t = LoadTextAsset(ab , file_name);

	    if( t != null ){
		    return LoadTex(t,fil);
	    }

	    Debug.LogError("NoFile!! "+file_name);
	    return  LoadTex( ab.name, file_name ,fil );
    }

    public Texture2D LoadTex(string asset_name , string file_name , FilterMode fil)
    {
      // A 1x1 placeholder is made first; LoadImage resizes it to the decoded image's size.
      Texture2D tex2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);

      TextAsset t = LoadTextAsset(asset_name, file_name );
      if( t != null && t.bytes != null ){
        tex2D.LoadImage(t.bytes);
        tex2D.filterMode = fil;
        UnityEngine.Object.DestroyImmediate(t, true); t = null;
      }else{
        // The fallback file is DataPath + asset_name + "/" + file_name + ".png", and null is
        // returned when that file is absent.
        byte[] b = LoadByte_Direct( SingletonMonoBehaviour<cGameMgr>.Instance.DataPath+asset_name+"/"+file_name+".png" );
        if( b == null ){
          return null;
        }
        tex2D.LoadImage(b);
        tex2D.filterMode = fil;
        b = null;
      }

	 return tex2D;
    }

    public Texture2D LoadTex(TextAsset t , FilterMode fil)
    {
      if( t == null || t.bytes == null ){
        Debug.LogError("Err!!");
        return null;
      }

      Texture2D tex2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
      tex2D.LoadImage(t.bytes);
      tex2D.filterMode = fil;

      // The source TextAsset is destroyed here, so callers must not use it afterwards.
      UnityEngine.Object.DestroyImmediate(t, true); t = null;

      return tex2D;
    }

    public Texture2D LoadTex(byte[] b , FilterMode fil)
    {
      if( b == null ){
        return null;
      }

      Texture2D tex2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
      tex2D.LoadImage(b);
      tex2D.filterMode = fil;

      b = null;

      return tex2D;
    }


    //------------------------------------------------------------------------
    // Sprite ダイレクトロード
    //------------------------------------------------------------------------
    public Sprite LoadSprite_Direct( string path , string file_name , FilterMode fil )
    {
    	// The sprite name joins path and file_name with a space, the same form the bundle-based
    	// loaders give.
    	byte[] b = LoadByte_Direct( SingletonMonoBehaviour<cGameMgr>.Instance.DataPath+path+"/"+file_name+".png" );
      if( b == null ){
        return null;
      }
      Sprite sp = LoadSprite(b,fil);
      sp.name = path+" "+file_name;

      return sp;
    }


    //------------------------------------------------------------------------
    // Sprite
    //------------------------------------------------------------------------
    public Sprite LoadSprite( AssetBundle ab, string file_name , FilterMode fil )
    {
    	if( ab == null ){
        Debug.LogError(file_name + " AB Null!!");
        return null;
      }

	   // An asset absent from the bundle is read from disk by the bundle's name instead.
	   if( !ab.Contains(file_name) ){
			 Debug.LogError( ab.name+" in "+file_name + " None!! To DirectLoad" );

			 return LoadSprite_Direct( ab.name , file_name , fil );
	   }

      TextAsset t = null;
      UnityEngine.Object o = ab.LoadAsset(file_name);
      if( o == null ){
        return null;
      }
      if( o != null ){
        t = o as TextAsset;
      }

	    // The asset is read as a TextAsset holding encoded image bytes and becomes a sprite
	    // covering the whole texture.
	    Sprite sp = LoadSprite(t,fil);

      if( t != null ){
        UnityEngine.Object.DestroyImmediate(t); t = null;
      }
      if( o != null ){
        UnityEngine.Object.DestroyImmediate(o); o = null;
      }


	   sp.name=ab.name+" "+file_name;

	    return sp;
    }

    public Sprite LoadSprite(string asset_name , string file_name , FilterMode fil)
    {
     Texture2D tex2D = LoadTex(asset_name, file_name,fil);
     tex2D.wrapMode = TextureWrapMode.Clamp;

     // The sprite covers the full texture with its pivot at the centre (0.5, 0.5). Clamp wrapping
     // keeps sampling at an edge from pulling pixels from the opposite edge.
     Sprite sp = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));

	    sp.name=asset_name+" "+file_name;

     return sp;
    }

    public Sprite LoadSprite(TextAsset t , FilterMode fil)
    {
      Texture2D tex2D = LoadTex(t,fil);
      tex2D.wrapMode = TextureWrapMode.Clamp;
      return Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
    }

    public Sprite LoadSprite(byte[] b , FilterMode fil)
    {
      Texture2D tex2D = LoadTex(b,fil);
      tex2D.wrapMode = TextureWrapMode.Clamp;
      return Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
    }

    //------------------------------------------------------------------------
    // FBX読み込み
    //------------------------------------------------------------------------
    public GameObject LoadFBX( string ab_name , string file_name )
    {
    	   // Reuses or opens the bundle by name and never unloads it, so the bundle stays cached.
    	   AssetBundle ab = GetAssetBundle( ab_name );  

	    return LoadFBX( ab , file_name );
    }

    public GameObject LoadFBX( AssetBundle ab , string file_name )
    {
    	   if( ab == null ){
		    return null;
	    }
	    // Returns the prefab asset itself, not an instance; the result is null when the asset is
	    // missing or is not a GameObject.
	    return ab.LoadAsset(file_name)as GameObject;
    }

    //------------------------------------------------------------------------
    // 非同期読み込み
    //------------------------------------------------------------------------
    public IEnumerator LoadAsync(string asset_name , Action<AssetBundleRequest> compfunc)
    {
      // The name is lowercased before the .den path is built.
      asset_name = asset_name.ToLower();
      string path=SingletonMonoBehaviour<cGameMgr>.Instance.DataPath+asset_name+".den";

      AssetBundleCreateRequest req = null;
      if( FileChk( path ) ){
	     // An exception while starting the load is logged and leaves req null, which leads to the
	     // prefab fallback below.
	     try{
            req = AssetBundle.LoadFromFileAsync( path );
	     }
	     catch (Exception e)
	     {
		    Debug.LogError(""+e);
	     }
         yield return req;
      }

	 // Without a bundle, a prefab under "ToAsset/" is instantiated under this transform, stripped
	 // of "(Clone)", deactivated and handed to the data manager. The callback then gets null.
	 if(req==null || req.assetBundle==null){
		 GameObject gobj=null;
		 try{
			 gobj = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("ToAsset/"+asset_name, this.transform);
		 }
		 catch (Exception e)
		 {
			 Debug.LogError(asset_name+" "+e);
		 }
      	if( gobj != null){
      		gobj.name = gobj.name.Replace("(Clone)","");
			gobj.SetActive(false);
			SingletonMonoBehaviour<cGameMgr>.Instance.mDataMgr.AddData(gobj);
      	}else{
      		Debug.LogError("No Prefab!!"+asset_name);
      	}
      	compfunc(null);
			yield break;
      }


	 mAssetBundleList.Add(req.assetBundle);

      AssetBundleRequest request = req.assetBundle.LoadAllAssetsAsync();
      // Each frame the loading bar's sub-progress and label are updated until every asset has
      // loaded.
      while( request.isDone == false )
      {
      	 SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(request.progress,0.1f);
      	 SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSubLabel(asset_name);
        yield return null;
      }

      // compfunc runs before Unload(false), so it sees the loaded assets, and those assets outlive
      // the unload.
      compfunc(request);
      req.assetBundle.Unload( false );

	 // The bundle just unloaded now tests as null and is pruned here.
	 for( int i=0 ; i<mAssetBundleList.Count ; i++ ){
		if( mAssetBundleList[i] == null ){
			mAssetBundleList.RemoveAt(i);
			i = 0;
			continue;
		}
	 }
    }

    //-------------------------------------------
    // 
    //-------------------------------------------
    public AssetBundle GetAssetBundle(string asset_name)
    {
  	 // The cache is searched by name first, and destroyed or null entries are pruned along the
  	 // way.
  	 for( int i=0 ; i<mAssetBundleList.Count ; i++ ){
		if( mAssetBundleList[i] == null ){
			mAssetBundleList.RemoveAt(i);
			i = 0;
			continue;
		}

		if( mAssetBundleList[i] != null ){
      	if( mAssetBundleList[i].name == asset_name ) return mAssetBundleList[i];
		}
 	 }


      string path=SingletonMonoBehaviour<cGameMgr>.Instance.DataPath+asset_name+".den";
      if( FileChk( path ) )
      {
        // A newly opened bundle is renamed to asset_name so that later lookups with the same
        // string match it.
        AssetBundle req = AssetBundle.LoadFromFile( path );
		if( req != null ){
			req.name=asset_name;
	        mAssetBundleList.Add(req);
		}

        // This is null if LoadFromFile fails; a missing file also gives null below.
        return req;
      }

      return null;
    }

    //-------------------------------------------
    // 
    //-------------------------------------------
    public void UnloadAssetBundle(string asset_name)
    {
    	for( int i=0 ; i<mAssetBundleList.Count ; i++ ){
		if( mAssetBundleList[i] == null ){
			mAssetBundleList.RemoveAt(i);
			i = 0;
			continue;
		}

		if( mAssetBundleList[i] != null ){
			// Only the first bundle with this name is unloaded, with true, which destroys its
			// loaded objects; a later scan prunes the entry.
			if( mAssetBundleList[i].name == asset_name ){ mAssetBundleList[i].Unload( true );break;}
		}
  	}

    	if( SingletonMonoBehaviour<MaterialMgr>.Instance != null ){
        SingletonMonoBehaviour<MaterialMgr>.Instance.UpdateAB();
    	}
    }

    //-------------------------------------------
    // パスのファイルが存在するか　file_sizeがあってたら読み込む
    //-------------------------------------------
    public bool FileChk( string path )
    {
      if( System.IO.File.Exists(path) ){ return true;}

     return false;
    }

    /// <summary>
    /// Passes only if the file exists and has exactly file_size bytes; for example, a 1024-byte
    /// file passes only with file_size 1024.
    /// </summary>
    public bool FileChk( string path , long file_size )
    {
      if( System.IO.File.Exists(path) ){
        System.IO.FileInfo fi = new System.IO.FileInfo(path);
        if( fi.Length == file_size ){return true;}
      }
      return false;
    }
}

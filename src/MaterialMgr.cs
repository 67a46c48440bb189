/*
 * Caches asset bundles, textures, sprites and materials, and builds Lux and Standard shader
 * materials from rows of text tables. LoadTbl parses the texture, material and body colour tables
 * into TexTblData, MatData and BodyColor lists. SearchCreateMat looks up a MatData row and hands
 * its fields to Create_Lux_StandardSpecular, which loads its textures through LoadTex. LoadTex and
 * LoadSprite first check their cache lists by name, then consult the texture table or scan the
 * registered bundles, and add each new result to the cache. BaseMaterial is built in Awake from
 * BaseShader in list order and is indexed by ShaderType, so the shader list must follow that
 * enum's order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TexTblData
{
    public string         name;
    public FilterMode     fil;
    public TextureWrapMode     warp;
    public string ABName;

    /// <summary>
    /// Expects at least four columns: name, filter as an integer, wrap as an integer, and bundle
    /// name. Integers are cast to the Unity enums without range checks, and int.Parse throws on
    /// non-numeric text. It returns true on every path that doesn't throw.
    /// </summary>
    public bool Read(string[] t)
    {
        name = t[0];
        fil = (FilterMode)(int.Parse(t[1]));
        warp = (TextureWrapMode)(int.Parse(t[2]));
        ABName = t[3];

        return true;
    }
}
[Serializable]
public class MatData
{
    public string         name;
    public MaterialMgr.ShaderType                      mShaderType;
    public MaterialMgr.Lux_BlendMode                   mLux_BlendMode;
    public MaterialMgr.LuxCullingMode                  mLuxCullingMode;
    /// <summary>
    /// Null when the table column held one character or less; see Read.
    /// </summary>
    public string         mTex;
    public string         mEmiTex;
    public string         mNormTex;
    public float          AlphaCut;
    public float          Smooth;
    public float          Norm;
    public Color          mColor;
    public Color          mEmiColor;
    public Color          SpeColor;

    /// <summary>
    /// Expects at least twenty columns (indexes 0 to 19), in the order the fields are assigned
    /// below. The three texture columns use a length test, so any one-character placeholder such as
    /// "-" or "0", or an empty cell, becomes null. A name of two or more characters is kept as is.
    /// </summary>
    public bool Read(string[] t)
    {
        name = t[0];
        mShaderType= (MaterialMgr.ShaderType)(int.Parse(t[1]));
        mLux_BlendMode= (MaterialMgr.Lux_BlendMode)(int.Parse(t[2]));
        mLuxCullingMode= (MaterialMgr.LuxCullingMode)(int.Parse(t[3]));
        // Example: t[4] = "-" has Length 1, so mTex is null; t[4] = "body01" is kept.
        if (t[4].Length > 1)
        {
            mTex = t[4];
        }
        else
        {
            mTex = null;
        }

        if (t[5].Length > 1)
        {
            mEmiTex = t[5];
        }
        else
        {
            mEmiTex = null;
        }
        if (t[6].Length > 1)
        {
            mNormTex = t[6];
        }
        else
        {
            mNormTex = null;
        }

        AlphaCut = float.Parse(t[7]);
        Smooth = float.Parse(t[8]);
        Norm = float.Parse(t[9]);
        // The four main colour channels come from columns 10 to 13. The table supplies alpha only
        // for this colour.
        mColor.r = float.Parse(t[10]);
        mColor.g = float.Parse(t[11]);
        mColor.b = float.Parse(t[12]);
        mColor.a = float.Parse(t[13]);

        mEmiColor.r = float.Parse(t[14]);
        mEmiColor.g = float.Parse(t[15]);
        mEmiColor.b = float.Parse(t[16]);
        // The emission and specular colours read only RGB; their alpha is fixed at 1.
        mEmiColor.a = 1.0f;

        SpeColor.r=float.Parse(t[17]);
        SpeColor.g=float.Parse(t[18]);
        SpeColor.b=float.Parse(t[19]);
        SpeColor.a = 1.0f;

        return true;
    }
}

/// <summary>
/// Singleton that owns every cached bundle, texture, sprite and material listed below. Callers
/// reach it through Instance.
/// </summary>
public class MaterialMgr : SingletonMonoBehaviour<MaterialMgr>
{
    /// <summary>
    /// Culling setting for Lux materials. SetupLuxMaterial maps it onto Unity's CullMode values.
    /// </summary>
    public enum LuxCullingMode
    {
        Off = 0,
        Front = 1,
        Back = 2,
    }

    /// <summary>
    /// Values 0 to 3 match StanderdBlendMode; 4 to 8 reuse an opaque-style setup with a custom
    /// render queue. The integer value is also written to the material's "_Mode" float.
    /// </summary>
    public enum Lux_BlendMode
    {
        Opaque = 0,
        Cutout = 1,
        Fade = 2,
        Transparent = 3,
        OpaqueCutout = 4,
        OpaqueFade = 5,
        OpaqueTransparent = 6,
        Opaque2010 = 7,
        OpaqueStencil = 8
    }
    public enum StanderdBlendMode
    {
        Opaque = 0,
        Cutout = 1,
        Fade = 2,
        Transparent = 3
    }

    /// <summary>
    /// Doubles as an index into BaseMaterial, so BaseShader must list its shaders in this order.
    /// </summary>
    public enum ShaderType
    {
        Lux=0,
        Standard=1,
        UnlitTex=2
    }

    /// <summary>
    /// Filled in the inspector. Awake turns each entry into one BaseMaterial at the same index.
    /// </summary>
    public List<Shader>   BaseShader = new List<Shader>();
    public List<Material> BaseMaterial = new List<Material>();
    /// <summary>
    /// Materials built by Create_Lux_StandardSpecular and Create_Standard, looked up by exact name
    /// in GetMaterial.
    /// </summary>
    public List<Material> OrgMatList = new List<Material>();
    /// <summary>
    /// Registered bundles, kept unique by name through the AddAssetBundle overloads. Entries that
    /// have become null are pruned by UpdateAB.
    /// </summary>
    public List<AssetBundle> AssetBundleList=new List<AssetBundle>();
    /// <summary>
    /// Cache for LoadTex. Every entry added by LoadTex has been renamed to its lowercased lookup
    /// name.
    /// </summary>
    public List<Texture2D> LoadTexList=new List<Texture2D>();
    public List<Texture2D> NormMapTexList=new List<Texture2D>();
    public List<Sprite> LoadSpriteList=new List<Sprite>();

    //リストにして保持する
    public List<TexTblData> mTexTbl=new List<TexTblData>();
    public List<MatData> mMatTbl=new List<MatData>();

    /// <summary>
    /// Filled by OpenBodyColor and searched by SearchBodyColor.
    /// </summary>
    public List<BodyColor> mBodyColor=new List<BodyColor>();

    [Button("OpenTexTbl", "テクスチャーテーブル")]
    public int open_tex;

    [Button("OpenMatTbl", "マテリアルテーブル")]
    public int open_mat;
    [Button("OpenBodyColor", "車体カラーテーブル")]
    public int open_body_color;

    /// <summary>
    /// アセットバンドルを追加する
    /// </summary
    public void AddAssetBundle(List<string> asset_name_list)
    {
        // Each name goes through the single-name overload, so names already registered are skipped
        // and failed loads are dropped silently.
        for (int i = 0; i < asset_name_list.Count;i++ ){
            AddAssetBundle(asset_name_list[i]);
        }
    }
    /// <summary>
    /// アセットバンドルを追加する
    /// </summary>
    public AssetBundle AddAssetBundle(string asset_name)
    {
        // Pruning null entries first keeps the name comparison below from dereferencing a null
        // bundle.
        UpdateAB();

        for(int i=0;i<AssetBundleList.Count;i++)
        {
            // The cache check compares the name as given, while the loader below is passed the
            // lowercased name.
            if (AssetBundleList[i].name.CompareTo(asset_name) == 0)
            {
                return AssetBundleList[i];
            }
        }

        AssetBundle asset = cGameMgr.Instance.Loader.GetAssetBundle(asset_name.ToLower());
        // A failed load returns null without being registered, so the next call tries the loader
        // again.
        if (asset != null)
        {
            AssetBundleList.Add(asset);
        }
        return asset;
    }
    /// <summary>
    /// アセットバンドルを追加する リスト
    /// </summary>
    public void AddAssetBundle(List<AssetBundle> asset_list)
    {
        // Pruning first keeps the inner name comparison from touching null entries.
        UpdateAB();

        // Example: given [a, b, a] while the list is empty, a is added, b is added, and the second
        // a matches the first and is skipped.
        for (int i = 0; i < asset_list.Count;i++ ){
            bool addFlag = false;
            for (int a = 0; a < AssetBundleList.Count;a++ ){
                if (AssetBundleList [a].name.CompareTo (asset_list [i].name) == 0) {
                    addFlag = true;
                    break;
                }
            }
            if (addFlag == false) {
                AssetBundleList.Add (asset_list [i]);
            }
        }
    }
    /// <summary>
    /// リストから省く
    /// </summary>
    public void OutofAssetList(string asset_name)
    {
        // Removes only the first bundle with that name and does not unload it; the bundle stays in
        // memory under whoever else holds it.
        for (int i = 0; i < AssetBundleList.Count;i++ ){
            if (AssetBundleList[i]!=null && AssetBundleList [i].name.CompareTo (asset_name) == 0) {
                AssetBundleList.RemoveAt (i);
                return;
            }   
        }
    }
    /// <summary>
    /// アセットバンドルリストを解放する
    /// </summary>
    public void RemoveAssetBundle()
    {
        // Unload(true) also destroys the objects already loaded from each bundle, so cached
        // textures and sprites from them become Unity-null. TexNullRemove and LoadSprite prune
        // such entries.
        for (int i = 0; i < AssetBundleList.Count; i++)
        {
            if (AssetBundleList[i] != null)
            {
                AssetBundleList[i].Unload(true);
                AssetBundleList[i] = null;
            }
        }
        AssetBundleList.Clear();
    }
    /// <summary>
    /// アセットバンドルリストを解放する
    /// </summary>
    public void RemoveAssetBundle(List<string> asset_name_list)
    {
        for (int i = 0; i < asset_name_list.Count; i++)
        {
            RemoveAssetBundle(asset_name_list[i]);
        }
    }
    /// <summary>
    /// アセットバンドルリストを解放する
    /// </summary>
    public bool RemoveAssetBundle(string asset_name)
    {
        // Unloads and removes only the first match. It returns false when no registered bundle has
        // that name.
        for (int i = 0; i < AssetBundleList.Count; i++)
        {
            if (AssetBundleList[i].name.CompareTo(asset_name)==0)
            {
                AssetBundleList[i].Unload(true);
                AssetBundleList[i] = null;
                AssetBundleList.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// アセットバンドルを最新にする
    /// </summary>
    public void UpdateAB()
    {
        // Stepping i back after RemoveAt makes the element that slid into slot i get checked.
        // Example: with [null, null, x], both nulls are removed and x is kept.
        for (int i = 0; i < AssetBundleList.Count;i++ ){
            if (AssetBundleList[i]== null) {
                AssetBundleList.RemoveAt (i);
                i--;
            }
        }
    }
    /// <summary>
    /// スプライトを得る
    /// </summary>
    public Sprite LoadSprite(string sprite_name,FilterMode fil=FilterMode.Bilinear)
    {
        // Destroyed sprites compare equal to null in Unity. They are removed first so the name
        // lookup below doesn't read a dead object.
        for (int i = 0; i < LoadSpriteList.Count;i++ )
        {
            if (LoadSpriteList[i] == null)
            {
                LoadSpriteList.RemoveAt(i);
                i = i - 1;
            }
        }
        for (int i = 0;i < LoadSpriteList.Count;i++)
        {
            if (LoadSpriteList[i].name.CompareTo(sprite_name) == 0)
            {
                return LoadSpriteList[i];
            }
        }
        // Scans every asset path in every registered bundle for "/name.bytes". The first bundle
        // whose loader call returns a sprite wins; a null result keeps the scan going.
        for (int a_cnt = 0; a_cnt < AssetBundleList.Count; a_cnt++)
        {
            string[] names = AssetBundleList[a_cnt].GetAllAssetNames();
            for (int str_cnt = 0; str_cnt < names.Length; str_cnt++)
            {
                if (names[str_cnt].Contains("/"+sprite_name+".bytes"))
                {
                    Sprite sprite = cGameMgr.Instance.Loader.LoadSprite(AssetBundleList[a_cnt], sprite_name,fil);
                    if (sprite != null)
                    {
                        // Renaming to the requested name is what lets the cache lookup above find
                        // this sprite on later calls.
                        sprite.name = sprite_name;
                        LoadSpriteList.Add(sprite);
                        return sprite;
                    }
                }
            }
        }

        // Reached when no registered bundle yields the sprite; callers must handle the null.
        Debug.LogError("LoadSprite!! " + sprite_name);
        return null;
    }

    /// <summary>
    /// ノーマルテクスチャA
    /// </summary>
    public Texture2D LoadNormTex(string tex_name)
    {
        // Looks only in NormMapTexList, by exact name with no lowercasing. A null name or no match
        // gives null, which Create_Lux_StandardSpecular treats as having no normal map.
        if (tex_name == null)
        {
            return null;
        }
        for (int i = 0; i < NormMapTexList.Count; i++)
        {
            if (NormMapTexList[i].name.CompareTo(tex_name)==0)
            {
                return NormMapTexList[i];
            }
        }

        return null;
    }
        /// <summary>
        /// テクスチャを得る
        /// </summary>
    public Texture2D LoadTex(string tex_name, FilterMode fil=FilterMode.Bilinear,TextureWrapMode warp=TextureWrapMode.Clamp,bool is_search_tex = false)
    {
        // A null or empty name logs an error and returns null. MatData stores blank texture
        // columns as null, so those columns reach this branch.
        if (tex_name == null || tex_name.Length <= 0)
        {
            Debug.LogError("LoadTex Null!! " + tex_name);
            return null;
        }
        // Lowercasing here means cache hits, table lookups and bundle path searches all use the
        // lowercase form. Table rows with uppercase names therefore never match.
        tex_name = tex_name.ToLower();
        for (int i = 0; i < LoadTexList.Count; i++)
        {
            if (LoadTexList[i].name.CompareTo(tex_name)==0)
            {
                return LoadTexList [i];
            }
        }
        // When the table is consulted, its filter and wrap modes replace the fil and warp
        // arguments. Example: LoadTex("Car", Point, Repeat, true) with a table row "car" using
        // Bilinear/Clamp gives a Bilinear/Clamp texture.
        if (is_search_tex == true) {
            TexTblData data = SearchTexTblData (tex_name);
            if (data != null) {

                // Registers the row's bundle if it is not already present.
                AssetBundle asset = AddAssetBundle (data.ABName);

                if (asset != null) {
                    Texture2D tex = cGameMgr.Instance.Loader.LoadTex (asset, tex_name, data.fil);
                    if (tex != null) {
                        tex.wrapMode = data.warp;
                        tex.name = tex_name;
                        LoadTexList.Add (tex);
                        return tex;
                    }
                } else {
                    Debug.LogError("NoAB!! "+data.ABName);
                    Texture2D tex = cGameMgr.Instance.Loader.LoadTex (data.ABName, tex_name, data.fil);
                    if (tex != null) {
                        tex.wrapMode = data.warp;
                        tex.name = tex_name;
                        LoadTexList.Add (tex);
                        return tex;
                    }
                }
            }
        }
        // Fallback used when the table is skipped, has no row, or both table loads return null. It
        // scans the registered bundles with the caller's filter and wrap modes.
        for (int a_cnt = 0; a_cnt < AssetBundleList.Count; a_cnt++)
        {
            string[] names = AssetBundleList[a_cnt].GetAllAssetNames();
            for (int str_cnt = 0; str_cnt < names.Length; str_cnt++)
            {
                if (names[str_cnt].Contains("/"+tex_name+".bytes"))
                {
                    Texture2D tex = cGameMgr.Instance.Loader.LoadTex(AssetBundleList[a_cnt], tex_name, fil);
                    if (tex != null)
                    {
                        tex.wrapMode = warp;
                        tex.name = tex_name;
                        LoadTexList.Add(tex);
                        return tex;
                    }
                }
            }
        }
        // Reached when nothing matched; the missing name is logged and null returned.
        Debug.LogError("LoadTex!! "+tex_name);
        return null;
    }
    /// <summary>
    /// Always loads with Bilinear and Clamp and without the table, then puts the same texture in
    /// both the main and emission slots, so a missing texture clears both.
    /// </summary>
    public void SetMaterialTexE(string tex_name, Material mat, FilterMode fil=FilterMode.Bilinear,TextureWrapMode warp=TextureWrapMode.Clamp)    
    {
        Texture2D tex = MaterialMgr.Instance.LoadTex(tex_name, FilterMode.Bilinear, TextureWrapMode.Clamp, false);
        mat.SetTexture(Define.Shader_MainTex, tex);
        mat.SetTexture(Define.Shader_EmissionMap, tex);

    }
    /// <summary>
    /// Same as SetMaterialTexE, plus the bump map from LoadNormTex. It sets null when the normal
    /// map name is unknown.
    /// </summary>
    public void SetMaterialTexEB(string tex_name,string n_tex_name, Material mat, FilterMode fil=FilterMode.Bilinear,TextureWrapMode warp=TextureWrapMode.Clamp)    
    {
        Texture2D tex = MaterialMgr.Instance.LoadTex(tex_name, FilterMode.Bilinear, TextureWrapMode.Clamp, false);
        mat.SetTexture(Define.Shader_MainTex, tex);
        mat.SetTexture(Define.Shader_EmissionMap, tex);
        mat.SetTexture(Define.Shader_BumpMap, MaterialMgr.Instance.LoadNormTex(n_tex_name));

    }


    /// <summary>
    /// テクスチャをすべて解放する
    /// </summary
    public void RemoveTex()
    {
        // Hands the whole texture cache to cGameMgr for release.
        cGameMgr.Instance.DestroyTex(LoadTexList);
    }
    /// <summary>
    /// テクスチャを解放する
    /// </summary
    public void RemoveTex(string tex_name)
    {
        // Destroys and removes only the first texture whose name matches exactly. The cache stores
        // lowercase names, so the name must be passed in lowercase.
        for(int a_cnt=0;a_cnt<LoadTexList.Count;a_cnt++)
        {
            if (LoadTexList[a_cnt] != null)
            {
                if (LoadTexList[a_cnt].name.CompareTo(tex_name) == 0)
                {
                    // The second argument lets DestroyImmediate destroy the texture even when it
                    // is an asset.
                    Texture2D.DestroyImmediate(LoadTexList[a_cnt], true);
                    LoadTexList[a_cnt] = null;
                    LoadTexList.RemoveAt(a_cnt);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// 死んでいるテクスチャを取り除く
    /// </summary
    public void TexNullRemove()
    {
        // Stepping the index back after RemoveAt makes the element that shifted into this slot get
        // checked too.
        for (int a_cnt = 0; a_cnt < LoadTexList.Count; a_cnt++)
        {
            if (LoadTexList[a_cnt] == null)
            {
                LoadTexList.RemoveAt(a_cnt);
                a_cnt--;
            }
        }
    }
    /// <summary>
    /// スプライトをすべて解放する
    /// </summary
    public void RemoveSprite()
    {
        cGameMgr.Instance.DestroySprite (LoadSpriteList);
    }

    /// <summary>
    /// Base materials must exist before any Create_* call indexes BaseMaterial.
    /// </summary>
    void Awake(){
        CreateBaseMat();
    }
    /// <summary>
    /// Textures, then materials, then body colours. Each parser appends without clearing its list,
    /// so a second call adds duplicate rows and the searches keep returning the earlier ones.
    /// </summary>
    public void LoadTbl()
    {
        OpenTexTbl();
        OpenMatTbl();
        OpenBodyColor();
    }

    /// <summary>
    /// BaseMaterial index a holds a material made from BaseShader[a]. Calling this again appends a
    /// second set after the first, and the ShaderType indexes keep pointing at the first set.
    /// </summary>
    public void CreateBaseMat(){
        for (int a = 0; a < BaseShader.Count;a++ ){
    		Material mat =new Material(BaseShader[a]); 
            mat.hideFlags=HideFlags.None;
            BaseMaterial.Add(mat);
        }
    }
    /// <summary>
    /// Linear exact-name search returning the first match, or null.
    /// </summary>
    public Material GetMaterial(string mat_name ){
        for (int a = 0; a<OrgMatList.Count;a++ ){
            if (OrgMatList [a].name.CompareTo (mat_name) == 0) {
                return OrgMatList [a];
            }
        }
        return null;
    }
	/// <summary>
	/// Returns any material already cached under mat_name unchanged, so every later argument is
	/// ignored for repeated names. Otherwise it clones BaseMaterial[0] (the Lux base), configures
	/// blend and culling, attaches textures looked up through the texture table, and caches the
	/// result in OrgMatList.
	/// </summary>
	public Material Create_Lux_StandardSpecular(string mat_name , Lux_BlendMode mode,LuxCullingMode cull , string main_tex , Color main_color, 
    string emission_tex , Color emission_color ,Color spe_color,float smoothess, string norm_map, float norm_pow,FilterMode fil=FilterMode.Bilinear,TextureWrapMode warp=TextureWrapMode.Clamp
    ){
        Material mat = GetMaterial(mat_name);

        if (mat != null)
        {
            return mat;
        }
        
	    mat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(BaseMaterial[(int)MaterialMgr.ShaderType.Lux]);
        mat.name = mat_name;

		// Blend setup must come first: it disables _NORMALMAP and enables _EMISSION. The normal
		// map keyword is re-enabled below only when a normal texture exists.
		SetupLuxMaterial(mat , mode);
		SetupLuxMaterial(mat ,cull);
        //テクスチャ
        Texture2D org_tex = LoadTex(main_tex, fil, warp, true);
        Texture2D emission_t = LoadTex(emission_tex, fil, warp, true);
        Texture2D norm_t = LoadNormTex(norm_map);
        // A missing main or emission texture leaves whatever the cloned base material had in that
        // slot. The colours are still written.
        if (org_tex != null)
        {
            mat.SetTexture(Define.Shader_MainTex, org_tex);
        }
        mat.SetColor(Define.Shader_Color,main_color);
        if (emission_t != null)
        {
            mat.SetTexture(Define.Shader_EmissionMap, emission_t);
        }
        mat.SetColor(Define.Shader_EmissionColor, emission_color);
        mat.SetColor(Define.Shader_SpeColor, spe_color);
        mat.SetFloat(Define.Shader_Glossiness,smoothess);
        // The bump scale is written only together with a normal map, so norm_pow has no effect
        // when norm_map is null or unknown.
        if (norm_t != null)
        {
            mat.SetTexture(Define.Shader_BumpMap, norm_t);
            mat.SetFloat(Define.Shader_BumpScale, norm_pow);
            mat.EnableKeyword("_NORMALMAP");
        }
        
        OrgMatList.Add(mat);
        return mat;
    }
    public Material SearchCreateMat(string mat_name){
        // Unknown names log an error and return null. Known names use the default Bilinear filter
        // and Clamp wrap, which LoadTex replaces with table values when the texture has a table
        // row.
        MatData mat_data = SearchMatData(mat_name);
        if (mat_data == null)
        {
            Debug.LogError("NoMat! "+mat_name);
            return null;
        }
        return Create_Lux_StandardSpecular(mat_name,mat_data.mLux_BlendMode,mat_data.mLuxCullingMode,
        mat_data.mTex,mat_data.mColor,mat_data.mEmiTex,mat_data.mEmiColor,mat_data.SpeColor,mat_data.Smooth,
        mat_data.mNormTex,mat_data.Norm
        );
    }


    /// <summary>
    /// Writes the matching Unity CullMode as a float to the cull property. A value outside the
    /// three cases leaves the property unchanged.
    /// </summary>
    public void SetupLuxMaterial(Material material, LuxCullingMode cull)
    {
		switch (cull) {
		case LuxCullingMode.Back:
			material.SetFloat(Define.Shader_Cull, (float)UnityEngine.Rendering.CullMode.Back);
			break;
		case LuxCullingMode.Front:
			material.SetFloat(Define.Shader_Cull, (float)UnityEngine.Rendering.CullMode.Front);
			break;
		case LuxCullingMode.Off:
			material.SetFloat(Define.Shader_Cull, (float)UnityEngine.Rendering.CullMode.Off);
			break;
		}
	}
		
    /// <summary>
    /// Stores the mode number in "_Mode", clears a fixed set of feature keywords and always turns
    /// emission on. It then sets blend factors, depth writing, alpha keywords and render queue per
    /// mode.
    /// </summary>
    void SetupLuxMaterial(Material material, Lux_BlendMode blendMode)
       {
            material.SetFloat("_Mode", (float)blendMode);
            
            material.DisableKeyword("_WETNESS_SIMPLE");
            material.DisableKeyword("_WETNESS_RIPPLES");
            material.DisableKeyword("_WETNESS_FLOW");
            material.DisableKeyword("_WETNESS_FULL");
   
            material.DisableKeyword("LOD_FADE_PERCENTAGE");
            material.DisableKeyword("LOD_FADE_CROSSFADE");
        
            material.DisableKeyword("_SNOW");

            material.DisableKeyword("LOD_FADE_CROSSFADE");
            material.DisableKeyword("GEOM_TYPE_MESH");
            material.DisableKeyword("_NORMALMAP");

            material.EnableKeyword("_EMISSION");
            
            // The opaque-style modes (Opaque, OpaqueStencil, Opaque2010) share one setup and
            // differ only in render queue. Fade and Transparent turn depth writing off.
            switch (blendMode)
            {
                case Lux_BlendMode.Opaque:
                    material.SetOverrideTag("RenderType", "");
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt(Define.Shader_ZWrite, 1);

                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");

                    // A render queue of -1 makes Unity use the queue declared by the shader.
                    material.renderQueue = -1;
                    break;
                case Lux_BlendMode.OpaqueCutout:
                    material.SetOverrideTag("RenderType", "TransparentCutout");
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt(Define.Shader_ZWrite, 1);

                    material.EnableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");

                    // The Opaque-prefixed blend modes keep the blend settings of their plain
                    // counterparts but get fixed lower queues (500, 600), so Unity draws them
                    // earlier.
                    material.renderQueue = 500;
                    break;
                case Lux_BlendMode.OpaqueFade:
                    material.SetOverrideTag("RenderType", "Transparent");
                    // SrcAlpha / OneMinusSrcAlpha is straight alpha blending: a pixel with alpha
                    // 0.25 contributes 25% of its colour and keeps 75% of what is behind it.
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt(Define.Shader_ZWrite, 0);

                    material.DisableKeyword("_ALPHATEST_ON");
                    material.EnableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");

                    material.renderQueue = 600;//不透明
                    break;
                case Lux_BlendMode.OpaqueTransparent:
                    material.SetOverrideTag("RenderType", "Transparent");
                    // One / OneMinusSrcAlpha expects colour already multiplied by alpha, which
                    // matches enabling _ALPHAPREMULTIPLY_ON.
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt(Define.Shader_ZWrite, 0);

                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.EnableKeyword("_ALPHAPREMULTIPLY_ON");

                    material.renderQueue = 600;
                    break;
                case Lux_BlendMode.OpaqueStencil:
                    material.SetOverrideTag("RenderType", "");
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt(Define.Shader_ZWrite, 1);

                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");

                    material.renderQueue = 1900;
                    break;
                case Lux_BlendMode.Opaque2010:
                    material.SetOverrideTag("RenderType", "");
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt(Define.Shader_ZWrite, 1);

                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");

                    material.renderQueue = 2010;
                    break;
                case Lux_BlendMode.Cutout:
                    material.SetOverrideTag("RenderType", "TransparentCutout");
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt(Define.Shader_ZWrite, 1);

                    material.EnableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");

                    material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.AlphaTest;//2450
                    break;
                case Lux_BlendMode.Fade:
                    material.SetOverrideTag("RenderType", "Transparent");
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt(Define.Shader_ZWrite, 0);

                    material.DisableKeyword("_ALPHATEST_ON");
                    material.EnableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");

                    material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                    break;
                case Lux_BlendMode.Transparent:
                    material.SetOverrideTag("RenderType", "Transparent");
                    material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt(Define.Shader_ZWrite, 0);

                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.EnableKeyword("_ALPHAPREMULTIPLY_ON");

                    material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                    break;
            }
        }
	/// <summary>
	/// 標準シェーダ
	/// </summary>
	public void Create_Standard(string mat_name , StanderdBlendMode mode , Texture main_tex , Color main_color,
	                                                 Texture  emission_tex , Color emission_color){
		// Index 1 is ShaderType.Standard, so BaseShader must have at least two entries.
		Material mat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(BaseMaterial[(int)MaterialMgr.ShaderType.Standard]);
		mat.name = mat_name;
		SetupMaterial (mat,mode);
        mat.SetTexture(Define.Shader_MainTex, main_tex);
        mat.SetColor(Define.Shader_Color,main_color);
        // The main texture and colour are written to both the base slots and the emission slots.
        mat.SetTexture(Define.Shader_EmissionMap, main_tex);
        mat.SetColor(Define.Shader_EmissionColor, main_color);
		OrgMatList.Add (mat);
	}
    	////標準シェーダー------------
	public static void SetupMaterial(Material material, StanderdBlendMode blendMode)
	{
        switch (blendMode)
		{
		case StanderdBlendMode.Opaque:
				material.SetOverrideTag("RenderType", "");
            	material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
            	material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
            	material.SetInt(Define.Shader_ZWrite, 1);
				material.DisableKeyword("_ALPHATEST_ON");
				material.DisableKeyword("_ALPHABLEND_ON");
				material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
				material.renderQueue = -1;
				break;
		case StanderdBlendMode.Cutout:
            	material.SetOverrideTag("RenderType", "TransparentCutout");
            	material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
            	material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
            	material.SetInt(Define.Shader_ZWrite, 1);
				material.EnableKeyword("_ALPHATEST_ON");
				material.DisableKeyword("_ALPHABLEND_ON");
				material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
				material.renderQueue = 2450;
				break;
		case StanderdBlendMode.Fade:
            	material.SetOverrideTag("RenderType", "Transparent");
            	material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            	material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            	material.SetInt(Define.Shader_ZWrite, 0);
				material.DisableKeyword("_ALPHATEST_ON");
				material.EnableKeyword("_ALPHABLEND_ON");
				material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
				material.renderQueue = 3001;
				break;
		case StanderdBlendMode.Transparent:
            	material.SetOverrideTag("RenderType", "Transparent");
            	material.SetInt(Define.Shader_SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
            	material.SetInt(Define.Shader_DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            	material.SetInt(Define.Shader_ZWrite, 0);
				material.DisableKeyword("_ALPHATEST_ON");
				material.DisableKeyword("_ALPHABLEND_ON");
				material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
				material.renderQueue = 3001;
				break;
		}
	}

    /// <summary>
    /// マテリアルをすべて解放する
    /// </summary
    public void RemoveMat()
    {
        // Destroys every cached material, then clears the list, so GetMaterial finds nothing until
        // materials are created again.
        for (int a_cnt = 0; a_cnt < OrgMatList.Count; a_cnt++)
        {
            if (OrgMatList[a_cnt] != null)
            {
                Material.DestroyImmediate(OrgMatList[a_cnt]);  
                OrgMatList[a_cnt] = null;
            }
        }
        OrgMatList.Clear();
    }

    /// <summary>
    /// テクスチャesv
    /// </summary>
    public void OpenTexTbl()
    {
        string text=cGameMgr.Instance.Loader.LoadString("tex_tbl","tex_tbl");
        string []text_sp=cGameMgr.Instance.ReadTblLine(text);

        int count_line=-1;

        for (int i=0;i<text_sp.Length;i++)
        { 
            if (text_sp[i].Contains("Count:"))
            {
                count_line=i;
                break;
            }
        }

        // With no "Count:" line the table is left unchanged and no error is raised.
        if (count_line!=-1)  
        {
            int max_count=int.Parse(cGameMgr.Instance.ReadTbl(text_sp[count_line])[1]);

            // A count larger than the remaining lines makes the index run past the array and
            // throw.
            for (int i=0;i<max_count;i++)
            {
                string []data=cGameMgr.Instance.ReadTbl(text_sp[count_line+1+i]);
                TexTblData tex_data=new TexTblData();
                tex_data.Read(data);
        
                mTexTbl.Add(tex_data);
            }
        }
    }
    /// <summary>
    /// Exact-name search returning the first row, or null. LoadTex passes a lowercased name here.
    /// </summary>
    public TexTblData SearchTexTblData(string tex_name){

        for (int a = 0; a < mTexTbl.Count;a++ ){
            if (mTexTbl[a].name.CompareTo(tex_name) == 0) {
                return mTexTbl [a];
            }
        }
        return null;
    }
    public void OpenMatTbl()
    {
        // Uses the same "Count:" line layout as OpenTexTbl, but each row becomes a MatData of at
        // least twenty columns.
        string text=cGameMgr.Instance.Loader.LoadString("tex_tbl","mat_tbl");
        string []text_sp=cGameMgr.Instance.ReadTblLine(text);

        int count_line=-1;

        for (int i=0;i<text_sp.Length;i++)
        { 
            if (text_sp[i].Contains("Count:"))
            {
                count_line=i;
                break;
            }
        }

        if (count_line!=-1)  
        {
            int max_count=int.Parse(cGameMgr.Instance.ReadTbl(text_sp[count_line])[1]);

            for (int i=0;i<max_count;i++)
            {
                string []data=cGameMgr.Instance.ReadTbl(text_sp[count_line+1+i]);
                MatData mat_data=new MatData();
                mat_data.Read(data);
				
                mMatTbl.Add(mat_data);
            }
        }
    }
    /// <summary>
    /// Exact-name search returning the first row, or null, for SearchCreateMat.
    /// </summary>
    public MatData SearchMatData(string mat_name){

        for (int a = 0; a < mMatTbl.Count;a++ ){
            if (mMatTbl[a].name.CompareTo(mat_name) == 0) {
                return mMatTbl [a];
            }
        }
        return null;
    }

    /// <summary>
    /// 車体カラー
    /// </summary>
    public BodyColor SearchBodyColor(Define.eOrg org){
        // Returns the first entry whose Body equals org, or null when none matches.
        for (int a = 0; a < mBodyColor.Count;a++ ){
            if (mBodyColor[a].Body==org) {
                return mBodyColor [a];
            }
        }
        return null;
    }
    /// <summary>
    /// Reads blocks made of one body header line followed by data.MatNameCnt material lines. Each
    /// BodyColor is added once its last material line has been read.
    /// </summary>
    public void OpenBodyColor()
    {
        string text=cGameMgr.Instance.Loader.LoadString("tex_tbl","body_color");
        string []text_sp=cGameMgr.Instance.ReadTblLine(text);
        
        bool isBodyData=true;
        BodyColor data=null;
        int count_mat=0;
        for (int i=0;i<text_sp.Length;i++)
        {
            string []t=cGameMgr.Instance.ReadTbl(text_sp[i]);

            // Example: a header whose MatNameCnt is 2, then two material lines, adds one BodyColor
            // after the second material line; the next line starts a new header.
            if (isBodyData==true)
            {
                data=new BodyColor();
                data.ReadBody(t);

                isBodyData=false;
                count_mat=0;
                // A header on the final line has no material lines after it, so it is added at
                // once.
                if (i>=text_sp.Length-1)
                {
                    mBodyColor.Add(data);
                }
            }
            else
            {
                data.ReadMat(t);
                count_mat+=1;

                // The count is checked after ReadMat, so at least one line after each header is
                // always read as a material line, even when MatNameCnt is 0.
                if (count_mat>=data.MatNameCnt)
                {
                    isBodyData=true;
                    mBodyColor.Add(data);
                }

            }
        }
    }
}

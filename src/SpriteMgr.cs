/*
 * Loads a bundle of images stored as TextAssets and decodes each one into a bilinear Texture2D.
 * CreateMat then builds one material per texture from a base material, and the GetRand methods
 * hand out a random texture or material. Load must finish before CreateMat has anything to work
 * on. Remove passes both lists to the game manager for disposal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteMgr : ClassBase {
    public List<Texture2D> SpriteList = new List<Texture2D>();
    public List<Material> MatList = new List<Material>();
    public string AssetPath;

    public void Remove()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(SpriteList);
        SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(MatList);
    }

    public IEnumerator Load(string asset_path)
    {
        // A non-empty SpriteList means a load has already happened, so a second call does nothing
        // and AssetPath keeps its first value.
        if (SpriteList.Count > 0) {
            yield break;
        }

        AssetPath = asset_path;
        yield return StartCoroutine(SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAsync(asset_path, LoadComp));
    }

    public void LoadComp(AssetBundleRequest load_data)
    {
        if (load_data == null) {
            Debug.LogError("SpriteMgr LoadComp Err!!");
            return;
        }

        for (int i = 0; i < load_data.allAssets.Length; ++i) {
            TextAsset ta = load_data.allAssets[i] as TextAsset;

            if (ta != null) {
                // The 1x1 size is only a starting size, because LoadImage resizes the texture to
                // fit the decoded image.
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(ta.bytes);
                tex.filterMode = FilterMode.Bilinear;
                
                SpriteList.Add(tex);

                // Once its bytes are decoded the TextAsset is no longer needed, so it is
                // destroyed, and the true argument allows the asset itself to be destroyed.
                MonoBehaviour.DestroyImmediate(ta, true);
                ta = null;
            } else {
                Debug.LogError("LoadErr!!" + load_data.allAssets[i].name);
            }
        }
    }

    public void CreateMat(Material base_mat)
    {
        for (int i = 0; i < SpriteList.Count; ++i) {
            Material mat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(base_mat);
            mat.SetTexture(Define.Shader_MainTex, SpriteList[i]);
            MatList.Add(mat);
        }
    }

    public Texture2D GetRandTex()
    {
        // The int overload of Random.Range excludes the maximum, so with 3 textures rnd is 0, 1 or
        // 2, while an empty list gives 0 and the indexer throws.
        int rnd = UnityEngine.Random.Range(0, SpriteList.Count);
        return SpriteList[rnd];
    }

    public Material GetRandMat()
    {
        int rnd = UnityEngine.Random.Range(0, MatList.Count);
        return MatList[rnd];
    }

}

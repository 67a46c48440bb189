/*
 * Drives a full-screen fade image and a loading indicator from three cInter values. FadeUpdate
 * advances whichever value is not stopped. FadeAlpha goes to the fade material and switches the
 * image on or off, and LoadingAlpha becomes the alpha of both loading sprites. The fade sprite can
 * come from an asset bundle or be reset to BKSprite, and IsABLoad marks a loaded sprite so it is
 * destroyed when replaced or on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フェードオブジェクト
/// </summary>
public class FadeEntity : ClassBase
{
    //フェード
    public Sprite BKSprite;
    public SpriteRenderer FadeImg;
    public Material FadeMat;

    public cInter FadeAlpha = new cInter();

    //フェード（色移動）
    public cInter FadeColor = new cInter();

    //ローディング
    public GameObject LoadingObject;
    public UI2DSprite LoadingSprite;
    public UI2DSprite LoadingFontSprite;

    /// <summary>
    /// カメラ
    /// </summary>
    public Camera mCamera;

    /// <summary>
    /// True only while FadeImg shows a sprite made by the loader, which this class must destroy;
    /// BKSprite is never assigned while it is true.
    /// </summary>
    private bool IsABLoad;

    cInter LoadingAlpha = new cInter();
    /// <summary>
    /// ローディング表示
    /// </summary>
    public void ShowLoading()
    {
        // Only restarts LoadingAlpha; FadeUpdate copies its value into both sprites on each call
        // until it stops.
        LoadingAlpha.Set(cInter.eInter.eSub, 1f, 1f);
    }
    /// <summary>
    /// ローディング終了
    /// </summary>
    public void HideLoading()
    {
        LoadingAlpha.Set(cInter.eInter.eSub, 0, 1f);
    }
    Color loading_col = Color.white;
    /// <summary>
    /// 破壊
    /// </summary>
    void OnDestroy()
    {
        if (IsABLoad)
            DestroyImmediate(FadeImg.sprite);
    }
    /// <summary>
    /// フェード中か
    /// </summary>
    /// <returns>フェードアルファが0より大きい場合はTrue</returns>
    public bool IsFade()
    {
        return FadeAlpha.Get() > 0f;
    }


    public bool IsFadeStop()
    {
        return FadeAlpha.IsStop();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        FadeAlpha.Set(cInter.eInter.eFlat, 1f, 1f, 0f);
        // Pushes the start value at once so the material matches before the first FadeUpdate.
        FadeImg.material.SetFloat(Define.Shader_Per, FadeAlpha.Get());

        FadeColor.Set(0f);

        LoadingAlpha.Set(0f);
        loading_col.a = LoadingAlpha.Get();
        LoadingSprite.color = loading_col;
        LoadingFontSprite.color = loading_col;
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="t">ミリ秒</param>
    public void FadeUpdate(float t)
    {
        if (!FadeAlpha.IsStop()) {
            FadeAlpha.UpDate(t);

            UpdateFadeAlpha();

        }

        if (!FadeColor.IsStop())
        {
            FadeColor.UpDate(t);
        }

        if (!LoadingAlpha.IsStop())
        {
            LoadingAlpha.UpDate(t);
            loading_col.a = LoadingAlpha.Get();
            LoadingSprite.color = loading_col;
            LoadingFontSprite.color = loading_col;

        }
        // Checked outside the block above so the spinner keeps turning after LoadingAlpha stops,
        // as long as the sprites stay visible; each call turns it -30 times the manager's
        // MgrUpdate degrees about Z.
        if (loading_col.a > 0f)
        {

            LoadingSprite.transform.Rotate(0f, 0f, -30f * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
        }
    }

    
    /// <summary>
    /// Searches the stage table for sprite_name's bundle; a match whose load fails lets the search
    /// continue, and when nothing loads BKSprite is restored.
    /// </summary>
    public void ChangeSprite( string sprite_name)
    {
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mStageTblMgr.FadeImageList != null) {
            for (int i=0; i<SingletonMonoBehaviour<cGameMgr>.Instance.mStageTblMgr.FadeImageList.Length; i++) {
                if (sprite_name.CompareTo(SingletonMonoBehaviour<cGameMgr>.Instance.mStageTblMgr.FadeImageList[i].res_name) == 0) {
                    if (ChangeSprite(SingletonMonoBehaviour<cGameMgr>.Instance.mStageTblMgr.FadeImageList[i].ab, sprite_name)) {
                        return;
                    }
                }
            }
        }

        SetBKSprite();
    }
    private string load_sprite_name;
    public System.Collections.IEnumerator _ChangeSprite(string ab, string sprite_name) {

        // Only one pending name is kept, so a second call before LoadComp runs changes which asset
        // LoadComp looks for.
        load_sprite_name = sprite_name;

        yield return StartCoroutine(SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAsync(ab, LoadComp));

    }
    public void LoadComp(AssetBundleRequest load_data) {
        if (load_data == null) {
            Debug.LogError("Fade LoadComp Err!!");
            return;
        }
        for (int i=0; i<load_data.allAssets.Length; i++) {

            if (load_data.allAssets[i].name.CompareTo(load_sprite_name) == 0) {
                TextAsset ta = load_data.allAssets[i] as TextAsset;
                if (ta != null) {
                    // The matching asset must be a TextAsset, from which the loader builds the
                    // sprite.
                    Sprite s = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(ta, FilterMode.Bilinear);
                    IsABLoad = true;
                    FadeImg.sprite = s;
                    FadeColor.Set(1f);
                    return;
                }
                else {
                    Debug.LogError("No ABData!!");
                }
            }
        }
    }

    /// <summary>
    /// スプライト変更
    /// </summary>
    /// <param name="sprite_name">リソース名</param>
    public bool ChangeSprite(string ab, string sprite_name)
    {
        bool result = false;
        Sprite sp = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(ab, sprite_name, FilterMode.Bilinear);

        if (sp != null)
        {
            if (IsABLoad)
                DestroyImmediate(FadeImg.sprite);
            IsABLoad = true;
            FadeImg.sprite = sp;
            result = true;
        }
        // FadeColor is reset to 1 whether or not the load succeeded, so only the return value
        // tells the caller.
        FadeColor.Set(1f);
        return result;
    }

    /// <summary>
    /// 初期化スプライト
    /// </summary>
    public void SetBKSprite()
    {
        // Destroys only a loaded sprite and clears the flag before assigning BKSprite, so the
        // default asset is never destroyed later.
        if (IsABLoad)
            DestroyImmediate(FadeImg.sprite);

        IsABLoad = false;

        FadeImg.sprite = BKSprite;
        FadeColor.Set(1f);
    }
    /// <summary>
    /// フェードアルファ変更
    /// </summary>
    public void UpdateFadeAlpha()
    {
        FadeImg.material.SetFloat(Define.Shader_Per, FadeAlpha.Get());
        // The image is deactivated while the fade alpha is 0 or below.
        FadeImg.gameObject.SetActive(FadeAlpha.Get() > 0f);

        SingletonMonoBehaviour<cGameMgr>.Instance.FrontCamChk = true;

    }
    /// <summary>
    /// エフェクトカメラを使用してるか
    /// </summary>
    /// <returns></returns>
    public bool IsCam() {
        // True while either the fade image or the loading sprites are visible.
        return FadeAlpha.Get() > 0f || loading_col.a > 0f;
    }

}

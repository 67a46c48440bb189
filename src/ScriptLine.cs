/*
 * Plays one comic script made of panels (Koma) under ComicTree, with a camera position
 * (ComicTree's local position) and a zoom (ZoomTree's x/y scale) that can move over time.
 * CreateComic makes sc.KomaCnt inactive panels into sc.KomaList, StartScript activates the object
 * and resets the playback state, UpdateScript forwards elapsed time to sc and moves the camera and
 * zoom tweens, End hides the object, and DestroyComic tears the panels down. The many Set methods
 * find a panel by number through GetKoma and pass the call on to it, doing nothing when the number
 * is out of range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScriptLine : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned once per panel in CreateComic.
    /// </summary>
    public Koma Koma_Prefab;

    public GameObject ZoomTree;
    public GameObject ComicTree;
    /// <summary>
    /// Added to each panel's draw depth in SetComic, on top of the base of 20 plus the panel
    /// number.
    /// </summary>
    public int KomaOffsetDepth;

    /// <summary>
    /// Camera position tween; its value is written to ComicTree's local position.
    /// </summary>
    private cInter3D EyePos = new cInter3D();
    /// <summary>
    /// Zoom tween; its single value scales ZoomTree in both x and y.
    /// </summary>
    private cInter Zoom = new cInter();

    /// <summary>
    /// Reused scale vector; z stays at its initial 1 because only x and y are ever written.
    /// </summary>
    private Vector3 zoom = Vector3.one;

    public bool IsStart;
    public bool IsEnd;

    public int PutScliptNo = -1;

    /// <summary>
    /// Holds KomaList, SpriteList, KomaCnt and ScriptNo; GetKoma, CreateComic, HideAllComic and
    /// DestroyComic use it without a null check, so it must be assigned before them.
    /// </summary>
    public ComicScript sc; 

    public bool IsSkip;

    public float WaitTime;
    public bool WaitSkipFlg;

    public int Play_FVT = -1;

    public float mTimeLine;

    public bool PlaySEFlg;
    public AudioPlayer ChkAudioPlayer;

    public int BtnGotoNo = -1;

    public ScriptLine EndWaitScript;

    public int ScPoint;

    public void AddPoint(int point)
    {
        ScPoint += point;
    }
    public void StartScript()
    {
        gameObject.SetActive(true);

        IsStart = true;
        IsEnd = false;
        IsSkip = false;

        PutScliptNo = 0;
        Play_FVT = -1;

        WaitTime = 0;
        WaitSkipFlg = false;
        PlaySEFlg = false;

        // Zoom jumps straight back to 1, and the two update calls below push zoom and camera
        // position to the transforms so the first frame is already right.
        Zoom.Set(1);

        BtnGotoNo = -1;

        ScPoint = 0;

        UpdateZoom();
        UpdateEyePos();
    }

    public void End()
    {
        IsEnd = true;
        gameObject.SetActive(false);
    }

    public void UpdateScript(float t)
    {
        // Runs only between StartScript and End.
        if (IsStart==false) return;
        if (IsEnd == true) return;

        if (sc != null)
        {
            sc.UpdateScript(t);
        }

        //カメラアニメ
        if (EyePos.IsStop() == false)
        {
            // The transforms are only rewritten while a tween still reports that it is running.
            EyePos.UpDate(t);
            UpdateEyePos();
        }
        if (Zoom.IsStop() == false)
        {
            Zoom.UpDate(t);
            UpdateZoom();
        }
    }

    //コマカメラ移動
	private void UpdateEyePos()
	{
        ComicTree.transform.localPosition = EyePos.Get();
	}
    public void SetEyePos(Vector3 pos, float t, cInter.eInter inter)
    {
        // Starts a tween to pos over t with interpolation type inter, then applies the current
        // value right away.
        EyePos.Set(inter,pos, t);
        UpdateEyePos();
    }
    //コマカメラズーム
    private void UpdateZoom()
    { 
        zoom.x = Zoom.Get();
        zoom.y = Zoom.Get();

        ZoomTree.transform.localScale = zoom ;

    }
    public void SetZoom(float z,float t, cInter.eInter inter)
    {
        Zoom.Set(inter,z, t);
        UpdateZoom();
    }

    public void SetSceneTx(int koma_no, float w, float h)
    {
        // Both sizes negative means the panel copies its texture with TexCopy instead of taking
        // the scene texture.
        if (w<0 && h<0)
        {
            Koma k = GetKoma(koma_no);
            if (k != null)
            {
                k.TexCopy();
            }
            return;
        }

        // 1280x720 and 1920x1080 both end up as 1920x1080; any other size is used as given and
        // truncated to int, e.g. 800.7 becomes 800.
        if (w == 1280 && h == 720 || w == 1920 && h == 1080)
        {
            //ハイエンド対策
            w = 1920;
            h = 1080;
        }

        Koma kk = GetKoma(koma_no);
        if (kk != null)
        {
            kk.Set(cGameMgr.Instance.GetSceneTex());
            kk.Tex.width = (int)w;
            kk.Tex.height = (int)h;

            kk.transform.localScale = Vector3.one;

            if (kk.Tex != null)
            {
                // Scene-texture panels get depth 20 plus the panel number, e.g. panel 3 gets 23,
                // without KomaOffsetDepth.
                kk.Tex.depth = 20 + koma_no;
            }
        }
    }
    public void SetComic(int koma_no, int image_no)
    {
        //画像設定
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            // A negative image number releases the panel's image and returns before the depth is
            // set.
            if (image_no < 0)
            {
                k.ReleaseImg();
                return;
            }


            k.Set(sc.SpriteList[image_no].texture);
        }

        //コマの深度を決める
        if (k != null && k.Tex != null)
        {
            // E.g. KomaOffsetDepth 10 and panel 2 give depth 32, so later panels draw above
            // earlier ones.
            k.Tex.depth = KomaOffsetDepth + 20 + koma_no;
        }


    }

    public void SetComicPos(int koma_no, float x, float y, float t, cInter.eInter inter)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetPos(x, y,t,inter);
        }
    }
    public void SetComicAlpha(int koma_no, float from_alpha, float to_alpha, float t, cInter.eInter inter)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetAlpha(from_alpha,to_alpha, t, inter);
        }        
    }

    public void SetComicScale(int koma_no, float to_x, float to_y, float t, cInter.eInter inter)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetScale( to_x, to_y, t, inter);
        }
    }

    public void SetNoTimeScale(int koma_no,bool flg)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetNoTimeScale(flg);
        }
    }

    public void SetLight(int koma_no, bool flg)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetLight(flg);
        }
    }
    public void SetLightOver(int koma_no, bool flg)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetLightOver(flg);
        }
    }
    public void SetComicParticle(int koma_no, bool flg)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetComicParticle( flg);
        }
    }

    public void SetComicShake(int koma_no, bool flg)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetShake(flg);
        }
    }

    public void SetComicKakapo(int koma_no, bool flg)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            k.SetKalapo(flg);
        }
    }

    public bool ChkKomaAnime(int koma_no)
    {
        Koma k = GetKoma(koma_no);
        if (k != null)
        {
            // True only when both scale tweens have stopped; position and alpha are not checked,
            // and a missing panel gives false.
            if (k.Scale_x.IsStop() == true && k.Scale_y.IsStop() == true)
            {
                return true;
            }
        }
        return false;
    }

    public void HideAllComic()
    {
        for (int i = 0; i < sc.KomaList.Count; i++)
        {
            sc.KomaList[i].gameObject.SetActive(false);
        }
    }

    public Koma GetKoma(int koma_no)
    {
        // Out-of-range numbers log the script number and the index and return null, which the
        // panel setters treat as a no-op.
        if( koma_no<0 || koma_no>=sc.KomaList.Count )
        {
            Debug.LogError(sc.ScriptNo+" GetKoma!! "+koma_no);
            return null;
        }
        return sc.KomaList[koma_no];
    }

    public void CreateComic(ComicMgr p)
    {
        //セットされたコマを作成
        for (int i = 0; i < sc.KomaCnt; i++)
        {
            //コマを作成
            Koma k = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Koma>(Koma_Prefab);
            // Each panel goes under ComicTree, takes its list position as Index and stays inactive
            // until it is shown.
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ComicTree.transform, k.transform);
            k.Index = i;
            k.gameObject.SetActive(false);
            sc.KomaList.Add(k);

        }
    }

    public void DestroyComic()
    {
        // sc.Remove runs before the panels are released and destroyed; the list is cleared
        // afterwards so GetKoma then finds no panels.
        sc.Remove();
        for (int i = 0; i<sc.KomaList.Count; i++)
        {
            sc.KomaList[i].Release();
            DestroyImmediate(sc.KomaList[i].gameObject);
        }
        sc.KomaList.Clear();
    }
}

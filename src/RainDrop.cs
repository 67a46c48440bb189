/*
 * Drives one raindrop on a window. Show resets its lifetime, scale and child sprites, and
 * UpdateRainDrop counts the lifetime down, fades the sprites as the remaining fraction shrinks,
 * and moves them. Speeds are rerolled from ParentMgr's ranges once per ParentMgr.DropInterValTime.
 * A trigger contact reports the drop to ParentMgr.Hit.
 */
using System;
using UnityEngine;

public class RainDrop : MonoBehaviour
{
    //--------------------------------------------------------
    public WindowRainMgr ParentMgr;
    public SpriteRenderer[] Child;
    public float ActiveTime;//雨のアクティブ時間、ゼロになったら非表示

    private float BaseActiveTime = 3.0f;//表示時間

    private float BaseDistParam = 160.0f;

    public float InterValTime;//間引き機能

    private float ActivePer = 1.0f;//雨の表示割合（フェードアウト）

    //--------------------------------------------------------

    Color Col = new Color(0.25f, 0.25f, 0.25f, 1.0f);

    private float SpeedY;
    private float SpeedX;

    //--------------------------------------------------------------
    public void Show(float active_time, float speed_y, float sc)
    {
        transform.localScale = new Vector3( sc, sc, sc);

        SpeedY = speed_y;

        BaseActiveTime = active_time;//表示時間
        ActiveTime = active_time;//可視時間
        ActivePer = 1.0f;//雨の表示割合（フェードアウト）

        gameObject.SetActive(true);

        for (int i = 0; i < Child.Length; i++)
        {

            Child[i].material.SetColor("_Color", Col);
            Child[i].material.SetFloat("_BumpAmt", BaseDistParam);
            // Scatters each child within ±3 local units and steps it back 0.1 in z per index, so
            // child 2 sits at z = -0.2 and no two sprites share a depth.
            Child[i].transform.localPosition = new Vector3(
                UnityEngine.Random.Range(-3.0f, 3.0f),
                UnityEngine.Random.Range(-3.0f, 3.0f),
                i * -0.1f);

            Child[i].transform.localScale = new Vector3(
                UnityEngine.Random.Range(0.8f, 1.2f),
                UnityEngine.Random.Range(0.8f, 1.2f),
                1.0f);
        }
    }

    //--------------------------------------------------------------
    private void UpdateRainDrop(float update_time)
    {
        //雨の寿命判定
        if (ActiveTime > 0.0f)
        {
            // Lifetime counts down with cGameMgr.Instance.DeltaTime, while the movement in
            // UpdateTrans uses Time.deltaTime.
            ActiveTime -= cGameMgr.Instance.DeltaTime;
            if (ActiveTime <= 0.0f)
            {
                gameObject.SetActive(false);//雨を消す
                return;
            }
        }

        // Gives the fraction of life left, used as both alpha and distortion scale: with
        // BaseActiveTime 3 and ActiveTime 1.5 it is 0.5, giving alpha 0.5 and _BumpAmt 80.
        ActivePer = ActiveTime / BaseActiveTime;

        InterValTime += cGameMgr.Instance.DeltaTime;

        if (InterValTime >= ParentMgr.DropInterValTime)
        {
            InterValUpdate();
        }
        UpdateTrans();
    }

    //--------------------------------------------------------------
    //一定間隔ごとに更新する計算（負荷削減用）
    private void InterValUpdate()
    {
        // Subtracting instead of zeroing keeps the overshoot: with an interval of 0.1 and 0.13
        // accumulated, 0.03 carries into the next interval.
        InterValTime -= ParentMgr.DropInterValTime;

        SpeedY = UnityEngine.Random.Range(ParentMgr.SpeedMinY, ParentMgr.SpeedMaxY);
        // Horizontal speed is a multiple of the vertical one, so faster drops drift further
        // sideways; SpeedX stays 0 until the first interval update.
        SpeedX = UnityEngine.Random.Range(ParentMgr.SpeedMinX, ParentMgr.SpeedMaxX) * SpeedY;
    }

    //--------------------------------------------------------------
    private void UpdateTrans()
    {
        Col.a = ActivePer;

        for (int i = 0; i < Child.Length; i++)
        {
            Child[i].material.SetColor("_Color", Col);
            Child[i].material.SetFloat("_BumpAmt", BaseDistParam * ActivePer);

            //------------------------------
            //奥行きのある雨を動かす（＾＾）
            Child[i].transform.localPosition -= transform.up * SpeedY * Time.deltaTime;
            //------------------------------
        }
        //窓に描画するから、上を見ながらy軸移動が自然

        transform.localPosition += transform.right * SpeedX * Time.deltaTime;
        transform.localPosition -= transform.up * SpeedY * Time.deltaTime;
    }
    //--------------------------------------------------------------
    private void OnTriggerEnter(Collider other)
    {
        ParentMgr.Hit(gameObject);
    }
    //--------------------------------------------------------------
}

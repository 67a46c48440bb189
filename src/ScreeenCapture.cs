/*
 * Gathers ScreenCaptureChk components sorted by camera depth and writes a PNG screenshot when
 * IsCap is set. Every enabled check camera calls Take from its post-render step, and Take returns
 * if any enabled camera in the list is deeper, so the capture comes from the last camera to
 * render. The file name is built from the current time under the ScreenShot folder of the app
 * path.
 */
using UnityEngine;
using System.Collections.Generic;

//スクリーンショット取るためのスプライト 
//インスペクタの設定用

public class ScreeenCapture : MonoBehaviour
{
    public List<ScreenCaptureChk> CapList = new List<ScreenCaptureChk>();

    public  string   FileName;
    public  string   Date;                    //次のファイル保存用の日にち 2015/11/29 : 00-00-00

    public  bool     IsCap;

    public void AddCapChk(ScreenCaptureChk p)
    {
        // Drops destroyed or null entries first, stepping i back so the element shifted into slot
        // i is checked.
        for (int i = 0; i < CapList.Count; i++)
        {
            if(CapList[i]==null)
            {
                CapList.RemoveAt(i);
                i--;
            }
        }
        CapList.Add(p);
        CapList.Sort(CamDepthSort);
    }

    int CamDepthSort(ScreenCaptureChk cam1, ScreenCaptureChk cam2)
    {
        if (cam1.ChkCam.depth > cam2.ChkCam.depth)
        {
            return (1);
        }
        else
        if (cam1.ChkCam.depth < cam2.ChkCam.depth)
        {
            return (-1);
        }
        return (0);
    }
            



    //.pngが需要が多いと思うので勝手に.pngをいれる仕様
    //2017-11-26 やさしめに修正
    Texture2D _tex;
    byte[] _bytes;
    public void Take(ScreenCaptureChk cap)
    {
        for (int i = 0; i < CapList.Count; i++)
        {
            if (CapList[i] != null)
            {
                if (CapList[i].ChkCam.enabled)
                {
                    if (CapList[i].ChkCam.depth > cap.ChkCam.depth)
                    {
                        return;
                    }
                }
            }
        }
        // Cleared before the attempt, so one request writes at most one file and a failure is not
        // retried.
        IsCap = false;
        try
        {
            Date = System.DateTime.Now + "";
            // The culture-formatted time string may contain slashes and colons, which cannot
            // appear in a file name.
            Date = Date.Replace("/", "-");
            Date = Date.Replace(":", "-");
            FileName = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/ScreenShot/" + Date + ".png";
            _tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            _tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            _tex.Apply();
            _bytes = _tex.EncodeToPNG();
            Destroy(_tex);
            _tex = null;
            System.IO.File.WriteAllBytes(FileName, _bytes);
            _bytes = null;
            Debug.Log("ScreenCapDepth:" + cap.ChkCam.depth+" " + FileName);
        }
        catch (System.Exception error)
        {
            Debug.LogError(error.Message);
        }
    }
}

/*
 * Sky helper for a camera that shows, hides and tints a black box mesh, and turns fog off only
 * while this camera renders, then restores the game manager's IsFog setting afterwards.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkyObjectCam : ClassBase {
    public MeshRenderer SkyBlackBox;

    public void ShowSkyBlackBox(bool flg)
    {
        SkyBlackBox.gameObject.SetActive(flg);
    }

    public void SetColor(Color col)
    {
        SkyBlackBox.material.SetColor(Define.Shader_Color, col);
    }

    private void OnPreRender()
    {
        RenderSettings.fog = false;
    }

    private void OnPostRender()
    {
        RenderSettings.fog = SingletonMonoBehaviour<cGameMgr>.Instance.IsFog;
    }


}

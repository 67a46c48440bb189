/*
 * Renders this camera into a screen-sized texture that first receives the main camera's color
 * image, then copies the result into colortex. Fog density is set to the long value during this
 * render and restored after.
 */
using UnityEngine;

public class StaffrollCam : MonoBehaviour
{
    public Camera mCam;

    public RenderTexture m_StaffCamTex;

    public RenderTexture colortex;

    public void Create(RenderTexture last_tex,RenderTexture main_cam_depth)
    {
        colortex = last_tex;

        // The texture is rebuilt only when missing or when the screen size has changed.
        if (m_StaffCamTex == null || m_StaffCamTex.width != Screen.width || m_StaffCamTex.height != Screen.height)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_StaffCamTex);
            m_StaffCamTex = SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
            m_StaffCamTex.Create();

        }
        mCam.SetTargetBuffers(m_StaffCamTex.colorBuffer, m_StaffCamTex.depthBuffer);

    }
    public void Remove()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_StaffCamTex);
    }

    void OnPreRender()
    {
        // Without a target from Create the camera renders with no copying.
        if (colortex == null)
        {
            return;
        }
        RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.LongFogDensity;

        Graphics.SetRenderTarget(m_StaffCamTex);
        GL.Clear(true, true, Color.black);
        Graphics.Blit(SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.m_colorTex, m_StaffCamTex);

    }
    void OnPostRender()
    {
        // Fog density is restored only when fog is on, and this happens even without a target.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog)
        {
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
        }


        if (colortex == null)
        {
            return;
        }
        Graphics.Blit(m_StaffCamTex, colortex);
    }
}

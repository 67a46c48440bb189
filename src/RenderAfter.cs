/*
 * Renders this camera into its own color buffer while sharing first_cam's depth buffer. After
 * rendering, it draws that buffer to the screen through m_cutOffMat and clears both buffers.
 * Create must run after first_cam has made its textures and before this camera renders.
 */
using UnityEngine;

public class RenderAfter : MonoBehaviour {
  public RenderDepthBuffer first_cam;

  public RenderTexture m_firstColorTex = null;
  public RenderTexture m_firstDepthTex = null;
  RenderTexture m_renderBuffer = null;

  public Material m_postRenderMat = null;
  public Material m_cutOffMat = null;

  public void Create()
  {
    Camera cam = GetComponent<Camera>();
    m_firstColorTex = first_cam.m_colorTex;
    m_firstDepthTex = first_cam.m_depthTex;

    m_renderBuffer = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
    m_renderBuffer.Create();

    // Sharing first_cam's depth buffer makes this camera depth-test against what the first camera
    // already drew.
    cam.SetTargetBuffers( m_renderBuffer.colorBuffer, m_firstDepthTex.depthBuffer);
  }

  void OnPostRender()
  {
    Graphics.SetRenderTarget( null); // フレームバッファ.
    GL.Clear( true, true, new Color( 0,0,0,0));
    Graphics.Blit( m_renderBuffer, m_cutOffMat, 0);

    // このフレームではもう使わないので消す.
    Graphics.SetRenderTarget( m_firstDepthTex);
    GL.Clear( true, true, new Color( 0,0,0,0));

    Graphics.SetRenderTarget( m_renderBuffer);
    GL.Clear( true, true, new Color( 0,0,0,0));
  }
}

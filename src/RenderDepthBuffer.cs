using UnityEngine;

/// <summary>
/// First camera of a two-pass setup: it draws into its own color texture and a depth texture, and
/// RenderAfter reuses that depth for its pass.
/// </summary>
public class RenderDepthBuffer : MonoBehaviour {
  public RenderTexture m_colorTex = null;
  public RenderTexture m_depthTex = null;

  /// <summary>
  /// The textures exist from Awake on, so RenderAfter.Create can take them afterwards.
  /// </summary>
  void Awake()
  {
    m_colorTex = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
    m_colorTex.Create();
    m_depthTex = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 24, RenderTextureFormat.Depth);
    m_depthTex.Create();

    GetComponent<Camera>().SetTargetBuffers( m_colorTex.colorBuffer, m_depthTex.depthBuffer);
  }

  void OnDestroy()
  {
    cGameMgr.Instance.DestroyTex( m_colorTex);
    cGameMgr.Instance.DestroyTex( m_depthTex);
    m_colorTex = null;
    m_depthTex = null;
  }
}

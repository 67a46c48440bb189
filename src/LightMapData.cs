/*
 * Records a renderer's lightmap index and lightmap scale-offset into a serialized struct on the
 * same object.
 */
using System;
using UnityEngine;

public class LightMapData : MonoBehaviour
{
	public void GetInfo()
	{
		this.m_RendererInfo.renderer = base.GetComponent<Renderer>();
		// Nothing is copied when the object has no Renderer, and the reference stays null.
		if (this.m_RendererInfo.renderer)
		{
			this.m_RendererInfo.lightmapIndex = this.m_RendererInfo.renderer.lightmapIndex;
			this.m_RendererInfo.lightmapOffsetScale = this.m_RendererInfo.renderer.lightmapScaleOffset;
		}
	}

	[SerializeField]
	public LightMapData.RendererInfo m_RendererInfo;

	[Serializable]
	public struct RendererInfo
	{
		public Renderer renderer;

		public int lightmapIndex;

		public Vector4 lightmapOffsetScale;
	}
}

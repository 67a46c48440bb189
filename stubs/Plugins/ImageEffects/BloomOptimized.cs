// Stand-in of Unity's Standard Assets image effect BloomOptimized (the project's modified copy, with Create and CustomOnRenderImage), written from the callers in src/.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
		public float threshold;
		public float intensity;
		public float blurSize;

		// Prepares the pass; nothing is rendered here, so there is nothing to prepare.
		public void Create() { }

		// The bloom pass from source into destination; with nothing rendered, the image goes through unchanged.
		public void CustomOnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination);
		}
	}
}

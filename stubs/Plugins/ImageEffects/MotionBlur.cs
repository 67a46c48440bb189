// Stand-in of Unity's Standard Assets image effect MotionBlur (the project's modified copy, with Create and CustomOnRenderImage), written from the callers in src/.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : MonoBehaviour
	{
		// Prepares the pass; nothing is rendered here, so there is nothing to prepare.
		public void Create() { }

		// The motion blur pass from source into destination; with nothing rendered, the image goes through unchanged.
		public void CustomOnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination);
		}
	}
}

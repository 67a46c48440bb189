// Stand-in of the Unity engine (UnityEngine.Graphics, GL, Gizmos), written from the callers in src/.
namespace UnityEngine
{
	// Nothing is drawn; what moves pixels between render textures (Blit, Clear) is done on the
	// holders' pixel buffers, without the material's shader.
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);
		public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest, mat, -1);

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			RenderTexture.active = dest;
			if (source != null) Texture.CopyPixels(source, RenderTexture.Target());
		}

		// onto the active render target
		public static void Blit(Texture source, Material mat, int pass) => Blit(source, RenderTexture.active, mat, pass);

		public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows) { }
	}

	public static class GL
	{
		// clears the active render target (colour only matters here)
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			if (clearColor) RenderTexture.Target().Fill(backgroundColor);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}

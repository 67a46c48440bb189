// Stand-in of the Unity engine (UnityEngine.Sprite), written from the callers in src/.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D m_Texture;

		Sprite() { }

		public Texture2D texture => m_Texture;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { m_Texture = texture };
		}

		// AssetBundle's .png entries asked for as a Sprite: the whole texture, pivot at the centre
		internal static Sprite FromTexture(Texture2D tex)
		{
			var s = Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			s.name = tex.name;
			return s;
		}
	}
}

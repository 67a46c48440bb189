// Stand-in of the Unity engine (UnityEngine.UI: Graphic, Image, RawImage, Text, Mask; UnityEngine.RectTransform), written from the callers in src/.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal Rect m_Rect = new Rect(0f, 0f, 0f, 0f);

		public Rect rect => m_Rect;

		// gives the object a RectTransform in place of its Transform (as Unity does for UI objects),
		// keeping its local values and place in the hierarchy
		internal static RectTransform Of(GameObject go)
		{
			Transform t = go.transform;
			if (t is RectTransform r) return r;
			var n = new RectTransform
			{
				m_LocalPosition = t.m_LocalPosition,
				m_LocalRotation = t.m_LocalRotation,
				m_LocalScale = t.m_LocalScale,
				m_Parent = t.m_Parent,
			};
			if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(t)] = n;
			foreach (var ch in t.m_Children)
			{
				ch.m_Parent = n;
				n.m_Children.Add(ch);
			}
			t.m_Children.Clear();
			t.m_Parent = null;
			go.ReplaceTransform(n);
			t.m_Destroyed = true;
			return n;
		}
	}
}

namespace UnityEngine.UI
{
	// UI graphics draw nothing here; they hold what the game sets.
	public abstract class Graphic : MonoBehaviour
	{
		internal Color m_Color = Color.white;

		public Color color { get => m_Color; set => m_Color = value; }

		public RectTransform rectTransform => RectTransform.Of(gameObject);

		// a UI object has a RectTransform, as Unity gives it when the component is added
		void Awake() => RectTransform.Of(gameObject);
	}

	public class Image : Graphic
	{
	}

	public class RawImage : Graphic
	{
		internal Texture m_Texture;

		public Texture texture { get => m_Texture; set => m_Texture = value; }
	}

	public class Text : Graphic
	{
		internal string m_Text = "";
		internal int m_FontSize = 14;

		public string text { get => m_Text; set => m_Text = value ?? ""; }

		// no font here: half the font size for each narrow (ASCII) character, the full size for others
		public float preferredWidth
		{
			get
			{
				float w = 0f, line = 0f;
				foreach (char c in m_Text)
				{
					if (c == '\n') { line = 0f; continue; }
					line += c < 0x80 ? m_FontSize * 0.5f : m_FontSize;
					if (line > w) w = line;
				}
				return w;
			}
		}
	}

	public class Mask : MonoBehaviour
	{
	}
}

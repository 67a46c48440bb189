// Stand-in of the Unity engine (UnityEngine.LayerMask), written from the callers in src/.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers; the project's own layer names (defined in its settings, which are
		// not here) get the free user slots 8..31 in the order they are first asked for.
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
		};
		static int s_Next = 8;

		public static int NameToLayer(string layerName)
		{
			lock (s_Layers)
			{
				if (layerName == null) return -1;
				if (s_Layers.TryGetValue(layerName, out int l)) return l;
				if (layerName.Length == 0 || s_Next > 31) return -1;
				s_Layers[layerName] = s_Next;
				return s_Next++;
			}
		}
	}
}

// Stand-in of the Unity engine (UnityEngine.TextMesh), written from the callers in src/.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
	}
}

// Stand-in of the Unity engine (UnityEngine.EventType), written from the callers in src/.
namespace UnityEngine
{
	public enum EventType
	{
		KeyUp = 5,
		Ignore = 11,
	}
}

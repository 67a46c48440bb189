// Stand-in of the Unity engine (UnityEngine.Event), written from the callers in src/.
namespace UnityEngine
{
	// The immediate-mode GUI event: the stand-in runs no GUI pass, so there is never a current one
	// (as in Unity outside OnGUI).
	public class Event
	{
		public static Event current => null;

		public EventType type => EventType.Ignore;
		public KeyCode keyCode => KeyCode.None;
	}
}

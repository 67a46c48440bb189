// Stand-in of the Unity engine (UnityEngine.Resolution), written from the callers in src/.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }

		public override string ToString() => width + " x " + height;
	}
}

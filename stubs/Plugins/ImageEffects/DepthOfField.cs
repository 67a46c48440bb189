// Stand-in of Unity's Standard Assets image effect DepthOfField, written from the callers in src/ (a field type only).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class DepthOfField : MonoBehaviour { }
}

// Stand-in of the Unity engine (UnityEngine.Coroutine), written from the callers in src/.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal object m_Wait;          // what the routine yielded last
		internal int m_WaitFrame;        // frame in which it yielded
		internal float m_WaitTime;       // scaled time at which a WaitForSeconds ends

		internal Coroutine() { }
	}
}

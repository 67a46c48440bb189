// Stand-in of the Unity engine (UnityEngine.ResourceRequest), written from the callers in src/.
using System;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		readonly string m_Path;
		readonly Type m_Type;
		Object m_Asset;

		internal ResourceRequest(string path, Type type) { m_Path = path; m_Type = type; }

		internal override void Finish() { m_Asset = Resources.Load(m_Path, m_Type); }

		public Object asset => m_Asset;
	}
}

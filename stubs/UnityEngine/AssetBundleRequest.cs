// Stand-in of the Unity engine (UnityEngine.AssetBundleRequest), written from the callers in src/.
using System;

namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		readonly Func<Object[]> m_Load;
		Object[] m_All;

		internal AssetBundleRequest(Func<Object[]> load) { m_Load = load; }

		internal override void Finish() { m_All = m_Load(); }

		public Object[] allAssets => m_All;
	}
}

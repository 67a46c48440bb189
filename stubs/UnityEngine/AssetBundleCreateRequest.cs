// Stand-in of the Unity engine (UnityEngine.AssetBundleCreateRequest), written from the callers in src/.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly string m_Path;
		AssetBundle m_Bundle;

		internal AssetBundleCreateRequest(string path) { m_Path = path; }

		internal override void Finish() { m_Bundle = AssetBundle.LoadFromFile(m_Path); }

		public AssetBundle assetBundle => m_Bundle;
	}
}

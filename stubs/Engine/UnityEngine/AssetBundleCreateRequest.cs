// Stands in for UnityEngine.AssetBundleCreateRequest: the result of AssetBundle.LoadFromFileAsync/LoadFromMemoryAsync.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle m_Bundle;

		internal AssetBundleCreateRequest(AssetBundle bundle)
		{
			m_Bundle = bundle;
			SetDone();
		}

		public AssetBundle assetBundle { get { return m_Bundle; } }
	}
}

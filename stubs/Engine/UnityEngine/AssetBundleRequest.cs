// Stands in for UnityEngine.AssetBundleRequest: the result of AssetBundle.LoadAssetAsync / LoadAllAssetsAsync.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object[] m_All;

		internal AssetBundleRequest(Object[] all)
		{
			m_All = all ?? new Object[0];
			SetDone();
		}

		public Object asset { get { return m_All.Length > 0 ? m_All[0] : null; } }

		public Object[] allAssets { get { return m_All; } }
	}
}

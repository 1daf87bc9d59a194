// Stands in for UnityEngine.Networking.DownloadHandlerAssetBundle: turns the body into an AssetBundle.
namespace UnityEngine.Networking
{
	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		AssetBundle m_Bundle;

		/// <summary>
		/// The url, version and crc are ignored here, while Unity checks the bundle against a
		/// nonzero crc.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, uint crc) { }
		public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }

		internal override void Receive(byte[] body)
		{
			base.Receive(body);
			m_Bundle = AssetBundle.LoadFromMemory(body);
		}

		public AssetBundle assetBundle { get { return m_Bundle; } }

		public static AssetBundle GetContent(UnityWebRequest www)
		{
			DownloadHandlerAssetBundle h = www.downloadHandler as DownloadHandlerAssetBundle;
			return h != null ? h.assetBundle : null;
		}
	}
}

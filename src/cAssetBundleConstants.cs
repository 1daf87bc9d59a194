using System.Collections.Generic;

namespace Samurai
{
	/// <summary>
	/// Where downloaded bundles are kept.
	/// </summary>
	public static class cAssetBundleConstants
	{
		/// <summary>
		/// The file patterns of every stored copy of a bundle (cache and documents folders, with
		/// any hash suffix and the compressed download).
		/// </summary>
		public static IEnumerable<string> GetRemoveUrls(string abname)
		{
			List<string> list = new List<string>();
			list.Add(cAssetBundle.GetCachePath() + abname + "*");
			list.Add(cAssetBundle.GetDocumentsPath() + abname + "*");
			return list;
		}
	}
}

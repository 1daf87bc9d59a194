/*
 * A preloader whose StartLoad starts nothing, so IsLoading is false at once.
 */
namespace Samurai.App
{
	/// <summary>
	/// ロード対象が何もない場合に使用するダミー
	/// </summary>
	public class cEmptyAssetBundlePreloader : aAssetBundlePreloader
	{
		public cEmptyAssetBundlePreloader()
		{
		}
		
		public override void StartLoad(cResourceManager rm)
		{
		}
	}
}

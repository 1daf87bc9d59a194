
namespace Samurai.App.Field
{
	/// <summary>
	/// マルチプレイの定数.
	/// </summary>
	public static class cMultiConst
	{
		/// <summary>
		/// マルチプレイ用2Dリソースの基本読み込み名 ("2d/" 以下).
		/// </summary>
		public const string AOV_BASE_LOAD_NAME = "multi_base";
	}
}

namespace Samurai.App.Common {
	/// <summary>
	/// 侍の成長タイプ.
	/// </summary>
	public enum eGrowthType {
		None = 0,
	}
}

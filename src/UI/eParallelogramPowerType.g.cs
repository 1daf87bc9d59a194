namespace Samurai.UI {
	
	/// <summary>
	/// 平行四辺形の進行方向
	/// </summary>
	public enum eParallelogramPowerType {
		Left = 0,
		Right = 1,
	}
}

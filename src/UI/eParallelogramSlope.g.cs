namespace Samurai.UI {
	
	/// <summary>
	/// 平行四辺形の傾き
	/// </summary>
	public enum eParallelogramSlope {
		RightSlope = 0,
		LeftSlope = 1,
	}
}

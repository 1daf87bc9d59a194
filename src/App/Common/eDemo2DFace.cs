namespace Samurai.App.Common {
	/// <summary>
	/// 2Dデモの表情.
	/// </summary>
	public enum eDemo2DFace {
		Normal = 0,
	}
}

namespace Samurai.App.Common {
	/// <summary>
	/// 石の消費先. Param/Management holds Num records, one per value.
	/// </summary>
	public enum eGemCost {
		None = 0,
		Num,
	}
}

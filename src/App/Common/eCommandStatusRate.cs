namespace Samurai.App.Common {
	/// <summary>
	/// 特殊行動のステータス付与率. Fix10..Fix100 are fixed rates; Param takes the rate from the parameter.
	/// </summary>
	public enum eCommandStatusRate {
		Param = 0,
		Fix10,
		Fix20,
		Fix30,
		Fix40,
		Fix50,
		Fix60,
		Fix70,
		Fix80,
		Fix90,
		Fix100,
	}
}

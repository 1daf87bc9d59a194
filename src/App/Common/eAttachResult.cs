namespace Samurai.App.Common {
	/// <summary>
	/// 攻撃ごとの勝敗 (multiplay result list).
	/// </summary>
	public enum eAttachResult {
		None = 0,
		Win,
		Lose,
		Run,
	}
}

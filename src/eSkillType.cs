namespace Samurai {
namespace App {
namespace Common {
	/// <summary>
	/// 侍スキル種別
	/// </summary>
	public enum  eSkillType {
		/// <summary>
		/// Quest is pinned to zero and the rest follow, so Base is 3 and Max is 4.
		/// </summary>
		Quest= 0,	// クエスト
		Support,	// 支援
		Battle,		// 戦闘
		Base,		// 陣
		Max,		// 最大数
	}
}
}
}

namespace Samurai.ThreeD {
	// file = バトルデモ用パーティクル生成場所定義

	/// <summary>
	/// エフェクトの生成位置
	/// </summary>
	public enum eBattleDemoParticlePosition {
		/// <summary>
		/// 攻撃側
		/// </summary>
		Owner = 0,
		/// <summary>
		/// 被攻撃側
		/// </summary>
		Target,
		/// <summary>
		/// 攻撃側チーム
		/// </summary>
		OwnerTeam,
		/// <summary>
		/// 被攻撃側チーム
		/// </summary>
		TargetTeam,
		/// <summary>
		/// 座標ゼロ
		/// </summary>
		Zero,
		/// <summary>
		/// 0番いちキャラ
		/// </summary>
		ExtraActor0,
		/// <summary>
		/// 1番一キャラ
		/// </summary>
		ExtraActor1,
		/// <summary>
		/// 2番一キャラ
		/// </summary>
		ExtraActor2,
		/// <summary>
		/// 3番一キャラ
		/// </summary>
		ExtraActor3,
		/// <summary>
		/// 4番一キャラ
		/// </summary>
		ExtraActor4,
		/// <summary>
		/// 5番一キャラ
		/// </summary>
		ExtraActor5,
		/// <summary>
		/// 6番一キャラ
		/// </summary>
		ExtraActor6,
		/// <summary>
		/// 7番一キャラ
		/// </summary>
		ExtraActor7,

	}
}

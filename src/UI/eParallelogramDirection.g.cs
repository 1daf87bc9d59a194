namespace Samurai.UI {
	// file = 武器スキル選択カーソル.md
	
	/// <summary>
	/// 平行四辺形の向き
	/// </summary>
	public enum eParallelogramDirection {
		/// <summary>
		/// 横向きに点滅
		/// </summary>
		Horizontal = 0,
		/// <summary>
		/// 縦向きに点滅
		/// </summary>
		Vertical,
	}
}

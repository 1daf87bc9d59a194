namespace Samurai.ThreeD {
	// file = 武器スキルバトルポイント用カメラアニメーション種別

	public enum eBattlePointCamera {
		None = 0, 
		Fixation = 1, 
		Followup = 2,
	}
}

namespace Samurai.ThreeD {
	// file = バトルデモ用カメラ設定

	public enum eBattleDemoCamType {
		Entire = 0, 
		Fixation = 1, 
		Followup = 2,
		Demo = 3,
		Global = 4,
		FBX=5,
		
		None = 6, 
	}
}

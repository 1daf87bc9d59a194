namespace Samurai.ThreeD {
	// file = バトルデモ用カメラ操作挙動

	public enum eBattleDemoProcessingType {
		Legacy = 0, 
		Local = 1, // ローカル座標
		World = 2, // ワールド座標
		FBX = 3,   // FBX作成ルート
	}
}

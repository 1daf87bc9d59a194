namespace Samurai.ThreeD {
	/// <summary>
	/// サムライ専用一枚絵カメラの挙動
	/// </summary>
	public enum eBattlePointSamuraiEntireCameraType {
		/// <summary>
		/// サムライの顔を全身（ヒザ上）フルで写した場合のサムライを写す
		/// </summary>
		Whole = 0,
		/// <summary>
		/// 斜めから
		/// </summary>
		DiagonallyBehind,
		/// <summary>
		/// サムライの１人を正面からズームした画像を写す
		/// </summary>
		Zoom,
		/// <summary>
		/// 顔を含む上半身の画像を表示させそのエレメントに属するサムライを写す
		/// </summary>
		ZoomNear,
		/// <summary>
		/// enum最大数
		/// </summary>
		Max,
	}
}

using UnityEngine;

namespace Samurai.App.Field {
	using Sprite = UnityEngine.Sprite;

	/// <summary>
	/// 床のタイルチップ
	/// </summary>
	public struct sFloorChip {
		/// <summary>
		/// このチップに表示する床画像
		/// </summary>
		public string sprite;
		/// <summary>
		/// このチップの回転
		/// </summary>
		public Quaternion rotate;
	}
}

using UnityEngine;

namespace Samurai.SDebug {
	/// <summary>
	/// 3Dエディタ用マネージャの基底（パーティクルエディタなど）
	/// 3Dのオブジェクトを扱うので、最小レイヤーを3Dアクションレイヤーにする。
	/// </summary>
	public abstract class a3DEditorManager : aMbManager {
		/// <summary>
		/// Sets minLayer to Action3D, so initMinLayer is true for every 3D editor manager.
		/// </summary>
		public override void Awake() {
			base.Awake();
			minLayer = eLayer.Action3D;
		}
	}
}

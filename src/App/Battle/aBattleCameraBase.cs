using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトルカメラの基底. デモが全景カメラへ戻すときに使う.
	/// </summary>
	public abstract class aBattleCameraBase
	{
		/// <summary>
		/// 敵側の全景カメラ index へグローバルカメラを動かす.
		/// </summary>
		public abstract void moveGlobalCameraToEnemyEntireBase( int index, bool isEnemyAttack, cMbBattlePoint battlePoint );
	}
}

using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 兵 (Soldier) の姿の敵. サムライと同じく両手の武器を出す.
	/// </summary>
	public class cMbActorControllerEnemySamurai : cMbActorControllerCommonEnemy
	{
		public override void setupEnemyWeapon()
		{
			OnDemoShowWeaponL();
			OnDemoShowWeaponR();
		}
	}
}

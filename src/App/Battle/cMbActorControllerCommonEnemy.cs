using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘の敵. 視線を向ける相手を持つ. 武器が体と一体の敵は武器の準備をしない.
	/// </summary>
	public class cMbActorControllerCommonEnemy : aMbActorControllerCommonBattle
	{
		/// <summary>
		/// actor (または target) の方を見る. どちらも null なら視線を戻す.
		/// </summary>
		public void LookAtCharacter( aMbActorController actor, GameObject target )
		{
			cMbNeckLookat neckLookat = gameObject.GetComponent<cMbNeckLookat>();
			if ( neckLookat == null )
			{
				return;
			}
			GameObject look = ( target != null ) ? target : ( ( actor != null ) ? actor.gameObject : null );
			neckLookat.m_Target = ( look != null ) ? look.transform : null;
			neckLookat.EnabledLookat = ( look != null );
		}

		/// <summary>
		/// 死亡モーションの後, 敵は場から消える (空いた枠で戦闘の終わりを見る).
		/// </summary>
		public override void Dead( bool effect = true )
		{
			Destroy( gameObject );
		}

		/// <summary>
		/// 武器の表示を整える.
		/// </summary>
		public virtual void setupEnemyWeapon()
		{
		}
	}
}

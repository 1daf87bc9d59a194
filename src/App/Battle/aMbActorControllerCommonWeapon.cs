/*
 * Hangs a battle weapon on its owner's hand. The owner is recorded first, then the hand dummy is
 * searched for by name anywhere under the owner, with the owner's root used when that dummy is
 * missing. The weapon is reparented there with its transform reset, and only then bound to the
 * owner as its left or right weapon. Owner stays null until one of the attach methods has run.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘の武器. 持ち主の手のダミー (L_Hand_Dummy / R_Hand_Dummy) に付く.
	/// 派生クラスはどちらの手に付くか (isAttachableToLeft/Right) と最初に見せるか
	/// (isShowableLeftInit/RightInit) を static で答える (cWeaponData が型名で呼ぶ).
	/// </summary>
	public abstract class aMbActorControllerCommonWeapon : aMbActorController
	{
		private const string HandDummyLeft = "L_Hand_Dummy";
		private const string HandDummyRight = "R_Hand_Dummy";

		private aMbActorControllerCommonBattle m_Owner;

		public void AttachToLeft( aMbActorControllerCommonBattle actor )
		{
			attachTo( actor, HandDummyLeft );
			actor.BindBukiLeft( this );
		}

		public void AttachToRight( aMbActorControllerCommonBattle actor )
		{
			attachTo( actor, HandDummyRight );
			actor.BindBukiRight( this );
		}

		private void attachTo( aMbActorControllerCommonBattle actor, string dummy )
		{
			m_Owner = actor;
			GameObject hand = cUtility.SearchObjectFromName( dummy, actor.gameObject );
			if ( hand == null )
			{
				hand = actor.gameObject;
			}
			CSTransform.SetParentAndResetTransform( gameObject, hand, true );
		}

		public aMbActorControllerCommonBattle Owner { get { return m_Owner; } }
	}
}

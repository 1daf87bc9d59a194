using UnityEngine;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.ThreeD
{
	/// <summary>
	/// The battle calculation as the 3D demos see it: the demo's animation events ask it whether
	/// the current attack hits, is critical or hits a weak element, and tell it when to apply the
	/// results (actionFeedback). cBattleCalc implements it.
	/// </summary>
	public abstract class aBattleCalcBase
	{
		/// <summary>
		/// The side whose turn it is when a samurai acts.
		/// </summary>
		public const eActorSide TURN_SAMURAI = eActorSide.Player;

		/// <summary>
		/// The sides a demo is played for.
		/// </summary>
		public static class DemoSide
		{
			public const eActorSide Player = eActorSide.Player;
			public const eActorSide Enemy = eActorSide.Enemy;
		}

		/// <summary>
		/// Applies the results of the current action (damage, healing) to the actors and the UI.
		/// </summary>
		public abstract bool actionFeedback();

		/// <summary>
		/// Applies the status effects of the current action.
		/// </summary>
		public abstract void statusEffectActionFeedback();

		/// <summary>
		/// Shows the pursuit request (voice and caption).
		/// </summary>
		public abstract void showPursuanceUI();

		public abstract bool isHit( int index );
		public abstract bool isHitTarget();
		public abstract bool isCritical( int index );
		public abstract bool isCriticalTarget();
		public abstract bool isPursuitHit( int index );
		public abstract bool isPursuitHitTarget();
		public abstract bool isPursuitCritical( int index );
		public abstract bool isPursuitCriticalTarget();
		public abstract bool isElementCritical( int index );
		public abstract bool isElementCriticalTarget();
		public abstract bool isPhysicalAttack();
		public abstract eElement getElement();
	}
}

/*
 * Kunoichi battle actor that adds one call to play the "CutIn" motion through Anim, and does
 * nothing when Anim is null.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘のくノ一.
	/// </summary>
	public class cMbActorControllerCommonKunoichi : aMbActorControllerCommonBattle
	{
		private const string CutInMotion = "CutIn";

		/// <summary>
		/// カットインのモーションにする.
		/// </summary>
		public void setMotionKunoichiCutin()
		{
			if ( Anim != null )
			{
				Anim.Play( CutInMotion );
			}
		}
	}
}

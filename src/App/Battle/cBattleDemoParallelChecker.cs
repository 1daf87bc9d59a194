/*
 * Reserves actors across coroutines. ReservePlay yields a frame at a time until no held
 * reservation conflicts with bc, then records it. ReservePlayAll waits until no reservation of
 * either kind is held, then blocks every single reservation until ReleasePlayAll. Each reserve
 * needs its matching release, or later waiters keep yielding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// マルチプレイで演出を同時に進めるときの資源の予約. ReservePlay は同じ登場人物 (行動者と
	/// 対象) を使う予約がなくなるまで待って予約し, ReservePlayAll は予約がなくなるまで待って
	/// すべてを予約する. Release で予約を外す.
	/// </summary>
	public class cBattleDemoParallelChecker
	{
		private List<cBattleCalc> m_Reserved = new List<cBattleCalc>();
		private bool m_ReservedAll;

		/// <summary>
		/// Two calcs clash on the same actor side and index, or on the same non-negative target
		/// index; target sides are not compared. Example: targets 2 and 2 clash whatever their
		/// sides, while a negative a.TargetIndex never clashes by target.
		/// </summary>
		private static bool conflict( cBattleCalc a, cBattleCalc b )
		{
			if ( a.ActorSide == b.ActorSide && a.ActorIndex == b.ActorIndex )
			{
				return true;
			}
			if ( a.TargetIndex >= 0 && a.TargetIndex == b.TargetIndex )
			{
				return true;
			}
			return false;
		}

		private bool canReserve( cBattleCalc bc )
		{
			if ( m_ReservedAll )
			{
				return false;
			}
			foreach ( cBattleCalc reserved in m_Reserved )
			{
				if ( conflict( reserved, bc ) )
				{
					return false;
				}
			}
			return true;
		}

		public IEnumerator ReservePlay( cBattleCalc bc )
		{
			while ( !canReserve( bc ) )
			{
				yield return null;
			}
			m_Reserved.Add( bc );
		}

		public void ReleasePlay( cBattleCalc bc )
		{
			// Removes only the first matching entry; releasing something never reserved does
			// nothing.
			m_Reserved.Remove( bc );
		}

		public IEnumerator ReservePlayAll()
		{
			while ( m_ReservedAll || m_Reserved.Count > 0 )
			{
				yield return null;
			}
			m_ReservedAll = true;
		}

		public void ReleasePlayAll()
		{
			m_ReservedAll = false;
		}
	}
}

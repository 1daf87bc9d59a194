/*
 * Tracks demo listeners that play at the same time. Registering a demo first prunes the list:
 * destroyed entries are dropped, and finished ones are scheduled for destruction ReleaseDelay
 * seconds later. The queries skip null entries and scan from the newest. m_Last keeps the newest
 * registration even after pruning, until releaseDemoInstanceAll clears both.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 同時に再生している戦闘デモの一覧. 終わったかの確認, スキップ, 解放をまとめて行う.
	/// </summary>
	public class cBattleDemoParallel
	{
		/// <summary>
		/// 解放したデモを消すまでの時間 (秒).
		/// </summary>
		private const float ReleaseDelay = 2.0f;

		private List<cMbBattleDemoCameraEventListener> m_List = new List<cMbBattleDemoCameraEventListener>();
		/// <summary>
		/// Not touched by releaseEndedDemo, so getLastDemoInstance can return a demo that has
		/// finished and been removed from the list.
		/// </summary>
		private cMbBattleDemoCameraEventListener m_Last;

		/// <summary>
		/// 再生するデモを登録する. 終わったデモは一覧から外して消す.
		/// </summary>
		public void registDemoInstance( cMbBattleDemoCameraEventListener demo )
		{
			if ( demo == null )
			{
				return;
			}
			releaseEndedDemo();
			m_List.Add( demo );
			m_Last = demo;
		}

		private void releaseEndedDemo()
		{
			// Walks backwards so that RemoveAt does not shift entries not yet visited.
			for ( int i = m_List.Count - 1; i >= 0; i-- )
			{
				cMbBattleDemoCameraEventListener demo = m_List[i];
				// Unity's overloaded equality also treats listeners whose object is already
				// destroyed as null here.
				if ( demo == null )
				{
					m_List.RemoveAt( i );
				}
				else if ( !demo.IsPlaying )
				{
					Object.Destroy( demo.gameObject, ReleaseDelay );
					m_List.RemoveAt( i );
				}
			}
		}

		/// <summary>
		/// 登録したデモがすべて終わったか.
		/// </summary>
		public bool battleDemoIsEndAll()
		{
			foreach ( cMbBattleDemoCameraEventListener demo in m_List )
			{
				if ( demo != null && demo.IsPlaying )
				{
					return false;
				}
			}
			// An empty list, or one holding only null entries, counts as all ended.
			return true;
		}

		/// <summary>
		/// 再生中のデモ (最後に登録して, まだ再生しているもの). なければ null.
		/// </summary>
		public cMbBattleDemoCameraEventListener getDemoInstance()
		{
			for ( int i = m_List.Count - 1; i >= 0; i-- )
			{
				if ( m_List[i] != null && m_List[i].IsPlaying )
				{
					return m_List[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 最後に登録したデモ (終わっていても).
		/// </summary>
		public cMbBattleDemoCameraEventListener getLastDemoInstance()
		{
			return m_Last;
		}

		/// <summary>
		/// スキップできる区間にいるデモをスキップさせる. 1つでもスキップしたら true.
		/// </summary>
		public bool skipAllDemo()
		{
			bool result = false;
			foreach ( cMbBattleDemoCameraEventListener demo in m_List )
			{
				if ( demo != null && demo.IsPlaying && demo.Skipable )
				{
					// Only sets the flag; the demo itself acts on it.
					demo.Skip = true;
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// すべてのデモを止めて消す.
		/// </summary>
		public void releaseDemoInstanceAll()
		{
			foreach ( cMbBattleDemoCameraEventListener demo in m_List )
			{
				if ( demo != null )
				{
					demo.Stop();
					Object.Destroy( demo.gameObject, ReleaseDelay );
				}
			}
			// Clearing at once hides the demos from every query, even during the ReleaseDelay
			// before they are destroyed.
			m_List.Clear();
			m_Last = null;
		}
	}
}

/*
 * One result row of a skip ticket. AddChild collects reward thumbnails under the grid, and Setup
 * writes the 1-based run number and resets progress. Play activates the row, and Update then
 * reveals one thumbnail every Interval seconds through ShowNext until all are shown. Skip reveals
 * the rest at once. m_Shown counts the thumbnails already revealed and is shared by Update, Skip
 * and OnClipMove.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// スキップチケットの結果の一行 (一回分のクエスト): 「N 回目」と, その回の報酬のサムネイル.
	/// Play で報酬を一つずつ出し, Skip ですぐに全部出す. 行の外にスクロールした報酬は隠す.
	/// </summary>
	public class cMbHomeUIQuestSkipTicketResultRewardItem : aMb
	{
		/// <summary>報酬を一つ出す間隔 (秒)</summary>
		private const float Interval = 0.15f;

		[SerializeField] private UIGrid m_Grid = null;
		[SerializeField] private UILabel m_Count = null;

		private List<GameObject> m_Children = new List<GameObject>();
		private int m_Shown = 0;
		private float m_Timer = 0.0f;
		private bool m_Playing = false;

		/// <summary>報酬のサムネイルを行に加える (Play まで隠しておく)</summary>
		public void AddChild( GameObject child )
		{
			Transform parent = ( m_Grid != null ) ? m_Grid.transform : transform;
			child.transform.parent = parent;
			m_Children.Add( child );
		}

		/// <summary>questIndex 回目の行にする</summary>
		public void Setup( int questIndex )
		{
			if( m_Count != null ) {
				// questIndex is 0-based, so index 0 shows "1".
				m_Count.text = ( questIndex + 1 ).ToString();
			}
			m_Shown = 0;
			m_Playing = false;
		}

		/// <summary>行を出して, 報酬を一つずつ出し始める (行は Play まで隠されている)</summary>
		public void Play()
		{
			CSTransform.SetSafeActive( gameObject, true );
			m_Playing = true;
			// The timer starts at zero, so the first Update reveals the first reward at once
			// instead of after one Interval.
			m_Timer = 0.0f;
			if( m_Grid != null ) {
				m_Grid.Reposition();
			}
		}

		/// <summary>残りの報酬をすぐに全部出す</summary>
		public void Skip()
		{
			while( m_Shown < m_Children.Count ) {
				ShowNext();
			}
			m_Playing = false;
		}

		public bool IsPlaying
		{
			get { return m_Playing; }
		}

		/// <summary>パネルのスクロールで, 見えない行を隠す</summary>
		public void OnClipMove( UIPanel panel )
		{
			if( panel == null ) {
				return;
			}
			// Only thumbnails already revealed (index below m_Shown) follow the row's visibility.
			// Unrevealed ones are not touched, so scrolling cannot show them ahead of the timer.
			bool visible = panel.IsVisible( transform.position );
			for( int i = 0; i < m_Shown && i < m_Children.Count; i++ ) {
				CSTransform.SetSafeActive( m_Children[ i ], visible );
			}
		}

		private void ShowNext()
		{
			CSTransform.SetSafeActive( m_Children[ m_Shown ], true );
			m_Shown++;
		}

		void Update()
		{
			if( !m_Playing ) {
				return;
			}
			m_Timer -= Time.deltaTime;
			if( m_Timer > 0.0f ) {
				return;
			}
			// After the last reward is shown, the timer still runs one more Interval before this
			// branch clears m_Playing. So IsPlaying stays true for about 0.15 s after the last
			// reward appears.
			if( m_Shown >= m_Children.Count ) {
				m_Playing = false;
				return;
			}
			ShowNext();
			m_Timer = Interval;
		}
	}
}

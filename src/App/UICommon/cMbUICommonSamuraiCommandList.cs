//=============================================================================
// UTF-8
//=============================================================================
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Samurai/共通関連/侍のコマンドリスト
/// </summary>
namespace Samurai.App.UICommon {
	/// <summary>
	/// Samurai.App.UICommon.cMbUICommonSamuraiCommandList
	/// </summary>
	[AddComponentMenu("Samurai/UI/UISamuraiCommandList")]
	public class cMbUICommonSamuraiCommandList : aMb {

		//=============================================================================
		// 変数・定数
		//=============================================================================
		[SerializeField] private List<cMbUICommonSamuraiCommandListItem> m_ListItems = null;

        /// <summary>
        /// Exposed read-only so callers can reach the grid that lays out the rows.
        /// </summary>
        [SerializeField] private UIGrid m_Grid = null;
        public UIGrid Grid {
            get { return this.m_Grid; }
        }

        /// <summary>
        /// Passed through to each row's SetParam and on to its icon's SetCommandData.
        /// </summary>
        [SerializeField]
		private bool m_ForHome = false;
		public bool ForHome {
			set { m_ForHome = value; }
		}
		/// <summary>
		/// Unlike ForHome this flag is not serialized, so it stays false unless code sets it.
		/// </summary>
		private bool m_ForQuest = false;
		public bool ForQuest {
			set { m_ForQuest = value; }
		}

		// ============================================================
		/* member */
		// ============================================================
		private Common.cSamurai m_Samurai = null;

		/// <summary>
		/// True while any assigned row icon reports that it is loading. Rows with no icon yet are
		/// skipped, so an empty list or unassigned icons give false.
		/// </summary>
		public bool IsLoading {
			get {
				foreach(var item in m_ListItems) {
					if(item.IconPrefab == null) continue;
					if(item.IconPrefab.IsLoading) { return true; }
				}
				return false;
			}
		}

		//=============================================================================
		// パブリック関数
		//=============================================================================
		public void SetPrefabController(Common.cPrefabControllerCommonUICommandSkillButton cont, int index) {
			// An index outside the row range is ignored without an error.
			if(0 <= index && index < m_ListItems.Count) {
				m_ListItems[index].IconPrefab = cont;
			}
		}

		/// <summary>
		/// コマンド情報セット
		/// </summary>
		/// <param name="sam">侍</param>
		public void SetParam(Common.cSamurai sam, bool noUpdateIcon = false, bool show_cost = true) {
			// The icons should already be assigned through SetPrefabController, because each row's
			// SetParam calls its icon without a null check.
			m_Samurai = sam;
			Apply(noUpdateIcon, show_cost);
		}

		/// <summary>
		/// 描画
		/// </summary>
		private void Apply(bool noUpdateIcon = false, bool show_cost = true) {
			// Row i shows command index i + 2 and detail index i, so command indices 0 and 1 never
			// appear in this list.
			for (int i = 0; i < m_ListItems.Count; i++) {
				m_ListItems[i].SetParam(m_Samurai, i + 2, i, m_ForHome, m_ForQuest, noUpdateIcon, show_cost);
			}
		}

		/// <summary>
		///     命令レベルの差分を見て、差分演出を出す。
		/// </summary>
		/// <param name="newSamurai"></param>
		/// <param name="oldSamurai"></param>
		public void SetCommandDiff(Common.cSamurai newSamurai, Common.cSamurai oldSamurai) {
			// The comparison only makes sense for two states of the same samurai, so it needs both
			// objects and an equal Serial.
			if(newSamurai == null || oldSamurai == null || newSamurai.Serial != oldSamurai.Serial) { // シリアル値が同一でないなら行わない
				return;
			}
			for(int i = 0; i < m_ListItems.Count; ++i) {
				// Uses the same i + 2 offset as Apply, so each diff lands on the row that shows
				// that command.
				int index = i + 2;
				Common.cSamuraiCommand newCommand = newSamurai.getCommand(index);
				Common.cSamuraiCommand oldCommand = oldSamurai.getCommand(index);
				m_ListItems[i].SetCommandDiff(newCommand, oldCommand);
			}
		}
	}
}

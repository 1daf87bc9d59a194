//=============================================================================
// UTF-8
//=============================================================================
using System;

using UnityEngine;

/// <summary>
/// Samurai/共通関連/侍のコマンドリスト/1行要素
/// </summary>
namespace Samurai.App.UICommon {
	/// <summary>
	/// Samurai.App.UICommon.cMbUICommonSamuraiCommandListItem
	/// </summary>
	[AddComponentMenu("Samurai/UI/SamuraiCommandListItem")]
	public class cMbUICommonSamuraiCommandListItem : aMb {

		//=============================================================================
		// 変数・定数
		//=============================================================================

        [SerializeField] private UILabel m_Level = null;

        [SerializeField] private UILabel m_LevelValue = null;

		[SerializeField] private GameObject m_LevelUpObj = null;

		[SerializeField] private Samurai.UI.cMbUIParallelogramSprite m_Gauge = null;

		[SerializeField] private GameObject m_IconParent = null;

		//=============================================================================
		// 変数
		//=============================================================================
		private Common.cPrefabControllerCommonUICommandSkillButton m_IconPrefab = null;
		/// <summary>
		/// Setting an icon also moves it under m_IconParent and resets its local position to zero,
		/// so it sits at the row's icon slot.
		/// </summary>
		public Common.cPrefabControllerCommonUICommandSkillButton IconPrefab {
			get {
				return m_IconPrefab;
			}
			set {
				m_IconPrefab = value;
				m_IconPrefab.setRootObject(m_IconParent, false);
                m_IconPrefab.Object.transform.localPosition = Vector3.zero;
			}
		}

		// ============================================================
		/* member */
		// ============================================================
		private Common.cSamurai m_Samurai = null;

		/// <summary>
		/// コマンド情報をセット
		/// </summary>
		/// <param name="sam">侍</param>
		public void SetParam(Common.cSamurai sam, int com_index, int detail_index, bool for_home = false, bool for_quest = false, bool noUpdateIcon = false, bool show_cost = true) {
			m_Samurai = sam;
			// The action is read twice, once with true and once with false. The row counts as
			// enabled only when both reads give the same action.
			Common.eCommandAction action = m_Samurai.getCommandAction( com_index, true );
			var actionData = cGameManager.GetInstance().ParamManager.getCommandActionData( action );
			Common.eCommandAction def_action = (m_Samurai.getCommandAction(com_index, false));
			var enabled = (action == def_action);

			if( enabled ) {
				m_IconPrefab.SetCommandData( m_Samurai, actionData, com_index, detail_index, for_home, for_quest, show_cost, noUpdateIcon );
				// A default action of NONE still shows the icon, but hides the level and gauge
				// groups.
				if(def_action == Common.eCommandAction.NONE) {
					if (m_Gauge != null) {
						// Hides the gauge's parent object rather than the gauge itself, so
						// anything grouped with it is hidden too; the level value is handled the
						// same way.
						CSTransform.SetSafeActive(CSTransform.GetParent(m_Gauge.gameObject), false);
					}
					if(m_LevelValue != null) {
						CSTransform.SetSafeActive(CSTransform.GetParent(m_LevelValue.gameObject), false);
					}
				}
				else {
					if (m_Gauge != null) {
						CSTransform.SetSafeActive(CSTransform.GetParent(m_Gauge.gameObject), true);
						// The gauge fill comes from the command's experience ratio for the same
						// index.
						m_Gauge.power = m_Samurai.getCommandExpRatio( com_index );
					}
					if (m_LevelValue != null) {
						CSTransform.SetSafeActive(CSTransform.GetParent(m_LevelValue.gameObject), true);
						m_LevelValue.text = m_Samurai.Command[com_index].Level.ToString();
					}
				}
			} else {
				// If the two reads differ, the icon is shown as empty and both the level and gauge
				// groups are hidden.
				m_IconPrefab.SetCommandEmpty();
				if(m_LevelValue != null) {
					CSTransform.SetSafeActive(CSTransform.GetParent(m_LevelValue.gameObject), false);
				}
				if (m_Gauge != null) {
					CSTransform.SetSafeActive(CSTransform.GetParent(m_Gauge.gameObject), false);
				}
			}
			// Every branch ends here, so the icon is always shown, with 0f passed to Show.
			m_IconPrefab.Show(0f);
		}

		/// <summary>
		///     差分演出を出す。
		/// </summary>
		/// <param name="newCommand"></param>
		/// <param name="oldCommand"></param>
		public void SetCommandDiff(Common.cSamuraiCommand newCommand, Common.cSamuraiCommand oldCommand) {
			// Returns without changing anything if there is no level label or if either command is
			// missing.
			if(m_LevelValue == null || newCommand == null || oldCommand == null) {
				return;
			}
			// A higher level colours both labels cyan and plays the level-up effect. A lower level
			// colours them red, an equal level white, and in both cases the level-up object is
			// hidden.
			if(newCommand.Level > oldCommand.Level) {
				m_Level.color = Color.cyan;
				m_LevelValue.color = Color.cyan;
				showLevelUp();
			} else if(newCommand.Level < oldCommand.Level) {
				m_Level.color = Color.red;
				m_LevelValue.color = Color.red;
				hideLevelUp();
			} else {
				m_Level.color = Color.white;
				m_LevelValue.color = Color.white;
				hideLevelUp();
			}
		}

		/// <summary>
		/// The effect object is set up through the shared parameter-change animation helper.
		/// </summary>
		private void showLevelUp() {
			Common.Utility.setupParamChangeObjAnimation(m_LevelUpObj);
		}

		/// <summary>
		/// Deactivates the level-up object so a marker from an earlier increase is not left
		/// showing.
		/// </summary>
		private void hideLevelUp() {
			CSTransform.SetSafeActive(m_LevelUpObj, false);
		}
	}
}

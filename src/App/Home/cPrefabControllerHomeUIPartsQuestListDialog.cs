/*
 * Shows a dialog listing the quests that drop a given item, letting the player pick one or cancel.
 * Create loads the dialog, grows it to fit the list, fetches play counts from the server for
 * entry-limited quests, and adds one stage panel per retry-enabled quest to a grid. Execute shows
 * everything, then waits until Update records either a cancel or a panel press. The chosen quest
 * is read from QuestID, QuestStageID and Difficulty, and a QuestID of 0 means nothing was chosen.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIPartsQuestListDialog : aPrefabController
	{
		private Samurai.UI.cMbUIControlButton m_CancelButton;
		private GameObject m_NoGetParts;
		private UIGrid m_Grid;
		private UIWidget m_Widget;
		private UIPanel m_Panel;

		private List<cPrefabControllerHomeUIFacilityPharmacyStagePanel> m_StagePanels = new List<cPrefabControllerHomeUIFacilityPharmacyStagePanel>();
		/// <summary>
		/// Recomputed on every Update from the cancel button or back button, so it reflects only
		/// the current frame.
		/// </summary>
		private bool IsCancelButton;

		public cPrefabControllerHomeUIPartsQuestListDialog (aSceneController parentScene)
			:base (parentScene)
		{

		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer uiRoot = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_CancelButton = uiRoot.getComponent<Samurai.UI.cMbUIControlButton>("Cancel");
			m_NoGetParts = uiRoot.getGameObject("NoGetParts");
			m_Grid = uiRoot.getComponent<UIGrid>("Grid");
			m_Widget = uiRoot.getComponent<UIWidget>("Widget");
			m_Panel = uiRoot.getComponent<UIPanel>("Panel");
			ShowInit();
		}

		public int QuestID { get; private set; }
		public int QuestStageID { get; private set; }
		public eQuestDifficulty Difficulty { get; private set; }

        public IEnumerator Create(cItem item)
        {
			// Reset so the dialog does not report an earlier pick; Execute treats a QuestID of 0
			// as not chosen yet.
			QuestID = 0;
			QuestStageID = 0;
			Difficulty = eQuestDifficulty.Normal;

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab   = rm.Load("UI/Home/UIPartsQuestListDialog", false);
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload(false);

			yield return null;

			// アイテムをドロップするクエストのID群.
			cPartsQuestTable.Info[] list = cGameManager.GetInstance().ParamManager.PartsQuestTable.getPartsList(item);
			
			// ドロップする物がない場合の処理.
			bool enable = list.Length > 0;
			CSTransform.SetSafeActive (m_NoGetParts, !enable);

			// ドロップするものがある.
			if (enable) {
				// The prefab already fits one row, so the size grows by one cell height per extra
				// entry: with 3 entries and a cellHeight of 100, the widget grows by 200 and the
				// panel's top anchor is set to 200.
				int height = (list.Length - 1) * (int)m_Grid.cellHeight;
				m_Widget.height += height;
				m_Panel.topAnchor.absolute = height;

				// The panel bundle starts loading before the play-count request, so both proceed
				// while the coroutine waits on the server.
				ab   = rm.Load("UI/Home/UIUnitStagePanel", false);
				yield return cGameManager.StartCoroutine(syncEntryCount(list.Select(v => v.quest_id).ToArray()));
				
				while(ab.IsLoading) yield return null;
				
				foreach ( var ls in list ) {
					cQuestInfomation info = cGameManager.GetInstance().ParamManager.QuestTable.get(ls.quest_id);
					// Quests without RetryEnable get no panel.
					if ( !info.RetryEnable )
						continue;

					cPrefabControllerHomeUIFacilityPharmacyStagePanel panel =
						new cPrefabControllerHomeUIFacilityPharmacyStagePanel(ParentScene);

					rm.InstantiatePrefabUI(ab.Object, panel, eLayer.UI_Over);
					panel.SetQuest(ls.quest_id, ls.difficulty);
					m_StagePanels.Add(panel);
					m_Grid.AddChild(panel.Object.transform);
					panel.Object.transform.position = Vector3.zero;
					panel.Object.transform.localScale = Vector3.one;
				}

				ab.Unload(false);
            }

			yield return null;
		}

		public IEnumerator Execute()
		{
			Show();
			
			foreach ( var panel in m_StagePanels )
				panel.Show(0f);

			// Lays out the panels in the grid after they are shown.
			m_Grid.Reposition();

			while( IsPlaying ) yield return null;
			SoundManager.PlaySE("se009");
			
			// プレイヤーの入力を待つ.
			while (true) {
				if (IsCancelButton) {
					break;
				}
				
				// Either a cancel or a nonzero QuestID ends the wait; after a cancel, QuestID
				// stays 0 unless a panel was also pressed.
				if(QuestID != 0) {
					break;
				}
				yield return null;
			}
			
			Hide();
			
			while( IsPlaying ) yield return null;
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			// 初期化前なら何もしない.
			if( !IsInitialize ) return;
			
			// 画面切り替えポップアップで何もしない.
			if( IsPlaying ) return;

			IsCancelButton = m_CancelButton.State == eBtnState.Release || BackButton;

			foreach ( var panel in m_StagePanels )
			{
				// If several panels report a press in one frame, the last one in the list wins.
				if ( panel.Press() )
				{
					QuestID = panel.questID;
					QuestStageID = panel.questStageID;
					Difficulty = panel.Difficulty;
				}
			}
		}

		private IEnumerator syncEntryCount(int[] ids)
		{
			cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;

			// Only quests whose entry-limit check returns true go to the server; if none remain,
			// no request is made.
			ids = ids.Where(v =>
			                {
				cQuestInfomation info = qt.get(v);
				return info.checkEntryLimit();
			}).ToArray();

			if ( ids.Length == 0 )
				yield break;

			yield return cGameManager.StartCoroutine(ParamManager.GameServer.getQuestPlayCount2(ids));
		}
	}
}

/*
 * Lists up to three missions of a stage at one difficulty, each with its condition text, reward
 * and cleared mark. create loads the prefab onto UI_Over. change waits for Awake, then fills the
 * rows from the stage's quest data for data.Difficulty and hides rows whose mission term is None.
 * There is no execute: the owner polls Press, which is true only in the frame the close button is
 * released.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home
{
	/// <summary>
	/// ステージのミッション一覧 (ステージ選択の詳細ボタンで開く): 三つのミッションの条件文,
	/// 報酬と達成済みの印. 閉じるボタンで Press.
	/// </summary>
	public class cPrefabControllerHomeUIQuestMission : aPrefabController
	{
		private const int MissionMax = 3;

		/// <summary>
		/// Holds one mission's widgets, bound in Awake by the suffixes 1 to 3.
		/// </summary>
		private class cRow
		{
			public GameObject	Root;
			public UILabel		Text;
			public UILabel		Reward;
			public GameObject	Comp;
		}

		private cRow[]				m_Row = new cRow[ MissionMax ];
		private cMbUIControlButton	m_CloseButton;
		private bool				m_Press;

		public cPrefabControllerHomeUIQuestMission( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>閉じるが押された</summary>
		public bool Press {
			get { return m_Press; }
		}

		public IEnumerator create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestMission", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>data (の難易度) のミッションに切り替える</summary>
		public IEnumerator change( cFieldData data ) {
			// Waits on AwakeEnd because only the rows bound in Awake are needed here.
			while( !AwakeEnd ) {
				yield return null;
			}
			// The cleared state comes from the quest table by ID, and if no entry is found no
			// cleared mark is shown.
			cQuestInfomation info = ParamManager.QuestTable.get( data.ID );
			int difficulty = (int)data.Difficulty;
			for( int i = 0; i < MissionMax; i++ ) {
				cRow row = m_Row[ i ];
				// For example, a stage with two missions at this difficulty has Term None at index
				// 2, so its third row is hidden.
				bool exists = data.QuestData.getMissionParam( difficulty, i ).Term != eMissionTerm.None;
				CSTransform.SetSafeActive( row.Root, exists );
				if( !exists ) {
					continue;
				}
				if( row.Text != null ) {
					row.Text.text = data.QuestData.getMissionText( difficulty, i );
				}
				cItem item = data.QuestData.getMissionReward( difficulty, i );
				if( row.Reward != null ) {
					// The reward label is empty when the mission has no reward item.
					row.Reward.text = ( item != null ) ? Utility.getItemNameWithCounterSuffix( item.Category, item.Name, item.ID, item.Count ) : string.Empty;
				}
				CSTransform.SetSafeActive( row.Comp, info != null && info.checkMissionClear( data.Difficulty, i ) );
			}
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			for( int i = 0; i < MissionMax; i++ ) {
				cRow row = new cRow();
				string n = ( i + 1 ).ToString();
				row.Root	= indexer.getGameObject( "Mission" + n );
				row.Text	= indexer.getComponent<UILabel>( "MissionText" + n );
				row.Reward	= indexer.getComponent<UILabel>( "MissionReward" + n );
				row.Comp	= indexer.getGameObject( "MissionComp" + n );
				m_Row[ i ] = row;
			}
			m_CloseButton = indexer.getUIController<cMbUIControlButton>( "CloseButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			m_Press = false;
			if( !IsInitialize || IsPlaying ) {
				return;
			}
			m_Press = m_CloseButton != null && m_CloseButton.State == eBtnState.Release;
		}
	}
}

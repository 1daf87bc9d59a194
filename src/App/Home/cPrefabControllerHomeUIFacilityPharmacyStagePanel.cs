/*
 * Fills one quest-stage panel from the quest table and reports when it is pressed. SetQuest writes
 * labels through the indexer and sets the button mode, so it must run after Awake has fetched
 * them. Update then turns a button release into a one-frame Press flag. The questID, questStageID
 * and Difficulty getters give the caller the target to go to.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 素材の入手先クエストの一枚: ステージ名, 難易度, 消費スタミナと挑戦回数. 押すと
	/// questID (部の最初のステージ), questStageID (このステージ) と Difficulty で出撃先を返す.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityPharmacyStagePanel : aPrefabController
	{
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_Button;
		private int					m_QuestID;
		private int					m_QuestStageID;
		private eQuestDifficulty	m_Difficulty;
		/// <summary>
		/// True only for the frame in which a playable button was released; it is cleared at the
		/// start of every Update.
		/// </summary>
		private bool				m_Press;

		public cPrefabControllerHomeUIFacilityPharmacyStagePanel( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>ステージ questId を difficulty で出す</summary>
		public void SetQuest( int questId, eQuestDifficulty difficulty ) {
			cQuestTable table = ParamManager.QuestTable;
			cQuestInfomation info = table.get( questId );
			cQuestInfomation top = table.getStage1( questId );
			m_QuestStageID	= questId;
			// When getStage1 returns null, questID falls back to questId itself, so both IDs end
			// up equal; e.g. 305 with no first stage gives questID 305 and questStageID 305.
			m_QuestID		= ( top != null ) ? top.ID : questId;
			m_Difficulty	= difficulty;
			// The IDs and difficulty are stored before this check. A missing quest therefore still
			// updates the getters, while the labels and button mode keep whatever they held
			// before.
			if( info == null ) {
				return;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Title", delegate( UILabel lbl ) {
				lbl.text = info.Title;
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Difficulty", delegate( UILabel lbl ) {
				lbl.text = table.getDifficultyText( difficulty );
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "AP", delegate( UILabel lbl ) {
				lbl.text = info.getAP( difficulty ).ToString();
			} );
			int limit = info.getEntryLimit( difficulty );
			// The play-count row is shown only when the difficulty has an entry limit; a limit of
			// zero or less hides it and skips the label.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Entry" ), limit > 0 );
			if( limit > 0 ) {
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Entry", delegate( UILabel lbl ) {
					lbl.text = string.Format( Text.Get( "QuestPlayCount" ), info.getEntryCount( difficulty ), limit );
				} );
			}
			// Unplayable stages keep the button but switch it to TapBuzzer, and Update never
			// reports a press in that mode.
			bool playable = info.checkPlayable( difficulty, true );
			if( m_Button != null ) {
				m_Button.Mode = playable ? eBtnInputMode.Input : eBtnInputMode.TapBuzzer;
			}
		}

		public bool Press() {
			return m_Press;
		}

		public int questID {
			get { return m_QuestID; }
		}

		public int questStageID {
			get { return m_QuestStageID; }
		}

		public eQuestDifficulty Difficulty {
			get { return m_Difficulty; }
		}

		public override void Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button	= this.Object.GetComponent<cMbUIControlButton>();
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			m_Press = false;
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			// A press needs Input mode as well as a release, which is how the TapBuzzer mode
			// chosen in SetQuest suppresses the press.
			m_Press = m_Button != null && m_Button.Mode == eBtnInputMode.Input && m_Button.State == eBtnState.Release;
		}
	}
}

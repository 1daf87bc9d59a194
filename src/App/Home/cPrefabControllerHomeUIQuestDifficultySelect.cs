/*
 * Lets the player pick a quest difficulty from one button per eQuestDifficulty value below Max.
 * execute enables the buttons up to DifficultyMax, greys out the rest, marks the current
 * difficulty, shows the dialog and waits until Update sets m_Decided. Update writes the chosen
 * difficulty into m_Difficulty, or Max on close or back, and callers read it through Difficulty
 * after execute returns. Difficulty and DifficultyMax must be set before execute, which reads them
 * only at its start.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 難易度選択ダイアログ: DifficultyMax までの難易度ボタンを出し, 押された難易度を Difficulty に返す.
	/// 閉じる・戻るでは Difficulty を Max (選ばなかった) にする.
	/// </summary>
	public class cPrefabControllerHomeUIQuestDifficultySelect : aPrefabController
	{
		/// <summary>
		/// Both arrays are indexed by the enum's integer value and sized to Max, so Max itself has
		/// no button or marker.
		/// </summary>
		private cMbUIControlButton[]	m_Button = new cMbUIControlButton[ (int)eQuestDifficulty.Max ];
		private GameObject[]			m_Current = new GameObject[ (int)eQuestDifficulty.Max ];
		private cMbUIControlButton		m_CloseButton;
		private eQuestDifficulty		m_Difficulty = eQuestDifficulty.Normal;
		private eQuestDifficulty		m_DifficultyMax = eQuestDifficulty.VeryHard;
		private bool					m_Decided;

		public cPrefabControllerHomeUIQuestDifficultySelect( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>今の難易度 (execute の後は選ばれた難易度, 選ばなければ Max)</summary>
		public eQuestDifficulty Difficulty {
			get { return m_Difficulty; }
			set { m_Difficulty = value; }
		}

		/// <summary>選べる一番上の難易度</summary>
		public eQuestDifficulty DifficultyMax {
			get { return m_DifficultyMax; }
			set { m_DifficultyMax = value; }
		}

		public IEnumerator create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestDifficultySelect", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		public IEnumerator execute() {
			while( !IsInitialize ) {
				yield return null;
			}
			for( int i = 0; i < m_Button.Length; i++ ) {
				if( m_Button[ i ] != null ) {
					// For example, with DifficultyMax equal to 1, indexes 0 and 1 take input and
					// every higher index gets InputOff with BlackOut.
					m_Button[ i ].Mode = ( i <= (int)m_DifficultyMax ) ? eBtnInputMode.Input : ( eBtnInputMode.InputOff | eBtnInputMode.BlackOut );
				}
				// Only the current difficulty's marker is active. If m_Difficulty is Max from an
				// earlier cancel, no marker shows.
				CSTransform.SetSafeActive( m_Current[ i ], i == (int)m_Difficulty );
			}
			// Reset so the same dialog can run execute again.
			m_Decided = false;
			Show( 0.0f );
			SoundManager.PlaySE( "se009" );
			while( !m_Decided ) {
				yield return null;
			}
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			for( int i = 0; i < m_Button.Length; i++ ) {
				// Object names come from the enum member names, so the prefab must hold
				// "<member>Button" and "<member>Current" for each value below Max.
				string name = ( (eQuestDifficulty)i ).ToString();
				m_Button[ i ]	= indexer.getUIController<cMbUIControlButton>( name + "Button" );
				m_Current[ i ]	= indexer.getGameObject( name + "Current" );
			}
			m_CloseButton = indexer.getUIController<cMbUIControlButton>( "CloseButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Once a choice is made, later presses are ignored until execute resets the flag.
			if( !IsInitialize || IsPlaying || m_Decided ) {
				return;
			}
			if( ( m_CloseButton != null && m_CloseButton.State == eBtnState.Release ) || BackButton ) {
				// Max is the cancel value the caller sees in Difficulty.
				m_Difficulty = eQuestDifficulty.Max;
				m_Decided = true;
				SoundManager.PlaySE( "se003" );
				return;
			}
			// The bound rechecks DifficultyMax even though higher buttons are input-off. The first
			// released button in index order wins.
			for( int i = 0; i <= (int)m_DifficultyMax && i < m_Button.Length; i++ ) {
				if( m_Button[ i ] != null && m_Button[ i ].State == eBtnState.Release ) {
					m_Difficulty = (eQuestDifficulty)i;
					m_Decided = true;
					SoundManager.PlaySE( "se001" );
					return;
				}
			}
		}
	}
}

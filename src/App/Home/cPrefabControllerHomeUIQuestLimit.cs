/*
 * Modal dialog explaining an unmet sortie condition. create loads the prefab onto UI_Over,
 * SetSortieCriteria fills the title and condition text from the quest info, and execute shows the
 * dialog. execute then waits for OK or the back button, which Update sees only while the dialog is
 * shown and not animating, and finally hides and waits for the hide animation.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 出撃条件を満たさないときのダイアログ: クエストの出撃条件 (getEntryText) を見せ, OK で閉じる.
	/// </summary>
	public class cPrefabControllerHomeUIQuestLimit : aPrefabController
	{
		private UILabel				m_Criteria;
		private UILabel				m_Title;
		private cMbUIControlButton	m_OkButton;
		private bool				m_Close;

		public cPrefabControllerHomeUIQuestLimit( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestLimit", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>出撃条件の文</summary>
		public void SetSortieCriteria( cQuestInfomation info ) {
			// A null info leaves the labels unchanged, so a reused dialog keeps the previous
			// quest's text.
			if( info == null ) {
				return;
			}
			// The labels are bound in Awake, so a call made before the prefab is instantiated
			// changes nothing.
			if( m_Criteria != null ) {
				m_Criteria.text = info.getEntryText();
			}
			if( m_Title != null ) {
				m_Title.text = info.Title;
			}
		}

		public IEnumerator execute() {
			// Reset so the dialog can run execute again.
			m_Close = false;
			Show( 0.0f );
			SoundManager.PlaySE( "se009" );
			while( !m_Close ) {
				yield return null;
			}
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Criteria	= indexer.getComponent<UILabel>( "Criteria" );
			m_Title		= indexer.getComponent<UILabel>( "Title" );
			m_OkButton	= indexer.getUIController<cMbUIControlButton>( "OkButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			if( ( m_OkButton != null && m_OkButton.State == eBtnState.Release ) || BackButton ) {
				m_Close = true;
			}
		}
	}
}

using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 施設レベルアップのダイアログ: どの施設が何レベルになったかを見せ, OK で閉じる.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityLevelUpDialog : aPrefabController
	{
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_OkButton;
		private bool				m_Close;

		public cPrefabControllerHomeUIFacilityLevelUpDialog( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityLevelUpDialog", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>
		/// facility が level になったことを見せて閉じるまで待つ. 施設名の見出しは施設名の子を出す.
		/// </summary>
		public IEnumerator Execute( int level, eFacility facility ) {
			// The prefab is created only on the first Execute, so the same dialog can be run
			// again.
			if( !AwakeEnd ) {
				yield return cGameManager.StartCoroutine( Create() );
			}
			while( !IsInitialize ) {
				yield return null;
			}
			foreach( eFacility f in System.Enum.GetValues( typeof( eFacility ) ) ) {
				// Only the child named "Name" plus the facility enum name (for example
				// "NameCasino") stays active. Every other facility's heading is hidden.
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "Name" + f.ToString() ), f == facility );
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Level", delegate( UILabel lbl ) {
				lbl.text = level.ToString();
			} );
			// Reset before Show, so a close from a previous run does not end this one at once.
			m_Close = false;
			Show( 0.0f );
			while( !m_Close ) {
				yield return null;
			}
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
		}

		public override void Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_OkButton	= m_Indexer.getUIController<cMbUIControlButton>( "OkButton" );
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
				// Latched, not cleared in Update, until Execute resets it. The back key also
				// closes.
				m_Close = true;
			}
		}
	}
}

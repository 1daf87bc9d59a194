using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// ドラムアップのロック: 選んだドラムは施設レベルが足りず上げられないことを知らせる.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityCasinoLockDlg : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_CloseButton;
		private bool m_PressClose;

		public cPrefabControllerHomeUIFacilityCasinoLockDlg( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityCasinoLockDlg", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		public bool PressClose() {
			return m_PressClose;
		}

		/// <summary>select: 選ばれたドラム</summary>
		public void SetUp( int select ) {
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Drum", delegate( UILabel lbl ) {
				// select is a 0-based drum index and is shown 1-based, so select 3 displays "4".
				lbl.text = ( select + 1 ).ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Limit", delegate( UILabel lbl ) {
				// DrumLimit uses the same 0-based indexing, so the +1 keeps both labels on the
				// same 1-based scale.
				lbl.text = ( GameManager.ParamManager.Casino.DrumLimit + 1 ).ToString();
			} );
		}

		private static bool isRelease( cMbUIControlButton button ) {
			return button != null && button.gameObject.activeInHierarchy && button.State == eBtnState.Release;
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton = m_Indexer.getUIController<cMbUIControlButton>( "CloseButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// True only on the frame the close button is released or back is pressed, while the
			// dialog is shown and not animating.
			m_PressClose = IsInitialize && !IsPlaying && IsShow && ( isRelease( m_CloseButton ) || BackButton );
		}
	}
}

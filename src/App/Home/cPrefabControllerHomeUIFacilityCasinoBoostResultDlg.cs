using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// ドラムアップの結果: 上がったドラムと所持金. 閉じるか, もう一度上げる.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityCasinoBoostResultDlg : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_CloseButton;
		private bool m_PressClose;
		private cMbUIControlButton m_OneMoreButton;
		private bool m_PressOneMore;

		public cPrefabControllerHomeUIFacilityCasinoBoostResultDlg( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityCasinoBoostResultDlg", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		public bool PressClose() {
			return m_PressClose;
		}
		public bool PressOneMore() {
			return m_PressOneMore;
		}

		public void SetUp() {
			cFacilityCasino casino = GameManager.ParamManager.Casino;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Drum", delegate( UILabel lbl ) {
				lbl.text = casino.Drum.ToString();
			} );
			// これ以上上げられなければ「もう一度」は出さない
			if( m_OneMoreButton != null ) {
				// The button is hidden once Drum reaches DrumLimit. Because isRelease requires
				// activeInHierarchy, a hidden button can never set m_PressOneMore.
				CSTransform.SetSafeActive( m_OneMoreButton.gameObject, casino.Drum < casino.DrumLimit );
			}
		}

		private static bool isRelease( cMbUIControlButton button ) {
			// A button that is inactive in the hierarchy never counts as pressed, even if its
			// state is Release.
			return button != null && button.gameObject.activeInHierarchy && button.State == eBtnState.Release;
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton = m_Indexer.getUIController<cMbUIControlButton>( "CloseButton" );
			m_OneMoreButton = m_Indexer.getUIController<cMbUIControlButton>( "OneMoreButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Both flags are recomputed every frame, so they are true only on the frame of a
			// release. The back key closes the dialog but never triggers "one more".
			m_PressClose = IsInitialize && !IsPlaying && IsShow && ( isRelease( m_CloseButton ) || BackButton );
			m_PressOneMore = IsInitialize && !IsPlaying && IsShow && ( isRelease( m_OneMoreButton ) );
		}
	}
}

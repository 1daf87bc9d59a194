using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// スロットの景品ダイアログ: 当たった景品 (無ければはずれ) を見せ, 閉じるで終わる.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityCasinoPrizeDlg : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private cPrefabControllerCommonItemThumb m_Thumb;
		private cMbUIControlButton m_CloseButton;
		private bool m_PressClose;

		public cPrefabControllerHomeUIFacilityCasinoPrizeDlg( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityCasinoPrizeDlg", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		public bool PressClose() {
			return m_PressClose;
		}

		/// <summary>prize: 当たった景品 (null ははずれ)</summary>
		public void SetUp( cItem prize ) {
			// Hit and Miss are toggled before the null return, so a miss after an earlier hit
			// hides the old hit view.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Hit" ), prize != null );
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Miss" ), prize == null );
			if( prize == null ) {
				return;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Name", delegate( UILabel lbl ) {
				lbl.text = Utility.getItemNameWithCounterSuffix( prize.Category, prize.Name, prize.ID, prize.Count );
			} );
			// The thumbnail loads asynchronously, so SetUp returns before it appears. The name
			// label is set right away.
			cGameManager.StartCoroutine( SetThumb( prize ) );
		}

		private IEnumerator SetThumb( cItem prize ) {
			// The thumbnail is created on the first call and reused afterwards. On reuse, the
			// previous atlas is released before the new item is set.
			if( m_Thumb == null ) {
				m_Thumb = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine( m_Thumb.create( eLayer.UI_Over, 1.0f ) );
				m_Thumb.setRootObject( m_Indexer.getGameObject( "ThumbPos" ), false );
			} else {
				yield return cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
			}
			m_Thumb.setItem( prize, eItemThumbType.Simple );
			m_Thumb.setButtonMode( eBtnInputMode.NoInput );
			yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
			// Shown only after loadAtlas finishes, so no empty frame is displayed.
			m_Thumb.Show( 0.0f );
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
			m_PressClose = IsInitialize && !IsPlaying && IsShow && ( isRelease( m_CloseButton ) || BackButton );
		}
	}
}

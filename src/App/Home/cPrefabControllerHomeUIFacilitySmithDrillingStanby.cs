/*
 * Shows the drilling setup screen: the chosen materials in a grid, with a select button and an
 * execute button. SetUp records the count, toggles the empty notice and the execute button mode,
 * then starts a coroutine that reuses pooled thumbnails. Update samples both buttons into
 * one-frame flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 鍛冶屋の採掘の準備画面: 選んだ採掘素材を並べる. 素材を選ぶ (PressSelect) と採掘する (PressExec,
	/// 素材が一つもなければ押せない). 素材の長押しは HoldItem.
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithDrillingStanby : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private UIGrid m_Grid;
		private cMbUIControlButton m_SelectButton;
		private cMbUIControlButton m_ExecButton;
		private List<cPrefabControllerCommonItemThumb> m_Thumbs = new List<cPrefabControllerCommonItemThumb>();
		private bool m_PressSelect;
		private bool m_PressExec;
		/// <summary>
		/// Material count from the last SetUp; an execute press is only reported when it is above
		/// zero.
		/// </summary>
		private int m_Count;

		public cPrefabControllerHomeUIFacilitySmithDrillingStanby( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithDrillingStanby", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		/// <summary>選んだ素材 materials を出す</summary>
		public void SetUp( List<cItem> materials ) {
			// A null list counts as zero materials.
			m_Count = ( materials != null ) ? materials.Count : 0;
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Empty" ), m_Count == 0 );
			if( m_ExecButton != null ) {
				// With no materials the execute button is put in TapBuzzer mode, and Update also
				// refuses the press through m_Count.
				m_ExecButton.Mode = ( m_Count > 0 ) ? eBtnInputMode.Enable : eBtnInputMode.TapBuzzer;
			}
			// Started without waiting, so the thumbnails appear after SetUp returns.
			cGameManager.StartCoroutine( SetThumbs( materials ) );
		}

		/// <summary>items のサムネイルを並べる (足りない分は作り, 余りは隠す)</summary>
		private IEnumerator SetThumbs( List<cItem> items ) {
			// Releases the atlases of the pooled thumbnails before any is reloaded.
			yield return cGameManager.StartCoroutine( ReleaseThumb() );
			int need = ( items != null ) ? items.Count : 0;
			// Grows the pool to the needed size; it never shrinks, and extra thumbnails are
			// deactivated below.
			while( m_Thumbs.Count < need ) {
				cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine( thumb.create( eLayer.UI, 0.9f ) );
				AddChildPrefabController( thumb );
				if( m_Grid != null ) {
					m_Grid.AddChild( thumb.Object.transform );
				}
				m_Thumbs.Add( thumb );
			}
			for( int i = 0; i < m_Thumbs.Count; i++ ) {
				cPrefabControllerCommonItemThumb thumb = m_Thumbs[ i ];
				CSTransform.SetSafeActive( thumb.Object, i < need );
				if( i >= need ) {
					continue;
				}
				thumb.setItem( items[ i ], eItemThumbType.Simple );
				thumb.setButtonMode( eBtnInputMode.HoldOnly );
				// Each atlas loads before its thumbnail is shown, one thumbnail at a time.
				yield return cGameManager.StartCoroutine( thumb.loadAtlas() );
				thumb.Show( 0.0f );
			}
			RepositionItem();
		}

		public void RepositionItem() {
			if( m_Grid != null ) {
				m_Grid.Reposition();
			}
		}

		/// <summary>サムネイルのアトラスを放す</summary>
		public IEnumerator ReleaseThumb() {
			foreach( cPrefabControllerCommonItemThumb thumb in m_Thumbs ) {
				if( thumb.checkState() ) {
					yield return cGameManager.StartCoroutine( thumb.releaseAtlas() );
				}
			}
		}

		/// <summary>長押しされた素材 (無ければ null)</summary>
		public cItem HoldItem() {
			foreach( cPrefabControllerCommonItemThumb thumb in m_Thumbs ) {
				// Hidden pool entries are skipped even if their Hold is set.
				if( thumb.Object.activeInHierarchy && thumb.Hold ) {
					thumb.ResetHold();
					return thumb.Item;
				}
			}
			return null;
		}

		public bool PressSelect() {
			return m_PressSelect;
		}

		public bool PressExec() {
			return m_PressExec;
		}

		public override void Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid			= m_Indexer.getComponent<UIGrid>( "Grid" );
			m_SelectButton	= m_Indexer.getUIController<cMbUIControlButton>( "SelectButton" );
			m_ExecButton	= m_Indexer.getUIController<cMbUIControlButton>( "ExecButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Cleared each frame, so a press is seen for one frame only; while not initialized or
			// while playing, both stay false.
			m_PressSelect = m_PressExec = false;
			if( !IsInitialize || IsPlaying ) {
				return;
			}
			m_PressSelect = m_SelectButton != null && m_SelectButton.State == eBtnState.Release;
			// m_Count is checked as well as the button, so no execute is reported with zero
			// materials whatever the button mode.
			m_PressExec = m_Count > 0 && m_ExecButton != null && m_ExecButton.State == eBtnState.Release;
		}
	}
}

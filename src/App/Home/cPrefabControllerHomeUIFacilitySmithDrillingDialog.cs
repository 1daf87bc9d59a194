/*
 * Shows a confirmation dialog listing the materials to be used, with yes and no buttons. SetUp
 * starts a coroutine that releases the old atlases, grows a pooled thumbnail list to the needed
 * size, fills it and repositions the grid. Update turns button releases, plus the device back
 * button for no, into one-frame flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 鍛冶屋の採掘の確認ダイアログ: 使う素材を並べ, はい (PressYes) / いいえ (PressNo).
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithDrillingDialog : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private UIGrid m_Grid;
		private cMbUIControlButton m_YesButton;
		private cMbUIControlButton m_NoButton;
		/// <summary>
		/// Pool of thumbnails kept across SetUp calls; it only grows, and unused entries are
		/// hidden.
		/// </summary>
		private List<cPrefabControllerCommonItemThumb> m_Thumbs = new List<cPrefabControllerCommonItemThumb>();
		private bool m_PressYes;
		private bool m_PressNo;

		public cPrefabControllerHomeUIFacilitySmithDrillingDialog( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithDrillingDialog", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			// Uses the UI_Over layer, while the list screens use UI.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>使う素材 materials を出す</summary>
		public void SetUp( List<cItem> materials ) {
			// Started without waiting, so SetUp returns before the thumbnails are ready.
			cGameManager.StartCoroutine( SetThumbs( materials ) );
		}

		/// <summary>items のサムネイルを並べる (足りない分は作り, 余りは隠す)</summary>
		private IEnumerator SetThumbs( List<cItem> items ) {
			// Old atlases are released before any thumbnail is reused or loaded again.
			yield return cGameManager.StartCoroutine( ReleaseThumb() );
			// A null list counts as empty, which hides every pooled thumbnail.
			int need = ( items != null ) ? items.Count : 0;
			// Creates only the shortfall; e.g. 3 pooled and 5 needed creates 2, while 5 pooled and
			// 3 needed creates none and hides 2 below.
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
				// Atlases load one after another, and each thumbnail is shown once its own atlas
				// has loaded.
				yield return cGameManager.StartCoroutine( thumb.loadAtlas() );
				thumb.Show( 0.0f );
			}
			// Repositions once, after every thumbnail has been shown or hidden.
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
				// An atlas is released only for thumbnails whose checkState is true.
				if( thumb.checkState() ) {
					yield return cGameManager.StartCoroutine( thumb.releaseAtlas() );
				}
			}
		}

		public bool PressYes {
			get { return m_PressYes; }
		}

		/// <summary>いいえ (端末の戻るを含む)</summary>
		public bool PressNo {
			get { return m_PressNo; }
		}

		public override void Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid		= m_Indexer.getComponent<UIGrid>( "Grid" );
			m_YesButton	= m_Indexer.getUIController<cMbUIControlButton>( "YesButton" );
			m_NoButton	= m_Indexer.getUIController<cMbUIControlButton>( "NoButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Both flags are cleared first, so each is true for one frame only and stays false
			// while hidden, playing or not yet initialized.
			m_PressYes = m_PressNo = false;
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			m_PressYes = m_YesButton != null && m_YesButton.State == eBtnState.Release;
			m_PressNo = ( m_NoButton != null && m_NoButton.State == eBtnState.Release ) || BackButton;
		}
	}
}

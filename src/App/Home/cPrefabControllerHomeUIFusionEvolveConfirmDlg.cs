/*
 * Confirmation dialog for evolution, drawn on the UI_Over layer. SetUp reads the evolve scene's
 * m_Materials and m_Cost, which the standby screen's SetUp fills. It creates one samurai thumbnail
 * per entry in a grid, with the target first and then each material found, and writes the cost
 * label. Callers should call RepositionItem once the thumbnails exist. They poll PressYes and
 * PressNo, which hold only for one frame, and call ReleaseThumb to free the atlases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 進化の確認ダイアログ: 進化するサムライと使う素材 (シーンの m_Materials) のサムネイル, 費用.
	/// はい (PressYes) / いいえ (PressNo).
	/// </summary>
	public class cPrefabControllerHomeUIFusionEvolveConfirmDlg : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private UIGrid m_Grid;
		private cMbUIControlButton m_YesButton;
		private cMbUIControlButton m_NoButton;
		private List<cPrefabControllerCommonSamuraiThumb> m_Thumbs = new List<cPrefabControllerCommonSamuraiThumb>();
		private bool m_PressYes;
		private bool m_PressNo;

		public cPrefabControllerHomeUIFusionEvolveConfirmDlg( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFusionEvolveConfirmDlg", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>target と素材のサムネイルを出す</summary>
		public IEnumerator SetUp( cSamurai target ) {
			// The parent scene must be the evolve scene, otherwise this cast throws.
			cSceneControllerHomeFusionEvolve scene = (cSceneControllerHomeFusionEvolve)ParentScene;
			List<cSamurai> list = new List<cSamurai>();
			list.Add( target );
			if( scene.m_Materials != null ) {
				foreach( uint serial in scene.m_Materials ) {
					// A serial of 0 marks a slot with no material. The standby screen leaves those
					// entries at 0. Serials the player no longer owns are skipped as well.
					cSamurai s = ( serial != 0 ) ? GameManager.ParamManager.Player.findSamurai( serial ) : null;
					if( s != null ) {
						list.Add( s );
					}
				}
			}
			foreach( cSamurai s in list ) {
				cPrefabControllerCommonSamuraiThumb thumb = new cPrefabControllerCommonSamuraiThumb( ParentScene );
				// Thumbnails are created, loaded and shown one at a time, in list order, so the
				// target always comes first in the grid.
				yield return cGameManager.StartCoroutine( thumb.create( eLayer.UI_Over, 1.0f ) );
				AddChildPrefabController( thumb );
				if( m_Grid != null ) {
					m_Grid.AddChild( thumb.Object.transform );
				}
				thumb.setSamurai( s, eSamuraiThumbType.None );
				thumb.setButtonMode( eBtnInputMode.NoInput );
				yield return cGameManager.StartCoroutine( thumb.loadAtlas() );
				thumb.Show( 0.0f );
				// Each thumbnail is kept in m_Thumbs so that ReleaseThumb can free its atlas
				// later.
				m_Thumbs.Add( thumb );
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				// Shows the cost the standby screen computed, without recalculating it.
				lbl.text = scene.m_Cost.ToString();
			} );
		}

		public void RepositionItem() {
			if( m_Grid != null ) {
				m_Grid.Reposition();
			}
		}

		/// <summary>サムネイルのアトラスを放す</summary>
		public IEnumerator ReleaseThumb() {
			foreach( cPrefabControllerCommonSamuraiThumb thumb in m_Thumbs ) {
				if( thumb.checkState() ) {
					yield return cGameManager.StartCoroutine( thumb.releaseAtlas() );
				}
			}
		}

		public bool PressYes {
			get { return m_PressYes; }
		}

		public bool PressNo {
			get { return m_PressNo; }
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid = m_Indexer.getComponent<UIGrid>( "Grid" );
			m_YesButton = m_Indexer.getUIController<cMbUIControlButton>( "YesButton" );
			m_NoButton = m_Indexer.getUIController<cMbUIControlButton>( "NoButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Both flags are cleared every frame, so each one is true only on the frame its button
			// reports Release.
			m_PressYes = m_PressNo = false;
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			m_PressYes = m_YesButton != null && m_YesButton.State == eBtnState.Release;
			// The device back key counts as "no".
			m_PressNo = ( m_NoButton != null && m_NoButton.State == eBtnState.Release ) || BackButton;
		}
	}
}

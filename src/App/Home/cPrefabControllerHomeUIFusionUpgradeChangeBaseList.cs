/*
 * Lists the player's samurai, leaving out those whose HasMatrial is true, as thumbnails in a
 * scroll grid, and waits until one is tapped, exit is pressed or a scene is chosen from the
 * generic menu. Execute clears the previous result, loads and instantiates the prefab, waits for
 * initialization and builds the thumbnails. It then polls input once per frame. Afterwards it
 * fades out, hides, finishes the thumbnail atlas manager and destroys itself. When SetDetailBase
 * was called first, exit and menu are read from that detail base's buttons instead of this
 * prefab's own. Callers read SelectSamurai and NextScene once Execute has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 強化のベース変更: 所持サムライ (素材用を除く) を並べ, 押されたサムライを SelectSamurai に返す.
	/// 終了では null のまま, メニューのシーンは NextScene.
	/// </summary>
	public class cPrefabControllerHomeUIFusionUpgradeChangeBaseList : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		private BoxCollider m_Collider;
		/// <summary>
		/// Starts as an empty array so loops over the thumbnails do nothing until CreateThumbs
		/// replaces it.
		/// </summary>
		private cPrefabControllerCommonSamuraiThumb[] m_Thumbs = new cPrefabControllerCommonSamuraiThumb[ 0 ];
		private cThumbAtlasManager m_ThumbManager;
		private cSamurai m_SelectSamurai;

		private cPrefabControllerHomeUIUnitGrowthDetailBase m_DetailBase;
		private cMbUIControlButton m_BackButton;
		private cMbUIControlButton m_MenuButton;
		private string m_NextScene = string.Empty;

		/// <summary>ユニット詳細の土台 (そこから来たとき. 終了とメニューはその土台のボタン)</summary>
		public void SetDetailBase( cPrefabControllerHomeUIUnitGrowthDetailBase detailBase ) {
			m_DetailBase = detailBase;
		}

		/// <summary>メニューで決まった行き先 (無ければ空)</summary>
		public string NextScene {
			get { return m_NextScene; }
		}

		/// <summary>
		/// A detail base fully replaces this prefab's own back button; without one, either the back
		/// button's Release state or the inherited BackButton counts as exit.
		/// </summary>
		private bool PressExit {
			get {
				if( m_DetailBase != null ) {
					return m_DetailBase.BtnExit;
				}
				return ( m_BackButton != null && m_BackButton.State == eBtnState.Release ) || BackButton;
			}
		}

		private bool PressMenu {
			get {
				if( m_DetailBase != null ) {
					return m_DetailBase.BtnMenu;
				}
				return m_MenuButton != null && m_MenuButton.State == eBtnState.Release;
			}
		}

		/// <summary>メニューが開いていれば, そこで決まったシーンを NextScene に入れて true</summary>
		private bool CheckMenu() {
			if( !GenericUI.IsGenericMenuShow ) {
				return false;
			}
			m_NextScene = GenericUI.GetNextSceneName();
			return true;
		}

		/// <summary>サムライのサムネイルを list の数だけ作ってグリッドに並べる</summary>
		private IEnumerator CreateThumbs( List<cSamurai> list ) {
			// Sized to the list so thumbnail i always shows list[i], which is how Execute turns a
			// pressed thumbnail back into a samurai.
			m_Thumbs = new cPrefabControllerCommonSamuraiThumb[ list.Count ];
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_Thumbs, eLayer.UI, 1.0f ) );
			for( int i = 0; i < m_Thumbs.Length; i++ ) {
				AddChildPrefabController( m_Thumbs[ i ] );
				m_Thumbs[ i ].addTo( m_ScrollView, m_Grid );
				m_Thumbs[ i ].setSamurai( list[ i ], eSamuraiThumbType.None );
				m_Thumbs[ i ].Show( 0.0f );
			}
			// Built only after the thumbnails exist; Execute starts its execute coroutine and
			// later waits on finish.
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add( m_Thumbs, m_Collider );
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
		}

		public cPrefabControllerHomeUIFusionUpgradeChangeBaseList( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>選ばれたサムライ (選ばなければ null)</summary>
		public cSamurai SelectSamurai {
			get { return m_SelectSamurai; }
		}

		public IEnumerator Execute() {
			// Cleared so that a second Execute call cannot return the previous run's choice or
			// scene.
			m_SelectSamurai = null;
			m_NextScene = string.Empty;
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFusionUpgradeChangeBaseList", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
			// IsInitialize becomes true through InitializeEnd in Start, after Awake has fetched
			// the grid, scroll view and collider that CreateThumbs uses.
			while( !IsInitialize ) {
				yield return null;
			}
			List<cSamurai> list = GameManager.ParamManager.Player.SamuraiList.Where( x => !x.HasMatrial ).ToList();
			yield return cGameManager.StartCoroutine( CreateThumbs( list ) );
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
			Show( 0.0f );
			GenericUI.FadeIn();
			while( true ) {
				yield return null;
				// The menu is checked before IsPlaying, so a scene chosen in the menu ends the
				// loop even while an animation is running.
				if( CheckMenu() ) {
					if( m_NextScene != string.Empty ) {
						break;
					}
					continue;
				}
				// Exit, menu and thumbnail input are ignored while a show or hide animation plays.
				if( IsPlaying ) {
					continue;
				}
				if( PressExit ) {
					break;
				}
				if( PressMenu ) {
					GenericUI.ShowGenericMenu();
					continue;
				}
				// The first pressed thumbnail wins; if the third one is pressed, i is 2 and
				// list[2] becomes the result, which ends the loop below.
				for( int i = 0; i < m_Thumbs.Length; i++ ) {
					if( m_Thumbs[ i ].Press ) {
						m_SelectSamurai = list[ i ];
						break;
					}
				}
				if( m_SelectSamurai != null ) {
					break;
				}
			}
			// Reached in three cases: a chosen menu scene, exit, or a selection; each takes the
			// same fade, hide and cleanup path.
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
			// The atlas manager is finished only after the hide animation is over, and
			// Destroy(true) follows, so this object cannot be executed again.
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
			Destroy( true );
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_BackButton = m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
			m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );
			m_Grid = m_Indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView = m_Indexer.getComponent<UIScrollView>( "ScrollView" );
			// The collider comes from the same "ScrollView" object as the scroll view and is given
			// to the atlas manager together with the thumbnails.
			m_Collider = m_Indexer.getComponent<BoxCollider>( "ScrollView" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}

/*
 * Material picker for upgrading a base samurai. Create loads the prefab and waits for AwakeEnd. It
 * then sets the calculator's base and builds the candidates: owned samurai other than the base
 * that are Removable without HasMatrial, plus the given singleSamurais that have HasMatrial. It
 * makes one thumbnail per candidate and one for the base. Execute runs the input loop for menu,
 * exit, change base, clear, fusion and thumbnail toggling, then fades out, hides and finishes the
 * atlas manager. m_Candidates and m_Thumbs share indices, and m_Calc.FeedData holds the chosen
 * materials.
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
	/// 強化の素材選択: ベースのサムライと, 素材にできる所持サムライ (デッキやお気に入りでないもの,
	/// 素材用サムライを含む) を並べる. タップで素材に入れる・外す (MaterialMax まで) と, 得る経験値と費用を出す.
	/// 強化ボタンでサーバーで強化し, 成功で DoFusion. ベース変更ボタンで DoChangeBase.
	/// 終了では両方 false, メニューのシーンは NextScene.
	/// </summary>
	public class cPrefabControllerHomeUIFusionMaterialSelect : aPrefabController
	{
		/// <summary>
		/// The cap is checked only when a material is added in Execute. Removing is always allowed.
		/// </summary>
		public const int MaterialMax = 10;

		private cMbUIControlIndexer m_Indexer;
		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		private BoxCollider m_Collider;
		/// <summary>
		/// Starts as an empty array, so loops over it run zero times before CreateThumbs replaces
		/// it.
		/// </summary>
		private cPrefabControllerCommonSamuraiThumb[] m_Thumbs = new cPrefabControllerCommonSamuraiThumb[ 0 ];
		private cThumbAtlasManager m_ThumbManager;
		private cFusionUpgradeCalc m_Calc;
		private cMbUIControlButton m_FusionButton;
		private cMbUIControlButton m_ChangeBaseButton;
		private cMbUIControlButton m_ClearButton;
		private cPrefabControllerCommonSamuraiThumb m_BaseThumb;
		private List<cSamurai> m_Candidates = new List<cSamurai>();
		private bool m_DoFusion;
		private bool m_DoChangeBase;

		/// <summary>
		/// When set, exit and menu come from the detail base's buttons instead of this prefab's
		/// BackButton and MenuButton.
		/// </summary>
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

		private bool PressExit {
			get {
				if( m_DetailBase != null ) {
					return m_DetailBase.BtnExit;
				}
				// Without a detail base, the device back key also counts as exit.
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
			// The name can be empty while the menu is still open. Execute keeps waiting until it
			// is not empty.
			m_NextScene = GenericUI.GetNextSceneName();
			return true;
		}

		/// <summary>サムライのサムネイルを list の数だけ作ってグリッドに並べる</summary>
		private IEnumerator CreateThumbs( List<cSamurai> list ) {
			// Sized to the list so that thumbnail i always shows m_Candidates[i], which the tap
			// handling in Execute depends on.
			m_Thumbs = new cPrefabControllerCommonSamuraiThumb[ list.Count ];
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_Thumbs, eLayer.UI, 1.0f ) );
			for( int i = 0; i < m_Thumbs.Length; i++ ) {
				AddChildPrefabController( m_Thumbs[ i ] );
				m_Thumbs[ i ].addTo( m_ScrollView, m_Grid );
				m_Thumbs[ i ].setSamurai( list[ i ], eSamuraiThumbType.None );
				m_Thumbs[ i ].Show( 0.0f );
			}
			// Candidate thumbnails get no loadAtlas call here. Instead, they go to m_ThumbManager
			// together with the scroll view's collider. Execute starts the manager, and it is
			// finished only at the end of Execute.
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add( m_Thumbs, m_Collider );
			// Repositioned once, after every thumbnail has been added.
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
		}

		public cPrefabControllerHomeUIFusionMaterialSelect( aSceneController parentScene, cFusionUpgradeCalc calc ) : base( parentScene ) {
			m_Calc = calc;
		}

		/// <summary>強化した</summary>
		public bool DoFusion {
			get { return m_DoFusion; }
		}

		/// <summary>ベースを替える</summary>
		public bool DoChangeBase {
			get { return m_DoChangeBase; }
		}

		/// <summary>baseSamurai の素材を, 所持サムライと singleSamurais (素材用) から選ばせる</summary>
		public IEnumerator Create( cSamurai baseSamurai, List<cSamurai> singleSamurais ) {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFusionMaterialSelect", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
			// Waits until Awake has set m_Indexer, m_Grid and m_ScrollView, which the code below
			// uses.
			while( !AwakeEnd ) {
				yield return null;
			}
			// The base is set before the material list check and before any growth or cost
			// calculation.
			m_Calc.BaseSamurai = baseSamurai;
			m_Calc.CheckMaterialList();
			m_Candidates.Clear();
			foreach( cSamurai s in GameManager.ParamManager.Player.SamuraiList ) {
				// Owned samurai with HasMatrial are left out here. Material-type candidates come
				// only from singleSamurais, which are appended after the owned ones.
				if( s != baseSamurai && s.Removable && !s.HasMatrial ) {
					m_Candidates.Add( s );
				}
			}
			if( singleSamurais != null ) {
				m_Candidates.AddRange( singleSamurais.Where( s => s.HasMatrial ) );
			}
			yield return cGameManager.StartCoroutine( CreateThumbs( m_Candidates ) );

			m_BaseThumb = new cPrefabControllerCommonSamuraiThumb( ParentScene );
			yield return cGameManager.StartCoroutine( m_BaseThumb.create( eLayer.UI, 1.0f ) );
			AddChildPrefabController( m_BaseThumb );
			// The base thumbnail sits under the prefab's "BaseThumb" object, not in the scroll
			// grid, and it cannot be tapped.
			m_BaseThumb.setRootObject( m_Indexer.getGameObject( "BaseThumb" ), false );
			m_BaseThumb.setSamurai( baseSamurai, eSamuraiThumbType.None );
			m_BaseThumb.setButtonMode( eBtnInputMode.NoInput );
			yield return cGameManager.StartCoroutine( m_BaseThumb.loadAtlas() );
			m_BaseThumb.Show( 0.0f );
			UpdateShow();
		}

		/// <summary>選択の印, 得る経験値, 費用とボタン</summary>
		private void UpdateShow() {
			// Growth is calculated first, before the cost, exp and ExpMax values below are read.
			m_Calc.CalcGrowth();
			int cost = m_Calc.CalcCost();
			int money = GameManager.ParamManager.Player.Money;
			for( int i = 0; i < m_Thumbs.Length; i++ ) {
				// IndexOf gives -1 for an unchosen candidate, so check receives 0. The third
				// material chosen receives 3.
				int no = m_Calc.FeedData.IndexOf( m_Candidates[ i ] );
				m_Thumbs[ i ].check( no + 1 );
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Exp", delegate( UILabel lbl ) {
				lbl.text = m_Calc.GetExpGain().ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				lbl.text = cost.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", delegate( UILabel lbl ) {
				lbl.text = money.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "SelectCount", delegate( UILabel lbl ) {
				lbl.text = string.Format( Text.Get( "CommonNumerator" ), m_Calc.FeedData.Count );
			} );
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "ExpMax" ), m_Calc.IsExpMax );
			// Needs at least one material and enough money. For example, a cost of 1200 with Money
			// 1000 leaves the button in TapBuzzer mode.
			bool enable = m_Calc.FeedData.Count > 0 && money >= cost;
			if( m_FusionButton != null ) {
				m_FusionButton.Mode = enable ? eBtnInputMode.Enable : eBtnInputMode.TapBuzzer;
			}
		}

		public IEnumerator Execute() {
			// Reset on each call, so a new Execute does not report an earlier run's result.
			m_DoFusion = m_DoChangeBase = false;
			m_NextScene = string.Empty;
			// Not awaited: the manager runs alongside the loop until finish is awaited at the end.
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
			Show( 0.0f );
			GenericUI.FadeIn();
			while( true ) {
				yield return null;
				// The menu is checked before IsPlaying. While the menu is open, the loop only
				// waits for it to yield a scene.
				if( CheckMenu() ) {
					if( m_NextScene != string.Empty ) {
						break;
					}
					continue;
				}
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
				if( m_ChangeBaseButton != null && m_ChangeBaseButton.State == eBtnState.Release ) {
					m_DoChangeBase = true;
					break;
				}
				if( m_ClearButton != null && m_ClearButton.State == eBtnState.Release ) {
					m_Calc.ClearMaterials();
					UpdateShow();
					continue;
				}
				// The Enable check matches UpdateShow, so a TapBuzzer press does not start the
				// upgrade.
				if( m_FusionButton != null && m_FusionButton.Mode == eBtnInputMode.Enable && m_FusionButton.State == eBtnState.Release ) {
					GenericUI.ShowConnecting( true );
					yield return cGameManager.StartCoroutine( m_Calc.ExecUpgrade() );
					GenericUI.ShowConnecting( false );
					// On an error, the loop continues with the selection unchanged, so the player
					// can try again or leave.
					if( !m_Calc.Error ) {
						m_DoFusion = true;
						break;
					}
					continue;
				}
				// Only the first pressed thumbnail is handled in each frame.
				for( int i = 0; i < m_Thumbs.Length; i++ ) {
					if( !m_Thumbs[ i ].Press ) {
						continue;
					}
					cSamurai s = m_Candidates[ i ];
					if( m_Calc.FeedData.Contains( s ) ) {
						m_Calc.RemoveMaterial( s );
					} else if( m_Calc.FeedData.Count < MaterialMax ) {
						m_Calc.AddMaterial( s );
					}
					UpdateShow();
					break;
				}
			}
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
			Hide( 0.0f );
			// Waits for the hide animation before finishing the atlas manager, so the thumbnails
			// are no longer visible when their atlases are handled.
			while( IsPlaying ) {
				yield return null;
			}
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_BackButton = m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
			m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );
			m_Grid = m_Indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView = m_Indexer.getComponent<UIScrollView>( "ScrollView" );
			// The collider comes from the same "ScrollView" object and is handed to the atlas
			// manager in CreateThumbs.
			m_Collider = m_Indexer.getComponent<BoxCollider>( "ScrollView" );
			m_FusionButton = m_Indexer.getUIController<cMbUIControlButton>( "FusionButton" );
			m_ChangeBaseButton = m_Indexer.getUIController<cMbUIControlButton>( "ChangeBaseButton" );
			m_ClearButton = m_Indexer.getUIController<cMbUIControlButton>( "ClearButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}

/*
 * Runs the my-page store. Create loads the prefab, waits for Awake, and has CreateItems build one
 * row per opened item: entries from the gem shop table first, then the money shop table. It also
 * shows the player's gem and money totals. Execute polls each frame: a scene picked from the menu
 * or a back press ends the loop, and the gem button runs the gem shop and refreshes the totals. A
 * row press runs the purchase dialog, syncs through the scene's Util and rebuilds every row. On
 * exit the screen fades out and then waits for its hide animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Home.MyPageStore;

namespace Samurai.App.Home
{
	/// <summary>
	/// マイページストア: 開いている品 (ジェムの品, 金貨の品) を一行ずつ並べ, 押された品を
	/// cMyPageStoreDialog で買う. ジェム購入ボタンはジェムショップ (課金) を開く.
	/// 戻るかメニューでシーンが決まったら終わる.
	/// </summary>
	public class cPrefabControllerHomeUIMyPageStore : aPrefabController
	{
		/// <summary>
		/// One row: its shop data, its instantiated object and its button.
		/// </summary>
		private class cItem
		{
			public cShopItemData		Data;
			public GameObject			Object;
			public cMbUIControlButton	Button;
		}

		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_BackButton;
		private cMbUIControlButton	m_MenuButton;
		private cMbUIControlButton	m_GemButton;
		private UIGrid				m_Grid;
		private UIScrollView		m_ScrollView;
		private UILabel				m_Gem;
		private UILabel				m_Money;
		private List<cItem>			m_Items = new List<cItem>();

		public cPrefabControllerHomeUIMyPageStore( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// A direct cast, so the parent scene must be a cSceneControllerHomeMyPageStore; any other
		/// parent throws InvalidCastException when this property is first read.
		/// </summary>
		private cSceneControllerHomeMyPageStore Scene {
			get { return (cSceneControllerHomeMyPageStore)ParentScene; }
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIMyPageStore", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
			while( !AwakeEnd ) {
				yield return null;
			}
			yield return cGameManager.StartCoroutine( CreateItems() );
		}

		/// <summary>開いている品の行を作り直す</summary>
		private IEnumerator CreateItems() {
			// Old rows are destroyed and the list cleared, so each rebuild starts from nothing.
			foreach( cItem item in m_Items ) {
				UnityEngine.Object.Destroy( item.Object );
			}
			m_Items.Clear();

			List<cShopItemData> list = new List<cShopItemData>();
			cManagementData management = ParamManager.ManagementData;
			// Every index from 0 to Num - 1 is looked up, and missing or unopened entries are left
			// out; the money table is scanned the same way and appended after.
			for( int i = 0; i < (int)eGemShopItem.Num; i++ ) {
				cShopItemData data = management.getGemShopItemData( (eGemShopItem)i );
				if( data != null && data.isOpened ) {
					list.Add( data );
				}
			}
			for( int i = 0; i < (int)eMoneyShopItem.Num; i++ ) {
				cShopItemData data = management.getMoneyShopItemData( (eMoneyShopItem)i );
				if( data != null && data.isOpened ) {
					list.Add( data );
				}
			}

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIMyPageStoreItem", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			// Price and currency come from the scene's Util; each row activates exactly one of
			// GemIcon and MoneyIcon.
			cMyPageStoreUtil util = Scene.Util;
			foreach( cShopItemData data in list ) {
				cItem item = new cItem();
				item.Data = data;
				item.Object = (GameObject)UnityEngine.Object.Instantiate( ab.Object );
				item.Object.name = m_Items.Count.ToString();
				CSTransform.SetParentAndResetTransform( item.Object, m_Grid.gameObject, true );
				item.Button = item.Object.GetComponent<cMbUIControlButton>();
				cMbUIControlIndexer indexer = item.Object.GetComponent<cMbUIControlIndexer>();
				if( indexer != null ) {
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Name", delegate( UILabel lbl ) {
						lbl.text = data.Name;
					} );
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Text", delegate( UILabel lbl ) {
						lbl.text = data.Text;
					} );
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Price", delegate( UILabel lbl ) {
						lbl.text = util.getPrice( data ).ToString();
					} );
					CSTransform.SetSafeActive( indexer.getGameObject( "GemIcon" ), util.isGemItem( data ) );
					CSTransform.SetSafeActive( indexer.getGameObject( "MoneyIcon" ), !util.isGemItem( data ) );
				}
				UIDragScrollView drag = item.Object.GetComponent<UIDragScrollView>();
				if( drag != null ) {
					drag.scrollView = m_ScrollView;
				}
				m_Items.Add( item );
			}
			ab.Unload( false );
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			// The totals are refreshed after every rebuild, so a purchase shows in the header.
			UpdateShow();
		}

		/// <summary>所持ジェム・お金の表示</summary>
		public void UpdateShow() {
			cPlayer player = ParamManager.Player;
			if( m_Gem != null ) {
				m_Gem.text = player.Gem.ToString();
			}
			if( m_Money != null ) {
				m_Money.text = player.Money.ToString();
			}
		}

		public IEnumerator Execute() {
			while( !IsInitialize ) {
				yield return null;
			}
			Show( 0.0f );
			GenericUI.FadeIn();
			while( true ) {
				yield return null;
				// Checked before the generic-menu guard, so a scene chosen in the menu ends the
				// loop even while the menu is still shown.
				if( Scene.checkMenu() ) {
					break;
				}
				// While the generic menu is open or the screen is animating, every button is
				// ignored.
				if( GenericUI.IsGenericMenuShow || IsPlaying ) {
					continue;
				}
				if( isPress( m_BackButton ) || BackButton ) {
					break;
				}
				if( isPress( m_MenuButton ) ) {
					GenericUI.ShowGenericMenu();
					continue;
				}
				// The gem shop runs to completion before input resumes, and UpdateShow then shows
				// any gems bought.
				if( isPress( m_GemButton ) ) {
					cPrefabControllerCommonUIGemShop gemShop = new cPrefabControllerCommonUIGemShop( ParentScene );
					yield return cGameManager.StartCoroutine( gemShop.Run() );
					UpdateShow();
					continue;
				}
				// At most one row is handled per frame. The break is required because CreateItems
				// has cleared and refilled m_Items, and continuing the foreach over the changed
				// list would throw.
				foreach( cItem item in m_Items ) {
					if( isPress( item.Button ) ) {
						yield return cGameManager.StartCoroutine( cMyPageStoreDialog.Execute( ParentScene, item.Data, Scene.Util ) );
						yield return cGameManager.StartCoroutine( Scene.Util.Sync() );
						yield return cGameManager.StartCoroutine( CreateItems() );
						break;
					}
				}
			}
			// The screen fades out before hiding, and Execute returns only once both have
			// finished.
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
		}

		/// <summary>
		/// A button counts as pressed in the frame its state is Release; a null button never
		/// counts.
		/// </summary>
		private static bool isPress( cMbUIControlButton button ) {
			return button != null && button.State == eBtnState.Release;
		}

		public override void Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_BackButton	= m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
			m_MenuButton	= m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );
			m_GemButton		= m_Indexer.getUIController<cMbUIControlButton>( "GemButton" );
			m_Grid			= m_Indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView	= m_Indexer.getComponent<UIScrollView>( "ScrollView" );
			m_Gem			= m_Indexer.getComponent<UILabel>( "Gem" );
			m_Money			= m_Indexer.getComponent<UILabel>( "Money" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// メダル交換所の画面: 店のバナー一覧 (TapBanners は押された店の ID, 無ければ -1) と, 選んだ店の
	/// 商品の一覧 (TapGoods は押された商品, 無ければ null). 商品の枠は GoodsMax まで作っておく.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityMedalStore : aPrefabController
	{
		/// <summary>
		/// Goods slots are made once up to this count. Goods beyond it are never shown.
		/// </summary>
		public const int GoodsMax = 30;

		private class cBanner
		{
			public uint					ShopID;
			public GameObject			Object;
			public cMbUIControlButton	Button;
			public UI2DSprite			Sprite;
		}

		private cMbUIControlIndexer		m_Indexer;
		private GameObject				m_BannerRoot;
		private GameObject				m_GoodsRoot;
		private UIGrid					m_BannerGrid;
		private UIScrollView			m_BannerScrollView;
		private UIGrid					m_GoodsGrid;
		private UIScrollView			m_GoodsScrollView;
		private GameObject				m_BlockScrollView;
		private BoxCollider				m_GoodsCollider;
		private List<cBanner>			m_Banners = new List<cBanner>();
		private cPrefabControllerHomeUIFacilityMedalStoreGoods[]	m_Goods;
		private cPrefabControllerCommonItemThumb[]				m_Thumb;
		private cFacilityMedalStore.cItemAndStoreParam[]		m_GoodsData = new cFacilityMedalStore.cItemAndStoreParam[ 0 ];
		private cThumbAtlasManager		m_ThumbManager = new cThumbAtlasManager();
		private cFacilityShopParam[]	m_ShopList;

		public cPrefabControllerHomeUIFacilityMedalStore( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>画面と shopList のバナーを作る</summary>
		public IEnumerator Create( cFacilityShopParam[] shopList ) {
			// A null shopList is treated as empty, giving no banners.
			m_ShopList = shopList ?? new cFacilityShopParam[ 0 ];
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityMedalStore", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
			// m_BannerGrid and m_BannerScrollView are set in Awake, so wait for it before adding
			// banners.
			while( !AwakeEnd ) {
				yield return null;
			}

			ab = rm.Load( "UI/Home/UIFacilityMedalStoreBanner", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			foreach( cFacilityShopParam shop in m_ShopList ) {
				cBanner banner = new cBanner();
				banner.ShopID = shop.ShopID;
				banner.Object = (GameObject)UnityEngine.Object.Instantiate( ab.Object );
				// Banners are named and added in m_ShopList order, one per shop. CreateItem relies
				// on banner i belonging to m_ShopList[i].
				banner.Object.name = m_Banners.Count.ToString();
				CSTransform.SetParentAndResetTransform( banner.Object, m_BannerGrid.gameObject, true );
				banner.Button = banner.Object.GetComponent<cMbUIControlButton>();
				cMbUIControlIndexer indexer = banner.Object.GetComponent<cMbUIControlIndexer>();
				banner.Sprite = ( indexer != null ) ? indexer.getComponent<UI2DSprite>( "Banner" ) : null;
				UIDragScrollView drag = banner.Object.GetComponent<UIDragScrollView>();
				// Makes dragging a banner scroll the banner list instead of swallowing the drag.
				if( drag != null ) {
					drag.scrollView = m_BannerScrollView;
				}
				m_Banners.Add( banner );
			}
			ab.Unload( false );
			// Lays out the grid once, after every banner is parented.
			m_BannerGrid.Reposition();
		}

		/// <summary>商品の枠とサムネイルを作り, バナー画像を落とし始める</summary>
		public IEnumerator CreateItem() {
			m_Goods = new cPrefabControllerHomeUIFacilityMedalStoreGoods[ GoodsMax ];
			// Both arrays are filled by their own createArray. The loop below waits until each
			// pair has awakened before wiring it up.
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIFacilityMedalStoreGoods.createArray( ParentScene, m_Goods ) );
			m_Thumb = new cPrefabControllerCommonItemThumb[ GoodsMax ];
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( ParentScene, m_Thumb, eLayer.UI, 1.0f ) );
			for( int i = 0; i < GoodsMax; i++ ) {
				while( !m_Goods[ i ].AwakeEnd || !m_Thumb[ i ].AwakeEnd ) {
					yield return null;
				}
				AddChildPrefabController( m_Goods[ i ] );
				m_Goods[ i ].Object.name = i.ToString();
				CSTransform.SetParentAndResetTransform( m_Goods[ i ].Object, m_GoodsGrid.gameObject, true );
				// The thumbnail is placed inside its goods slot. Input is left to the slot, so the
				// thumb itself takes none.
				m_Goods[ i ].SetChild( m_Thumb[ i ] );
				m_Thumb[ i ].setButtonMode( eBtnInputMode.NoInput );
				UIDragScrollView drag = m_Goods[ i ].Object.GetComponent<UIDragScrollView>();
				if( drag != null ) {
					drag.scrollView = m_GoodsScrollView;
				}
				// Slots stay hidden until SetGoods activates the ones that have data.
				CSTransform.SetSafeActive( m_Goods[ i ].Object, false );
			}
			m_ThumbManager.add( m_Thumb, m_GoodsCollider );
			for( int i = 0; i < m_Banners.Count; i++ ) {
				// Requires Create to have run first. Banners without a sprite or a banner name
				// keep their default image.
				if( m_Banners[ i ].Sprite != null && !string.IsNullOrEmpty( m_ShopList[ i ].BannerName ) ) {
					cGameManager.StartCoroutine( cOfficialInfomation.DownLoadWebImage( m_Banners[ i ].Sprite, m_ShopList[ i ].BannerName ) );
				}
			}
		}

		/// <summary>商品を並べる (GoodsMax を超える分は出さない)</summary>
		public IEnumerator SetGoods( cFacilityMedalStore.cItemAndStoreParam[] goods ) {
			// A null goods list is treated as empty, so every slot is hidden.
			m_GoodsData = goods ?? new cFacilityMedalStore.cItemAndStoreParam[ 0 ];
			// One server time is taken for all rows, so they are all judged at the same instant.
			cTime now = ParamManager.GameServer.Time;
			for( int i = 0; i < GoodsMax; i++ ) {
				bool exists = i < m_GoodsData.Length;
				CSTransform.SetSafeActive( m_Goods[ i ].Object, exists );
				if( !exists ) {
					continue;
				}
				// If the thumb already holds an atlas, it is released before the new item is set.
				if( m_Thumb[ i ].checkState() ) {
					yield return cGameManager.StartCoroutine( m_Thumb[ i ].releaseAtlas() );
				}
				m_Thumb[ i ].setItem( m_GoodsData[ i ].item, eItemThumbType.Simple );
				m_Goods[ i ].SetUp( m_GoodsData[ i ], now );
				m_Goods[ i ].Show( 0.0f );
			}
			// Reposition after activation so only visible slots are laid out, then scroll back to
			// the top.
			m_GoodsGrid.Reposition();
			m_GoodsScrollView.ResetPosition();
		}

		/// <summary>所持数・買える数の表示を今の状態にする</summary>
		public void UpdateShow() {
			if( m_Goods == null ) {
				return;
			}
			// Bounded by both GoodsMax and the data length, so empty slots are never touched.
			for( int i = 0; i < GoodsMax && i < m_GoodsData.Length; i++ ) {
				m_Goods[ i ].UpdateShow();
			}
		}

		/// <summary>バナー一覧を出す</summary>
		public IEnumerator ShowBanner() {
			CSTransform.SetSafeActive( m_GoodsRoot, false );
			CSTransform.SetSafeActive( m_BannerRoot, true );
			m_BannerScrollView.ResetPosition();
			yield return null;
		}

		/// <summary>商品一覧を出す</summary>
		public IEnumerator ShowGoods() {
			CSTransform.SetSafeActive( m_BannerRoot, false );
			CSTransform.SetSafeActive( m_GoodsRoot, true );
			yield return null;
		}

		public void SetActiveBlockScrollView( bool flag ) {
			CSTransform.SetSafeActive( m_BlockScrollView, flag );
		}

		/// <summary>押されたバナーの店 ID (無ければ -1)</summary>
		public int TapBanners() {
			// Only reports while the banner list is visible. -1 means no press.
			if( !IsInitialize || IsPlaying || !m_BannerRoot.activeInHierarchy ) {
				return -1;
			}
			foreach( cBanner banner in m_Banners ) {
				if( banner.Button != null && banner.Button.State == eBtnState.Release ) {
					// ShopID is a uint cast to int. -1 is reserved for "none".
					return (int)banner.ShopID;
				}
			}
			return -1;
		}

		/// <summary>押された商品 (無ければ null)</summary>
		public cFacilityMedalStore.cItemAndStoreParam TapGoods() {
			// m_Goods is null before CreateItem and after ReleaseFinalize.
			if( !IsInitialize || IsPlaying || m_Goods == null || !m_GoodsRoot.activeInHierarchy ) {
				return null;
			}
			for( int i = 0; i < GoodsMax && i < m_GoodsData.Length; i++ ) {
				if( m_Goods[ i ].PressGoods() ) {
					return m_GoodsData[ i ];
				}
			}
			return null;
		}

		public cThumbAtlasManager ThumbManager {
			get { return m_ThumbManager; }
		}

		/// <summary>サムネイルのアトラスと商品の枠を放す</summary>
		public void ReleaseFinalize() {
			// finish runs as a coroutine, so the atlases may still be releasing when this method
			// returns.
			cGameManager.StartCoroutine( m_ThumbManager.finish() );
			if( m_Goods != null ) {
				foreach( cPrefabControllerHomeUIFacilityMedalStoreGoods goods in m_Goods ) {
					goods.Destroy( true );
				}
				// Setting m_Goods to null makes UpdateShow and TapGoods return early afterwards.
				m_Goods = null;
			}
			foreach( cBanner banner in m_Banners ) {
				if( banner.Sprite != null ) {
					// Drops the downloaded banner sprites from the banners.
					banner.Sprite.sprite2D = null;
				}
			}
		}

		public override void Awake() {
			m_Indexer			= this.Object.GetComponent<cMbUIControlIndexer>();
			m_BannerRoot		= m_Indexer.getGameObject( "Banners" );
			m_GoodsRoot			= m_Indexer.getGameObject( "Goods" );
			m_BannerGrid		= m_Indexer.getComponent<UIGrid>( "BannerGrid" );
			m_BannerScrollView	= m_Indexer.getComponent<UIScrollView>( "BannerScrollView" );
			m_GoodsGrid			= m_Indexer.getComponent<UIGrid>( "GoodsGrid" );
			m_GoodsScrollView	= m_Indexer.getComponent<UIScrollView>( "GoodsScrollView" );
			m_BlockScrollView	= m_Indexer.getGameObject( "BlockScrollView" );
			m_GoodsCollider		= m_Indexer.getComponent<BoxCollider>( "GoodsScrollView" );
			// The scroll blocker starts hidden. SetActiveBlockScrollView toggles it.
			CSTransform.SetSafeActive( m_BlockScrollView, false );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}

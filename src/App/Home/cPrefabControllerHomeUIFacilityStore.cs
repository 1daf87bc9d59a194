/*
 * Shows a store shelf of SlotMax item thumbnails in a scroll grid, with a price label and a
 * held-count label on each, and reports which shelf was pressed. Create loads and instantiates the
 * prefab, and Awake then looks up the grid, scroll view, tap blocker, update button and arrival
 * label. SetGoods first runs CreateItem, which waits for AwakeEnd and builds any missing
 * thumbnails. It then releases the old atlases, fills each slot and ends with UpdateGoods. Callers
 * poll TapGoods and PressUpdate each frame. TapGoods reports no shelf while the controller is not
 * initialized or is playing, and during those frames Update leaves PressUpdate unchanged.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// よろず屋の商品棚: 21 の棚にアイテムのサムネイル (値段と所持数) を並べる. 押された棚の番号を
	/// TapGoods で返す (無ければ SlotMax). 商品の入れ替えボタンと次の入荷時刻.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityStore : aPrefabController
	{
		/// <summary>
		/// Every array and loop here uses this one size. TapGoods also returns it as its "nothing
		/// pressed" value, because no valid shelf index ever reaches it.
		/// </summary>
		public const int SlotMax = cFacilityMarket.SlotMax;

		private cMbUIControlIndexer						m_Indexer;
		private UIGrid									m_Grid;
		private UIScrollView							m_ScrollView;
		private GameObject								m_BlockScrollView;
		private cMbUIControlButton						m_UpdateButton;
		private UILabel									m_NextArrival;
		/// <summary>
		/// Both arrays are indexed by shelf number. UpdateGoods passes that same index to
		/// Facility.GetPrice and isGemItem, so the shelf order must match the market's slot order.
		/// </summary>
		private cPrefabControllerCommonItemThumb[]		m_Thumb = new cPrefabControllerCommonItemThumb[ SlotMax ];
		private cItem[]									m_Goods = new cItem[ SlotMax ];
		private bool									m_PressUpdate;

		public cPrefabControllerHomeUIFacilityStore( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// Virtual, so a subclass can use another prefab with the same layout.
		/// </summary>
		protected virtual string PrefabName {
			get { return "UI/Home/UIFacilityStore"; }
		}

		/// <summary>
		/// Read again on every UpdateGoods call, so a subclass override takes effect for price and
		/// currency lookups.
		/// </summary>
		protected virtual cFacilityMarket Facility {
			get { return GameManager.ParamManager.Store; }
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( PrefabName, false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		/// <summary>棚のサムネイルを作る</summary>
		public IEnumerator CreateItem() {
			// Waiting for AwakeEnd makes sure m_ScrollView and m_Grid are set before any thumbnail
			// is added to them.
			while( !AwakeEnd ) {
				yield return null;
			}
			for( int i = 0; i < SlotMax; i++ ) {
				// Existing thumbnails are kept, so a repeated SetGoods reuses them instead of
				// creating a second set.
				if( m_Thumb[ i ] != null ) {
					continue;
				}
				m_Thumb[ i ] = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine( m_Thumb[ i ].create( eLayer.UI, 1.0f ) );
				// Each thumbnail object is named after its shelf index, for example "0" to "20".
				m_Thumb[ i ].Object.name = i.ToString();
				m_Thumb[ i ].addTo( m_ScrollView, m_Grid );
				AddChildPrefabController( m_Thumb[ i ] );
			}
		}

		/// <summary>棚に goods (null は空き棚か売り切れ) を並べる</summary>
		public IEnumerator SetGoods( cItem[] goods ) {
			yield return cGameManager.StartCoroutine( CreateItem() );
			// The atlases of earlier goods are freed before the new goods load theirs.
			yield return cGameManager.StartCoroutine( ReleaseIcon() );
			for( int i = 0; i < SlotMax; i++ ) {
				// A null array or a short array leaves the remaining shelves empty. For example, 5
				// goods fill shelves 0 to 4 and leave 5 to 20 empty.
				m_Goods[ i ] = ( goods != null && i < goods.Length ) ? goods[ i ] : null;
				cPrefabControllerCommonItemThumb thumb = m_Thumb[ i ];
				if( m_Goods[ i ] == null ) {
					thumb.setEmpty_noPlus();
					// Empty shelves get NoInput so they cannot be tapped. TapGoods also skips them
					// through its m_Goods null check.
					thumb.setButtonMode( eBtnInputMode.NoInput );
					continue;
				}
				thumb.setItem( m_Goods[ i ], eItemThumbType.None );
				thumb.setButtonMode( eBtnInputMode.Input );
				// Atlases load one shelf at a time, and each thumbnail is shown only after its own
				// load finishes.
				yield return cGameManager.StartCoroutine( thumb.loadAtlas() );
				thumb.Show( 0.0f );
			}
			UpdateGoods();
		}

		/// <summary>値段と所持数の表示を今の状態にする</summary>
		public void UpdateGoods() {
			cFacilityMarket facility = Facility;
			cPlayer player = GameManager.ParamManager.Player;
			for( int i = 0; i < SlotMax; i++ ) {
				cItem goods = m_Goods[ i ];
				cPrefabControllerCommonItemThumb thumb = m_Thumb[ i ];
				if( goods == null || thumb == null ) {
					continue;
				}
				int held = player.GetHaveCount( goods );
				thumb.setCount( goods.Count );
				int price = facility.GetPrice( i );
				bool gem = facility.isGemItem( i );
				// The price is compared with gems or with money, depending on the slot's currency.
				// For example, a money item priced 500 with Money 300 sets shortage, and its count
				// turns red.
				bool shortage = gem ? player.Gem < price : player.Money < price;
				thumb.setCountColor( shortage ? Color.red : Color.white );
				// The price and held labels live on the thumbnail's own indexer. Without one, only
				// the count and its color update. The delegates capture this iteration's price and
				// held values.
				cMbUIControlIndexer indexer = thumb.Object.GetComponent<cMbUIControlIndexer>();
				if( indexer != null ) {
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Price", delegate( UILabel lbl ) {
						lbl.text = price.ToString();
					} );
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Held", delegate( UILabel lbl ) {
						lbl.text = held.ToString();
					} );
				}
			}
		}

		/// <summary>次の入荷時刻</summary>
		public void UpdateNextArrivalTime( cTime time ) {
			if( m_NextArrival != null && time != null ) {
				// D2 pads both fields, so 9 hours and 5 minutes becomes "09:05". A null time or a
				// missing label leaves the old text.
				m_NextArrival.text = string.Format( "{0:D2}:{1:D2}", time.Hour, time.Minute );
			}
		}

		public void RepositionItem() {
			if( m_Grid != null ) {
				m_Grid.Reposition();
			}
			if( m_ScrollView != null ) {
				m_ScrollView.ResetPosition();
			}
		}

		/// <summary>棚の上の押し止め (ダイアログ中に棚を押させない)</summary>
		public void SetActiveBlockScrollView( bool flag ) {
			// Turned on while a dialog is open, so shelf presses do not reach the thumbnails
			// underneath.
			CSTransform.SetSafeActive( m_BlockScrollView, flag );
		}

		/// <summary>押された棚の番号 (無ければ SlotMax)</summary>
		public int TapGoods() {
			// While the controller is not initialized, or is animating, no shelf counts as
			// pressed.
			if( !IsInitialize || IsPlaying ) {
				return SlotMax;
			}
			for( int i = 0; i < SlotMax; i++ ) {
				// The lowest pressed index wins. Empty shelves never count, even if their
				// thumbnail reports Press.
				if( m_Goods[ i ] != null && m_Thumb[ i ] != null && m_Thumb[ i ].Press ) {
					return i;
				}
			}
			return SlotMax;
		}

		public bool PressUpdate {
			get { return m_PressUpdate; }
		}

		/// <summary>サムネイルのアトラスを放す</summary>
		public IEnumerator ReleaseIcon() {
			foreach( cPrefabControllerCommonItemThumb thumb in m_Thumb ) {
				// Only thumbnails that pass checkState are released, and they are released one
				// after another.
				if( thumb != null && thumb.checkState() ) {
					yield return cGameManager.StartCoroutine( thumb.releaseAtlas() );
				}
			}
		}

		public override void Awake() {
			m_Indexer			= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid				= m_Indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView		= m_Indexer.getComponent<UIScrollView>( "ScrollView" );
			m_BlockScrollView	= m_Indexer.getGameObject( "BlockScrollView" );
			m_UpdateButton		= m_Indexer.getUIController<cMbUIControlButton>( "UpdateButton" );
			m_NextArrival		= m_Indexer.getComponent<UILabel>( "NextArrival" );
			// The blocker starts off, so the shelves can be tapped until
			// SetActiveBlockScrollView(true) is called.
			CSTransform.SetSafeActive( m_BlockScrollView, false );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			if( !IsInitialize || IsPlaying ) {
				return;
			}
			// Assigned on every active frame, so this is true only on a frame when the button
			// reports Release.
			m_PressUpdate = m_UpdateButton != null && m_UpdateButton.State == eBtnState.Release;
		}
	}
}

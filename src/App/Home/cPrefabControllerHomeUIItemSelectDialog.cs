/*
 * Item picker dialog for the category given to the constructor. Tapping an item puts it into the
 * player's mobile item slots, or takes it out if it is already there. A long press records
 * HoldIndex for the caller to pass to ExecPopUp. Create loads the prefab, stores the exclude list
 * and calls CreateList, which filters the held items and reuses or adds thumbnails. After any
 * change, UpdateCheck marks each thumbnail with its slot. The caller polls PressDecide,
 * CheckCancel and HoldIndex, and StartThumbManager and FinishThumbManager bracket the atlas
 * manager's run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 携行品を持っていくアイテムの選択: 所持する category のアイテムを並べ, タップで持っていく枠
	/// (cMobileItemList, SlotMax 個) に入れる・外す. 決定 (PressDecide) / やめる (CheckCancel),
	/// 長押しした番号 (HoldIndex) は ExecPopUp で詳細を見せる.
	/// </summary>
	public class cPrefabControllerHomeUIItemSelectDialog : aPrefabController
	{
		private eItemCategory m_Category;
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_DecideButton;
		private cMbUIControlButton m_CancelButton;
		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		private BoxCollider m_Collider;
		/// <summary>
		/// Set in Create before CreateList, so every thumbnail is created on the layer passed in.
		/// </summary>
		private eLayer m_ThumbLayer = eLayer.UI;
		private List<cItem> m_Items = new List<cItem>();
		/// <summary>
		/// A pool that only grows: CreateList hides the surplus, and thumbnail i shows m_Items[i]
		/// for every i below the item count.
		/// </summary>
		private List<cPrefabControllerCommonItemThumb> m_Thumbs = new List<cPrefabControllerCommonItemThumb>();
		private cThumbAtlasManager m_ThumbManager;
		private bool m_PressDecide;
		private bool m_PressCancel;
		/// <summary>
		/// -1 means no hold; unlike the press flags it is not cleared each frame, only by ExecPopUp
		/// and Reset.
		/// </summary>
		private int m_HoldIndex = -1;

		public cPrefabControllerHomeUIItemSelectDialog( aSceneController parentScene, eItemCategory category ) : base( parentScene ) {
			m_Category = category;
		}

		/// <summary>作る. selected は今持っていく品 (表示は cMobileItemList から), exclude は出さない品 (null 可)</summary>
		public IEnumerator Create( List<cItem> selected, List<cItem> exclude, eLayer layer, eLayer thumbLayer ) {
			m_ThumbLayer = thumbLayer;
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIItemSelectDialog", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			ab.Unload( false );
			while( !AwakeEnd ) {
				yield return null;
			}
			// Stored after Awake and before CreateList reads it; later CreateList calls reuse this
			// same list.
			m_Exclude = exclude;
			yield return cGameManager.StartCoroutine( CreateList() );
		}
		private List<cItem> m_Exclude;

		/// <summary>所持品の一覧を作り直す</summary>
		public IEnumerator CreateList() {
			m_Items.Clear();
			foreach( cItem item in ParamManager.Player.ItemList.getCategoryList( m_Category ) ) {
				// Items with a count of zero or less are never listed.
				if( item.Count <= 0 ) {
					continue;
				}
				// An item is excluded only when both its ID and its category match an entry.
				if( m_Exclude != null && m_Exclude.Exists( x => x.ID == item.ID && x.Category == item.Category ) ) {
					continue;
				}
				m_Items.Add( item );
			}
			// Creates thumbnails one by one until the pool covers the list; with 3 in the pool and
			// 5 items, 2 are added.
			while( m_Thumbs.Count < m_Items.Count ) {
				cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine( thumb.create( m_ThumbLayer, 0.9f ) );
				AddChildPrefabController( thumb );
				thumb.addTo( m_ScrollView, m_Grid );
				m_Thumbs.Add( thumb );
			}
			// With 5 thumbnails and 3 items, thumbnails 0 to 2 get items and buttons while 3 and 4
			// are deactivated.
			for( int i = 0; i < m_Thumbs.Count; i++ ) {
				bool exists = i < m_Items.Count;
				CSTransform.SetSafeActive( m_Thumbs[ i ].Object, exists );
				if( exists ) {
					m_Thumbs[ i ].setItem( m_Items[ i ], eItemThumbType.Full );
					m_Thumbs[ i ].setButtonMode( eBtnInputMode.Enable );
				}
			}
			// The "ListNothing" object is shown only when no item passed the filter.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "ListNothing" ), m_Items.Count == 0 );
			UpdateCheck();
		}

		/// <summary>持っていく枠にある品に番号の印を付ける</summary>
		private void UpdateCheck() {
			cMobileItemList list = ParamManager.Player.MobileItemList;
			for( int i = 0; i < m_Items.Count && i < m_Thumbs.Count; i++ ) {
				// The item ID is cast to eMobileItem to find its slot, and the thumbnail is marked
				// with slot + 1, so slot 0 shows as 1.
				int slot = list.getSlot( (eMobileItem)m_Items[ i ].ID );
				m_Thumbs[ i ].check( slot + 1 );
			}
		}

		/// <summary>一覧を先頭に戻し, ボタンを戻す</summary>
		public void Reset() {
			if( m_Grid != null ) {
				m_Grid.Reposition();
			}
			if( m_ScrollView != null ) {
				m_ScrollView.ResetPosition();
			}
			// Clearing the flags keeps a press from before the reset from being acted on after it.
			m_PressDecide = m_PressCancel = false;
			m_HoldIndex = -1;
			UpdateCheck();
		}

		public void StartThumbManager() {
			m_ThumbManager = new cThumbAtlasManager();
			// The manager gets a snapshot of the pool, so thumbnails that CreateList adds later
			// are not included unless it is started again.
			m_ThumbManager.add( m_Thumbs.ToArray(), m_Collider );
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
		}

		public IEnumerator FinishThumbManager() {
			// Does nothing when StartThumbManager has not run or the manager was already finished,
			// because the field is set to null afterwards.
			if( m_ThumbManager != null ) {
				yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
				m_ThumbManager = null;
			}
		}

		/// <summary>選択中に読み込んだサムネイルのアトラスを放す</summary>
		public IEnumerator releaseSelectThumbAtlas() {
			foreach( cPrefabControllerCommonItemThumb thumb in m_Thumbs ) {
				if( thumb.checkState() ) {
					yield return cGameManager.StartCoroutine( thumb.releaseAtlas() );
				}
			}
		}

		/// <summary>やめるが押された</summary>
		public bool CheckCancel() {
			return m_PressCancel;
		}

		public bool PressDecide {
			get { return m_PressDecide; }
		}

		/// <summary>長押しされた品の番号 (無ければ -1)</summary>
		public int HoldIndex {
			get { return m_HoldIndex; }
		}

		/// <summary>index の品の詳細を見せる</summary>
		public IEnumerator ExecPopUp( int index ) {
			m_HoldIndex = -1;
			// HoldIndex is cleared first, so an index out of range (including -1) still resets it
			// and shows nothing.
			if( index < 0 || index >= m_Items.Count ) {
				yield break;
			}
			m_Thumbs[ index ].ResetHold();
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIItemDetail.ShowDetail( m_Items[ index ], this, eLayer.UI_Over ) );
		}

		/// <summary>タップした品を持っていく枠に入れる (入っていれば外す)</summary>
		private void Toggle( int index ) {
			cMobileItemList list = ParamManager.Player.MobileItemList;
			eMobileItem id = (eMobileItem)m_Items[ index ].ID;
			int slot = list.getSlot( id );
			// An item already in a slot is removed; otherwise it goes into the first empty slot
			// from 0 up to SlotMax - 1, and with every slot full nothing changes. With slots A,
			// None, B, tapping C puts it in slot 1.
			if( slot >= 0 ) {
				list.set( slot, eMobileItem.None );
			} else {
				for( int s = 0; s < cMobileItemList.SlotMax; s++ ) {
					if( list.getID( s ) == eMobileItem.None ) {
						list.set( s, id );
						break;
					}
				}
			}
			UpdateCheck();
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_DecideButton = m_Indexer.getUIController<cMbUIControlButton>( "DecideButton" );
			m_CancelButton = m_Indexer.getUIController<cMbUIControlButton>( "CancelButton" );
			m_Grid = m_Indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView = m_Indexer.getComponent<UIScrollView>( "ScrollView" );
			m_Collider = m_Indexer.getComponent<BoxCollider>( "ScrollView" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Decide and cancel hold for a single frame and are false while the dialog is
			// uninitialized, animating or hidden.
			m_PressDecide = m_PressCancel = false;
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			m_PressDecide = m_DecideButton != null && m_DecideButton.State == eBtnState.Release;
			m_PressCancel = ( m_CancelButton != null && m_CancelButton.State == eBtnState.Release ) || BackButton;
			// Only the first thumbnail with a hold or press is handled each frame; on the same
			// thumbnail, a hold wins over a press.
			for( int i = 0; i < m_Items.Count && i < m_Thumbs.Count; i++ ) {
				if( m_Thumbs[ i ].Hold ) {
					m_HoldIndex = i;
					break;
				}
				if( m_Thumbs[ i ].Press ) {
					Toggle( i );
					break;
				}
			}
		}
	}
}

/*
 * Dialog for selling a held item. SetData chooses the item, and Execute waits for initialization,
 * resets the count to 1 (0 when none are held), shows the dialog and waits until Update marks a
 * decision. A sell decision calls sellItem on the game server with the chosen count. On an OK
 * response the item is looked up again, and ExitOK is set when none remain. The dialog hides
 * whatever the outcome, and Update handles the plus, minus, max, sell and cancel buttons.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// 所持品の売却ダイアログ: 売る個数 (1 から所持数まで, +/- ボタン) と売値の合計. 売るでサーバーに
	/// 売って所持数と所持金を減らし・増やす. 全部売ったら ExitOK (詳細を閉じる).
	/// </summary>
	public class cPrefabControllerHomeUIItemSell : aPrefabController
	{
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_PlusButton;
		private cMbUIControlButton	m_MinusButton;
		private cMbUIControlButton	m_MaxButton;
		private cMbUIControlButton	m_SellButton;
		private cMbUIControlButton	m_CancelButton;
		private cItem				m_Item;
		/// <summary>
		/// Plus and minus keep it between 1 and the held count; it is 0 when no item is set or none
		/// is held.
		/// </summary>
		private int					m_Count = 1;
		private bool				m_ExitOK;
		/// <summary>
		/// m_Decided ends Execute's wait; m_Sell tells a sale apart from a cancel.
		/// </summary>
		private bool				m_Decided;
		private bool				m_Sell;

		public cPrefabControllerHomeUIItemSell( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIItemSell", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>呼んだ詳細画面</summary>
		public cPrefabControllerHomeUIItemDetail Detail { get; set; }

		/// <summary>全部売ったので詳細を閉じる</summary>
		public bool ExitOK {
			get { return m_ExitOK; }
		}

		/// <summary>売る品</summary>
		public void SetData( cItem item ) {
			m_Item = item;
			m_Count = 1;
			m_ExitOK = false;
			UpdateShow();
		}

		private void UpdateShow() {
			if( m_Item == null || m_Indexer == null ) {
				return;
			}
			// The count is copied into a local that the label delegates below read.
			int count = m_Count;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Name", delegate( UILabel lbl ) {
				lbl.text = m_Item.Name;
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Count", delegate( UILabel lbl ) {
				lbl.text = count.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Have", delegate( UILabel lbl ) {
				lbl.text = m_Item.Count.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Price", delegate( UILabel lbl ) {
				// The total is the unit price times the count; a price of 50 with a count of 3
				// shows "150".
				lbl.text = ( m_Item.SellPrice * count ).ToString();
			} );
		}

		/// <summary>個数を選ばせ, 売るなら売る</summary>
		public IEnumerator Execute() {
			while( !IsInitialize ) {
				yield return null;
			}
			// A count of 0 makes the check before the server call fail, so nothing is sold.
			m_Count = ( m_Item != null && m_Item.Count > 0 ) ? 1 : 0;
			UpdateShow();
			// Reset so a second Execute waits for a new decision instead of ending at once.
			m_Decided = m_Sell = false;
			Show( 0.0f );
			SoundManager.PlaySE( "se009" );
			while( !m_Decided ) {
				yield return null;
			}
			if( m_Sell && m_Item != null && m_Count > 0 ) {
				cGameServer server = ParamManager.GameServer;
				GenericUI.ShowConnecting( true );
				yield return cGameManager.StartCoroutine( server.sellItem( m_Item, m_Count ) );
				GenericUI.ShowConnecting( false );
				// Any response other than OK leaves ExitOK false, and the dialog still hides.
				if( server.ResponseCode == eApiResponseCode.OK ) {
					SoundManager.PlaySE( "se010" );
					// The item is searched again by category and ID; a missing entry or a count of
					// zero or less means everything was sold.
					cItem held = ParamManager.Player.ItemList.find( m_Item.Category, m_Item.ID );
					m_ExitOK = held == null || held.Count <= 0;
				}
			}
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
		}

		public override void Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_PlusButton	= m_Indexer.getUIController<cMbUIControlButton>( "PlusButton" );
			m_MinusButton	= m_Indexer.getUIController<cMbUIControlButton>( "MinusButton" );
			m_MaxButton		= m_Indexer.getUIController<cMbUIControlButton>( "MaxButton" );
			m_SellButton	= m_Indexer.getUIController<cMbUIControlButton>( "SellButton" );
			m_CancelButton	= m_Indexer.getUIController<cMbUIControlButton>( "CancelButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Input stops once a decision is made and is ignored while no item is set.
			if( !IsInitialize || IsPlaying || !IsShow || m_Decided || m_Item == null ) {
				return;
			}
			int max = m_Item.Count;
			// The else-if chain handles at most one button per frame, with plus checked first;
			// when holding 5 with the count at 5, plus does nothing.
			if( m_PlusButton != null && m_PlusButton.State == eBtnState.Release && m_Count < max ) {
				m_Count++;
				UpdateShow();
			} else if( m_MinusButton != null && m_MinusButton.State == eBtnState.Release && m_Count > 1 ) {
				m_Count--;
				UpdateShow();
			} else if( m_MaxButton != null && m_MaxButton.State == eBtnState.Release ) {
				// Max jumps straight to the held count, with no lower bound.
				m_Count = max;
				UpdateShow();
			} else if( m_SellButton != null && m_SellButton.State == eBtnState.Release ) {
				m_Sell = true;
				m_Decided = true;
			} else if( ( m_CancelButton != null && m_CancelButton.State == eBtnState.Release ) || BackButton ) {
				m_Decided = true;
			}
		}
	}
}

using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 薬屋の商品の一行: 携行品のサムネイル, 名前, 所持数と製造費. 作れないときは暗くする.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityPharmacyGoods : aPrefabController
	{
		private cMbUIControlIndexer					m_Indexer;
		private cMbUIControlButton					m_Button;
		private cPrefabControllerCommonItemThumb	m_Thumb;
		private cItem								m_Item;
		private bool								m_Press;

		public cPrefabControllerHomeUIFacilityPharmacyGoods( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>item (携行品) の行にする</summary>
		public void SetUp( cItem item ) {
			m_Item = item;
			// The thumbnail loads asynchronously. The text and cost are filled immediately by
			// UpdateShow.
			cGameManager.StartCoroutine( SetThumb() );
			UpdateShow();
		}

		private IEnumerator SetThumb() {
			// Created once on the first SetUp and reused by later calls.
			if( m_Thumb == null ) {
				m_Thumb = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine( m_Thumb.create( eLayer.UI, 1.0f ) );
				AddChildPrefabController( m_Thumb );
				m_Thumb.setRootObject( m_Indexer.getGameObject( "Thumbnail" ), false );
			}
			m_Thumb.setItem( m_Item, eItemThumbType.Simple );
			m_Thumb.setButtonMode( eBtnInputMode.NoInput );
			yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
			m_Thumb.Show( 0.0f );
		}

		/// <summary>所持数・製造費・作れるかの表示</summary>
		public void UpdateShow() {
			// Does nothing before SetUp.
			if( m_Item == null ) {
				return;
			}
			cFacilityPharmacy pharmacy = ParamManager.Pharmacy;
			// The item ID is read as an eMobileItem, so this row expects carried items only.
			eMobileItem id = (eMobileItem)m_Item.ID;
			cItem held = ParamManager.Player.ItemList.find( id );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Name", delegate( UILabel lbl ) {
				lbl.text = m_Item.Name;
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Held", delegate( UILabel lbl ) {
				// An item the player does not hold shows "0".
				lbl.text = ( held != null ) ? held.Count.ToString() : "0";
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", delegate( UILabel lbl ) {
				lbl.text = pharmacy.getCost( id ).ToString();
			} );
			bool can = pharmacy.checkCreate( id );
			// The Disable overlay is shown whenever checkCreate says the item cannot be made now.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Disable" ), !can );
		}

		/// <summary>サムネイルのアトラスを放す</summary>
		public void releaseIcon() {
			if( m_Thumb != null && m_Thumb.checkState() ) {
				cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
			}
		}

		public bool PressButton() {
			return m_Press;
		}

		public cItem Item {
			get { return m_Item; }
		}

		public override void Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button	= m_Indexer.getUIController<cMbUIControlButton>( "Button" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Cleared every frame, so a press reads true only on the frame of the release.
			m_Press = false;
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			m_Press = m_Button != null && m_Button.State == eBtnState.Release;
		}
	}
}

/*
 * Confirmation dialog shown before buying an item in the my-page store. Create can build an item
 * thumbnail, loads the dialog prefab onto the UI_Over layer and parents the thumbnail under
 * ThumbPos. Execute waits for initialization, fills the labels from the player's money or gems via
 * apply, and loops until checkButton sets m_Over. Pressing the gem purchase button hides the
 * dialog, runs the gem shop, then reapplies so the balance and shortage state reflect any
 * purchase. Result holds OK or Cancel and is static, so every instance of this dialog shares it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;
using Samurai.App.Home.MyPageStore;

namespace Samurai.App.Home
{
	/// <summary>
	/// マイページストアでアイテムを購入する際に出す確認ダイアログ.
	/// </summary>
	public class cPrefabControllerMyPageStoreConfirmDlg : aMyPageStoreDialog
	{
		private Samurai.UI.cMbUIControlButton m_BtnYes;
		private Samurai.UI.cMbUIControlButton m_BtnBuy;
		private Samurai.UI.cMbUIControlButton m_BtnNo;
		private GameObject	m_BtnYesObj;
		private GameObject	m_BtnBuyObj;
		private GameObject  m_ThumbPos;
		private UILabel m_ItemName1;
		private UILabel m_ItemInfo1;
		private UILabel m_ItemName2;
		private UILabel m_ItemInfo2;
		private UILabel m_ConfirmText;
		private UILabel m_NeedMoney;
		private UILabel m_OwnedMoney;
		private UILabel m_Caution;
		private UISprite m_NeedIcon;
		private UISprite m_OwnedIcon;
		private GameObject	m_NeedSubTitle;
		private GameObject	m_OwnedSubTitle;
		private GameObject  m_Type1;
		private GameObject  m_Type2;
		
		/// <summary>
		/// Execute does not reset it, so it keeps its value until the next Yes, No or back press
		/// sets it.
		/// </summary>
		private static eResult m_Result;

		private cPrefabControllerCommonItemThumb m_ItemThumb;
		private cShopItemData m_Data;

		/// <summary>
		/// Set by checkButton on a Yes, No or back press; after that, checkButton ignores further
		/// input and Execute's loop exits.
		/// </summary>
		private bool m_Over;
		/// <summary>
		/// True when the price is above the balance shown; apply writes it, and both the button
		/// layout and SetCaptionWithSlot read it.
		/// </summary>
		private bool m_Shortage;

		/// <summary>
		/// Set by checkButton when the gem purchase button is released; Execute acts on it by
		/// running the gem shop and then clearing it.
		/// </summary>
		private bool m_isBuyGemPhase;

		/// <summary>
		/// Private; instances come from NewDlg.
		/// </summary>
		private cPrefabControllerMyPageStoreConfirmDlg(aSceneController parentScene, cMyPageStoreUtil util)
			:base(parentScene, util)
		{
		}

		public override System.Collections.IEnumerator Create(cShopItemData data)
		{
			m_Data = data;

			// Creates the UI_Over root if it is missing, before the thumbnail and the prefab are
			// placed on that layer.
			if (cUtility.GetRoot(eLayer.UI_Over)==null)
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
			
			// アイテムのサムネイルを作成する.
			if ( m_Data.ItemCategory != eItemCategory.None ) {
				// The thumbnail quantity is the base unit plus the extra unit, so a unit of 10
				// with an extra of 2 shows 12.
				cItem item = new cItem(
					m_Data.ItemCategory, 
					m_Data.ItemID, 
					m_Data.Unit + m_Data.ExtraUnit
				);

				m_ItemThumb = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine(m_ItemThumb.create(eLayer.UI_Over, 1.0f) );
				m_ItemThumb.setItem(item, eItemThumbType.None);
				yield return cGameManager.StartCoroutine(m_ItemThumb.loadAtlas());
				
				m_ItemThumb.setVerySimple();
				m_ItemThumb.setThumbScale(0.9f);
				m_ItemThumb.setButtonMode(eBtnInputMode.NoInput);
			}

			// 本体を作成する.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIMyPageStoreConfirm", false );
			while(ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);
			
			// サムネイル実体化できてないなら。
			if( m_ItemThumb != null ) {
				// サムネイルにオブジェクトの親を設定する.
				m_ItemThumb.Object.transform.parent = m_ThumbPos.gameObject.transform;
				m_ItemThumb.Object.transform.localPosition = Vector3.zero;
			}
		}

		public override System.Collections.IEnumerator Execute()
		{
			m_Over = false;
			m_isBuyGemPhase = false;
			
			while( !IsInitialize ) yield return null;
			// The labels depend on the current balance, so apply runs before the first Show and
			// again after each gem shop visit.
			apply();
			Show();

			while(!m_Over)
			{
				if (m_isBuyGemPhase)
				{
					// The dialog stays hidden while the gem shop runs and is shown again after
					// apply.
					Hide();
					cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(ParentScene);
					yield return cGameManager.StartCoroutine(GemShop.Run());

					while(IsPlaying) yield return null;
					apply();
					Show();
					m_isBuyGemPhase = false;
				}
				yield return null;
			}
			Hide();

			while( IsPlaying ) yield return null;
		}

		public static aMyPageStoreDialog NewDlg(aSceneController parent, cMyPageStoreUtil util)
		{
			return new cPrefabControllerMyPageStoreConfirmDlg(parent, util);
		}

		public override eResult Result 
		{
			get 
			{
				return m_Result;
			}
		}

	#region system

		public override void Awake()
		{
			var indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			m_BtnYes  = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnYes" );
			m_BtnNo   = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnNo"  );
			m_BtnBuy  = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BuyButton");
			m_BtnYesObj  = indexer.getGameObject("YesButtonObj" );
			m_BtnBuyObj  = indexer.getGameObject("BuyButtonObj");
			m_ThumbPos = indexer.getGameObject("ThumbPos");
			m_ItemName1 = indexer.getComponent<UILabel>("ItemName1");
			m_ItemName2 = indexer.getComponent<UILabel>("ItemName2");
			m_ItemInfo1 = indexer.getComponent<UILabel>("ItemInfo1");
			m_ItemInfo2 = indexer.getComponent<UILabel>("ItemInfo2");
			m_ConfirmText = indexer.getComponent<UILabel>("ConfirmText");
			m_NeedMoney = indexer.getComponent<UILabel>("NeedMoney");
			m_OwnedMoney = indexer.getComponent<UILabel>("OwnedMoney");
			m_Caution = indexer.getComponent<UILabel>("Caution");
			m_NeedIcon  = indexer.getComponent<UISprite>("NeedIcon");
			m_OwnedIcon = indexer.getComponent<UISprite>("OwnedIcon");
			m_NeedSubTitle  = indexer.getGameObject("NeedSubTitle" );
			m_OwnedSubTitle = indexer.getGameObject("OwnedSubTitle");
			m_Type1  = indexer.getGameObject("Type1" );
			m_Type2 = indexer.getGameObject("Type2");

			ShowInit();
		}

		/// <summary>
		/// 表示を切り替える.
		/// </summary>
		private void apply()
		{
			cMyPageStoreUtil util = m_Util;
			int money = ParentScene.ParamManager.Player.Money;
			int gem = ParentScene.ParamManager.Player.Gem;
			int price = util.getPrice (m_Data);
			
			// 表示方法を切り替え.
			if (util.hasThumb (m_Data)) {
				CSTransform.SetSafeActive( m_Type1, true );
				CSTransform.SetSafeActive( m_Type2, false );
			} else {
				CSTransform.SetSafeActive( m_Type1, false );
				CSTransform.SetSafeActive( m_Type2, true );
			}
			
			// サムネイルが表示してないなら
			if ( m_ItemThumb != null && !m_ItemThumb.IsShow ) {
				m_ItemThumb.Show(0);
			}

			// 所持.
			string owned = null;
			// 説明.
			string info = null;
			// アイコン名.
			string icon = null;
			bool isMoneyAddItem = false;

			// Gem items compare the price with the gem count, except money-add items, which
			// compare with FreeGem alone; money items compare with Money. A 50-gem item with 30
			// gems sets m_Shortage true. An item that is neither leaves info, owned and icon null
			// and keeps the previous m_Shortage.
			if (util.isGemItem (m_Data)) {

				if (util.isMoneyAddItem(m_Data)) {
					info = string.Format( Text.Get("HomeMyPageConfirmInfoGem_MoneyAdd"), m_Data.Name, price);
					gem = ParentScene.ParamManager.Player.FreeGem;
					isMoneyAddItem = true;
				} else {
					info = string.Format( Text.Get("HomeMyPageConfirmInfoGem"), m_Data.Name, price);
				}

				owned = gem.ToString();
				icon = "co_i_moneystone";
				m_Shortage = price > gem;
			} 
			else if ( util.isMoneyItem (m_Data)) {
				info = string.Format( Text.Get("HomeMyPageConfirmInfoMoney"), m_Data.Name, price );
				owned = money.ToString();
				icon = "co_i_money";
				m_Shortage = price > money;
			}

			// 不足か否か.
			if (util.isGemItem (m_Data)) {
				// A shortfall grays out Yes rather than hiding it.
				m_BtnYes.Mode = m_Shortage ? eBtnInputMode.Grayout : eBtnInputMode.Normal;

				// Money-add items always show Yes with the buy-money caution, even when short;
				// other gem items swap Yes for the gem purchase button when short.
				if (util.isMoneyAddItem (m_Data)) {
					// お金追加アイテムはいつもボタンを変更。
					CSTransform.SetSafeActive( m_BtnYesObj, true );
					CSTransform.SetSafeActive( m_BtnBuyObj, false );
					m_Caution.text = Text.Get ("HomeMyPageStoreCaution_BuyMoney");
					CSTransform.SetSafeActive (m_Caution.gameObject, true);
				} else {
					// 不足か否かでボタンを切り替え.
					CSTransform.SetSafeActive( m_BtnYesObj, !m_Shortage );
					CSTransform.SetSafeActive( m_BtnBuyObj, m_Shortage );

					if (m_Shortage) {
						m_Caution.text = Text.Get ("HomeMyPageStoreCaution_Shortage");
					}

					// 不足している.
					CSTransform.SetSafeActive (m_Caution.gameObject, m_Shortage);

					// 確認ダイアログに表示するメッセージをスロット数が結びついている物に関して変更.
					SetCaptionWithSlot (m_Data);
				}
			} else {
				// お金で買うものはいつも同じボタン。
				CSTransform.SetSafeActive( m_BtnYesObj, true );
				CSTransform.SetSafeActive( m_BtnBuyObj, false );
				m_BtnYes.Mode = m_Shortage ? eBtnInputMode.Grayout : eBtnInputMode.Normal;
				// 不足している場合も表示.
				CSTransform.SetSafeActive (m_Caution.gameObject, m_Shortage);
				if (m_Shortage) {
					m_Caution.text = Text.Get ("HomeMyPageStoreCaution_Shortage");
				}
			}

			// The sub-titles appear only for money-add gem items.
			CSTransform.SetSafeActive( m_NeedSubTitle,	isMoneyAddItem );
			CSTransform.SetSafeActive( m_OwnedSubTitle,	isMoneyAddItem );
			string name = m_Data.Name;
			string text = m_Data.Text;
			m_ItemName1.text = name;
			m_ItemName2.text = name;
			m_ItemInfo1.text = text;
			m_ItemInfo2.text = text;
			m_ConfirmText.text = info;
			m_NeedMoney.text = price.ToString();
			// When short, the owned amount is wrapped in the HomeMyPageStorePinkFormat text.
			m_OwnedMoney.text = m_Shortage ? string.Format( Text.Get( "HomeMyPageStorePinkFormat" ), owned ) : owned;
			m_NeedIcon.spriteName = icon ;
			m_OwnedIcon.spriteName = icon ;
			m_NeedIcon.MakePixelPerfect();
			m_OwnedIcon.MakePixelPerfect();
		}

		/// <summary>
		/// 確認ダイアログに表示するメッセージをスロット数が結びついている物に関して変更.
		/// </summary>
		private void SetCaptionWithSlot (cShopItemData data)
		{
			// 不足していたら関係ないのでここで抜ける.
			if (m_Shortage) {
				return;
			}

			// スロット拡張じゃなかったら、表示しない.
			if ( (data.ID != (int)eShopProductIDBeforeV1_8.SlotIncrementForOnlySamurai) &&
			     (data.ID != (int)eShopProductIDBeforeV1_8.SlotIncrementUpper) ) {
				// Only the two slot increment products get the slot caption.
				return;
			}

			// この上限拡張で増える総数を取得.
			cMyPageStoreUtil util = m_Util;
			// The caption gets the current slot count, the increase and the count after the
			// increase, in that order; the current count is the weapon list size unless the item
			// is a samurai slot item, in which case it is NormalSamuraiCount.
			int slotIncrementCount = util.getCount (data);
			
			// 拡張した後のスロット数を計算.
			int slotAfterIncrementCount = util.getAfterCount (data);
			
			// スロット数.
			int currentSlotCount = ( !util.isSamuraiSlotItem ( data ) ) ? 
				ParamManager.Player.WeaponList.Count : ParamManager.Player.NormalSamuraiCount;
			
			// 「現在利用できるスロット : 4」
			// 「拡張によりスロット数が 10 に増えます。」
			m_Caution.text = string.Format (Text.Get ("HomeMyPageConfirmInfoSlot"), currentSlotCount, slotIncrementCount, slotAfterIncrementCount);
			// This replaces the caution text and visibility that apply set just before.
			CSTransform.SetSafeActive (m_Caution.gameObject, true);
		}

		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// ボタンをチェックするよ.
		/// </summary>
		public override void checkButton()
		{
			// もう押したので帰る.
			if (m_Over) return;
			
			// いいえ or 戻った？
			if( m_BtnNo.State == eBtnState.Release || BackButton ) {
				// No and back are checked before Yes, so a back press in the same frame as Yes
				// cancels.
				m_Over = true;
				m_Result = eResult.Cancel;
				return;
			}

			// はい？
			if( m_BtnYes.State == eBtnState.Release ) {
				m_Over = true;
				m_Result = eResult.OK;
				return;
			}

			// ジェム購入のボタンを押した。
			if (m_BtnBuy.State == eBtnState.Release)
			{
				// Leaves m_Over unset; the dialog stays open while Execute runs the gem shop.
				m_isBuyGemPhase = true;
				return;
			}
		}

	#endregion // system

	} // class cPrefabControllerMyPageStoreConfirmDlg
} // namespace Samurai.App.Home

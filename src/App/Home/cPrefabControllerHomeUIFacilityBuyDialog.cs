/*
 * Purchase dialog for a facility. Create loads the shared item thumbnail and the dialog prefab,
 * then places the thumbnail under the Thumbnail anchor. SetGoods fills in the name, balance,
 * price, currency icons, caution and description for one market slot, then loads the thumbnail
 * atlas. Payment is in money or gems depending on the slot; a gem shortage swaps Buy for a Shop
 * button, while a money shortage greys Buy out. Update stores button releases in flags that the
 * caller polls through PressBuy, PressClose and PressShop, ResetButton clears them, and
 * ReleaseIcon frees the thumbnail atlas.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{

	
////////////////////////////////////////////////////////////////////////////////

/**
 * @class   cPrefabControllerHomeUIFacilityBuyDialog
 * @brief   ホーム画面 施設購入ダイアログ
 * @date    2014/04/27
 */
public class cPrefabControllerHomeUIFacilityBuyDialog : aPrefabController
{
	//==========================================================================
	// ■メンバ変数


	cPrefabControllerCommonItemThumb m_UIThumb;

	cMbUIControlButton m_BuyButton;
	/// <summary>
	/// Overwritten by Update on every idle frame; ResetButton clears it between polls.
	/// </summary>
	bool m_PressBuy = false;
	public bool PressBuy {
		get { return m_PressBuy; }
	}
	GameObject m_BuyButtonObj;

	cMbUIControlButton m_CloseButton;
	bool m_PressClose = false;
	public bool PressClose {
		// The back input also counts as close and is read at the moment of the call, not taken
		// from the Update flag.
		get { return m_PressClose || BackButton; }
	}

	cMbUIControlButton m_ShopButton;
	bool m_PressShop = false;
	public bool PressShop {
		get { return m_PressShop; }
	}
	GameObject m_ShopButtonObj;

	UILabel m_Caution;

	/// <summary>
	/// Set by SetGoods from the market slot; PlaySeSettlement uses it to choose the purchase sound.
	/// </summary>
	bool m_IsGemCost = false;

	/// <summary>
	/// Bound in Awake. Create and SetGoods look up widgets through it, so both need the dialog
	/// prefab instantiated first.
	/// </summary>
	cMbUIControlIndexer m_Indexer = null;
	cFacilityMarket m_Market = null;


	/**
	 * @brief	コンストラクタ
	 * @param	親Scene
	 */
	public cPrefabControllerHomeUIFacilityBuyDialog(aSceneController parentScene) : base(parentScene) {}

	//==========================================================================
	// ■メソッド

	/**
	 * @brief		ボタン入力をリセットする
	 */
	public void ResetButton() {
		m_PressBuy = false;
		m_PressClose = false;
		m_PressShop = false;
	}


	/**
	 * @brief		生成
	 * @return	コルーチン
	 */
	public IEnumerator Create(cFacilityMarket market)
	{
		m_Market = market;
		cResourceManager objRM = ParentScene.ResourceManager;

		m_UIThumb = new cPrefabControllerCommonItemThumb(ParentScene);
		// サムネイルのアセット読み込み
		cAssetBundle ab = objRM.Load("UI/Common/ItemThumb", false);
		while (ab.IsLoading)
		{
			yield return null;
		}
		// The thumbnail is instantiated as its own controller first and moved under the dialog's
		// anchor only once the dialog prefab exists.
		objRM.InstantiatePrefabUI(ab.Object, m_UIThumb, eLayer.UI);
		ab.Unload(false);

		// 施設プレハブアセット読み込み
		ab = objRM.Load("UI/Home/UIFacilityBuyDialog", false);
		while (ab.IsLoading)
		{
			yield return null;
		}

		objRM.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
		ab.Unload(false);

		GameObject obj = m_Indexer.getGameObject ("Thumbnail");

		AddChildPrefabController (m_UIThumb);
		// After reparenting, resetting position and scale centres the thumbnail on the anchor at
		// unit scale.
		m_UIThumb.Object.transform.parent = obj.transform;
		m_UIThumb.Object.transform.localPosition = Vector3.zero;
		m_UIThumb.Object.transform.localScale = Vector3.one;

	}

	/**
	 * @brief		商品詳細の取得
	 * @return	コルーチン
	 */
	public IEnumerator SetGoods (cItem item, int slot)
	{
		UILabel item_name = m_Indexer.getComponent<UILabel> ("Name/name");
		item_name.text = Utility.getItemNameWithCounterSuffix (item.Category, item.Name, item.ID, item.Count);

		int money = GameManager.ParamManager.Player.Money;
		int gem = GameManager.ParamManager.Player.Gem;
		bool isShortage = false;

		int cost = 0;
		// The same slot decides both currency and price. A shortage means the balance is strictly
		// below the cost, so an exact balance is enough.
		m_IsGemCost = m_Market.isGemItem (slot);
		cost = m_Market.GetPrice (slot);
		if (!m_IsGemCost) {
			isShortage = money < cost;
		} else {
			isShortage = gem < cost;
		}

		//施設を買うために現在の所持金を表示する。所持金が足りない場合は文字色が変わる
		if (m_IsGemCost) {
			// Only the balance of the paying currency is shown, using the pink number format when
			// it is short.
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Money", (text) => {
				text.text = (isShortage == false)?(string.Format("{0}", gem)):(string.Format(Text.Get("HomePharmacyNumPink"), gem));
			});
		} else {
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Money", (text) => {
				text.text = (isShortage == false)?(string.Format("{0}", money)):(string.Format(Text.Get("HomePharmacyNumPink"), money));
			});
		}



		//施設の購入価格を表示する
		cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Cost", (text) => {
			text.text = string.Format(cost.ToString());
		});


		cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "MoneyIcon", (text) => {
			text.spriteName = m_IsGemCost == false? "co_i_money":"co_i_moneystone";
		});


		cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "CostIcon", (text) => {
			text.spriteName = m_IsGemCost == false? "co_i_money":"co_i_moneystone";
		});


		// The caution is visible only on a shortage, but its text is always set to the money or
		// gem wording.
		CSTransform.SetSafeActive(m_Caution.gameObject, isShortage);
		m_Caution.text = m_IsGemCost == false? Text.Get("HomeFacilityBuyNotEnoughMoney"):Text.Get("HomeFacilityBuyNotEnoughGem");
		// A gem shortage shows Shop instead of Buy; a money shortage keeps Buy visible but greyed
		// out.
		if (m_IsGemCost && isShortage == true) {
			//宝石不足の場合は購入ボタンにせずショップボタンを表示する
			CSTransform.SetSafeActive(m_ShopButtonObj, true);
			CSTransform.SetSafeActive(m_BuyButtonObj, false);

		} else {
			//宝石で支払うけど宝石が足りてる場合、お金で支払う場合は購入ボタン
			CSTransform.SetSafeActive(m_ShopButtonObj, false);
			CSTransform.SetSafeActive(m_BuyButtonObj, true);
			m_BuyButton.Mode = ((isShortage == true )?eBtnInputMode.Grayout:eBtnInputMode.Enable);
		}

		//商品の詳細をセットアップ
		cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Info/Text", (text) => {
			text.text = item.Flavor;
		});

		// サムネイル初期化
		m_UIThumb.setItem( item, eItemThumbType.Simple );
		m_UIThumb.setButtonMode( eBtnInputMode.NoInput );

		// アトラス読込完了待ち
		yield return cGameManager.StartCoroutine( m_UIThumb.loadAtlas() );
	}
	
	/**
	 * @brief		購入SEの再生
	 */
	public void PlaySeSettlement (){
		// Money purchases and gem purchases play different sound effects.
		string se_name = m_IsGemCost == false? "se395":"se018";
		SoundManager.PlaySE(se_name);		
	}

	/// <summary>
	/// Looks up the Back sprite on each call and returns its draw depth.
	/// </summary>
	public int GetDepth (){
		UISprite bg = m_Indexer.getComponent<UISprite> ("Back");
		return bg.depth;
	}


	/**
	 * @brief		サムネイル解放
	 * @return	コルーチン
	 */
	public IEnumerator ReleaseIcon()
	{
		yield return cGameManager.StartCoroutine( m_UIThumb.releaseAtlas() );
	}

	//==============================
	// ■オーバーライド
	
	/**
	 * @brief	Awake
	 */
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_BuyButton = m_Indexer.getUIController<cMbUIControlButton> ("BuyButton");
		m_BuyButtonObj = m_Indexer.getGameObject ("BuyButtonObj");
		m_CloseButton = m_Indexer.getUIController<cMbUIControlButton> ("CloseButton");
		m_ShopButton = m_Indexer.getUIController<cMbUIControlButton> ("ShopButton");
		m_ShopButtonObj = m_Indexer.getGameObject ("ShopButtonObj");
		m_Caution = m_Indexer.getComponent<UILabel> ("Caution");

		ShowInit();
	}
	
	/**
	 * @brief	Start
	 */
	public override void Start() {
		InitializeEnd();
	}
	
	/**
	 * @brief	Update
	 */
	public override void Update() {
		if (!IsInitialize) {return;}
		if (IsPlaying) { return; }

		// Each idle frame replaces all three flags with that frame's release state; nothing is
		// sampled before initialization ends or while an animation plays.
		m_PressBuy = (m_BuyButton.State == eBtnState.Release);
		m_PressClose = (m_CloseButton.State == eBtnState.Release);
		m_PressShop = (m_ShopButton.State == eBtnState.Release);
	}
	
}	// class cPrefabControllerHomeUIFacilityBuyDialog
} // namespace Samurai.App.Home

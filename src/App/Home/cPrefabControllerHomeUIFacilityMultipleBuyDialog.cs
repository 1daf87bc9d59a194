/*
 * Runs a purchase dialog where the player picks how many of one item to buy with medals, money or
 * gems, and shows the cost, the balance and any shortage. Create loads the item thumbnail first,
 * then one of four dialog prefabs chosen by Type; Awake binds the widgets, and Start creates the
 * thumbnail-atlas manager that the pack and badge lists need. A SetGoods overload fills in the
 * item and price, resets the count and starts the thumbnail loads. Update turns button states into
 * flags each frame; the caller reads the Press properties and calls AddBuyQuantity,
 * ReduceBuyQuantity or UpdateShow, all of which end in SetCountInfo.
 */
namespace Samurai.App.Home {
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

public partial class cPrefabControllerHomeUIFacilityMultipleBuyDialog : aPrefabController
{
	
	/// <summary>
	/// Built in Create before the dialog prefab exists; Awake attaches it under the "Thumbnail"
	/// anchor when it is non-null.
	/// </summary>
	private cPrefabControllerCommonItemThumb m_UIThumb;								// アイテム画像
	private cMbUIControlButton m_BuyButton;							// 購入ボタン
	private cMbUIControlButton m_CloseButton;							// 閉じるボタン
	private cMbUIControlButton m_PlusButton;							// プラスボタン
	private cMbUIControlButton m_MinusButton;							// マイナスボタン
	private cMbUIControlButton m_BackFilterButton;						// 暗幕押下で閉じる機能用
	private cMbUIControlButton m_GemShopButton;							// ジェムショップへの遷移
	private cMbUIControlButton m_BuyMoneyButton;							// 購入ボタン（ジェムで増えるお金ボタン）
	private cThumbAtlasManager m_ThumbManager;						// セット購入用アイテム画像
	private const int BUY_MAX_DEFAULT = 999;
	/// <summary>
	/// Upper limit on the count. It starts at 999, and only the medal-store SetGoods lowers it, to
	/// what the player can afford and the store allows.
	/// </summary>
	private int BUY_MAX = BUY_MAX_DEFAULT;
	private int BUY_MIN = 1;
	private bool m_PressShop = false;
    private bool m_PressBuy = false;                                // 購入ボタン連打防止フラグ
    private bool m_PressClose = false;                              // 閉じるボタン
    private bool m_PressPlus = false;                               // プラスボタン
    private bool m_PressPlusHold = false;                           // プラスボタン
    private bool m_PressMinus = false;                              // マイナスボタン
    private bool m_PressMinusHold= false;                          // マイナスボタン
	private bool m_PressBuyMoney = false;

	private UILabel m_Caution;
	private UILabel m_BuyQuantity;
	private UILabel m_HasPrice;
    private UILabel m_CostPrice;
	private UILabel m_Name;
	private UILabel m_Text;
	private cMbUIControlIndexer m_Indexer;
	private UIScrollView m_Scrollview;
	private UIGrid		m_Grid;
	private GameObject m_MultipleCounter;
	private GameObject m_GemShopSprite;
	private GameObject m_BuySprite;
	private GameObject m_BuyMoneySprite;

	/// <summary>
	/// Selected quantity. Both SetGoods overloads reset it to BUY_MIN, and the plus and minus
	/// methods keep it between BUY_MIN and BUY_MAX.
	/// </summary>
	private int m_BuyQuantityCount = 0;
	private int m_ItemSinglePrice = 0;
	/// <summary>
	/// Chooses the prefab in Create. For ItemPack and Badge it also turns on the grid and scroll
	/// view used by the content lists.
	/// </summary>
	private Type type = Type.Default;
	private eCurrency m_CurrencyType;

	/// <summary>
	/// Samurai thumbnails from the last badge list, kept so that the next SetBadgeGoods can
	/// unregister and destroy them.
	/// </summary>
	private List<cPrefabControllerCommonSamuraiThumb> m_SamuraiList = new List<cPrefabControllerCommonSamuraiThumb>();
	/// <summary>
	/// Currency icons next to the price labels. Their sprite is switched to match m_CurrencyType
	/// after each SetGoods.
	/// </summary>
	private List<UISprite> m_CurrencySpriteList = new List<UISprite>();

	public enum Type
	{
		Default,
		Single,
		ItemPack,
		Badge,

	}

	public cPrefabControllerHomeUIFacilityMultipleBuyDialog(aSceneController parentScene) : base(parentScene)
	{
	}

	/// <summary>
	/// ジェムなどショップへの遷移可否
	/// </summary>
	public bool PressShop {
		get { return m_PressShop; }
	}

	/// <summary>
	/// ゼニー販売所への遷移
	/// </summary>
	public bool PressZenyShop {
		get { return m_PressBuyMoney; }
	}

	/// <summary>
	/// 購入ボタン
	/// </summary>
	public bool PressBuy {
		get { return m_PressBuy; }
	}

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public bool PressClose {
        // Also true when the base class's BackButton is, so the back key closes the dialog too.
        get { return m_PressClose || BackButton; }
    }

    /// <summary>
    /// プラスボタン
    /// </summary>
    public bool PressPlus {
        get {
			return m_PressPlus; 
        }
    }

    /// <summary>
    /// マイナスボタン
    /// </summary>
    public bool PressMinus {
        get {
			return m_PressMinus; 
        }
    }

	/// <summary>
    /// プラスボタン
    /// </summary>
    public bool LongPressPlus {
        get {
			return m_PressPlusHold; 
        }
    }

    /// <summary>
    /// マイナスボタン
    /// </summary>
    public bool LongPressMinus {
        get {
			return m_PressMinusHold;
        }
    }

    /// <summary>
    /// ボタン入力フラグのリセット
    /// </summary>
    public void ResetButton()
    {
        // Clears the buy, close and counter flags. They stay false until the next Update reads the
        // button states again.
        m_PressBuy = false;
        m_PressClose = false;
        m_PressPlus = false;
        m_PressMinus = false;
        m_PressPlusHold = false;
        m_PressMinusHold = false;
    }

  

    #region 購入数変更

	/// <summary>
    /// 購入数の加算
    /// </summary>
    public void AddBuyQuantity()
    {
		// At the limit the count is only clamped, and SetCountInfo is not called, so the labels
		// are not refreshed.
		if (m_BuyQuantityCount >= BUY_MAX)
		{
			m_BuyQuantityCount = BUY_MAX;
			return;
		}
		
        m_BuyQuantityCount++;
		SetCountInfo();
    }

    /// <summary>
    /// 購入数の減算
    /// </summary>
    public void ReduceBuyQuantity()
    {
        // At the lower limit the count is only clamped, and the display is left as it is.
        if (m_BuyQuantityCount <= BUY_MIN)
        {
			m_BuyQuantityCount = BUY_MIN;
            return;
        }
		
		m_BuyQuantityCount--;
		SetCountInfo();
    }

    #endregion

	/// <summary>
	/// 購入数
	/// </summary>
	public int BuyCount
	{
		get { return m_BuyQuantityCount; }
	}

	/// <summary>
    /// Prefabの生成
    /// </summary>
    public IEnumerator Create(Type type_ = Type.Default)
    {
        cResourceManager rm = ParentScene.ResourceManager;

		// UIのみ個別表示
		m_UIThumb = new cPrefabControllerCommonItemThumb(ParentScene);
		// The item thumbnail is instantiated before the dialog prefab, so that Awake can reparent
		// it when the dialog comes up.
		cAssetBundle ab = rm.Load("UI/Common/ItemThumb");
		while (ab.IsLoading) yield return null;
		rm.InstantiatePrefabUI(ab.Object, m_UIThumb, eLayer.UI);
		ab.Unload();

		// Set before the dialog prefab is instantiated, because Awake reads type to decide whether
		// to look up Grid and ScrollView.
		this.type = type_;

		if (type == Type.ItemPack)
		{
			ab = rm.Load("UI/Home/UIFacilityMedalBuyDialog");
		}
		else if (type == Type.Default)
		{
			ab = rm.Load("UI/Home/UIFacilityMultiplePurchaseDialog");
		}
		else if (type == Type.Single)
		{
			ab = rm.Load("UI/Home/UIFacilitySinglePurchaseDialog");
		}
		else if (type == Type.Badge)
		{
			ab = rm.Load("UI/Home/UIFacilityBadgePurchaseDialog");

		}

		while (ab.IsLoading) yield return null;
		rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
		ab.Unload();
    }

	public void UpdateShow(bool isForceHideMultiple = false)
	{
		SetCountInfo(isForceHideMultiple);
	}

    private void SetCountInfo(bool isForceHideMultiple = false)
	{		
		int hasPrice = GetHasCurrency();
		// Total cost is unit price times count. Example: price 50, count 3 and balance 120 give
		// cost 150, so isShortage is true.
		int cost = m_ItemSinglePrice * m_BuyQuantityCount;
		bool isShortage = hasPrice < cost;

		SetCountInfoText(hasPrice, cost, isShortage);
		
		
		// Hides the gem shop and buy-money buttons and shows the normal buy sprite first, so the
		// shortage branch below only has to switch on what it needs.
		CSTransform.SetSafeActive(m_GemShopButton.gameObject, false);
		CSTransform.SetSafeActive(m_GemShopSprite.gameObject, false);
		CSTransform.SetSafeActive(m_BuySprite.gameObject, true);

		m_BuyButton.Mode = isShortage ? eBtnInputMode.Gray : eBtnInputMode.Enable;
		
		CSTransform.SetSafeActive(m_BuyMoneyButton.gameObject, false);
		CSTransform.SetSafeActive(m_BuyMoneySprite.gameObject, false);

		// On a shortage, gems offer the gem shop button and money offers the buy-money button,
		// each taking the buy sprite's place. Medals and other currencies only get the grayed buy
		// button and the caution text.
		if (isShortage)
		{
			if (m_CurrencyType == eCurrency.Gem)
			{
				CSTransform.SetSafeActive(m_GemShopButton.gameObject, true);
				CSTransform.SetSafeActive(m_GemShopSprite.gameObject, true);
				m_GemShopButton.Mode = eBtnInputMode.Enable;
				CSTransform.SetSafeActive(m_BuySprite.gameObject, false);
			}
			else if (m_CurrencyType == eCurrency.Money)
			{
				CSTransform.SetSafeActive(m_BuySprite.gameObject, false);
				CSTransform.SetSafeActive(m_BuyMoneySprite.gameObject, true);
				CSTransform.SetSafeActive(m_BuyMoneyButton.gameObject, true);
			}	
		}

		// The first SetGoods overload passes true here and hides the whole plus/minus counter. The
		// button modes below are then left untouched.
		if (isForceHideMultiple)
		{
			CSTransform.SetSafeActive(this.m_MultipleCounter, false);
			return;
		}
		CSTransform.SetSafeActive(this.m_MultipleCounter, true);


        // Both limits hold at once when BUY_MAX is at or below BUY_MIN. For example, a medal-store
        // item the player cannot afford gets BUY_MAX 0 while the count is 1, so both buttons are
        // disabled.
        if (m_BuyQuantityCount <= BUY_MIN && m_BuyQuantityCount >= BUY_MAX)
        {
			m_PlusButton.Mode = eBtnInputMode.Disable;
            m_MinusButton.Mode = eBtnInputMode.Disable;
        }
        else if( m_BuyQuantityCount <= BUY_MIN )
        {
			m_PlusButton.Mode = eBtnInputMode.Enable;
            m_MinusButton.Mode = eBtnInputMode.Disable;
        }
        else if (m_BuyQuantityCount >= BUY_MAX)
        {
            m_PlusButton.Mode = eBtnInputMode.Disable;
            m_MinusButton.Mode = eBtnInputMode.Enable;
        }
        else
        {
            m_PlusButton.Mode = eBtnInputMode.Enable;
            m_MinusButton.Mode = eBtnInputMode.Enable;
        }
	}

	private void SetCountInfoText(int hasPrice, int cost, bool isShortage)
	{

		m_HasPrice.text = hasPrice.ToString();
		m_CostPrice.text = cost.ToString();
		m_BuyQuantity.text = m_BuyQuantityCount.ToString();
		// The balance and quantity labels turn red on a shortage and white otherwise, while the
		// cost label keeps its color.
		m_HasPrice.color = !isShortage ? Color.white : Color.red;
		m_BuyQuantity.color = !isShortage ? Color.white : Color.red;
		CSTransform.SetSafeActive(m_Caution.gameObject, (isShortage == true));
		// The caution text is refreshed even while hidden. The key comes from GetIsShortageStr,
		// which is empty for currencies it does not handle.
		m_Caution.text = Text.Get(GetIsShortageStr());
	}


	/// <summary>
	/// 表示
	/// 画像はデータを順次読み込むので受け取った時点では表示できない、
	/// 画像受け取り後は表示可能にしたい
	/// </summary>
	public IEnumerator SetGoods(cItem item, eCurrency ctype, int price)
	{
		// 内容設定
		m_CurrencyType				= ctype;
		m_Name.text					= Utility.getItemNameWithCounterSuffix(item.Category, item.Name, item.ID, item.Count);				// 名称
		m_Text.text					= item.Flavor;			// 説明
		m_ItemSinglePrice			= price;
		// The count starts at BUY_MIN and BUY_MAX is not touched here, and the counter is hidden
		// until UpdateShow(false) brings it back.
		m_BuyQuantityCount			= BUY_MIN;
		SetCountInfo(true);


		// The currency icons follow m_CurrencyType, which was assigned at the top of this method.
		m_CurrencySpriteList.ForEach( x => x.spriteName = GetCurrencyImageName());

	// 画像ロード
		m_UIThumb.setItem(item, eItemThumbType.None);
		m_UIThumb.setButtonMode(eBtnInputMode.NoInput);
		// Waits for the thumbnail atlas before filling the indexed labels, so the dialog is only
		// complete after this coroutine ends.
		yield return cGameManager.StartCoroutine(m_UIThumb.loadAtlas());

		int count = 0;

		// The player's current holding of this item, written to the "HasItemCount" label if the
		// prefab has one.
		count = GameManager.ParamManager.Player.GetHaveCount(item);
		

		// 所持数を反映
		cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "HasItemCount", (text) =>
		{
			text.text = count.ToString();
		});

		// 単価を反映
		cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "PriceSingle", (text) =>
		{
			text.text = m_ItemSinglePrice.ToString();
		});

		// Only badge dialogs get the list of samurai that need this item as equipment.
		if (type == Type.Badge)
		{
			yield return cGameManager.StartCoroutine(SetBadgeGoods(item, price));
		}
	}

	/// <summary>
	/// 表示
	/// 画像はデータを順次読み込むので受け取った時点では表示できない、
	/// 画像受け取り後は表示可能にしたい
	/// </summary>
	public IEnumerator SetGoods(cFacilityMedalStore.cItemAndStoreParam itemData)
	{
		// 内容設定

		m_CurrencyType				= (eCurrency)itemData.currency;
		var item = itemData.item;

		// Store master data, when found, replaces the item's own name and flavor text.
		var param = cGameManager.GetInstance().ParamManager.MedalStore.getInfo(itemData.id);

		// 名称,説明文はマスターより取得
		m_Name.text					= (param == null) ? item.Name : param.Name;
		m_Text.text					= (param == null) ? item.Flavor : param.Detail;
		// m_CurrencyType must already be set, because GetHasCurrency reads it.
		int hasCurrency				= GetHasCurrency();
		m_ItemSinglePrice			= itemData.price;
		// The affordable quantity is the balance divided by the unit price, rounded down, or 0
		// when either is 0. Example: balance 1000 and price 30 give 33.
		int buyAvailable 			= (hasCurrency != 0 && m_ItemSinglePrice != 0) ? hasCurrency / m_ItemSinglePrice : 0;
		// BUY_MAX is the smaller of the affordable quantity and the store limit. A limit of -1
		// means there is no store limit, and 999 is used in its place. Example: 33 affordable with
		// a limit of 10 gives 10, and with -1 it gives 33.
		BUY_MAX 					= (itemData.buyableCount != -1) ? (buyAvailable >= itemData.buyableCount) ? itemData.buyableCount : buyAvailable : (buyAvailable >= BUY_MAX_DEFAULT) ? BUY_MAX_DEFAULT : buyAvailable;
		m_BuyQuantityCount			= BUY_MIN;
		SetCountInfo();
		m_CurrencySpriteList.ForEach( x => x.spriteName = GetCurrencyImageName());
	
		// 画像ロード
		m_UIThumb.setItem(item, eItemThumbType.None);
		m_UIThumb.setButtonMode(eBtnInputMode.NoInput);
		yield return cGameManager.StartCoroutine(m_UIThumb.loadAtlas());

		// Pack dialogs list their contents in place of the held-count and unit-price labels.
		if (type == Type.ItemPack)
		{
			yield return cGameManager.StartCoroutine(SetPackGoods(itemData));
		}
		else
		{
			int count = 0;

			count = GameManager.ParamManager.Player.GetHaveCount(item);
		

			// 所持数を反映
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "HasItemCount", (text) =>
			{
				text.text = count.ToString();
			});

			// 単価を反映
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "PriceSingle", (text) =>
			{
				text.text = m_ItemSinglePrice.ToString();
			});
		}
	}

	private IEnumerator SetPackGoods(cFacilityMedalStore.cItemAndStoreParam itemData)
	{
		// 中身をリストに出す場合
		if (m_Grid != null)
		{
			// Clears the rows of any earlier pack out of the grid.
			NGUITools.DestroyChildren(m_Grid.transform);
		}

		var items = itemData.detailItems;

		// Row and thumbnail arrays are parallel to detailItems, one entry per contained item.
		cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem[] barItems = new cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem[items.Length];
		yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem.createArray(ParentScene, barItems));

		cPrefabControllerCommonItemThumb[] itemThumbs = new cPrefabControllerCommonItemThumb[items.Length];
		yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, itemThumbs, eLayer.UI, 1.0f));

		// Thumbnails are registered with the atlas manager together with the scroll area's
		// collider.
		m_ThumbManager.add(itemThumbs, m_Indexer.getGameObject("ScrollCollider").GetComponent<BoxCollider>());

		for (int i = 0; i < items.Length; i++)
		{
			AddChildPrefabController(barItems[i]);
			barItems[i].Object.transform.parent = m_Grid.transform;
			barItems[i].Object.transform.localPosition = Vector3.zero;
			barItems[i].Object.transform.localScale = Vector3.one;
			// A plain cItem is built from each entry's category and ID so that the thumbnail and
			// name can be resolved.
			cItem item = new cItem((eItemCategory)(items[i].Category), items[i].ID);
			itemThumbs[i].setItem(item, eItemThumbType.Simple);
			itemThumbs[i].setButtonMode(eBtnInputMode.NoInput2);
			barItems[i].Create(itemThumbs[i] , 
				Utility.getItemNameWithCounterSuffix((eItemCategory)(items[i].Category), item.Name, items[i].ID , (int)items[i].Count));
			
		}

		// Rows are shown only after every row has been created and parented.
		for (int i = 0; i < barItems.Length; i++)
		{
			barItems[i].Show(0);
		}

		RepositionItem();

		// The atlas manager is started without waiting, so thumbnails can fill in after this
		// coroutine returns.
		cGameManager.StartCoroutine(m_ThumbManager.execute());
	}


	/// <summary>
	/// 家紋Ver.: 装備品を必要とするサムライをリストに出す
	/// </summary>
	private IEnumerator SetBadgeGoods(cItem item, int price)
	{
		// 前に出したサムライを消す
		yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		// Waits for the atlas manager to finish, then unregisters, detaches and destroys the
		// previous samurai thumbnails before building the new list.
		foreach (cPrefabControllerCommonSamuraiThumb thumb in m_SamuraiList)
		{
			m_ThumbManager.remove(thumb);
			RemoveChildPrefabController(thumb);
			thumb.Destroy(true);
		}
		m_SamuraiList.Clear();

		// Keeps only the player's samurai that need this item, reading the item ID as an
		// eEquipItem.
		List<cSamurai> list = GameManager.ParamManager.Player.SamuraiList.FindAll(x => x.isNeedEquipItem((eEquipItem)item.ID));

		cPrefabControllerCommonSamuraiThumb[] samuraiThumbs = new cPrefabControllerCommonSamuraiThumb[list.Count];
		yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, samuraiThumbs, eLayer.UI, 1.0f));

		// As with packs, the new thumbnails load through the atlas manager, which is started
		// without waiting at the end.
		m_ThumbManager.add(samuraiThumbs, m_Indexer.getGameObject("ScrollCollider").GetComponent<BoxCollider>());

		for (int i = 0; i < samuraiThumbs.Length; i++)
		{
			AddChildPrefabController(samuraiThumbs[i]);
			samuraiThumbs[i].Object.transform.parent = m_Grid.transform;
			samuraiThumbs[i].Object.transform.localPosition = Vector3.zero;
			samuraiThumbs[i].Object.transform.localScale = Vector3.one;
			samuraiThumbs[i].setSamurai(list[i], eSamuraiThumbType.Simple);
			samuraiThumbs[i].setButtonMode(eBtnInputMode.NoInput2);
			m_SamuraiList.Add(samuraiThumbs[i]);
		}

		RepositionItem();

		cGameManager.StartCoroutine(m_ThumbManager.execute());
	}

	/// <summary>
	/// SE再生
	/// </summary>
	public void PlaySeSettlement()
	{
		const string SE_PATH = "se395";
		SoundManager.PlaySE(SE_PATH);
	}

	/// <summary>
	/// ぼかし背景のデプス技得
	/// </summary>
	public int GetDepth()
	{
		// Depth of the "Back" sprite, which the caller can use to layer other UI against this
		// dialog.
		UISprite sprite = m_Indexer.getComponent<UISprite>("Back");
		return sprite.depth;
	}

	// 一時的にリソース解放。表示時にはリソース読みなおしの処理が必要。
	public IEnumerator ReleaseIcon()
	{
		// Only the main thumbnail is released here. Pack and badge list thumbnails are stopped
		// through the atlas manager, which Start may not have created yet, hence the null check.
		yield return cGameManager.StartCoroutine(m_UIThumb.releaseAtlas());

		if (type == Type.ItemPack || type == Type.Badge)
		{
			if (m_ThumbManager != null)
			{
				yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
			}
		}
	}



	public void RepositionItem()
	{
		// Only pack and badge dialogs have m_Grid and m_Scrollview bound, so other types skip the
		// layout.
		if (type == Type.ItemPack || type == Type.Badge)
		{
			m_Grid.Reposition();
			m_Scrollview.ResetPosition();
			m_Scrollview.InitScrollBounds(false, true);
		}
	}

    #region 継承メソッド

    /// <summary>
    /// 初期化直後のイベント
    /// </summary>
    public override void Awake()
    {
        // Widgets are looked up by name in the prefab's indexer, so each dialog prefab has to
        // supply these names.
        m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

        m_CloseButton = m_Indexer.getUIController<cMbUIControlButton>("CloseButton");
		m_BackFilterButton = m_Indexer.getUIController<cMbUIControlButton>("CloseFilter");

		m_GemShopButton = m_Indexer.getUIController<cMbUIControlButton>("GemShopButton");
		m_GemShopSprite = m_Indexer.getGameObject("GemShopSprite");
		m_BuySprite = m_Indexer.getGameObject("BuySprite");
		m_BuyButton = m_Indexer.getUIController<cMbUIControlButton>("BuyButton");
        m_HasPrice = m_Indexer.getComponent<UILabel>("HasPrice");
        m_CostPrice = m_Indexer.getComponent<UILabel>("CostPrice");

        m_Name = m_Indexer.getComponent<UILabel>("Name/name");
		m_Text = m_Indexer.getComponent<UILabel>("Flavor");
        m_BuyQuantity = m_Indexer.getComponent<UILabel>("BuyQuantity");

        m_PlusButton = m_Indexer.getUIController<cMbUIControlButton>("PlusButton");
		m_MinusButton = m_Indexer.getUIController<cMbUIControlButton>("MinusButton");
		m_Caution = m_Indexer.getComponent<UILabel>("Caution");
		m_MultipleCounter = m_Indexer.getGameObject("Counter");

		m_BuyMoneyButton = m_Indexer.getComponent<cMbUIControlButton>("BuyMoneyButton");
		m_BuyMoneySprite = m_Indexer.getGameObject("BuyMoneySprite");

		// 通貨スプライト集約
		m_CurrencySpriteList.Add(m_Indexer.getComponent<UISprite>("HasPriceSprite"));
		m_CurrencySpriteList.Add(m_Indexer.getComponent<UISprite>("CostSprite"));
		var singlePriceSprite = m_Indexer.getComponent<UISprite>("SinglePriceSprite");
		// Not every dialog prefab has a unit-price icon, so it is added only when it is found.
		if (singlePriceSprite != null)
			m_CurrencySpriteList.Add(singlePriceSprite);

		GameObject parent = m_Indexer.getGameObject("Thumbnail");

		// 画像
		if (m_UIThumb != null)
		{
			AddChildPrefabController(m_UIThumb);
			m_UIThumb.Object.transform.parent = parent.transform;
			m_UIThumb.Object.transform.localPosition = Vector3.zero;
			m_UIThumb.Object.transform.localScale = Vector3.one;
		}
		// Matches the type check in RepositionItem: the grid and scroll view are bound only for
		// list dialogs.
		if (type == Type.ItemPack || type == Type.Badge)
		{

			m_Grid = m_Indexer.getComponent<UIGrid>("Grid");
			m_Scrollview = m_Indexer.getComponent<UIScrollView>("ScrollView");
		}

        ShowInit();
    }

    /// <summary>
    /// プレハブ生成直後の初期化処理
    /// </summary>
    public override void Start()
    {
		InitializeEnd();
		// The thumbnail-atlas manager exists only from here on. SetPackGoods and SetBadgeGoods use
		// it without a null check.
		m_ThumbManager = new cThumbAtlasManager();
    }

    /// <summary>
    /// プレハブ更新
    /// </summary>
    public override void Update()
    {
		// Before initialization, or while IsPlaying, the press flags keep their previous values.
		if( ! IsInitialize )
			return;

		if (IsPlaying)
			return;

		// A press counts when a button reaches the Release state.
		m_PressBuy = (m_BuyButton.State == eBtnState.Release);
        m_PressClose = (m_CloseButton.State == eBtnState.Release || m_BackFilterButton.State == eBtnState.Release);

        m_PressPlus = (m_PlusButton.State == eBtnState.Release);
        m_PressMinus = (m_MinusButton.State == eBtnState.Release);
        // The hold flags stay true for as long as the button is in Hold or HoldOn, so callers can
        // repeat the counter step.
        m_PressPlusHold = m_PlusButton.State == eBtnState.Hold || m_PlusButton.State == eBtnState.HoldOn;
        m_PressMinusHold = m_MinusButton.State == eBtnState.Hold || m_MinusButton.State == eBtnState.HoldOn;

		m_PressShop = (m_GemShopButton.State == eBtnState.Release);
		m_PressBuyMoney = (m_BuyMoneyButton.State == eBtnState.Release);
    }

	#endregion

	#region privateメソッド

	private int GetHasCurrency()
	{
		// Any currency other than these three counts as a balance of 0, which is a shortage
		// whenever the cost is above 0.
		switch (m_CurrencyType)
		{
			case eCurrency.Medal:
				return GameManager.ParamManager.Player.Medal;

			case eCurrency.Money:
				return GameManager.ParamManager.Player.Money;

			case eCurrency.Gem:
				return GameManager.ParamManager.Player.Gem;
		}
		return 0;
	}

	private string GetIsShortageStr() 
	{
		switch (m_CurrencyType)
		{
			case eCurrency.Medal:
				return "HomeFacilityBuyNotEnoughMedal";

			case eCurrency.Money:
				return "HomeFacilityBuyNotEnoughMoney";

			case eCurrency.Gem:
				return "HomeFacilityBuyNotEnoughGem";
		}

		return string.Empty;
	}

	private string GetCurrencyImageName()
	{
		switch (m_CurrencyType)
		{
			case eCurrency.Medal:
				return "co_i_medal";

			case eCurrency.Money:
				return "co_i_money";

			case eCurrency.Gem:
				return "co_i_moneystone";
		}

		return string.Empty;
	}

	#endregion


}
}

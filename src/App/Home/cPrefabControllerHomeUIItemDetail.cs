/*
 * Shows a single item's detail popup, optionally with a sell dialog. The static ShowDetail drives
 * its whole life: create the thumb and prefab, wait for initialization, load the item data and
 * atlas, show, run Execute until a close is requested, hide, wait for the animation and destroy.
 * Only one popup exists at a time through m_instance. Label updates are deferred: SetData, a sale
 * and the ReqApply setter raise m_RqApply, and the next Update calls apply to refresh name, count
 * and price.
 */
namespace Samurai.App.Home {

using App.Common;
using Samurai.UI;

public class cPrefabControllerHomeUIItemDetail : aPrefabController {
	public enum eMode {
		Simple, // 閉じるだけ.
		WithSale, // 閉じる＆売る.
		WithSynth, // 素材でつかえる「そうび」などをつくることが出来る.
		WithSynthSale, // 素材でつかえる「そうび」などをつくることが出来る & 売る
	}

	private enum ePhase {
		None,
		Detail,
		Sell,
	}

	public cPrefabControllerHomeUIItemDetail(aSceneController parentScene) : base(parentScene) {
	}

	/// <summary>
	/// Holds the open popup; ShowDetail refuses to start another while it is set.
	/// </summary>
	private static cPrefabControllerHomeUIItemDetail m_instance;

	private cPrefabControllerHomeUIItemDetail.ePhase m_Phase;
	/// <summary>
	/// True when checkButton saw a close press or the sell dialog asked to exit, or when the back
	/// button is pressed.
	/// </summary>
	public bool PressReturn { get { return m_ExitOk || BackButton; } }

	private cItem m_Item;
	private bool m_RqApply;
	private bool m_ExitOk;

	private UnityEngine.GameObject m_ItemPos;
	private UnityEngine.GameObject m_SellCountObj;
	private UILabel m_ItemName;
	private UILabel m_ItemCount;
	private UILabel m_SellCount;
	private UILabel m_ItemInfo;
	private cMbUIControlButton m_BtnSell;

	private cMbUIControlButton m_Blocker;
	private cMbUIControlButton m_BtnReturn;

	private UnityEngine.Vector3 m_BasePos;

	private UnityEngine.GameObject m_BaseWin;

	private	cPrefabControllerHomeUIItemDetail.eMode m_Mode;

	private cPrefabControllerHomeUIItemSell m_SellDlg;

	private cPrefabControllerCommonItemThumb m_Thumb;

	public override void Awake() {
		var indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_ItemPos = indexer.getGameObject("Item");
		m_SellCountObj = indexer.getGameObject("ItemSell");
		m_ItemName = indexer.getComponent<UILabel>("ItemName");
		m_ItemCount = indexer.getComponent<UILabel>("ItemCount/Count");
		m_SellCount = indexer.getComponent<UILabel>("ItemSell/Count");
		m_ItemInfo = indexer.getComponent<UILabel>("Text");
		m_BtnSell = indexer.getComponent<cMbUIControlButton>("Sell");

		m_Blocker = indexer.getComponent<cMbUIControlButton>("Blocker");
		m_BtnReturn = indexer.getComponent<cMbUIControlButton>("Return");

		m_BaseWin = indexer.getGameObject("DetailRoot");

		// The sell button starts hidden and the labels blank until apply fills them.
		CSTransform.SetSafeActive(m_BtnSell.gameObject, false);
		m_ItemInfo.text = string.Empty;
		m_ItemName.text = string.Empty;
		m_ItemCount.text = string.Empty;
		m_SellCount.text = string.Empty;

		ShowInit();
	}
	public override void Start() {
		InitializeEnd();
	}

	//------------------------------------------------------------
	public override void Update() {
		if (!IsInitialize) {
			return;
		}

		// Pending label refreshes run before input is checked in the same frame.
		if (m_RqApply) {
			apply();
		}

		// 状態に応じて処理を行う.
		checkButton();
	}

	// ボタンで動いて良い状態の処理を行う.
	private void checkButton() {
		// Releasing either Blocker or Return requests a close; the result is recomputed each
		// frame.
		bool a = m_Blocker.State == eBtnState.Release;
		bool b = m_BtnReturn.State == eBtnState.Release;

		m_ExitOk = a || b;

		// In the sale modes, the sell button moves to the Sell phase only while the sell dialog is
		// hidden, and the dialog's ExitOK also closes the popup.
		if (m_Mode == cPrefabControllerHomeUIItemDetail.eMode.WithSale || m_Mode == cPrefabControllerHomeUIItemDetail.eMode.WithSynthSale) {
			if (m_SellDlg.IsHide) {
				if (m_BtnSell.State == eBtnState.Release) {
					m_Phase = ePhase.Sell;
				}
			}
			if (m_SellDlg.ExitOK) {
				m_ExitOk = true;
			}
		}
	}

	//------------------
	private System.Collections.IEnumerator SetData(cItem item) {
		m_Item = item;

		// The thumb is set in Simple style first; apply sets it again once the atlas has loaded.
		m_Thumb.setItem(m_Item, eItemThumbType.Simple);

		// 売る画面に対しても情報をセットする.
		if (m_SellDlg != null) {
			m_SellDlg.SetData(m_Item);
		}

		yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());

		m_RqApply = true;
	}
	private void apply() {
		if (m_Item == null) {
			return;
		}
		m_Thumb.setItem(m_Item);

		m_ItemName.text = m_Item.Name;
		m_ItemInfo.text = m_Item.Flavor;
		if (m_Item.Category == eItemCategory.Event) {
			m_ItemCount.text = m_Item.Count.ToString();
		} else {
			// Non-event items show the count against the cap, e.g. "3/" followed by
			// cItem.CountMax; event items show the bare count.
			m_ItemCount.text = m_Item.Count.ToString() + "/" + cItem.CountMax;
		}
		m_SellCount.text = m_Item.SellPrice.ToString();

		m_RqApply = false;
	}

	//------------------
	// 初期化.
	public System.Collections.IEnumerator Create(cPrefabControllerHomeUIItemDetail.eMode mode, eLayer layer) {
		m_Mode = mode;

		cResourceManager rm = ParentScene.ResourceManager;

		// 先に作る.
		if (m_Mode == cPrefabControllerHomeUIItemDetail.eMode.WithSale || mode == cPrefabControllerHomeUIItemDetail.eMode.WithSynthSale) {
			// 売る.
			m_SellDlg = new cPrefabControllerHomeUIItemSell(ParentScene);
			// The sell dialog is built before the prefab, but is added as a child only after the
			// prefab is instantiated.
			yield return cGameManager.StartCoroutine(m_SellDlg.Create());

			m_SellDlg.Detail = this;
		}

		// サムネイル.
		m_Thumb = new cPrefabControllerCommonItemThumb(ParentScene);
		yield return cGameManager.StartCoroutine(m_Thumb.create(layer, 1.0f));
		m_Thumb.setButtonMode(eBtnInputMode.NoInput);

		cAssetBundle ab = rm.Load("UI/Home/UIItemDetail", false);
		while (ab.IsLoading) {
			yield return null;
		}
		rm.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);
		ab.Unload(false);

		// それもUIに追加.
		if (m_SellDlg != null) {
			AddChildPrefabController(m_SellDlg);
		}

		{
			// Attaches the thumb under the Item anchor with unit scale and no offset.
			m_Thumb.Object.transform.parent = m_ItemPos.gameObject.transform;
			m_Thumb.Object.transform.localScale = UnityEngine.Vector3.one;
			m_Thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;

			AddChildPrefabController(m_Thumb);
		}
	}

	// 生成したオブジェクトを開放させる.
	private void ReleaseObjects() {
		if (m_Thumb != null) {
			// Releases the atlas loaded in SetData.
			m_Thumb.releaseAtlas();
		}
	}

	//------------
	// 実行.
	private System.Collections.IEnumerator Execute() {
		m_Phase = ePhase.Detail;

		m_BasePos = m_BaseWin.gameObject.transform.localPosition;

		// やっぱ最初に売却のそれを出したほうが良いのか.
		bool show_sell_window = false;
		// A salable item in a sale mode opens straight into the sell phase, with the detail window
		// shifted 250 units left and the sell price shown.
		show_sell_window = m_Item.IsSalable && (m_Mode == eMode.WithSale || m_Mode == eMode.WithSynthSale);
		if (show_sell_window) {
			m_Phase = ePhase.Sell;
			var pos = m_BasePos;
			pos.x -= 250.0f;
			m_BaseWin.gameObject.transform.localPosition = pos;
		}
		CSTransform.SetSafeActive(m_SellCountObj, show_sell_window);

		// 適当に開始する.
		while (!this.PressReturn) {
			switch (m_Phase) {
				case ePhase.Sell: {
					// The phase is reset first so the dialog runs once per request. The sell
					// button stays disabled afterwards, and a refresh is requested because the
					// count may have dropped.
					m_Phase = ePhase.None;
					// ボタンは押せぬ.
					m_BtnSell.button.isEnabled = false;
					// 売る.
					yield return cGameManager.StartCoroutine(m_SellDlg.Execute());
					// 値をへらす.
					m_RqApply = true; // 個数が減ったので.
					break;
				}
			}

			yield return null;
		}
	}


	//-------------------------
	// 持ってるアイテムを見る.
	public static System.Collections.IEnumerator ShowDetail(cItem item, aPrefabController parent, eLayer layer = eLayer.UI, eMode mode = eMode.Simple) {
		// A second call while a popup is open ends at once without showing anything.
		if (m_instance != null) {
			yield break;
		}

		m_instance = new cPrefabControllerHomeUIItemDetail(parent.ParentScene);
		yield return cGameManager.StartCoroutine(m_instance.Create(mode, layer));

		// 初期化を待つ.
		while (!m_instance.IsInitialize) {
			yield return null;
		}

		//--
		// データをセットする.
		yield return cGameManager.StartCoroutine(m_instance.SetData(item));

		// アイテm詳細画面 ON.
		m_instance.Show();

		yield return cGameManager.StartCoroutine(m_instance.Execute());

		// アイテm詳細画面 OFF.
		m_instance.Hide();

		// Waits for the hide animation to finish before destroying and clearing the instance.
		while (m_instance.IsPlaying) {
			yield return null;
		}

		// 破棄.
		m_instance.Destroy();

		m_instance = null;
	}
	/// <summary>
	/// True when no detail popup is open.
	/// </summary>
	public static bool ShowDetailOver {
		get {
			return m_instance == null;
		}
	}

	public override void OnDestroy() {
		this.ReleaseObjects();

		base.OnDestroy();
	}

	//------------------
	// 外からデータを再取得してほしい時に叩くやつ.
	public bool ReqApply { set { this.m_RqApply = value; } }

}

}

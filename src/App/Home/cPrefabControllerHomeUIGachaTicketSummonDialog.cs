/*
 * Sets up the summon dialog for one ticket gacha from a DispStatus. Create loads and instantiates
 * the dialog, places a non-clickable ticket thumbnail under the Parent node, fills the labels, and
 * chooses which summon buttons are visible and enabled. A DispStatus whose getNum is not 1 gets
 * only the 10-ren button. Any other gets the single and multiple buttons, with the multiple count
 * capped at MaxSummonAmount. The caller polls the Push properties and GetSummonCount, and those
 * depend on state that Create sets.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	/// <summary>
	/// チケット召喚ダイアログ
	/// </summary>
	public class cPrefabControllerHomeUIGachaTicketSummonDialog : aPrefabController {
		private cMbUIControlButton m_SingleSummonBtn;         // 1回召喚ボタン
		private cMbUIControlButton m_MultipleSummonBtn;       // multiple召喚ボタン
		private cMbUIControlButton m_Single10RenSummonBtn;    // 10連召喚ボタン
		private cMbUIControlButton m_CloseBtn;
		private cPrefabControllerCommonItemThumb m_Thumb;
		private cMbUIControlIndexer m_Indexer;
		private UILabel m_MultipleSummonCountLabel;			// 連続チケット召喚回数
		private UILabel m_SingleSummonNeedTicketNumLabel;       // 単発チケット召喚数
		private UILabel m_MultipleSummonNeedTicketNumLabel;   // 連続チケット召喚数
		private UILabel m_Single10RenSummonNeedTicketNumLabel;    // 10連チケット召喚数
		private GameObject m_Parent;
		private GameObject m_SingleBtnFilter;
		private GameObject m_MultipleBtnFilter;
		private GameObject m_SingleBtnObj;
		private GameObject m_MultipleBtnObj;
		private GameObject m_Single10RenBtnObj;
		/// <summary>
		/// Pulls done by the multiple button: tickets held divided by tickets per pull, capped at
		/// MaxSummonAmount. Only the non-10-ren path of Create sets it.
		/// </summary>
		private int m_MultipleSummonCount;
		private readonly int MaxSummonAmount = 10;
		//============================================================================
		// コンストラクタ
		//============================================================================
		public cPrefabControllerHomeUIGachaTicketSummonDialog(aSceneController parentScene) : base(parentScene) { }
		//============================================================================
		// プロパティ
		//============================================================================
		public bool PushBackButton { get { return (m_CloseBtn.State == eBtnState.Release) || BackButton; } }
		public bool PushSingleSummon { get { return (m_SingleSummonBtn.State == eBtnState.Release); } }
		public bool PushSingle10RenSummon { get { return (m_Single10RenSummonBtn.State == eBtnState.Release); } }
		public bool PushMultipleSummon { get { return (m_MultipleSummonBtn.State == eBtnState.Release); } }
		/// <summary>
		/// The buttons are checked in order: single, then multiple, then 10-ren. The single and
		/// 10-ren buttons each return 1, the multiple button returns m_MultipleSummonCount, and 0
		/// means no summon button is released.
		/// </summary>
		public int GetSummonCount() {
			if (PushSingleSummon) {
				return 1;
			}
			if (PushMultipleSummon) {
				return m_MultipleSummonCount;
			}
			if (PushSingle10RenSummon) {
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// The thumbnail is its own controller, so it is shown explicitly next to the dialog. The
		/// delay argument is not passed on, and both show immediately.
		/// </summary>
		public override void Show(float delay = 0.0f) {
			base.Show(0.0f);
			m_Thumb.Show(0);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public IEnumerator Create(cPrefabControllerHomeUIGachaTicketListItem.DispStatus dispStatus) {
			// 必要なアセットバンドルのロード
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundleBinder binder = rm.LoadBinder("UI/Home", new string[] {"UITicketSummonDialog"});
			while (binder.IsLoading) yield return null;
			// ダイアログのロード
			cAssetBundle ab = rm.Load("UI/Home/UITicketSummonDialog");
			while (ab.IsLoading) yield return null;
			// コンポーネントの登録
			GameObject obj = rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			obj.transform.localPosition = Vector3.zero;
			ab.Unload();
			// Here the binder is released right after instantiation, since the thumbnail below
			// loads through its own calls.
			binder.Release();

			// チケット
			m_Thumb = new cPrefabControllerCommonItemThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_Thumb.create(eLayer.UI_Over, 1.0f));		// 元は親を指定しているが、NGUIの処理順の問題でドロップアイテムが消えるので、UICamera(sOBJ_UI)下に移動させました
			m_Thumb.setItem(dispStatus.ticket, eItemThumbType.None);
			m_Thumb.setVerySimple();
			m_Thumb.setButtonMode(eBtnInputMode.NoInput);	// 押せない
			yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());
			// Once its atlas has loaded, the thumbnail is moved under the dialog's Parent node and
			// reset to unit scale at the origin.
			CSTransform.SetParent(m_Thumb.Object, m_Parent);
			m_Thumb.Object.transform.localScale = Vector3.one;
			m_Thumb.Object.transform.localPosition = Vector3.zero;

			// Any getNum other than 1, for example 10, selects the 10-ren layout.
			bool is10RenTicket = dispStatus.getNum == 1 ? false : true;
			// Integer division gives the number of whole pulls affordable: 25 held with 10 needed
			// gives 2, and 9 held gives 0.
			int summonCount = dispStatus.haveTicket / dispStatus.needTicket;

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "HasNeedText", (text) => {
				text.text = dispStatus.haveTicket.ToString() + '/' + dispStatus.needTicket.ToString();
			});
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "LimitText", (text) => {
				text.text = dispStatus.endTime;
			});
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "TicketName", (text) => {
				text.text = dispStatus.ticket.Name;
			});
			// The single button's label always shows the tickets for one pull, whichever layout is
			// chosen.
			m_SingleSummonNeedTicketNumLabel.text = String.Format(Text.Get("HomeGachaExeA"), dispStatus.needTicket);

			// Normal tickets show the single and multiple buttons together; 10-ren tickets show
			// only the 10-ren button.
			CSTransform.SetSafeActive(m_SingleBtnObj, !is10RenTicket);
			CSTransform.SetSafeActive(m_MultipleBtnObj, !is10RenTicket);
			CSTransform.SetSafeActive(m_Single10RenBtnObj, is10RenTicket);
			if (is10RenTicket) {
				bool singleBtnDisable = summonCount <= 0;
				// The 10-ren button is enabled only when at least one pull is affordable, and its
				// label shows the tickets per pull.
				m_Single10RenSummonBtn.Mode = (!singleBtnDisable) ? eBtnInputMode.Enable : eBtnInputMode.Disable;
				m_Single10RenSummonNeedTicketNumLabel.text = String.Format(Text.Get("HomeGachaExeA"), dispStatus.needTicket);
			} else {
				// For example, 25 held with 10 needed gives 2, while 130 held with 10 needed gives
				// 13, which is capped to 10.
				m_MultipleSummonCount = Mathf.Min(summonCount, MaxSummonAmount);
				// With one or no affordable pull, the multiple button is disabled and covered by
				// its filter. Its labels still show the full MaxSummonAmount run, so needTicket 10
				// shows a cost of 100 and a count of 10. The single button stays enabled when
				// exactly one pull is affordable; with none, it is disabled and its filter is
				// shown.
				if (m_MultipleSummonCount <= 1) {
					// 召喚数が1回以下なら複数召喚ボタンは押せないようにする
					m_MultipleSummonBtn.Mode = eBtnInputMode.Disable;
					m_MultipleSummonNeedTicketNumLabel.text = String.Format(Text.Get("HomeGachaExeA"), MaxSummonAmount * dispStatus.needTicket);
					m_MultipleSummonCountLabel.text = MaxSummonAmount.ToString();
					CSTransform.SetSafeActive(m_MultipleBtnFilter, true);

					bool singleBtnDisable = m_MultipleSummonCount <= 0;
					m_SingleSummonBtn.Mode = (!singleBtnDisable) ? eBtnInputMode.Enable : eBtnInputMode.Disable;
					CSTransform.SetSafeActive(m_SingleBtnFilter, singleBtnDisable);
				} else {
					// With two or more pulls, both buttons are enabled and both filters hidden.
					// The labels show the capped count and its total cost, so 3 pulls at 5 tickets
					// each shows 15.
					m_MultipleSummonBtn.Mode = eBtnInputMode.Enable;
					m_MultipleSummonNeedTicketNumLabel.text = String.Format(Text.Get("HomeGachaExeA"), m_MultipleSummonCount * dispStatus.needTicket);
					m_MultipleSummonCountLabel.text = m_MultipleSummonCount.ToString();
					CSTransform.SetSafeActive(m_MultipleBtnFilter, false);

					m_SingleSummonBtn.Mode = eBtnInputMode.Enable;
					CSTransform.SetSafeActive(m_SingleBtnFilter, false);
				}
			}
		}

		//============================================================================
		public override void Awake() {
			// Create reads m_Indexer, m_Parent and all of these buttons, labels and filters right
			// after instantiating the prefab, so these lookups must have run by then.
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Parent = m_Indexer.getGameObject("Parent");
			m_SingleBtnFilter = m_Indexer.getGameObject("SingleBtnFilter");
			m_MultipleBtnFilter = m_Indexer.getGameObject("MultiBtnFilter");
			m_SingleSummonBtn = m_Indexer.getComponent<cMbUIControlButton>("SingleSummonBtn");
			m_MultipleSummonBtn = m_Indexer.getComponent<cMbUIControlButton>("MultiSummonBtn");
			m_Single10RenSummonBtn = m_Indexer.getComponent<cMbUIControlButton>("Single10RenSummonBtn");
			m_CloseBtn = m_Indexer.getComponent<cMbUIControlButton>("CloseBtn");
			m_SingleSummonNeedTicketNumLabel = m_Indexer.getComponent<UILabel>("SingleSummonTicketNumText");
			m_MultipleSummonNeedTicketNumLabel = m_Indexer.getComponent<UILabel>("MultiSummonTicketNumText");
			m_Single10RenSummonNeedTicketNumLabel = m_Indexer.getComponent<UILabel>("Single10RenSummonTicketNumText");
			m_MultipleSummonCountLabel = m_Indexer.getComponent<UILabel>("MultiSummonCountText");
			m_SingleBtnObj = m_Indexer.getGameObject("SingleBtnObj");
			m_MultipleBtnObj = m_Indexer.getGameObject("MultiBtnObj");
			m_Single10RenBtnObj = m_Indexer.getGameObject("Single10RenBtnObj");
			ShowInit();
		}
		//============================================================================
		// Use this for initialization
		public override void Start() {
			InitializeEnd();
		}
		//============================================================================
		// Update is called once per frame
		public override void Update() {
			// There is no per-frame work here; the owner polls the Push properties and
			// GetSummonCount instead.
			if (!IsInitialize) {
				return;
			}
		}
	}
}

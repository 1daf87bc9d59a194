/*
 * Runs the market screen of the home area as a coroutine-driven scene: Load builds the UI objects,
 * then Exec syncs the stock, fills a 21-slot item array and loops over m_Phase, running one phase
 * coroutine per pass. Each phase coroutine reads button flags each frame, then sets the next
 * m_Phase and returns, so control moves between Top (choosing goods), Buy (the confirmation
 * dialog) and Update (the restock dialog) until Return ends the loop. m_BuySlot and
 * m_BuyExecDialog carry the chosen item from the Top phase into the Buy phase. When Return is set,
 * Exec fades out, hides the UI and moves to the scene stored in m_NextScene.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;
using Samurai.App.Common;
using Samurai.App.Home.MyPageStore;
using Samurai.Network;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeMarket : aSceneController 
	{
		/// <summary>
		/// Also used as the "no item" value: TapGoods returns it for a tap outside the goods, and
		/// CloseDialog resets m_BuySlot to it, so valid slots are 0 to 20.
		/// </summary>
		private const int ItemMax = 21;	// 商品数.//
		private cFacilityMarket m_Market = null;

		/// <summary>
		/// Built from m_Market.UpdateTime in NextArrival, so it is only valid once GetGoods has run
		/// after a stock sync.
		/// </summary>
		private cTime m_NextArrivalTime;         // 次の入荷時間.//
		/// <summary>
		/// Set once in Exec when the screen opens and compared against m_Now in ArrivalCheck.
		/// </summary>
		private cTime m_VisitTime;               // 訪れた時間.//
		private cTime m_Now;                     // 現在時刻.//

		private eHomeMarketPhase m_Phase = eHomeMarketPhase.Top;	// フェイズ.//
		private cPrefabControllerHomeUIFacilityMarket m_UIMarket = null; // マーケットビュー.//
		private cPrefabControllerHomeUIFacilityMarketCommon m_UIMarketCommon = null; // アプリ画面共通UI.//
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIDialog = null; // マーケットビュー.//
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIBadgeDialog = null; // マーケットビュー.//
		/// <summary>
		/// Points at either m_UIDialog or m_UIBadgeDialog; ExecTop picks one and CloseDialog sets
		/// it back to null, so the Buy phase needs ExecTop to have chosen one first.
		/// </summary>
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_BuyExecDialog = null; // 購入実行時ダイアログ.//

		private cPrefabControllerHomeUITownInvestDlg m_UIInvestDialog = null; // 城下町設備投資ダイアログUI.//

		private cPrefabControllerHomeUIMarketUpdateDialog m_UpdateDialog = null; // 更新時ダイアログ.//

		private int m_BuySlot = ItemMax;	// 購入予定スロット番号.//

		private cItem[] m_Item = new cItem[ItemMax];		// アイテム.//
		private string m_NextScene = string.Empty;	// 次シーン.//

		// 初回データ作成の制御焼きフラグ.//
		private bool m_isFirst = true;

		// 商品位置再計算フラグ.//
		private bool m_isReposition = true;

		public cSceneControllerHomeMarket() : base()
		{
		}

		// 上画面実行.//
		public IEnumerator ExecTop()
		{
			if (m_isFirst == true)
			{
				yield return cGameManager.StartCoroutine(
					m_UIMarket.SetGoods(m_Item));
			}

			m_isFirst = false;

			// キャラクターを初期位置に配置しなおす.//
			m_UIMarket.Show(0f);

			yield return null;

			if (m_isReposition == true)
			{
				// 位置を再計算してもらう.//
				m_UIMarket.RepositionItem();
			}

			m_isReposition = false;

			// 表示を更新する.//
			m_UIMarketCommon.UpdateShow();

			m_UIMarket.SetActiveBlockScrollView(false);

			// 説明チュートリアル開始.//
			yield return cGameManager.StartCoroutine(
				cPrefabControllerCommonUITutorial.execute(
					this,
					ePartTutorial.No004));

			// お知らせしたいものがあるかチェック.//
			if (GameManager.Notice.Check() == true)
			{
				// お知らせ表示制御.//
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			string next_scene = string.Empty;

			while (IsDestroy == false)
			{
				//--------------------------------------------.//
				// 画面選択を行う.//
				//--------------------------------------------.//

				// タップした場所が商品外であればnumが”ItemMax”(21)になる.//
				m_BuySlot = m_UIMarket.TapGoods();

				// 商品が選択された場合.//
				if (m_BuySlot != ItemMax)
				{
					// プレイヤー情報を取得.//
					cPlayer player = GameManager.ParamManager.Player;

					// Adds what the player already holds to the slot's stack size. For example,
					// holding 5 with 2 more in the mobile list and a slot offering 3 gives 10,
					// which is then compared with cItem.CountMax.
					int count = 0;

					cItem itm = player.ItemList.find(
						m_Item[m_BuySlot].Category,
						m_Item[m_BuySlot].ID);

					if (itm != null)
					{
						count = itm.Count;

						// モバイルだったら所持状況も追加する.//
						if (itm.Category == eItemCategory.Mobile)
						{
							count += player.MobileItemList.getCount((eMobileItem)itm.ID);
						}
					}

					count += m_Item[m_BuySlot].Count;

					// アイテムの所持上限を超える場合はダイアログで警告を出す.//
					if (count > cItem.CountMax)
					{
						// 通知ダイアログ.//
						GenericUI.ShowCommonDialog(
							Text.Get("CommonDlgTitleConfirm"),
							Text.Get("HomeFacilityBuyItemOverMsg"),
							3, false);

						while (GenericUI.IsShowDialog == true)
						{
							yield return null;
						}

						// Leaves m_Phase at Top, so Exec simply restarts this phase once the
						// warning dialog is closed.
						break;
					}

					// 購入ダイアログ.//
					m_UIMarket.SetActiveBlockScrollView(true);

					if (m_Item[m_BuySlot].Category == eItemCategory.Equip)
					{
						// 装備品の場合.//

						// 装備品を必要とする武将が居るかチェックする.//
						bool isNeedEquipTgt = ParamManager.Player.SamuraiList.Any(x => x.isNeedEquipItem((eEquipItem)m_Item[m_BuySlot].ID));

						if ( isNeedEquipTgt )
						{
							m_BuyExecDialog = m_UIBadgeDialog;	// 家紋Ver.の購入確認ダイアログ生成.//
						}
						else
						{
							m_BuyExecDialog = m_UIDialog;	// 通常Ver.の購入確認ダイアログ生成.//
						}
					}
					else
					{
						m_BuyExecDialog = m_UIDialog;	// 通常Ver.の購入確認ダイアログ生成.//
					}

					// 選択した商品を強調表示.//
					yield return cGameManager.StartCoroutine(this.m_BuyExecDialog.SetGoods(
						m_Item[m_BuySlot],
						GetCurrencyTypeOfSlot(m_BuySlot),
						m_Market.GetPrice(m_BuySlot)));

					// 購入ダイアログ表示へ移行.//
					this.m_Phase = eHomeMarketPhase.Buy;

					break;
				}

				// もどるボタンが押された場合.//
				if (m_UIMarketCommon.PressBack == true && !GenericUI.IsGenericMenuShow)
				{
					this.m_NextScene = "HomeMain";
					this.m_Phase = eHomeMarketPhase.Return;
					break;
				}

				// メニューが押された場合.//
				if (m_UIMarketCommon.PressMenu == true)
				{
					GenericUI.ShowGenericMenu();
					break;
				}

				// 城下町メニューが押された場合.//
				if (m_UIMarketCommon.PressTown == true)
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
					break;
				}

				// 更新ボタンが押された場合.//
				if (m_UIMarket.PressUpdate == true)
				{
					// 更新画面へ.//
					this.m_Phase = eHomeMarketPhase.Update;
					break;
				}

				// Scene changes asked for by the shared generic menu are checked last, after the
				// market's own buttons have had a chance to act.
				next_scene = GenericUI.GetNextSceneName();
				if ( next_scene != string.Empty )
				{
					m_NextScene = next_scene;
					this.m_Phase = eHomeMarketPhase.Return;
					break;
				}

				yield return null;
			}
		}

		// 購入確認時実行.//
		public IEnumerator ExecConfirmation()
		{
			// ダイアログ表示開始.//
			m_BuyExecDialog.Show(0f);

			// SE 再生.//
			SoundManager.PlaySE("se009");

			// ダイアログ待機.//
			while (IsDestroy == false)
			{
				//--------------------------------------------.//
				// 画面選択を行う.//
				//--------------------------------------------.//

				// もどるボタンが押された場合.//
				if (m_BuyExecDialog.PressClose == true)
				{
					// 反応しないダイアログを閉じる.//
					yield return cGameManager.StartCoroutine(this.CloseDialog());

					this.m_Phase = eHomeMarketPhase.Top;

					break;
				}

				//	購入ボタンが押された場合.//
				if (m_BuyExecDialog.PressBuy == true)
				{
					// 決定音.//
					m_BuyExecDialog.PlaySeSettlement();

					// 購入処理.//
					yield return cGameManager.StartCoroutine(this.m_Market.buy(this.m_BuySlot));

					// 購入音声再生.//
					SoundManager.PlayVoice("npc_rakuichi_kakutei_0004_R");

					// 結果を調べて画面を更新する.//
					if (m_Market.Result == true)
					{
						// くノ一スキル報告.//
						cGameServer server = GameManager.ParamManager.GameServer;

						if (server.KunoichiSkill != null)
						{
							yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(
								this,
								server.KunoichiSkill,
								eKunoichiSkill.No004));
						}

						// 表示更新.//
						this.ShowUpdate();
					}

					// The dialog is closed whether or not the purchase worked.
					yield return cGameManager.StartCoroutine(this.CloseDialog());

					this.m_Phase = eHomeMarketPhase.Top;

					break;
				}

				//	補充条件緩和ボタンが押された場合.//
				if (m_BuyExecDialog.PressShop == true)
				{
					m_BuyExecDialog.Hide(0f);	//	確認ダイアログを非表示にしておく.//

					// ガチャで宝珠を購入する処理を追加！.//
					cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);

					// ガチャショップを生成.//
					yield return cGameManager.StartCoroutine(GemShop.Run());

					m_UIMarketCommon.UpdateShow();	//	宝珠所持数が変わってるかもなので更新.//

					//	宝珠購入ショップから復帰してきたら、購入確認ポップアップを改めて創り直す.//
					while (m_BuyExecDialog.IsPlaying == true)
					{
						yield return null;
					}

					yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(
						m_Item[m_BuySlot],
						GetCurrencyTypeOfSlot(m_BuySlot),
						m_Market.GetPrice(m_BuySlot)));

					// Keeping the Buy phase makes Exec call this method again, and that call shows
					// the rebuilt dialog.
					this.m_Phase = eHomeMarketPhase.Buy;

					break;
				}

				//	銭ショップボタンが押された場合.//
				if (m_BuyExecDialog.PressZenyShop == true)
				{
					m_BuyExecDialog.Hide(0f);	//	確認ダイアログを非表示にしておく.//

					cMyPageStoreUtil store_util = new cMyPageStoreUtil();

					// データ取得.//
					yield return cGameManager.StartCoroutine(store_util.Sync());

					cShopItemData itemdata = store_util.getMoneyAddItem();
					// The store dialog opens only when the store has a money-adding item;
					// otherwise the code returns straight to the confirmation dialog.
					if(itemdata != null)
					{
						yield return cGameManager.StartCoroutine(
							cMyPageStoreDialog.Execute(this, itemdata, store_util));
					}

					//	銭補充ショップから復帰してきたら、確認ポップアップを改めて創り直す.//
					m_BuyExecDialog.UpdateShow(true);	// 複数購入時は内部で表示処理が走らないので,強制的に走らせる.//

					m_UIMarketCommon.UpdateShow();	//	所持銭が変わってるかもなので更新.//
					m_UIMarket.UpdateGoods();		//	購入可能数更新.//

					this.m_Phase = eHomeMarketPhase.Buy;

					break;
				}

				yield return null;
			}
		}

		// 城下町設備投資ダイアログ.//
		public IEnumerator ExecInvest()
		{
			int level = this.m_Market.Level;

			// 設備投資ダイアログを表示.//
			m_UIInvestDialog.Show(0f);

			// SE 再生.//
			SoundManager.PlaySE("se009");

			m_UIInvestDialog.Setup(this.m_Market);

			while (IsDestroy == false)
			{
				if (m_UIInvestDialog.PressYes == true)
				{
					int cost = this.m_Market.getNextLevelAmount();
					SoundManager.PlayVoice("npc_rakuichi_shisetsu_0002");

					// 設備投資サーバ通信.//
					yield return cGameManager.StartCoroutine(this.m_Market.invest(cost));

					// 葉隠市場データ取得.//
					yield return cGameManager.StartCoroutine(this.m_Market.syncStock());

					// 商品取得処理.//
					this.GetGoods();

					// モデル作り直し.//
					this.m_isFirst = true;

					this.m_Phase = eHomeMarketPhase.Top;

					break;
				}

				if (m_UIInvestDialog.PressNo == true)
				{
					this.m_Phase = eHomeMarketPhase.Top;

					break;
				}

				yield return null;
			}

			// 設備投資ダイアログを非表示.//
			m_UIInvestDialog.Hide(0f);

			while (m_UIInvestDialog.IsPlaying == true)
			{
				yield return null;
			}

			if (this.m_Market.Level > level)
			{
				cPrefabControllerHomeUIFacilityLevelUpDialog dialog = new cPrefabControllerHomeUIFacilityLevelUpDialog(this);

				// Prefab読み込み.//
				yield return cGameManager.StartCoroutine(dialog.Create());

				// レベルアップエフェクト.//
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFacilityLevelUp.LevelUp(this, this.m_Market.Level));

				// ダイアログ.//
				yield return cGameManager.StartCoroutine(dialog.Execute(this.m_Market.Level, eFacility.Market));

				// Prefab破棄.//
				dialog.Destroy();
			}
		}

		// 入荷時間を過ぎていたら商品情報を更新するダイアログを開く.//
		private IEnumerator ExecItemUpdate()
		{
			// ダイアログ初期化.//
			m_UpdateDialog.Initialize(m_Market.GetCurrency(), m_Market.GetUpdateCost());

			// ダイアログ表示.//
			yield return cGameManager.StartCoroutine(m_UpdateDialog.Exec());

			// カウントリセットボタンが押された時.//
			if (m_UpdateDialog.PressUpdate == true)
			{
				if (ArrivalCheck == true)
				{//入荷時間になっていたら.//
					yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
					yield break;
				}

				yield return cGameManager.StartCoroutine(m_Market.updateStock());
				GetGoods();
				// Order matters: updateStock changes the market data, GetGoods copies it into
				// m_Item, and SetGoods pushes m_Item to the view.
				yield return cGameManager.StartCoroutine(m_UIMarket.SetGoods(m_Item));
			}
			else if (m_UpdateDialog.PressBuyGem == true)
			{
				if (ArrivalCheck == true)
				{//入荷時間になっていたら.//
					yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
					yield break;
				}

				// 宝珠で購入ボタン.//
				// 宝珠で購入ダイアログを非表示にしておく.//
				m_UpdateDialog.Hide(0f);

				// ガチャで宝珠を購入する処理を追加！.//
				cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);

				// ガチャショップを生成.//
				yield return cGameManager.StartCoroutine(GemShop.Run());

				// The Update phase is kept so that Exec reopens the restock dialog once the gem
				// shop closes.
				m_Phase = eHomeMarketPhase.Update;
				yield break;
			}
			else if (m_UpdateDialog.PressBuyMoney == true)
			{//銭補充ショップボタンが押された時.//

				if (ArrivalCheck == true)
				{
					// 入荷時間になっていたら.//
					yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
					yield break;
				}

				// 報酬銭で購入ダイアログを非表示にしておく.//
				m_UpdateDialog.Hide(0f);

				cMyPageStoreUtil store_util = new cMyPageStoreUtil();

				// データ取得.//
				yield return cGameManager.StartCoroutine(store_util.Sync());

				cShopItemData itemdata = store_util.getMoneyAddItem();
				if(itemdata != null)
				{
					yield return cGameManager.StartCoroutine(
						cMyPageStoreDialog.Execute(this, itemdata, store_util));
				}

				this.m_UIMarket.UpdateGoods();		//	購入可能数更新.//

				m_Phase = eHomeMarketPhase.Update;
				yield break;
			}

			this.m_Phase = eHomeMarketPhase.Top;
		}

		// 商品取得処理.//
		public void GetGoods()
		{
			for (int i = 0; i < ItemMax; i++)
			{
				m_Item[i] = this.m_Market.getStock(i);
			}

			m_Now.update();

			NextArrival();
		}

		// 次の入荷時間設定.//
		public void NextArrival()
		{
			m_NextArrivalTime = new cTime(m_Market.UpdateTime);

			m_UIMarket.UpdateNextArrivalTime(m_NextArrivalTime);
		}

		// 入荷時間を過ぎていたかどうか.//
		public bool ArrivalCheck
		{
			get
			{
				m_Now.update();
				return (m_Now.compare(m_VisitTime) < 0 && m_Now.compare(m_NextArrivalTime) <= 0);
			}
		}

		// 入荷時間を過ぎていたら表示されるダイアログ.//
		private IEnumerator ExecArrivalDialog(string bodyLocalizeText)
		{
			// 通知ダイアログ.//
			GenericUI.ShowCommonDialog(
				Text.Get("HomeInfo"),
				Text.Get(bodyLocalizeText),
				3, false);

			while (GenericUI.IsShowDialog == true)
			{
				yield return null;
			}

			//遷移先決定.//
			m_NextScene = "HomeMarket";	// 再読み込み.//

			//遷移へ.//
			this.m_Phase = eHomeMarketPhase.Return;
		}

		// 反応しないダイアログを閉じる.//
		public IEnumerator CloseDialog()
		{
			// ボタンリセット.//
			m_BuyExecDialog.ResetButton();

			// 購入スロット.//
			m_BuySlot = ItemMax;

			// 確認ダイアログを非表示.//
			m_BuyExecDialog.Hide(0f);
			m_UIMarket.SetActiveBlockScrollView( false );

			// かけら解放.//
			yield return cGameManager.StartCoroutine(m_BuyExecDialog.ReleaseIcon());

			m_BuyExecDialog = null;
		}

		// 表示更新.//
		public void ShowUpdate()
		{
			// 商品購入可否表示更新.//
			m_UIMarket.UpdateGoods();
		}

		//---------------.//
		// 基本制御系.//
		//---------------.//

		// 初期化.//
		public override void Awake()
		{
			base.Awake();

			// マーケットのインスタンスを取得.//
			m_Market = GameManager.ParamManager.Market;
		}

		// 毎フレーム更新.//
		public override void Update()
		{
			// Base per-frame processing is skipped until ExecWait becomes true.
			if (ExecWait == false) return;

			base.Update();
		}

		// ロード処理.// 
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			// この画面のリソースを読み込むまで待つ.//
			while (LoadWait == false)
			{
				yield return null;
			}

			// UIのリソースをバインダーに追加.//
			cAssetBundleBinder Binder = ResourceManager.LoadBinder(
				"UI/Home",
				new string[]
					{
						"UIFacilityMarket",
						"UIMarketChara",
						"UIFacilityMarketCommon",
						"UIFacilitySinglePurchaseDialog",
						"UIFacilityBadgePurchaseDialog",
						"UITownInvestDlg",
						"UIFacilityMarketGoods",
						"UIMarketUpdateDialog"
					});

			// ロード待機.//
			while (Binder.IsLoading == true)
			{
				yield return null;
			}

			// UIキャラクターを生成.//
			this.m_UIMarket = new cPrefabControllerHomeUIFacilityMarket(this);
			yield return cGameManager.StartCoroutine(this.m_UIMarket.Create());

			ArrayList coroutineList = new ArrayList();

			// 葉隠市場共通UI生成.//
			this.m_UIMarketCommon = new cPrefabControllerHomeUIFacilityMarketCommon(this);
			cCoroutine.Pool(this.m_UIMarketCommon.Create(), coroutineList);

			// 購入ダイアログ生成.//
			this.m_UIDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
			cCoroutine.Pool(this.m_UIDialog.Create(cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Single), coroutineList);

			// 家紋Ver購入ダイアログ生成.//
			this.m_UIBadgeDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
			cCoroutine.Pool(this.m_UIBadgeDialog.Create(cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Badge), coroutineList);

			// 城下町設備投資ダイアログUI.//
			this.m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg(this);
			cCoroutine.Pool(this.m_UIInvestDialog.Create(), coroutineList);

			// 更新時ダイアログを生成.//
			m_UpdateDialog = new cPrefabControllerHomeUIMarketUpdateDialog(this);
			cCoroutine.Pool(m_UpdateDialog.Create(), coroutineList);

			// Runs all the pooled Create coroutines side by side, one step per frame, until
			// cCoroutine.Run returns false.
			while (cCoroutine.Run(coroutineList))
			{
				yield return null;
			}

			Binder.Release();

			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return cGameManager.StartCoroutine(
					GenericUI.LoadGenericMenu());
			}

			// 次に進む.//
			GenericUI.ShowLoading(false);
			this.LoadEnd();
		}

		// 時報(ボイス)を取得 //
		private string GetTimeSignalVoice()
		{
			cGameManager g = cGameManager.GetInstance();
			cGameServer server = g.ParamManager.GameServer;
			cTime time = server.Time;

			if( 7 <= time.Hour && time.Hour < 12 )
			{
				return "npc_rakuichi_time_0001_R";
			}
			else if( 12 <= time.Hour && time.Hour < 19 )
			{
				return "npc_rakuichi_time_0004_R";
			}
			else if( 19 <= time.Hour && time.Hour < 24 )
			{
				return "npc_rakuichi_time_0007_R";
			}
			return "npc_rakuichi_time_0010_R";
		}

		// 時報(ボイス)を再生 //
		private void PlayTimeSignalVoice()
		{
			string voiceName = GetTimeSignalVoice();
			SoundManager.PlayVoice(voiceName);
		}

		// 振舞い実行.// 
		public override IEnumerator Exec()
		{
			// BGM再生.//
			yield return cGameManager.StartCoroutine(this.PlayBGM());

			// このシーンの初期化処理が終わるまで待つ.//
			while (ExecWait == false)
			{
				yield return null;
			}

			//　マーケット画面のUIの読み込みが始まるまで待つ.//
			while (this.m_UIMarket.IsInitialize == false)
			{
				yield return null;
			}

			// 葉隠市場共通UIの読み込みが始まるまで待つ.//
			while (this.m_UIMarketCommon.IsInitialize == false)
			{
				yield return null;
			}

			// 購入ダイアログが開く前のUI読み込み待ち.//
			while (this.m_UIDialog.IsInitialize == false)
			{
				yield return null;
			}

			// 家紋Ver.の購入ダイアログの読み込み待ち.//
			while (this.m_UIBadgeDialog.IsInitialize == false)
			{
				yield return null;
			}

			// 設備投資ダイアログの読み込みが始まるまで待つ.//
			while (this.m_UIInvestDialog.IsInitialize == false)
			{
				yield return null;
			}

			// UI表示開始.//
			m_UIMarket.Show(0.0f);
			this.m_UIMarketCommon.Show(0.0f);

			// 現在時刻取得.//
			cGameServer server = GameManager.ParamManager.GameServer;
			m_Now = server.Time;

			// 来店時間取得.//
			m_VisitTime = new cTime(m_Now);

			// 葉隠市場データ取得.//
			yield return cGameManager.StartCoroutine(m_Market.syncStock());

			// 商品取得処理.//
			GetGoods();

			// アイテムプレハブ生成.//
			yield return cGameManager.StartCoroutine(m_UIMarket.CreateItem());

			yield return null;

			// 商品取得処理.//
			yield return cGameManager.StartCoroutine(
				m_UIMarket.SetGoods(
						m_Item));
				
			// もう遣る事なし.//
			this.m_isFirst = false;

			bool end = false;

			// 商品画像をロードするまで待つ
			while (this.IsFirstShowWait() == true)
			{
				// 表示を待つ必要があるものがあれば待つ.//
				yield return null;
			}

			GenericUI.FadeIn();

			this.PlayTimeSignalVoice();

			while (IsDestroy == false)
			{
				// There is no case for the other phase values here, so those passes do nothing and
				// the loop waits a frame.
				switch (this.m_Phase)
				{
					// 決定前.//
					case eHomeMarketPhase.Top:
					{
						yield return cGameManager.StartCoroutine(this.ExecTop());
						break;
					}

					// 購入確認.//
					case eHomeMarketPhase.Buy:
					{
						yield return cGameManager.StartCoroutine(this.ExecConfirmation());
						break;
					}

					case eHomeMarketPhase.Update:
					{
						yield return cGameManager.StartCoroutine(this.ExecItemUpdate());
						break;
					}

					// 次のシーンへ.//
					case eHomeMarketPhase.Return:
					{
						end = true;
						break;
					}
				}

				if (end == true)
				{
					break;
				}

				yield return null;
			}

			var voice = SoundManager.PlayVoice("npc_rakuichi_taiten_0001_R");
			// PlayVoice may return null, so the value 650L is passed to acrossScene only when a
			// voice object came back.
			if (voice != null)
			{
				voice.acrossScene(650L);
			}

			// かけら解放.//
			yield return cGameManager.StartCoroutine(m_UIMarket.ReleaseIcon());

			GenericUI.FadeOut();

			while (GenericUI.IsFadePlaying == true)
			{
				yield return null;
			}

			m_UIMarket.Hide(0f);	// 画面全体.//
			m_UIDialog.Hide(0f);	// 購入ダイアログ.//
			m_UIBadgeDialog.Hide(0f);	// 購入ダイアログ. 家紋Ver
			this.m_UIMarketCommon.Hide(0.0f);	// アプリ画面共通UI.//
			this.m_UIInvestDialog.Hide(0f);		// 城下町設備投資ダイアログUI.//

			yield return cGameManager.StartCoroutine(this.StopBGM());

			// IsLastHideWait returns false here, so this loop ends at once.
			while (this.IsLastHideWait() == true)
			{
				yield return null;
			}

			SceneManager.NextScene(m_NextScene);
		}

		protected override bool IsFirstShowWait()
		{
			// Always false, so Exec never waits on first display in this scene.
			bool ret = false;

			return ret;
		}

		protected override bool IsLastHideWait()
		{
			bool ret = false;

			return ret;
		}

		//---------------.//
		// SE制御系.//
		//---------------.//

		// BGM再生.//
		private IEnumerator PlayBGM()
		{
			// The cue sheet has to finish loading before PlayBGM can play from it.
			yield return cGameManager.StartCoroutine(
				SoundManager.LoadCueSheet("BGM_0010"));

			SoundManager.PlayBGM("BGM_0010");
		}

		// BGM停止.//
		private IEnumerator StopBGM()
		{
			SoundManager.StopBGMReserved();
			// Releases the same cue sheet that PlayBGM loaded.
			SoundManager.ReleaseCueSheet("BGM_0010");
			yield break;
		}

		// スロットの通貨種別を取得（宝珠商品なら宝珠、それ以外は銭）.//
		private eCurrency GetCurrencyTypeOfSlot(int slot)
		{
			bool isGem = m_Market.isGemItem(slot);
			if (isGem == true)
			{
				return eCurrency.Gem;
			}
			return eCurrency.Money;
		}
	}
}

/*
 * Runs the general-store screen as a coroutine-driven state machine. Load builds the UI
 * controllers from one asset bundle. Exec waits for them, records the visit time, syncs the stock
 * into the 21-slot m_Item array and then loops on m_Phase, sending each pass to ExecTop (browse),
 * ExecConfirmation (buy) or ExecItemUpdate (restock) until the phase becomes Return. It then fades
 * out and loads m_NextScene. The phase methods share m_BuySlot and m_BuyExecDialog: ExecTop sets
 * them and CloseDialog clears them.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Home.MyPageStore;
using System.Collections;
using System. 														Linq;
using System.Collections.Generic;
using Samurai.Sound;
using Samurai.Network;

namespace Samurai.App.Home
{
    /// <summary>
    /// 雑貨屋画面コントローラ.
    /// </summary>
    public class cSceneControllerHomeStore : aSceneController
    {
        // 最大個数.
        private const int ItemMax = 21;

        // 雑貨屋施設.
        cFacilityMarket m_Store = null;
        // 次回入荷時刻.
        cTime m_NextArrivalTime = null;
        // 入場時刻.
        cTime m_VisitTime = null;
        // 現在時刻.
        cTime m_Now = null;
        // 処理フェーズ.
        eHomeStorePhase m_Phase = eHomeStorePhase.Top;
        // 購入スロット.
        int m_BuySlot = ItemMax;

        // 表示するアイテム情報.
        cItem[] m_Item = new cItem[ItemMax];
        // 次のシーンの名前.
        string			m_NextScene = string.Empty;


        // UIコントローラ.
        cPrefabControllerHomeUIFacilityStore m_UIStore = null;
        // UIコントローラ共通.
        cPrefabControllerHomeUIFacilityStoreCommon m_UIStoreCommon = null;
        // UIコントローラ単品購入用.
        cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIDialog = null;
        // UIコントローラバッジ購入用.
        cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIBadgeDialog = null;
        // UIコントローラ実行用.
        cPrefabControllerHomeUIFacilityMultipleBuyDialog m_BuyExecDialog = null;
        // UIコントローラ商会投資ダイアログ.
        cPrefabControllerHomeUITownInvestDlg m_UIInvestDialog = null;
        // UIコントローラ商品入れ替えダイアログ.
        cPrefabControllerHomeUIMarketUpdateDialog m_UpdateDialog = null;

        // 初回か？
        bool m_isFirst = true;
        // ポジション整列するか？
        bool m_isRepostion = true;

        /// <summary>
        /// 処理フェーズ
        /// </summary>
        public IEnumerator ExecTop()
        {
            // 初回ならば
            if (m_isFirst)
            {
                // SetGoods runs here only when m_isFirst is set. Exec clears the flag after its
                // own SetGoods, so the first ExecTop skips it; ExecInvest sets it again after
                // re-reading the stock.
                yield return cGameManager.StartCoroutine(m_UIStore.SetGoods(m_Item));
            }

            // 初回処理終了
            m_isFirst = false;

            // RepositionItem below runs one frame after this Show, and only on the first ExecTop
            // of the scene, because m_isRepostion starts true and is only ever set to false.
            m_UIStore.Show(0.0f);
            // 1フレーム処理待ち
            yield return null;

            // ポジション整列処理
            if (m_isRepostion)
            {
                m_UIStore.RepositionItem();
            }

            // ポジション整列処理終了
            m_isRepostion = false;

            // 残り個数表示を計算して表示する
            m_UIStoreCommon.UpdateShow();

            //施設アイテムの項目上で戻るクリックしたときの抑制を解除する
            m_UIStore.SetActiveBlockScrollView(false);

            // チュートリアル
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No003));

            // お知らせ
            if (GameManager.Notice.Check())
            {
                yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
            }

            // This is a polling loop that checks one frame at a time. Every branch that breaks
            // without changing m_Phase leaves it at Top, so Exec calls ExecTop again from the
            // start, including Show, the tutorial and the notice check.
            string next_scene = string.Empty;
            while (!IsDestroy)
            {
                // アイテム取得
                m_BuySlot = m_UIStore.TapGoods();

                // ItemMax (21) means that no slot was tapped. Real slots are 0 to 20, which index
                // m_Item and the store's price and stock tables.
                if (m_BuySlot != ItemMax)
                {
                    cPlayer player = GameManager.ParamManager.Player;
                    int count = 0;

                    // アイテム所持個数を取得
                    cItem itm = player.ItemList.find(m_Item[m_BuySlot].Category, m_Item[m_BuySlot].ID);
                    // If the player owns none of this item, count stays 0 and only the slot's own
                    // quantity is checked against the cap.
                    if (itm != null)
                    {
                        count = itm.Count;

                        // アミュレットの場合はそちらのボックスに保管されているものもあるので、そちらもチェック
                        if (itm.Category == eItemCategory.Mobile)
                        {
                            // Mobile items can also be held in the separate mobile list, so both
                            // totals count. For example, 10 in ItemList and 4 in the mobile list
                            // give 14 before the slot quantity is added.
                            count += player.MobileItemList.getCount((eMobileItem)itm.ID);
                        }
                    }

                    // 選択したアイテムが購入可能かチェック
                    count += m_Item[m_BuySlot].Count;
                    // The purchase is refused if it would push the holding past cItem.CountMax.
                    // For example, holding 14 and buying a slot of 5 tests 19 against the cap.
                    if (count > cItem.CountMax)
                    {
                        // The player closes the over-limit notice, then the loop breaks with the
                        // phase still at Top, so the store screen restarts and nothing is bought.
                        GenericUI.ShowCommonDialog(Text.Get("CommonDlgTitleConfirm"), Text.Get("HomeFacilityBuyItemOverMsg"), 3, false);
                        while (GenericUI.IsShowDialog == true)
                        {
                            yield return null;
                        }
                        break;
                    }

                    //施設アイテムの項目上で戻るクリックしたときの抑制を設定する
                    m_UIStore.SetActiveBlockScrollView(true);

                    // 装備品を必要とするキャラがいる場合はバッジ購入ダイアログ
                    if (m_Item[m_BuySlot].Category == eItemCategory.Equip && ParamManager.Player.SamuraiList.Any(x => x.isNeedEquipItem((eEquipItem)m_Item[m_BuySlot].ID)))
                    {
                        m_BuyExecDialog = m_UIBadgeDialog;
                    }
                    else
                    {
                        m_BuyExecDialog = m_UIDialog;
                    }

                    // The dialog is filled with the slot's item, its currency (gem or money, from
                    // GetCurrencyTypeOfSlot) and the store price before the phase switches to Buy.
                    // ExecConfirmation only shows the dialog and does not fill it.
                    yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(m_Item[m_BuySlot], GetCurrencyTypeOfSlot(m_BuySlot), m_Store.GetPrice(m_BuySlot)));
                    m_Phase = eHomeStorePhase.Buy;
                    break;
                }

                // 戻るボタンが押されたら
                if (m_UIStoreCommon.PressBack && !GenericUI.IsGenericMenuShow)
                {
                    m_NextScene = "HomeMain";
                    m_Phase = eHomeStorePhase.Return;
                    break;
                }
                if (m_UIStoreCommon.PressMenu)
                {
                    // The menu opens and the phase stays Top, so ExecTop restarts.
                    GenericUI.ShowGenericMenu();
                    break;
                }
                if (m_UIStoreCommon.PressTown)
                {
                    GenericUI.ShowGenericMenu_OpenTownMenu();
                    break;
                }
                // 商品の入れ替えボタンが押されたら
                else if (m_UIStore.PressUpdate)
                {
                    m_Phase = eHomeStorePhase.Update;
                    break;
                }
                // 次のシーンチェック
                next_scene = GenericUI.GetNextSceneName();
                // A non-empty name from the generic UI (for example, a destination picked in the
                // menu) replaces the default exit scene.
                if (next_scene != string.Empty)
                {
                    // ネクストシーン変更
                    m_NextScene = next_scene;
                    m_Phase = eHomeStorePhase.Return;
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// 購入確認
        /// </summary>
        public IEnumerator ExecConfirmation()
        {
            // 購入確認表示
            m_BuyExecDialog.Show(0.0f);

            // SEを鳴らす
            SoundManager.PlaySE("se009");

            while (!IsDestroy)
            {
                // 購入ボタンが押されたら
                if (m_BuyExecDialog.PressBuy)
                {
                    // The settlement sound plays before the server purchase starts. It is not tied
                    // to whether the purchase succeeds.
                    m_BuyExecDialog.PlaySeSettlement();

                    // 購入
                    yield return cGameManager.StartCoroutine(m_Store.buy(m_BuySlot));

                    // 購入後のボイス再生
                    SoundManager.PlayVoice("npc_yorozu_kakutei_0004_R");

                    // 成功していたら商品を更新
                    if (m_Store.Result == true)
                    {
                        // スキル発動時はカットイン表示
                        cGameServer server = GameManager.ParamManager.GameServer;
                        // The cut-in plays only when the server response carried a skill
                        // activation. It plays after buy has finished and before the goods view is
                        // refreshed.
                        if (server.KunoichiSkill != null)
                        {
                            yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(this, server.KunoichiSkill, eKunoichiSkill.No004));
                        }
                        ShowUpdate();
                    }
                    // CloseDialog resets m_BuySlot to ItemMax and nulls m_BuyExecDialog. Anything
                    // that needs the slot or dialog must run before it, and the phase must go back
                    // to Top so that ExecTop picks a new dialog.
                    yield return cGameManager.StartCoroutine(CloseDialog());
                    m_Phase = eHomeStorePhase.Top;
                    break;
                }
                // 閉じるボタンが押されたら
                else if (m_BuyExecDialog.PressClose)
                {
                    yield return cGameManager.StartCoroutine(CloseDialog());
                    m_Phase = eHomeStorePhase.Top;
                    break;
                }
                // 商店に移行ボタンが押されたら(ジェム)
                else if (m_BuyExecDialog.PressShop)
                {
                    // ダイアログを閉じる
                    m_BuyExecDialog.Hide(0.0f);

                    // ジェム商店へ移動
                    cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
                    // While the gem shop runs, the buy dialog is hidden but keeps its slot and
                    // dialog reference. This lets the same purchase resume afterward.
                    yield return cGameManager.StartCoroutine(GemShop.Run());

                    // 所持数更新
                    m_UIStoreCommon.UpdateShow();

                    // アイテム表示
                    while (m_BuyExecDialog.IsPlaying == true) yield return null;
                    // The code waits for the hide animation to end, then refills the dialog so the
                    // price and currency reflect the new balance. Phase Buy makes Exec run
                    // ExecConfirmation again, which shows the dialog again.
                    yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(m_Item[m_BuySlot], GetCurrencyTypeOfSlot(m_BuySlot), m_Store.GetPrice(m_BuySlot)));
                    m_Phase = eHomeStorePhase.Buy;
                    break;
                }
                // 商店に移行ボタンが押されたら(マネー)
                else if (m_BuyExecDialog.PressZenyShop)
                {
                    // ダイアログを閉じる
                    m_BuyExecDialog.Hide(0.0f);
                    // 最新データを取得する
                    cMyPageStoreUtil store_util = new cMyPageStoreUtil();
                    // The shop data is synced first, because getMoneyAddItem reads from that
                    // synced store.
                    yield return cGameManager.StartCoroutine(store_util.Sync());

                    // マネー追加アイテムを取得
                    cShopItemData itemdata = store_util.getMoneyAddItem();
                    // If no money item is offered, the dialog step is skipped, but the displays
                    // are still refreshed and the purchase resumes.
                    if (itemdata != null)
                    {
                        // ダイアログ表示
                        yield return cGameManager.StartCoroutine
                        (
                            cMyPageStoreDialog.Execute(this, itemdata, store_util)
                        );
                    }
                    // 表示を更新
                    m_BuyExecDialog.UpdateShow(true);
                    m_UIStoreCommon.UpdateShow();
                    // アイテム表示
                    m_UIStore.UpdateGoods();
                    // The dialog was refreshed in place with UpdateShow(true) and not refilled
                    // with SetGoods, so re-entering ExecConfirmation shows the same goods.
                    m_Phase = eHomeStorePhase.Buy;
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// 投資する
        /// </summary>
        public IEnumerator ExecInvest()
        {
            // レベルアップ判定用で現在のレベルを保存しておく
            int pre_level = m_Store.Level;

            // ダイアログ表示
            m_UIInvestDialog.Show(0.0f);
            // SE
            SoundManager.PlaySE("se009");

            // ダイアログ個別のセットアップ
            m_UIInvestDialog.Setup(m_Store);

            while (!IsDestroy)
            {
                // The level before investing is kept, so the level-up sequence after the dialog
                // plays only if this investment raised it. For example, level 2 before and 3 after
                // plays it; 2 and 2 skips it.
                if (m_UIInvestDialog.PressYes == true)
                {
                    // 投資
                    int cost = m_Store.getNextLevelAmount();

                    SoundManager.PlayVoice("npc_yorozu_shisetsu_0002");

                    // The cost is read before the call, from the store's current next-level
                    // amount.
                    yield return cGameManager.StartCoroutine(m_Store.invest(cost));

                    // 商品を更新
                    yield return cGameManager.StartCoroutine(m_Store.syncStock());
                    // Investing can change the stock, so it is synced and copied into m_Item
                    // again. Setting m_isFirst makes the next ExecTop push the new array to the UI
                    // with SetGoods.
                    GetGoods();
                    m_isFirst = true;
                    m_Phase = eHomeStorePhase.Top;
                    break;
                }
                // いいえボタンが押されたら
                else if (m_UIInvestDialog.PressNo == true)
                {
                    m_Phase = eHomeStorePhase.Top;
                    break;
                }
                yield return null;
            }

            // The dialog must finish hiding before the level-up dialog is created, so the two
            // never overlap on screen.
            m_UIInvestDialog.Hide(0.0f);
            while (m_UIInvestDialog.IsPlaying)
            {
                yield return null;
            }

            // レベルアップ演出
            if (m_Store.Level > pre_level)
            {
                // LevelUPの生成
                cPrefabControllerHomeUIFacilityLevelUpDialog dialog = new cPrefabControllerHomeUIFacilityLevelUpDialog(this);
                yield return cGameManager.StartCoroutine(dialog.Create());

                // レベルアップ表示
                yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFacilityLevelUp.LevelUp(this, m_Store.Level));

                // ダイアログの再生
                yield return cGameManager.StartCoroutine(dialog.Execute(m_Store.Level, eFacility.Store));

                // The level-up dialog is created in this method and destroyed here. It is not kept
                // in a field.
                dialog.Destroy(true);
            }
        }

        /// <summary>
        /// 商品切り替え
        /// </summary>
        IEnumerator ExecItemUpdate()
        {
            // ダイアログ初期化と実行
            m_UpdateDialog.Initialize(m_Store.GetCurrency(), m_Store.GetUpdateCost());
            // Exec runs the dialog until the player picks an action. The Press flags checked below
            // are its result.
            yield return cGameManager.StartCoroutine(m_UpdateDialog.Exec());

            // 切り替えするが押された時
            if (m_UpdateDialog.PressUpdate == true)
            {
                // If a restock has happened since entry, the manual update is cancelled.
                // ExecArrivalDialog reloads the HomeStore scene instead, and yield break skips the
                // final Top so that its Return phase stays in place.
                if (ArrivalCheck == true)
                {
                    yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
                    yield break;
                }
                else
                {
                    // updateStock changes the stock on the server side. GetGoods then copies all
                    // 21 slots back and SetGoods rebuilds the displayed items, and this path falls
                    // through to phase Top.
                    yield return cGameManager.StartCoroutine(m_Store.updateStock());
                    GetGoods();

                    yield return cGameManager.StartCoroutine(m_UIStore.SetGoods(m_Item));
                }
            }
            // 通貨購入ボタンをチェックする
            else
            {
                // ジェムのボタンが押されたら
                if (m_UpdateDialog.PressBuyGem == true)
                {
                    // The same restock check runs before leaving for the gem shop, so the player
                    // never returns to out-of-date goods.
                    if (ArrivalCheck == true)
                    {
                        yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
                    }
                    else
                    {
                        // ダイアログを閉じる
                        m_UpdateDialog.Hide(0.0f);

                        // ジェム商店へ
                        cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
                        yield return cGameManager.StartCoroutine(GemShop.Run());

                        // Phase Update reopens the update dialog after the gem shop, now with the
                        // new balance.
                        m_Phase = eHomeStorePhase.Update;
                    }
                    yield break;
                }
                // マネーのボタンが押されたら
                else if (m_UpdateDialog.PressBuyMoney == true)
                {
                    if (ArrivalCheck == true)
                    {
                        yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
                    }
                    else
                    {
                        // ダイアログを閉じる
                        m_UpdateDialog.Hide(0.0f);

                        // 最新データを取得する
                        cMyPageStoreUtil store_util = new cMyPageStoreUtil();
                        // As in the buy dialog, the shop is synced before getMoneyAddItem is read.
                        yield return cGameManager.StartCoroutine(store_util.Sync());

                        // マネー追加アイテムを取得
                        cShopItemData itemdata = store_util.getMoneyAddItem();
                        if (itemdata != null)
                        {
                            // ダイアログ表示
                            yield return cGameManager.StartCoroutine
                            (
                                cMyPageStoreDialog.Execute(this, itemdata, store_util)
                            );
                        }
                        // 表示している情報を更新する
                        m_UIStore.UpdateGoods();

                        // The dialog reopens, so the player can confirm the restock with the money
                        // just added.
                        m_Phase = eHomeStorePhase.Update;
                    }
                    yield break;
                }
            }

            // This is reached when the restock succeeded or when the dialog closed without any buy
            // button, for example when it was cancelled.
            m_Phase = eHomeStorePhase.Top;
        }

        // 商品を取得
        public void GetGoods()
        {
            // Every one of the ItemMax slots is copied from the store, so m_Item always mirrors
            // the store's current 21 entries after a sync.
            for (int i = 0; i < ItemMax; i++)
            {
                m_Item[i] = m_Store.getStock(i);
            }
            // The current time is refreshed with the new stock, and the next restock time is read
            // again, because a sync can move it.
            m_Now.update();
            NextArrival();
        }

        // 次回入荷時刻をセットするだけ
        public void NextArrival()
        {
            // A new cTime is built from the store's update time, and the UI is sent the same
            // object.
            m_NextArrivalTime = new cTime(m_Store.UpdateTime);
            m_UIStore.UpdateNextArrivalTime(m_NextArrivalTime);
        }

        // 入荷チェック
        public bool ArrivalCheck
        {
            get
            {
                // m_Now is refreshed on each read, so every action compares against the latest
                // time.
                m_Now.update();

                // This is true only when m_Now compares below m_VisitTime and also at or below
                // m_NextArrivalTime. m_VisitTime is the snapshot taken in Exec on entry, and
                // m_NextArrivalTime is the time last read by NextArrival.
                if (m_Now.compare(m_VisitTime) < 0 &&
                    m_Now.compare(m_NextArrivalTime) <= 0)
                {
                    return true;
                }
                return false;
            }
        }

        // 入荷通知ダイアログを表示して画面を再読み込みする
        private IEnumerator ExecArrivalDialog( string bodyLocalizeText )
        {
            // This waits for the player to close the notice before setting the reload.
            GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get(bodyLocalizeText), 3, false);
            while (GenericUI.IsShowDialog == true)
            {
                yield return null;
            }
            // The next scene is this store itself, so leaving it reloads the screen with the
            // restocked goods.
            m_NextScene = "HomeStore";
            m_Phase = eHomeStorePhase.Return;
        }

        /// <summary>
        /// 選択し終わったので、ダイアログを閉じる.
        /// </summary>
        public IEnumerator CloseDialog()
        {
            // 購入ダイアログ要素を初期化.
            m_BuyExecDialog.ResetButton();
            // This returns the slot to the ItemMax sentinel, so no later code reads m_Item with a
            // stale index.
            m_BuySlot = ItemMax;
            m_BuyExecDialog.Hide(0.0f);
            

            //施設アイテムの項目上で戻るクリックしたときの抑制を解除する
            m_UIStore.SetActiveBlockScrollView(false);

            // アイコンを解放して終了する.
            yield return cGameManager.StartCoroutine(m_BuyExecDialog.ReleaseIcon());
            // Dropping the reference leaves ExecTop to choose the single or badge dialog again for
            // the next purchase.
            m_BuyExecDialog = null;
        }

        /// <summary>
        /// 表示を更新する.
        /// </summary>
        public void ShowUpdate()
        {
            m_UIStore.UpdateGoods();
        }

        /// <summary>
        /// 生成直後の初期化処理.
        /// </summary>
        public override void Awake()
        {
            // The store facility is taken from the shared parameter manager before Load or Exec
            // run, and every stock, price and purchase call goes through it.
            base.Awake();
            m_Store = GameManager.ParamManager.Store;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Update()
        {
            // Until ExecWait is true, base.Update is skipped entirely.
            if (!ExecWait)
            {
                // 実行待ちでなければ以下の処理を行わない
                return;
            }
            base.Update();
        }

        /// <summary>
        /// ロード処理.
        /// </summary>
        public override IEnumerator Load()
        {
            // The loading indicator is shown first and hidden only after every UI controller and
            // the generic menu are ready.
            GenericUI.ShowLoading(true);

            // ロード開始待ち.
            while (!LoadWait)
            {
                yield return null;
            }

            // アセットバンドルの読み込み
            cAssetBundleBinder Binder = ResourceManager.LoadBinder("UI/Home",
                            new string[]
                            {
                                "UIFacilityStore"
                                , "UIStoreChara"
                                , "UIFacilityStoreCommon"
                                , "UIFacilitySinglePurchaseDialog"
                                , "UIFacilityBadgePurchaseDialog"
                                , "UITownInvestDlg"
                                , "UIFacilityStoreGoods"
                                , "UIMarketUpdateDialog"
                            });
            // Every Create below reads prefabs from this binder, so it must finish loading first.
            while (Binder.IsLoading)
            {
                yield return null;
            }

            // UIコントローラ
            m_UIStore = new cPrefabControllerHomeUIFacilityStore(this);
            // The main store UI is created alone and in full before the others. The remaining
            // controllers are pooled into coroutine_list and created in parallel.
            yield return cGameManager.StartCoroutine(m_UIStore.Create());

            // 読み込むUIのリスト
            ArrayList coroutine_list = new ArrayList();

            // UIコントローラ共通
            m_UIStoreCommon = new cPrefabControllerHomeUIFacilityStoreCommon(this);
            // cCoroutine.Pool only queues the Create coroutine. The loop that calls cCoroutine.Run
            // drives the queued coroutines one frame at a time until Run returns false.
            cCoroutine.Pool(m_UIStoreCommon.Create(), coroutine_list);

            // UIコントローラ単品購入ダイアログ
            m_UIDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
            cCoroutine.Pool(m_UIDialog.Create(cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Single), coroutine_list);

            // UIコントローラバッジ購入ダイアログ
            m_UIBadgeDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
            cCoroutine.Pool(m_UIBadgeDialog.Create(cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Badge), coroutine_list);

            // UIコントローラ商会ダイアログ
            m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg(this);
            cCoroutine.Pool(m_UIInvestDialog.Create(), coroutine_list);

            // UIコントローラ商品入れ替えダイアログ
            m_UpdateDialog = new cPrefabControllerHomeUIMarketUpdateDialog(this);
            cCoroutine.Pool(m_UpdateDialog.Create(), coroutine_list);

            // すべてのリソースがロードされるまで待つ
            while (cCoroutine.Run(coroutine_list))
            {
                // The binder is released only after every queued Create has finished with its
                // prefabs.
                yield return null;
            }

            // アセットバンドルの開放
            Binder.Release();

            // メニュー&お知らせをロードしていない場合はロードする
            if (GenericUI.IsNotExistGenericMenu == true)
            {
                // The generic menu is loaded only if it does not exist yet, so returning from
                // another scene does not load it twice.
                yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
            }

            GenericUI.ShowLoading(false);
            // LoadEnd follows hiding the loading indicator and is the last step of Load.
            LoadEnd();
        }

        private string GetTimeSignalVoice()
        {
            cGameManager gmg = cGameManager.GetInstance();
            cGameServer gs = gmg.ParamManager.GameServer;
            cTime t = gs.Time;
            // The hour is read from the game server's clock. For example, 7–11 gives the first
            // voice, 12–18 the second and 19–23 the third. Hours 0–6, or any value outside 7–23,
            // fall through to the last.
            if (7 <= t.Hour && t.Hour < 12) return "npc_yorozu_time_0001_R";
            if (12 <= t.Hour && t.Hour < 19) return "npc_yorozu_time_0004_R";
            if (19 <= t.Hour && t.Hour < 24) return "npc_yorozu_time_0007_R";
            return "npc_yorozu_time_0010_R";
        }

        private void PlayTimeSignalVoice()
        {
            string v = GetTimeSignalVoice();
            SoundManager.PlayVoice(v);
        }

        /// <summary>
        /// 処理実行
        /// </summary>
        public override IEnumerator Exec()
        {
            // BGM再生
            yield return cGameManager.StartCoroutine(PlayBGM());

            // ロード終わり待ち
            while (!ExecWait)
            {
                // Exec starts in parallel with Load, so it waits for ExecWait before touching any
                // UI controller.
                yield return null;
            }

            // Each listed controller must report IsInitialize before Show is called on the store
            // views.
            while (!m_UIStore.IsInitialize)
            {
                yield return null;
            }
            while (!m_UIStoreCommon.IsInitialize)
            {
                yield return null;
            }
            while (!m_UIDialog.IsInitialize)
            {
                yield return null;
            }
            while (!m_UIBadgeDialog.IsInitialize)
            {
                yield return null;
            }
            while (!m_UIInvestDialog.IsInitialize)
            {
                yield return null;
            }

            m_UIStore.Show(0.0f);
            m_UIStoreCommon.Show(0.0f);

            // 入場時刻を記録
            cGameServer server = GameManager.ParamManager.GameServer;
            // m_Now holds the server time object, and m_VisitTime is built from it with new cTime
            // at entry. ArrivalCheck compares the two later.
            m_Now = server.Time;
            m_VisitTime = new cTime(m_Now);

            // 更新チェック
            yield return cGameManager.StartCoroutine(m_Store.syncStock());

            // The stock is synced with the server first, so m_Item and the next restock time are
            // read from current data.
            GetGoods();

            // 商品のUIを作る
            yield return cGameManager.StartCoroutine(m_UIStore.CreateItem());
            // One frame passes between creating the item UI and filling it with SetGoods.
            yield return null;

            // 商品表示
            yield return cGameManager.StartCoroutine(m_UIStore.SetGoods(m_Item));
            // 初回処理終了
            m_isFirst = false;

            // end is set only by the Return phase and breaks the loop below.
            bool end = false;

            // 初回表示待機
            while (IsFirstShowWait())
            {
                yield return null;
            }

            // Fade-in and the time-of-day greeting start only after the goods are set.
            GenericUI.FadeIn(0.0f);

            PlayTimeSignalVoice();

            while (IsDestroy == false)
            {
                // Each phase coroutine runs to completion and leaves the next phase in m_Phase.
                // The loop then waits one frame before dispatching again.
                switch (m_Phase)
                {
                    case eHomeStorePhase.Top:
                        yield return cGameManager.StartCoroutine(ExecTop());
                        break;

                    case eHomeStorePhase.Buy:
                        yield return cGameManager.StartCoroutine(ExecConfirmation());
                        break;

                    case eHomeStorePhase.Update:
                        yield return cGameManager.StartCoroutine(ExecItemUpdate());
                        break;

                    // 画面を終了する
                    case eHomeStorePhase.Return:
                        // Return does not run a coroutine. It only ends the loop, so the exit
                        // steps below always run before the scene changes.
                        end = true;
                        break;
                }

                if (end == true) break;
                yield return null;
            }

            // 退店ボイス再生
            cMbCriAtomSource voice = SoundManager.PlayVoice("npc_yorozu_taiten_0001_R");
            // シーンをまたいで再生する
            if (voice != null) voice.acrossScene(650);

            // 施設アイテムをすべて破棄
            yield return cGameManager.StartCoroutine(m_UIStore.ReleaseIcon());

            // The icons are released before the fade-out, and the UI is hidden only after the fade
            // finishes, so the hide is not visible on screen.
            GenericUI.FadeOut(0.0f);
            while (GenericUI.IsFadePlaying == true) yield return null;

            // ここでUI非表示.
            m_UIStore.Hide(0.0f);
            // The single and badge dialogs are both hidden, whichever one was last in use.
            m_UIDialog.Hide(0.0f);
            m_UIBadgeDialog.Hide(0.0f);
            m_UIStoreCommon.Hide(0.0f);
            m_UIInvestDialog.Hide(0.0f);

            // BGM停止
            yield return cGameManager.StartCoroutine(StopBGM());

            // 最終表示消去待機
            while (IsLastHideWait())
            {
                // IsLastHideWait returns false here, so this wait passes at once.
                yield return null;
            }

            // 次のシーンへ
            SceneManager.NextScene(m_NextScene);
        }

        /// <summary>
        /// シーンの初回表示終了待ち
        /// </summary>
        protected override bool IsFirstShowWait()
        {
            // Returning false means that Exec's first-show wait does not delay the fade-in.
            return false;
        }

        /// <summary>
        /// シーンの最終表示消去待ち
        /// </summary>
        protected override bool IsLastHideWait()
        {
            // Returning false lets Exec change scene as soon as the BGM is stopped.
            return false;
        }

        private IEnumerator PlayBGM()
        {
            // The cue sheet must be loaded before the track can be played, so PlayBGM waits for
            // the load.
            yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0012", false));
            SoundManager.PlayBGM("BGM_0012");
        }
        private IEnumerator StopBGM()
        {
            // The stop is reserved, not immediate, and the cue sheet is then released. It is
            // loaded again on the next visit by PlayBGM.
            SoundManager.StopBGMReserved();
            SoundManager.ReleaseCueSheet("BGM_0012");
            yield break;
        }

        // スロットのインデックスから通貨タイプを取得.
        private eCurrency GetCurrencyTypeOfSlot(int slot)
        {
            // Each slot is either a gem item or a money item. Anything not marked as gem is priced
            // in money.
            bool isGemItem = m_Store.isGemItem(slot);
            if (isGemItem == true)
            {
                return eCurrency.Gem;
            }

            return eCurrency.Money;
        }
    }
}

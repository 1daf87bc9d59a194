/*
 * Runs the home screen's mission list panel, with Daily, Game and Event tabs sharing one pool of
 * mission rows. create() fetches the mission list from the server, sizes the row and thumbnail
 * pools to the largest category, instantiates the prefabs and attaches each row to the grid; Awake
 * then binds the tab buttons, badges and scroll widgets. execute() shows the selected tab and then
 * polls once per frame: row Challenge and Acceptance presses come from each row's Update, and tab
 * changes and closing come from this panel's Update. Claiming a reward or switching tabs hides the
 * rows and refills them from the mission manager. The loop ends on close, or when a challenge
 * yields a scene name, which callers read through NextScene.
 */
using System;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.Network;

using Samurai.App.Field;


namespace Samurai.App.Home
{
    public class cPrefabControllerHomeMainUIGenericMission : aPrefabController
    {
        /// <summary>
        /// Selected tab; m_Mode uses it to choose the category ShowMissionItems lists and the tab
        /// sprite SetTabButton highlights.
        /// </summary>
        public enum eMissionListMode
        {
            Daily,
            Game,
            Event,
            Max
        }

        // スクロールビュー
        private UIScrollView m_ScrollView = null;
        // グリッド
        private UIGrid m_Grid = null;
        // スクロールビュー外のコリジョン
        private Collider m_ScrollArea = null;
        // アイテム取得
        private cPrefabControllerCommonUIItemGet m_ItemGet = null;
        // ミッションアイテム
        private cPrefabControllerHomeMainUIGenericMissionItem[] m_Item = null;
        // ミッションアイテムのアイテムサムネイル
        private cPrefabControllerCommonItemThumb[] m_ItemThumb = null;
        private cThumbAtlasManager Manager;
        /// <summary>
        /// Per-tab holders: the count from InitMissionCount plus the button, tab sprite and badge
        /// widgets that Awake binds.
        /// </summary>
        private cMissionList m_DailyMission;
        private cMissionList m_GameMission;
        private cMissionList m_EventMission;
        /// <summary>
        /// Starts on Daily and is kept between execute calls, so reopening the panel shows the last
        /// chosen tab.
        /// </summary>
        private eMissionListMode m_Mode = eMissionListMode.Daily;
        /// <summary>
        /// Built in create and given every thumbnail. execute starts its execute coroutine without
        /// waiting, ReloadMissionList restarts it, and the end of execute waits for finish.
        /// </summary>
        private cThumbAtlasManager m_Manager = null;
        // 閉じるボタン
        private cMbUIControlButton m_CloseButton = null;
        // ボタンブロッカー
        private cMbUIControlButton m_BlockerButton = null;
        // 閉じるイベント
        private bool m_ClosePress = false;
        /// <summary>
        /// Cleared at the start of every Update; set only when a tab other than the current one is
        /// released.
        /// </summary>
        private bool m_ChangePress = false;
        /// <summary>
        /// Updated only when execute opens on the Daily tab: true when no daily mission can be
        /// challenged, and then the voice line is skipped.
        /// </summary>
        private bool m_IsCompDaily = false;
        // ミッションアイテム数
        private int m_ItemCount = 0;

        /// <summary>
        /// Reset to null when execute starts; a non-empty value ends the loop and tells the caller
        /// which scene to go to.
        /// </summary>
        private string m_NextScene = null;
        private Action m_ItemGetCallBack = null;
        private GameObject m_NoItem;

        /// <summary>
        /// callBack may be null; CallAcceptance invokes it after each reward the server accepts.
        /// </summary>
        public cPrefabControllerHomeMainUIGenericMission(aSceneController parentScene, Action callBack = null)
            : base(parentScene)
        {
            this.m_ItemGetCallBack = callBack;
        }

        /// <summary>
        /// Read after execute finishes: null or empty means the panel was closed rather than left
        /// for a mission scene.
        /// </summary>
        public string NextScene{get{return this.m_NextScene;}}
        public bool IsCompDaily{get{return this.m_IsCompDaily;}}

        /// <summary>
        /// Sizes the row pool to the largest category so one pool serves every tab; counts of 5, 12
        /// and 0 give 12 rows. Awake writes widgets into these three holders, so create calls this
        /// before the panel prefab is instantiated.
        /// </summary>
        private void InitMissionCount()
        {
            var mission = GameManager.ParamManager.Mission;
            int count0 = mission.GetCount(eMissionCategory.Daily);
            int count1 = mission.GetCount(eMissionCategory.Game);
            int count2 = mission.GetCount(eMissionCategory.Event);
            this.m_DailyMission = new cMissionList(count0);
            this.m_GameMission = new cMissionList(count1);
            this.m_EventMission = new cMissionList(count2);
            this.m_ItemCount = Mathf.Max(count0, count1, count2);
        }

        /// <summary>
        /// Loops to m_ItemCount; with zero missions the loop body never runs, so the thumbnail
        /// array, which is then unallocated, is not read.
        /// </summary>
        public override void OnDestroy()
        {
            if (this.m_Item != null)
            {
                for (int i = 0; i < this.m_ItemCount; i++)
                {
                    this.m_Item[i].Destroy();
                    this.m_ItemThumb[i].Destroy();
                }
            }
            if (this.m_ItemGet != null) { this.m_ItemGet.Destroy(); }
        }

        /// <summary>
        /// Order matters: the list must be fetched before counting, rows must exist before the grid
        /// is filled, and the thumbnails go to the atlas manager only after they are parented.
        /// </summary>
        public System.Collections.IEnumerator create()
        {
            // ミッションリストを取得する
            yield return cGameManager.StartCoroutine(GameManager.ParamManager.GameServer.GetMissionList());
            // ミッション数の初期化
            this.InitMissionCount();

            ParamManager.QuestTable.updateCampaign();

            // With no missions the thumbnail array stays null and the row array below has length
            // zero, so every later loop over the pool does nothing.
            if (this.m_ItemCount > 0)
            {
                this.m_ItemThumb = new cPrefabControllerCommonItemThumb[this.m_ItemCount];
                yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(this.ParentScene, this.m_ItemThumb, eLayer.Generic, 1.0f));
            }

            this.m_Manager = new cThumbAtlasManager();

            var rm = this.ParentScene.ResourceManager;
            // Allocated even when the count is zero, so the foreach over m_Item in execute always
            // has an array to iterate.
            this.m_Item = new cPrefabControllerHomeMainUIGenericMissionItem[this.m_ItemCount];
            // ミッションアイテム
            var item_ab = rm.Load("UI/HomeMain/UIGenericMissionItem",false);
            // Loading is asynchronous; the prefab object is not usable until IsLoading turns
            // false.
            while (item_ab.IsLoading) { yield return null; }
            for (int i = 0; i < this.m_ItemCount; i++)
            {
                this.m_Item[i] = new cPrefabControllerHomeMainUIGenericMissionItem(this.ParentScene);
                rm.InstantiatePrefabUI(item_ab.Object, this.m_Item[i], eLayer.Generic, string.Empty);
            }
            item_ab.Unload(false);

            var ab = rm.Load("UI/HomeMain/UIGenericMission",false);
            while (ab.IsLoading) { yield return null; }
            // Instantiates the panel itself with this controller; the loop below uses m_Grid,
            // which Awake binds from this panel.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic, string.Empty);
            ab.Unload(false);

            for (var i = 0; i < this.m_ItemCount; ++i)
            {
                // Each thumbnail is parented under its row's Item object and registered as a child
                // controller by setThumb, and then the row joins the grid.
                this.m_ItemThumb[i].setButtonMode(eBtnInputMode.NoInput2);
                this.m_Item[i].setThumb(this.m_ItemThumb[i]);
                this.m_Item[i].add(this.m_ScrollView, this.m_Grid);
            }

            this.m_ItemGet = new cPrefabControllerCommonUIItemGet(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_ItemGet.create());

            // The scroll area collider is passed along with the thumbnails.
            this.m_Manager.add(this.m_ItemThumb, this.m_ScrollArea);
        }

        /// <summary>
        /// Called after every refill, because rows were shown or hidden and the grid layout and
        /// scroll bounds must match the new set.
        /// </summary>
        private void ResetPosition()
        {
            this.m_Grid.Reposition();
            this.m_ScrollView.ResetPosition();
            this.m_ScrollView.InitScrollBounds(false, true);
        }

        /// <summary>
        /// ミッションアイテムをセットする
        /// </summary>
        private void ShowMissionItems(eMissionCategory category)
        {
            // Fills rows from the category's clear-order id list; ids that are not opened or have
            // no reward are skipped and do not use a row.
            var mission_mgr = GameManager.ParamManager.Mission;

            // Row index is separate from the id index: with ids A, B and C where B is not opened,
            // A fills row 0 and C fills row 1.
            int index = 0;
            int progress, max;
            // Stays true only when no id passed both checks, which shows the NoItem object.
            bool no_mission = true;

            // ミッションIDを取得する
            var ids = mission_mgr.GetClearOrderIDList(category);
            //　ミッションナンバー
            for (uint num = 0; num < ids.Length; ++num)
            {
                // ミッションIDを取得する
                var id = ids[num];

                // 開放されていない？
                if (!mission_mgr.CheckOpened(id)) { continue; }
                // 報酬アイテム
                var reward_item = mission_mgr.Reward(id);
                // 報酬アイテムがかからない場合も表示しない
                if (reward_item == null) { continue; }
                
                // 1つでもあったらfalse
                no_mission = false;

                // 進捗状態
                mission_mgr.GetProgress(id, out progress, out max);
                // チャレンジ可能か？
                bool challenge = mission_mgr.CanChallenge(id);
                // 受領済みか？
                bool complete = mission_mgr.GetComplete(id);
                // 取得済みか？
                bool acquisition = mission_mgr.GetAcquisition(id);
                // タイトル
                string title = mission_mgr.GetTitle(id);
                
                // Builds the reward label from the item name and its count.
                string reward = Utility.getItemNameWithCounterSuffix(reward_item.Category, reward_item.Name, reward_item.ID, reward_item.Count);
                
                // アイテムアップデート
                this.m_ItemThumb[index].setItem(reward_item, eItemThumbType.Simple);
                // ID, category, item and count are stored on the row because execute and
                // CallAcceptance read them back when its buttons are pressed.
                this.m_Item[index].ID = id;
                this.m_Item[index].MissionType = mission_mgr.GetMissionType(id);
                this.m_Item[index].MissionCategory = mission_mgr.GetMissionCategory(id);
                this.m_Item[index].ItemCategory = reward_item.Category;
                this.m_Item[index].ItemId = reward_item.ID;
                this.m_Item[index].Count = reward_item.Count;
                this.m_Item[index].setText(title, reward);
                // complete also toggles the row's Complete object.
                this.m_Item[index].setProgress(progress, max, comp: complete);
                // The challenge handler comes from the mission manager and runs through the row's
                // OnChallenge.
                this.m_Item[index].setOnChallenge(mission_mgr.getOnChallenge(id));
                this.m_Item[index].switchButton(complete, challenge, acquisition);
                this.m_Item[index].Show(0.0f);

                // Stops writing once every row is filled, so an id list with more displayable
                // missions than rows never indexes past the pool.
                if (++index >= this.m_ItemCount) {
                    break;
                }

            }
            // m_NoItem is bound in Awake, so this method must not run before the panel prefab
            // exists.
            m_NoItem.SetActive(no_mission);
            this.ResetPosition();
        }

        /// <summary>
        /// Widgets are found by name through the indexer; tab, badge and label names must match the
        /// prefab.
        /// </summary>
        public override void Awake()
        {
            var indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            this.m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
            this.m_Grid = indexer.getGameObject("Grid").GetComponent<UIGrid>();
            this.m_ScrollArea = indexer.getGameObject("Drag").GetComponent<Collider>();
            this.m_DailyMission.Button = indexer.getGameObject("Daily").GetComponent<cMbUIControlButton>();
            this.m_DailyMission.TabSprite = indexer.getComponent<UISprite>("DailyTabSprite");
            this.m_DailyMission.Badge = indexer.getComponent<UISprite>("BadgeD");
            this.m_DailyMission.BadgeCount = indexer.getComponent<UILabel>("BadgeCountD");
            this.m_GameMission.Button = indexer.getGameObject("Game").GetComponent<cMbUIControlButton>();
            this.m_GameMission.TabSprite = indexer.getComponent<UISprite>("GameTabSprite");
            this.m_GameMission.Badge = indexer.getComponent<UISprite>("Badge");
            this.m_GameMission.BadgeCount = indexer.getComponent<UILabel>("BadgeCount");
            this.m_EventMission.Button = indexer.getGameObject("Event").GetComponent<cMbUIControlButton>();
            this.m_EventMission.TabSprite = indexer.getComponent<UISprite>("EventTabSprite");
            this.m_EventMission.Badge = indexer.getComponent<UISprite>("BadgeE");
            this.m_EventMission.BadgeCount = indexer.getComponent<UILabel>("BadgeCountE");
            this.m_NoItem = indexer.getGameObject("NoItem");

            // Highlights Daily first, and SetTabButton below then applies the tab actually stored
            // in m_Mode.
            this.m_DailyMission.UpdateTabSprite(true);
            this.m_GameMission.UpdateTabSprite(false);
            this.m_EventMission.UpdateTabSprite(false);

            // ミッションがなかったらボタン押せなくする。。
            if(m_EventMission.Count <= 0) {
                // Only the Event tab is disabled when its count is zero; Daily and Game stay
                // pressable with no missions and show NoItem instead.
                this.m_EventMission.Button.Mode = eBtnInputMode.Disable;
            }

            this.m_CloseButton = indexer.getGameObject("Close").GetComponent<cMbUIControlButton>();
            this.m_BlockerButton = indexer.getGameObject("Blocker").GetComponent<cMbUIControlButton>();
            this.ShowInit();
            this.SetTabButton();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Skipped until initialized and while a show or hide animation plays, so presses during
        /// transitions are ignored.
        /// </summary>
        public override void Update()
        {
            if (!this.IsInitialize) { return; }

            if (this.IsPlaying) { return; }

            this.m_ChangePress = false;
            // Tabs are checked in the order Game, Daily, Event, and only the first released one
            // counts. Both Release and HoldRelease are accepted here.
            if (this.m_GameMission.Button.State == eBtnState.Release || this.m_GameMission.Button.State == eBtnState.HoldRelease)
            {
                    
                if (this.m_Mode != eMissionListMode.Game)
                {
                    this.m_ChangePress = true;
                    this.m_Mode = eMissionListMode.Game;
                }
            }
            else if (this.m_DailyMission.Button.State == eBtnState.Release || this.m_DailyMission.Button.State == eBtnState.HoldRelease)
            {
                if (this.m_Mode != eMissionListMode.Daily)
                {
                    this.m_ChangePress = true;
                    this.m_Mode = eMissionListMode.Daily;
                }
            }
            else if (this.m_EventMission.Button.State == eBtnState.Release || this.m_EventMission.Button.State == eBtnState.HoldRelease)
            {
                if (this.m_Mode != eMissionListMode.Event)
                {
                    this.m_ChangePress = true;
                    this.m_Mode = eMissionListMode.Event;
                }
            }
            // 閉じるボタンを押したのか？
            this.m_ClosePress = (this.m_CloseButton.State == eBtnState.Release || this.m_BlockerButton.State == eBtnState.Release || this.BackButton);
        }

        /// <summary>
        /// Runs each time the panel opens; create must have completed first.
        /// </summary>
        public System.Collections.IEnumerator execute()
        {
            this.m_NextScene = null;
            // Waits for Start's InitializeEnd, which runs after Awake.
            while (!this.IsInitialize) { yield return null; }

            // Started without waiting, so thumbnail loading continues alongside the rest of this
            // coroutine.
            cGameManager.StartCoroutine(this.m_Manager.execute());
            // Refreshes all three badges, not only the selected tab's.
            this.UpdateAcquisitionCount();
            SoundManager.PlaySE("se009", false, "", "");
            this.Show();
            if (m_Mode == eMissionListMode.Game)
            {
                this.ShowMissionItems(eMissionCategory.Game);
            }
            else if (m_Mode == eMissionListMode.Daily)
            {
                this.ShowMissionItems(eMissionCategory.Daily);
                // Zero challengeable daily missions sets the flag; on other tabs the previous
                // value is kept.
                this.m_IsCompDaily = GameManager.ParamManager.Mission.GetCanChallangeCount(eMissionCategory.Daily) == 0;
            }
            else
            {
                this.ShowMissionItems(eMissionCategory.Event);
            }

            // お知らせの確認
            if(GameManager.Notice.Check()) {
                yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
            }

            // The NPC voice plays only when daily missions remain to be challenged, or when the
            // panel opened on another tab and the flag was still false.
            if (!this.IsCompDaily)
            {
                yield return null;

                //===================================================================
                //　ミッションにチャレンジできるとき、受領できるときにセリフ
                SoundManager.PlayVoice("npc_komainu_mypage_0001_R", false, "", "");
                //===================================================================
            }

            // One pass per frame; presses were captured by the Update methods during the yielded
            // frame.
            for (; ; )
            {
                yield return null;

                // ミッションアイテムを回す
                foreach (var item in this.m_Item)
                {
                    // チャレンジボタンを押した場合
                    if (item.PressChallenge)
                    {
                        // Runs the row's challenge handler to completion before the
                        // external-mission check.
                        yield return cGameManager.StartCoroutine(item.OnChallenge());
                        // 外部ミッションの場合はミッションリストを再取得する
                        bool is_external_mission = (item.MissionType == eMissionType.ExternalMission);
                        // External missions stay on this panel and refresh the row's category;
                        // other missions may hand over a scene instead.
                        if (is_external_mission)
                        {
                            yield return(cGameManager.StartCoroutine(this.ReloadMissionList(item.MissionCategory)));
                            this.UpdateAcquisitionCount();
                            // お知らせの確認
                            if (GameManager.Notice.Check()) {
                                yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
                            }
                        }
                        else
                        {
                            // ミッションIDを元にシーンIDを取得する
                            var next_scene = GameManager.ParamManager.Mission.GetScene(item.ID);
                            // A missing or empty scene keeps the loop running.
                            if (!string.IsNullOrEmpty(next_scene))
                            {
                                // 次のシーンを取得しているので
                                this.m_NextScene = next_scene;
                                // This leaves only the foreach; the check after it leaves the
                                // outer loop.
                                break;
                            }
                        }
                    }
                    // 報酬をゲットボタン
                    else if (item.PressAcceptance)
                    {
                        // Defaults to accepting; only a PlayerLife reward that would push AP past
                        // the limit asks first. Example: Ap 90, Count 20, ApLimit 100 gives 110 >
                        // 100, so the dialog appears.
                        bool accept_ok = true;
                        // lpを変更する報酬でプレイヤーのAPがAP上限を超えてしまう場合
                        if (item.ItemCategory == eItemCategory.PlayerLife) {
                            cPlayer player = GameManager.ParamManager.Player;
                            if (player.Ap + item.Count > GameManager.ParamManager.ApLimit) {
                                //確認ダイアログ
                                GenericUI.ShowYesNoDialog(
                                    Text.Get("CommonDlgTitleConfirm"),
                                    Text.Get("HomeMissionPlayerLifeLimitDlgMes"),
                                    delegate(bool yes) {
                                        // The lambda writes the captured local, which is read
                                        // after the wait below ends.
                                        accept_ok = yes;
                                    }
                                );
                                //この中でダイアログのYes or No処理を待つ
                                while (GenericUI.IsShowDialog){yield return null;}
                            }
                        }
                        // If the player answers No, the reward is not requested and the row stays
                        // as it was.
                        if(accept_ok) {
                            yield return cGameManager.StartCoroutine(this.CallAcceptance(item));
                        }
                    }
                }
                // 次のシーンの名前が取れているならWhileループから
                if (!string.IsNullOrEmpty(this.m_NextScene))
                {
                    break;
                }

                // デイリーとチャレンジのボタンを押したか
                if (this.m_ChangePress)
                {
                    // Tab sprites update first, and then the rows are refilled for the newly
                    // selected category.
                    this.SetTabButton();
                    if (m_Mode == eMissionListMode.Daily)
                    {
                        yield return cGameManager.StartCoroutine(this.ReloadMissionList(eMissionCategory.Daily));
                    }
                    else if (m_Mode == eMissionListMode.Game)
                    {
                        yield return cGameManager.StartCoroutine(this.ReloadMissionList(eMissionCategory.Game));
                    }
                    else
                    {
                        yield return cGameManager.StartCoroutine(this.ReloadMissionList(eMissionCategory.Event));
                    }
                }

                // 閉じるボタンを押したか？
                if (this.m_ClosePress)
                {
                    // Checked last, so a tab switch in the same frame is handled before closing.
                    break;
                }
            }
            // On leaving the loop, the panel plays the close sound, waits for its hide animation
            // and then waits for the atlas manager to finish.
            SoundManager.PlaySE("se003", false, "", "");
            this.Hide();

            while (this.IsPlaying) { yield return null; }

            yield return cGameManager.StartCoroutine(this.m_Manager.finish());
        }

        /// <summary>
        /// タブの状態を変更
        /// </summary>
        public void SetTabButton()
        {
            // Exactly one tab is highlighted for each mode; Max matches no case and leaves the
            // sprites unchanged.
            switch (this.m_Mode)
            {
                case eMissionListMode.Daily:
                    this.m_DailyMission.UpdateTabSprite(true);
                    this.m_GameMission.UpdateTabSprite(false);
                    this.m_EventMission.UpdateTabSprite(false);
                    break;

                case eMissionListMode.Game:
                    this.m_DailyMission.UpdateTabSprite(false);
                    this.m_GameMission.UpdateTabSprite(true);
                    this.m_EventMission.UpdateTabSprite(false);
                    break;

                case eMissionListMode.Event:
                    this.m_DailyMission.UpdateTabSprite(false);
                    this.m_GameMission.UpdateTabSprite(false);
                    this.m_EventMission.UpdateTabSprite(true);
                    break;
            }
        }

        /// <summary>
        /// デイリーミッション数更新
        /// </summary>
        private void UpdateDailyAcquisitionCount()
        {
            // Number of missions whose reward is waiting; zero hides the badge entirely.
            int count = GameManager.ParamManager.Mission.GetCanAcquisitionCount(eMissionCategory.Daily);
            if (count == 0)
            {
                CSTransform.SetSafeActive(this.m_DailyMission.Badge.gameObject, false);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_DailyMission.Badge.gameObject, true);
                // One-digit counts use st_badge02 and larger counts use st_badge03: 9 gives
                // st_badge02 and 10 gives st_badge03. MakePixelPerfect then resizes the badge to
                // the chosen sprite.
                this.m_DailyMission.Badge.spriteName = count < 10 ? "st_badge02" : "st_badge03";
                this.m_DailyMission.Badge.MakePixelPerfect();
                this.m_DailyMission.BadgeCount.text = count.ToString();
            }
        }

        /// <summary>
        /// ゲームミッション数更新
        /// </summary>
        private void UpdateGameAcquisitionCount()
        {
            // Same rules as the daily badge, for the Game category and its widgets.
            int count = GameManager.ParamManager.Mission.GetCanAcquisitionCount(eMissionCategory.Game);
            if (count == 0)
            {
                CSTransform.SetSafeActive(this.m_GameMission.Badge.gameObject, false);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_GameMission.Badge.gameObject, true);
                this.m_GameMission.Badge.spriteName = count < 10 ? "st_badge02" : "st_badge03";
                this.m_GameMission.Badge.MakePixelPerfect();
                this.m_GameMission.BadgeCount.text = count.ToString();
            }
        }

        /// <summary>
        /// イベントミッション数更新
        /// </summary>
        private void UpdateEventAcquisitionCount()
        {
            // Same rules as the daily badge, for the Event category and its widgets.
            int count = GameManager.ParamManager.Mission.GetCanAcquisitionCount(eMissionCategory.Event);
            if (count == 0)
            {
                CSTransform.SetSafeActive(this.m_EventMission.Badge.gameObject, false);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_EventMission.Badge.gameObject, true);
                this.m_EventMission.Badge.spriteName = count < 10 ? "st_badge02" : "st_badge03";
                this.m_EventMission.Badge.MakePixelPerfect();
                this.m_EventMission.BadgeCount.text = count.ToString();
            }
        }

        /// <summary>
        /// 報酬受領できるミッションの数を更新します
        /// ミッションの開いたとき
        /// ミッションアイテムをゲットした時
        /// </summary>
    private void UpdateAcquisitionCount()
        {
            // Runs on opening, after external missions reload and after each accepted reward.
            this.UpdateDailyAcquisitionCount();
            this.UpdateGameAcquisitionCount();
            this.UpdateEventAcquisitionCount();
        }
        /// <summary>
        /// ボタンを押した時の報酬受け取り処理
        /// </summary>
        private System.Collections.IEnumerator CallAcceptance(cPrefabControllerHomeMainUIGenericMissionItem missionItem)
        {
            // The level is read before the request so that a level-up caused by the reward can be
            // detected afterwards.
            cPlayer player = GameManager.ParamManager.Player;
            int beforeLevel = player.Level;

            // 通信中ダイアログのON
            GenericUI.ShowConnecting(true);

            cGameServer server = GameManager.ParamManager.GameServer;

            // Set by the server callback; a value above zero triggers the over-limit warning
            // below.
            int present_count = 0;
            yield return cGameManager.StartCoroutine(
                server.acceptanceMissionReward(
                       missionItem.ID
                    ,  missionItem.MissionCategory
                    ,  i =>
                        {
                            present_count = i;
                        }
                )
            );

            // 通信中ダイアログの強制OFF
            GenericUI.ShowConnecting(false);

            // 成功したらアイテム取得演出を出してから再度ミッションをリロードする
            if (server.ResponseCode == eApiResponseCode.OK)
            {
                // Reached only on an OK response; on any other code the list, the badges and the
                // callback are left untouched. The effect uses the category, ID and count stored
                // on the row.
                this.m_ItemGet.SetItem(new cItem(missionItem.ItemCategory, missionItem.ItemId, missionItem.Count));
                yield return cGameManager.StartCoroutine(this.m_ItemGet.execute());

                // レベルアップしていたらレベルアップ演出へ
                if (beforeLevel != player.Level)
                {
                    // The level-up sequence runs after the item effect and before the list
                    // reloads.
                    yield return(cGameManager.StartCoroutine(this.ExecPlayerLevelUp(player, beforeLevel)));
                }

                // 受け取り件数オーバーしていた場合は警告を表示する
                if (present_count > 0)
                {
                    while (GenericUI.ShowCommonDialog(Text.Get("HomeMissionRewardGetOverTitle"), Text.Get("HomeMissionRewardGetOverBody"), 3, false)){}
                    // Waits until the player dismisses the warning.
                    while (GenericUI.IsShowDialog){yield return null;}
                }
                // Reloads the category of the claimed row, which updates its buttons.
                yield return(cGameManager.StartCoroutine(this.ReloadMissionList(missionItem.MissionCategory)));
                this.UpdateAcquisitionCount();

                if(this.m_ItemGetCallBack != null) {
                    this.m_ItemGetCallBack.Invoke();
                }
            }
        }
        /// <summary>
        /// ミッションリストを再取得する
        /// </summary>
        private System.Collections.IEnumerator ReloadMissionList(eMissionCategory category)
        {
            // Every row in the pool is hidden first, because ShowMissionItems shows only the rows
            // it fills.
            for (var i = 0; i < this.m_ItemCount; ++i)
            {
                this.m_Item[i].Hide(0f);
            }
            // The atlas manager finishes before it is restarted without waiting, and then the rows
            // are refilled.
            yield return cGameManager.StartCoroutine(this.m_Manager.finish());
            cGameManager.StartCoroutine(this.m_Manager.execute());
            this.ShowMissionItems(category);
        }
        /// <summary>
        /// プレイヤーレベルアップ演出
        /// </summary>
        private System.Collections.IEnumerator ExecPlayerLevelUp(cPlayer player, int beforeLevel)
        {
            // A temporary level-up panel is created, played from the old level to the new one, and
            // then destroyed.
            cPrefabControllerFieldUIPlayerLevelUp lvup = new cPrefabControllerFieldUIPlayerLevelUp(this.ParentScene);
            yield return cGameManager.StartCoroutine(lvup.create(eLayer.Generic));
            yield return cGameManager.StartCoroutine(lvup.execute(player.Name, beforeLevel, player.Level));
            lvup.Destroy();

            // レベルアップ後にネットワーク通信（ユーザパラメータの更新）が走るのでここで完了を待つ必要がある
            cGameServer server = GameManager.ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.syncKunoichiList(GameManager.ParamManager.Player.KunoichiList));

            // お知らせチェック
            cGameManager gameMng = cGameManager.GetInstance();
            // Same notice check as in execute, run after the sync completes.
            if(gameMng.Notice.Check()) {
                yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
            }
        }

        /// <summary>
        /// 複数MissionListクラス。
        /// １つのタブの内容
        /// </summary>
        private class cMissionList {
            /// <summary>
            /// Count is fixed when the holder is built; Awake reads it to decide whether the Event
            /// tab is disabled.
            /// </summary>
            public cMissionList(int count)
            {
                Count = count;
            }

            public int Count;
            public cMbUIControlButton Button;
            public UISprite TabSprite;
            public UISprite Badge;
            public UILabel BadgeCount;
            /// <summary>
            /// Only swaps the tab sprite name; whether the tab can be pressed is controlled
            /// separately through Button.Mode.
            /// </summary>
            public void UpdateTabSprite(bool enable) {
                if(enable) {
                    this.TabSprite.spriteName = "ibtn_mission_tab_yellow";
                } else {
                    this.TabSprite.spriteName = "ibtn_mission_tab_gray";
                }
            }
        }
    }

    /// <summary>
    /// Controller for one mission row: it shows title, reward, progress and the Challenge or
    /// Acceptance controls, and reports button presses through its Press properties.
    /// </summary>
    public class cPrefabControllerHomeMainUIGenericMissionItem : aPrefabController
    {
        private uint m_ID;
        private GameObject m_ChallengeObject;
        private GameObject m_CompleteObject;
        private GameObject m_GetAcceptanceObject;
        private GameObject m_ItemObject;
        private UILabel m_Title;
        private UILabel m_Count;
        private UILabel m_CountMax;
        private UILabel m_ItemCount;
        private cMbUIControlButton m_ChallengeButton;
        private cMbUIControlButton m_AcceptanceButton;
        /// <summary>
        /// Refreshed every Update and read by the panel's execute loop.
        /// </summary>
        private bool m_PressChallenge;
        private bool m_PressAcceptance;
        /// <summary>
        /// Set to noop in Awake so that OnChallenge yields nothing when no handler has been
        /// assigned.
        /// </summary>
        private Func<uint, System.Collections.IEnumerator> m_on_challenge;
        
        public cPrefabControllerHomeMainUIGenericMissionItem(aSceneController parentScene) : base(parentScene)
        {
        }

        public bool PressChallenge { get { return this.m_PressChallenge; } }
        public bool PressAcceptance { get { return this.m_PressAcceptance; } }
        public System.Collections.IEnumerator OnChallenge()
        {
            // Steps the handler's enumerator inline and forwards each yielded value, so the
            // caller's coroutine waits on whatever the handler yields.
            var e = this.m_on_challenge(this.m_ID);
            while (e.MoveNext()) { yield return e.Current; }
        }

        public uint ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
        }

        public eMissionType MissionType
        {
            get;
            set;
        }

        public eMissionCategory MissionCategory
        {
            get;
            set;
        }

        public eItemCategory ItemCategory
        {
            get;
            set;
        }

        public uint ItemId
        {
            get;
            set;
        }

        public int Count
        {
            get;
            set;
        }

        public override void Awake()
        {
            var indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            this.m_ChallengeObject = indexer.getGameObject("Challenge");
            this.m_CompleteObject = indexer.getGameObject("Complete");
            this.m_GetAcceptanceObject = indexer.getGameObject("Acceptance");
            this.m_ItemObject      = indexer.getGameObject("Item"     );
            this.m_Title           = indexer.getGameObject("Title"          ).GetComponent<UILabel>();
            this.m_Count           = indexer.getGameObject("Count"          ).GetComponent<UILabel>();
            this.m_CountMax        = indexer.getGameObject("CountMax"       ).GetComponent<UILabel>();
            this.m_ItemCount       = indexer.getGameObject("ItemCount"      ).GetComponent<UILabel>();
            this.m_ChallengeButton = indexer.getGameObject("ChallengeButton").GetComponent<cMbUIControlButton>();
            this.m_AcceptanceButton = indexer.getGameObject("AcceptanceButton").GetComponent<cMbUIControlButton>();

            this.m_on_challenge = noop;

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) { return; }

            if (this.IsPlaying) { return; }

            // Only a plain Release counts here, unlike the tab buttons, which also accept
            // HoldRelease.
            this.m_PressChallenge = this.m_ChallengeButton.State == eBtnState.Release;
            this.m_PressAcceptance = this.m_AcceptanceButton.State == eBtnState.Release;
        }

        public void setText(string title, string reward)
        {
            this.m_Title.text = title;
            this.m_ItemCount.text = reward;
        }

        /// <summary>
        /// Moves the thumbnail under the row's Item object with zero offset and unit scale, so it
        /// sits at the Item object's origin.
        /// </summary>
        public void setThumb(cPrefabControllerCommonItemThumb obj)
        {
            // サムネイルのローカル座標スケールをセットする
            obj.Object.transform.parent = this.m_ItemObject.transform;
            obj.Object.transform.localPosition = Vector3.zero;
            obj.Object.transform.localScale = Vector3.one;
            
            this.AddChildPrefabController(obj);
        }

        public void add(UIScrollView view, UIGrid grid)
        {
            grid.AddChild(this.Object.transform);
        }

        /// <summary>
        /// Count and maximum are formatted through the numerator and denominator text templates.
        /// </summary>
        public void setProgress(int count, int max, bool comp)
        {
            this.m_Count.text = string.Format(Text.Get("CommonNumerator"), count);
            this.m_CountMax.text = string.Format(Text.Get("CommonDenominator"), max);
            CSTransform.SetSafeActive(this.m_CompleteObject, comp);
        }

        public void setOnChallenge(Func<uint, System.Collections.IEnumerator> on_challenge)
        {
            this.m_on_challenge = on_challenge;
        }

        /// <summary>
        /// The Challenge object shows when the mission can be challenged and is not complete; the
        /// Acceptance object shows whenever comp is true.
        /// </summary>
        public void switchButton(bool comp, bool challenge, bool acquisition)
        {
            acquisition = false;
            CSTransform.SetSafeActive(this.m_ChallengeObject, challenge && !comp);
            CSTransform.SetSafeActive(this.m_GetAcceptanceObject, comp && !acquisition);
        }

        private System.Collections.IEnumerator noop(uint id)
        {
            yield break;
        }        
    }
}

/*
 * Runs the multiplayer home screen. Load fetches the server's room list and sorts the rooms into
 * one cMultiRoomInfo per multiplayer quest. It then builds the UI prefab controllers and the 3D
 * kunoichi actor. Exec drives a phase loop through quest select, stage select and entry, and each
 * screen's Result picks the next phase and finally the scene transition. Progress lives in the
 * static m_LocalData, so coming back from a field or battle resumes at stage select; going to the
 * home or field scenes clears it, while party edit and kunoichi detail keep it. The child
 * controllers call back into the public members, which read the same local data and room info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Network;
using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// マルチプレイメイン画面コントローラー.
    /// </summary>
    public class cSceneControllerHomeMultiPlay : aSceneController
    {
        // ホストの最大パーティ数
        private const int MaxParty = 4;

        // 詳細画面のキャラクターを映すカメラのField Of View.
        private const float ActorCameraFieldOfView = 15f;

        // 詳細画面のキャラクターを映すカメラのNear Clip.
        private const float ActorCameraNearClip = 0.3f;

        // 詳細画面のキャラクターを映すカメラのFar Clip.
        private const float ActorCameraFarClip = 400f;

        // マルチプレイ背景.
        private cPrefabControllerHomeUIMultiPlayBG m_Background;

        // くの一の体力表示.
        private cPrefabControllerHomeUIQuestKunoichi m_KunoichiLife;

        // クラン対戦クエスト
        private cPrefabControllerHomeUIMultiPlayTop m_EventQuestSelect;

        // 共通メニュー
        private cPrefabControllerHomeUIMultiPlayCommon m_CommonMenu;

        // ステージ選択
        private cPrefabControllerHomeUIMultiPlayStageSelect m_StageSelect;

        // クエストエントリー
        private cPrefabControllerHomeUIMultiPlayStageEntry m_Entry;

        // くのいち3D.
        private cMbActorControllerHomeKunoichi m_KunoichiActor;

        // 環境設定.
        private cUIEnvironment m_Env = null;

        // ルーム、クエストのリスト
        private cMultiRoomInfo[] m_MultiInfoList = null;

        // 行き先
        public char[] SplitList = new char[] { '[', ']', '(', ')', ' ' };
        /// <summary>
        /// Scene opened by GoToHome; Load resets it to "HomeMain" each time, and an Exit result
        /// from the top or stage menus replaces it with that menu's NextScene.
        /// </summary>
        private string m_HomeScene;

        /// <summary>
        /// 親フェーズ.
        /// </summary>
        private enum ePhase
        {
            /// <summary>
            /// Exec's loop handles Select, Stage and Entry, ends on Start, and sends any other
            /// phase through its default branch; after the loop, Edit, Start and Kunoichi each pick
            /// their own transition and everything else goes home.
            /// </summary>
            Select,    // 選択
            Stage,     // ステージ
            Entry,     // エントリー
            Room,      // ルーム選択
            Start,     // 出撃
            Exit,      // 終了
            Edit,      // パーティ編成
            Kunoichi,  // くのいち
        }

        /// <summary>
        /// The player's progress through the multiplayer screens; it is held in a static field so
        /// it outlives the scene controller instance.
        /// </summary>
        private class cLocalData
        {
            int m_QuestID;
            int m_StageID;
            eBoostItem m_BoostItem;
            ePhase m_Phase;
            eCommandAction[] m_CommandsFix = new eCommandAction[4];
            eCommandAction[] m_CommandsCustom = new eCommandAction[4];
            int m_Difficulty;
            int m_MultiID;
            uint m_RoomID;
            /// <summary>
            /// Captured from the common menu's FieldType when a stage is chosen, and passed back to
            /// ChangeField when the Entry phase starts.
            /// </summary>
            public eFieldType Field;

            /// <summary>
            /// The quest picked on stage select, handed to the entry controller before it runs.
            /// </summary>
            public cMultiplayQuestData Quest
            {
                get; set;
            }

            public int QuestID
            {
                get { return m_QuestID; }
                set { m_QuestID = value; }
            }

            public int StageID
            {
                get { return m_StageID; }
                set { m_StageID = value; }
            }

            public eBoostItem BoostItem
            {
                get { return m_BoostItem; }
                set { m_BoostItem = value; }
            }

            public ePhase Phase
            {
                get { return m_Phase; }
                set { m_Phase = value; }
            }

            public eCommandAction[] ComandsFix
            {
                get { return m_CommandsFix; }
            }

            public eCommandAction[] ComandsCustom
            {
                get { return m_CommandsCustom; }
            }

            public int Difficulty
            {
                get { return m_Difficulty; }
                set { m_Difficulty = value; }
            }

            /// <summary>
            /// ID of the chosen multiplayer quest; RoomList uses it to pick the room group, and
            /// GoToField passes it to setMultiplayQuest.
            /// </summary>
            public int MultiID
            {
                get { return m_MultiID; }
                set { m_MultiID = value; }
            }

            /// <summary>
            /// Zero means no room chosen yet; GoToField then falls back to the first room of the
            /// current quest's list.
            /// </summary>
            public uint RoomID
            {
                get { return m_RoomID; }
                set { m_RoomID = value; }
            }

        };

        /// <summary>
        /// Null means a fresh start: Load creates it, and InitializeStaticComponent, Load (when
        /// arriving from the global menu), GoToField and GoToHome set it back to null.
        /// </summary>
        private static cLocalData m_LocalData = null;

        /// <summary>
        /// 静的なコンポーネントを初期化します.
        /// </summary>
        static public void InitializeStaticComponent()
        {
            m_LocalData = null;
        }

        /// <summary>
        /// Open quests whose Stage is 1, rebuilt on each Load; CheckFriendInStage indexes into it
        /// and RoomTopList exposes it.
        /// </summary>
        private ArrayList m_RoomTopList = new ArrayList();

        /// <summary>
        /// Temporary buffer for the rooms the server returns; Load hands them out to the per-quest
        /// infos and then empties it.
        /// </summary>
        private ArrayList m_RoomList = new ArrayList();

        #region aSceneController

        /// <summary>
        /// 生成時の処理.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
        }

        // 各フレームの初め.
        public override void Update()
        {
            // Base per-frame processing is skipped until ExecWait becomes true.
            if (!ExecWait)
            {
                return;
            }

            base.Update();
        }

        /// <summary>
        /// 読み込み実行.
        /// </summary>
        /// <returns>読み込みコルーチン</returns>
        public override IEnumerator Load()
        {
            GenericUI.ShowLoading(true);

            // A value of 1 means the scene was opened from the global menu, so any saved progress
            // is dropped and Load starts again at quest select.
            int value = SceneManager.GetValueInt("FromGlobalMenu", false);
            if (value == 1)
            {
                if (m_LocalData != null)
                {
                    // グローバルメニューから遷移して来たので、ローカルデータを破棄する.
                    m_LocalData = null;
                }
            }

            // The callback appends the returned rooms to m_RoomList, which must be filled before
            // the loop below splits it by quest.
            yield return cGameManager.StartCoroutine(ParamManager.GameServer.getMultiplayRoom(
                (rooms) => {
                    addRoomList(rooms, m_RoomList);
                }
                ));

            // ルーム、クランリスト取得取得
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            int sz = pm.getMultiplayQuestDataCount();
            // One info per quest data entry, each filtering the whole buffer by quest ID; with
            // buffered rooms of quest_id 7, 7 and 9, the info for quest 7 gets two rooms, the one
            // for 9 gets one, and every other info gets an empty list.
            m_MultiInfoList = new cMultiRoomInfo[sz];
            for (int id = 0; id < sz; ++id)
            {
                m_MultiInfoList[id] = new cMultiRoomInfo();
                m_MultiInfoList[id].Multi = pm.getMultiplayQuestData(id);
                m_MultiInfoList[id].SetRoom(m_RoomList);
            }
            // Each info has already copied its rooms into its own list, so the shared buffer can
            // be emptied; the top list is cleared so a reload does not add duplicates.
            m_RoomList.Clear();
            m_RoomTopList.Clear();

            // インゲーム表示のクエスト一覧を再登録する
            for (int i = 0; i < pm.getMultiplayQuestDataCount(); ++i)
            {
                cMultiplayQuestData multi = pm.getMultiplayQuestData(i);
                if (!multi.Open)
                {
                    continue;
                }

                // Only open quests with Stage equal to 1 are collected; their order matches the
                // quest data order.
                if (multi.Stage == 1)
                {
                    m_RoomTopList.Add(multi);
                }
            }

            while (!LoadWait)
            {
                yield return null;
            }

            // The Detail3D root holds the kunoichi actor, its camera and light; UI_Over holds the
            // life display, so both roots must exist before those are created.
            if (cUtility.GetRoot(eLayer.Detail3D) == null)
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.Detail3D));
            }

            if (cUtility.GetRoot(eLayer.UI_Over) == null)
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
            }

            {
                m_HomeScene = "HomeMain";
                // Saved progress is kept when present, so returning from party edit or kunoichi
                // detail resumes in the phase that was stored before leaving.
                if (m_LocalData == null)
                {
                    m_LocalData = new cLocalData();
                    GameManager.ParamManager.BoostItem = m_LocalData.BoostItem = eBoostItem.None;
                    m_LocalData.Difficulty = 0;
                    // デフォルトはクラン選択.
                    m_LocalData.Phase = ePhase.Select;
                    // Coming back from FieldMain or BattleMain resumes at stage select, restoring
                    // the quest and difficulty from the scene values "questID" and
                    // "stageDifficulty".
                    switch (SceneManager.PreviousSceneName)
                    {
                        case "FieldMain":
                        case "BattleMain":
                            m_LocalData.Phase = ePhase.Stage;
                            m_LocalData.MultiID = SceneManager.GetValueInt("questID", false);
                            m_LocalData.Difficulty = SceneManager.GetValueInt("stageDifficulty", false);
                            break;
                    }
                }
            }

            if (GenericUI.IsNotExistGenericMenu)
            {
                yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
            }

            // The common thumbnail and icon assets stay bound while the controllers are created
            // and are released only after all of them exist.
            cAssetBundleBinder CommonBinder = ResourceManager.LoadBinder("UI/Common", new string[] {
                "SamuraiThumb",
                "ItemThumb",
                "UIHexIcon" });
            while (CommonBinder.IsLoading)
            {
                yield return null;
            }

            cAssetBundleBinder Binder = ResourceManager.LoadBinder("UI/Home", new string[] {
                "UIMultiPlayCommon",
                "UIMultiPlayBannerItem",
                "UIMultiPlayTop",
                "UIMultiPlayBG",
                "UIQuestKunoichi",
                "UIMultiPlayStageItem",
                "UIMultiPlayStageSelect",
                "UIQuestEntryBack",
                "UIMultiPlayStageEntry",
                "UIMobileItem",
                "UIMultiPlayHeroDetail",
                "UIMultiPlayCommandDetail" });
            while (Binder.IsLoading)
            {
                yield return null;
            }
            // The common menu is created first because the top, stage select and entry controllers
            // all receive it as their Menu.
            m_CommonMenu = new cPrefabControllerHomeUIMultiPlayCommon(this);
            yield return cGameManager.StartCoroutine(m_CommonMenu.create());

            {
                // クエスト
                m_EventQuestSelect = new cPrefabControllerHomeUIMultiPlayTop(this);
                yield return cGameManager.StartCoroutine(m_EventQuestSelect.create());
                m_EventQuestSelect.Menu = m_CommonMenu;
            }
            {
                m_Background = new cPrefabControllerHomeUIMultiPlayBG(this);
                yield return cGameManager.StartCoroutine(m_Background.create());
            }
            {
                // 体力
                yield return cGameManager.StartCoroutine(GameManager.ParamManager.Player.Kunoichi.loadMarkAtlas(false));
                m_KunoichiLife = new cPrefabControllerHomeUIQuestKunoichi(this);
                yield return cGameManager.StartCoroutine(m_KunoichiLife.create(eLayer.UI_Over));
            }
            {
                m_StageSelect = new cPrefabControllerHomeUIMultiPlayStageSelect(this);
                yield return cGameManager.StartCoroutine(m_StageSelect.create());
                m_StageSelect.Menu = m_CommonMenu;
            }
            {
                m_Entry = new cPrefabControllerHomeUIMultiPlayStageEntry(this);
                yield return cGameManager.StartCoroutine(m_Entry.create());
                m_Entry.Menu = m_CommonMenu;
                // The entry controller also gets the life display, so it has access to the
                // kunoichi's life while entering.
                m_Entry.Life = m_KunoichiLife;
            }

            // Both binders are released only after every controller that uses their assets has
            // been created.
            Binder.Release();
            CommonBinder.Release();

            {
                cKunoichi kunoichi = GameManager.ParamManager.Player.Kunoichi;
                // LoadKunoichi sets m_KunoichiActor, which is handed to the entry controller right
                // after.
                if (kunoichi != null)
                {
                    yield return cGameManager.StartCoroutine(LoadKunoichi(kunoichi));
                }
            }

            m_Entry.ActorKunoichi = m_KunoichiActor;

            GenericUI.ShowLoading(false);
            // Tells the base controller that loading is finished.
            LoadEnd();
        }

        // ルーム情報をリストに追加.
        void addRoomList(cMultiRoom[] room, ArrayList list)
        {
            // Appends the rooms in server order; null entries are kept here and skipped later by
            // cMultiRoomInfo.SetRoom.
            for (int i = 0; i < room.Length; ++i)
            {
                list.Add(room[i]);
            }
        }

        // リリース
        private void Release()
        {
            // Frees the mark atlas of whichever kunoichi is current when the scene ends.
            GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();

        }

        /// <summary>
        /// 実行.
        /// </summary>
        /// <returns>実行コルーチン.</returns>
        public override IEnumerator Exec()
        {
            // The BGM is started before waiting, so music plays while the UI finishes
            // initializing.
            yield return cGameManager.StartCoroutine(PlayBGM());

            while (!ExecWait)
            {
                yield return null;
            }

            // IsFirstShowWait is overridden to return false, so this wait passes at once.
            while (IsFirstShowWait())
            {
                yield return null;
            }
            // Only the four controllers used from the start are awaited here; stage select and
            // entry are awaited in their own phases.
            while (!m_Background.IsInitialize)
            {
                yield return null;
            }
            while (!m_CommonMenu.IsInitialize)
            {
                yield return null;
            }
            while (!m_KunoichiLife.IsInitialize)
            {
                yield return null;
            }
            while (!m_EventQuestSelect.IsInitialize)
            {
                yield return null;
            }

            // The life display is bound and shown right away, while the actor stays hidden until
            // ShowCommonUI shows it together with the background.
            m_KunoichiLife.setKunoichi(GameManager.ParamManager.Player.Kunoichi);
            m_KunoichiLife.Show(0f);
            m_KunoichiActor.Hide();

            bool loop = true;
            // Starts from the saved phase, so a return from field, battle, party edit or kunoichi
            // detail reopens the matching screen.
            ePhase phase = m_LocalData.Phase;
            while (!IsDestroy && loop)
            {
                // One frame is yielded at the start of every pass, so a phase change takes effect
                // on the next frame.
                yield return null;

                switch (phase)
                {
                    case ePhase.Select:
                        {
                            SetCommonMenuTitle(phase);
                            ShowCommonUI();
                            m_CommonMenu.HideField();

                            // The phase is stored before each screen runs, so leaving for another
                            // scene from here resumes at this screen.
                            m_LocalData.Phase = phase;
                            yield return cGameManager.StartCoroutine(m_EventQuestSelect.execute());
                            cMultiplayQuestData quest = null;

                            quest = m_EventQuestSelect.Quest;
                            // Next with a quest stores its QuestID and ID and goes to stage
                            // select; Prev and Exit leave the screen, Exit also taking the top
                            // menu's scene; Kunoichi leaves for the kunoichi transition; any other
                            // result, including Next with no quest, also exits.
                            if (m_EventQuestSelect.Result == eMultiPlayCommonResult.Next && quest != null)
                            {
                                m_LocalData.QuestID = quest.QuestID;
                                m_LocalData.MultiID = quest.ID;
                                phase = ePhase.Stage;
                            }
                            else if (m_EventQuestSelect.Result == eMultiPlayCommonResult.Prev)
                            {
                                phase = ePhase.Exit;
                            }
                            else if (m_EventQuestSelect.Result == eMultiPlayCommonResult.Exit)
                            {
                                m_HomeScene = m_EventQuestSelect.NextScene;
                                phase = ePhase.Exit;
                            }
                            else if (m_EventQuestSelect.Result == eMultiPlayCommonResult.Kunoichi)
                            {
                                phase = ePhase.Kunoichi;
                            }
                            else
                            {
                                phase = ePhase.Exit;
                            }
                        }
                        break;

                    case ePhase.Stage:
                        {
                            // Stage select is only awaited on first use, since Exec did not wait
                            // for it earlier.
                            while (!m_StageSelect.IsInitialize)
                            {
                                yield return null;
                            }
                            SetCommonMenuTitle(phase);
                            ShowCommonUI();
                            m_CommonMenu.ShowField();

                            m_LocalData.Phase = phase;
                            // Difficulty is 0 on a fresh start, or the "stageDifficulty" value
                            // when resuming from a field or battle.
                            m_StageSelect.Difficulty = m_LocalData.Difficulty;
                            yield return cGameManager.StartCoroutine(m_StageSelect.execute(m_LocalData.MultiID));

                            cMultiplayQuestData quest = m_StageSelect.Quest;
                            // Next records the quest, resets StageID to 0 and captures the field
                            // type and quest for the entry screen; a result that matches no branch
                            // leaves the phase at Stage, so stage select runs again on the next
                            // pass.
                            if (m_StageSelect.Result == eMultiPlayCommonResult.Next && quest != null)
                            {
                                m_LocalData.QuestID = quest.QuestID;
                                m_LocalData.MultiID = quest.ID;
                                m_LocalData.StageID = 0;
                                m_LocalData.Field = m_CommonMenu.FieldType;
                                m_LocalData.Quest = m_StageSelect.Quest;
                                phase = ePhase.Entry;
                            }
                            else if (m_StageSelect.Result == eMultiPlayCommonResult.Prev)
                            {
                                phase = ePhase.Select;
                            }
                            else if (m_StageSelect.Result == eMultiPlayCommonResult.Exit)
                            {
                                phase = ePhase.Exit;
                                m_HomeScene = m_CommonMenu.NextScene;
                            }
                            else if (m_StageSelect.Result == eMultiPlayCommonResult.Kunoichi)
                            {
                                phase = ePhase.Kunoichi;
                            }
                        }
                        break;

                    case ePhase.Entry:
                        {
                            // Reapplies the field type captured at stage select before the entry
                            // screen is shown.
                            yield return cGameManager.StartCoroutine(m_CommonMenu.ChangeField(m_LocalData.Field));

                            while (!m_Entry.IsInitialize)
                            {
                                yield return null;
                            }
                            SetCommonMenuTitle(phase);
                            ShowCommonUI();

                            m_LocalData.Phase = phase;
                            // The boost item goes in and is read back whatever the result, so the
                            // choice survives going back to stage select and returning.
                            m_Entry.Boostid = m_LocalData.BoostItem;
                            m_Entry.Quest = m_LocalData.Quest;

                            yield return cGameManager.StartCoroutine(m_Entry.execute(m_LocalData.QuestID));

                            m_LocalData.BoostItem = m_Entry.Boostid;

                            switch (m_Entry.Result)
                            {
                                case eMultiPlayCommonResult.Prev:
                                    phase = ePhase.Stage;
                                    break;
                                case eMultiPlayCommonResult.Next:
                                    phase = ePhase.Start;
                                    // Sortie only proceeds when the current quest has at least one
                                    // room; otherwise the phase stays Entry and the entry screen
                                    // runs again.
                                    if (!IsRoomListOK)
                                    {
                                        phase = ePhase.Entry;
                                    }
                                    break;
                                case eMultiPlayCommonResult.Party:
                                    phase = ePhase.Edit;
                                    break;
                                case eMultiPlayCommonResult.Exit:
                                    phase = ePhase.Exit;
                                    m_HomeScene = m_CommonMenu.NextScene;
                                    break;
                                case eMultiPlayCommonResult.Kunoichi:
                                    phase = ePhase.Kunoichi;
                                    break;
                            }
                        }
                        break;

                    // Ends the loop without hiding the common UI; the transition to the field
                    // follows after the loop.
                    case ePhase.Start:

                        // 出撃準備.
                        loop = false;
                        break;

                    // Covers Exit, Edit and Kunoichi: the common UI and actor are hidden before
                    // the loop ends.
                    default:
                        HideCommonUI();
                        loop = false;
                        break;
                }
            }

            m_KunoichiLife.Hide(0f);
            // IsLastHideWait is overridden to return false, so this wait also passes at once.
            while (IsLastHideWait())
            {
                yield return null;
            }

            // アンロード.
            Release();

            // The multiplayer BGM keeps playing only when going to party edit; every other
            // transition stops it and releases its cue sheet.
            if (phase != ePhase.Edit)
            {
                yield return cGameManager.StartCoroutine(StopBGM());
            }

            // 遷移先指定.
            switch (phase)
            {
                // Party edit, field and kunoichi detail have their own transitions; every other
                // phase goes to m_HomeScene.
                case ePhase.Edit:
                    GoToPartyEdit();
                    break;
                case ePhase.Start:
                    yield return cGameManager.StartCoroutine(GoToField());
                    break;
                case ePhase.Kunoichi:
                    GoToKunoichiDetail();
                    break;
                default:
                    GoToHome();
                    break;
            }
        }

        /// <summary>
        /// No wait before the first show on this screen.
        /// </summary>
        protected override bool IsFirstShowWait()
        {
            return false;
        }

        protected override bool IsLastHideWait()
        {
            return false;
        }

        /// <summary>
        /// Local data is kept, so coming back from party edit reopens the entry screen.
        /// </summary>
        private void GoToPartyEdit()
        {
            SceneManager.NextScene("HomePartyOrganization");
        }

        // フィールドへ.
        private IEnumerator GoToField()
        {
            // Clearing the generic menu here leaves Load to reload it on the next visit, since
            // Load checks IsNotExistGenericMenu.
            GenericUI.UnloadGenericMenu();
            // With no room chosen, the first room of the current quest is used; Entry only moves
            // to Start when that list is non-empty.
            if (m_LocalData.RoomID == 0 && RoomList != null)
            {
                m_LocalData.RoomID = RoomList[0].room_id;
            }
            // ホーム音の停止リクエスト
            yield return cGameManager.StartCoroutine(cSceneControllerHomeMain.StopHomeBgm(true));
            cGameParamManager pm = GameManager.ParamManager;
            // The field ID is the quest's QuestID, while setMultiplayQuest takes the multiplayer
            // quest ID.
            pm.FieldID = m_LocalData.QuestID;
            pm.BoostItem = m_LocalData.BoostItem;
            pm.setMultiplayQuest(m_LocalData.MultiID);
            // 新しいクエストはまだ始まっていない: フィールドが開始通信をする
            pm.Player.GamePhase = ePlayerGamePhase.None;
            // The chosen room reaches the field scene through MultiplayFieldData.
            ParamManager.MultiplayFieldData.room = m_LocalData.RoomID;

            // Progress is dropped before leaving; a later return from FieldMain rebuilds it at
            // stage select from the scene values.
            m_LocalData = null;
            SceneManager.NextScene("FieldMain");
        }

        private void SetCommonMenuTitle(ePhase phase)
        {
            // Only quest select changes the title, clearing it and showing it; other phases leave
            // the title as it was.
            switch (phase)
            {
                case ePhase.Select:
                    m_CommonMenu.SetTitle(null);
                    m_CommonMenu.ShowTitle();
                    break;
            }
        }

        private void ShowCommonUI()
        {
            // Each piece is shown only when hidden; the actor is shown and its auto bones reset
            // together with the background, so the two appear as a pair.
            if (!m_CommonMenu.IsShow)
            {
                m_CommonMenu.Show(0f);
            }
            if (!m_Background.IsShow)
            {
                m_Background.Show(0f);
                m_KunoichiActor.Show();
                m_KunoichiActor.ResetAutoBone();
            }
        }

        private void HideCommonUI()
        {
            // Hides the menu and the background-plus-actor pair only if shown, matching
            // ShowCommonUI.
            if (m_CommonMenu != null && m_CommonMenu.IsShow)
            {
                m_CommonMenu.Hide(0f);
            }
            if (m_Background.IsShow)
            {
                m_Background.Hide(0f);
                m_KunoichiActor.Hide();
            }
        }

        private void GoToKunoichiDetail()
        {
            // m_KunoichiDetail is the scene recorded by executeKunoichi; it is cleared after the
            // request, and the local data is kept.
            SceneManager.NextScene(m_KunoichiDetail);
            m_KunoichiDetail = null;
        }

        private void GoToHome()
        {
            // Progress is dropped, so the next visit starts at quest select.
            m_LocalData = null;
            SceneManager.NextScene(m_HomeScene);
        }

        /// <summary>
        /// くのいちを読み込みます.
        /// </summary>
        /// <param name="kunoichi">くのいち.</param>
        /// <returns>くのいちを読み込むコルーチン.</returns>
        public IEnumerator LoadKunoichi(cKunoichi kunoichi)
        {
            // InitializeLayer must run first because the rim light and outline settings below read
            // the m_Env it fetches.
            InitializeLayer();

            // Destroys any earlier actor, so switching kunoichi leaves only one actor in the
            // layer.
            DeleteKunoichiActor();

            cAssetBundle ab = null;

            ab = ResourceManager.Load(kunoichi.Data.ActorPathFromSkin, false);

            while (ab.IsLoading)
            {
                yield return null;
            }

            cMbActorControllerHomeKunoichi actor = (cMbActorControllerHomeKunoichi)ResourceManager.InstantiatePrefabActor(
                ab.Object,
                cResourceManager.eActorScene.Home,
                null,
                "Home.cMbActorControllerHomeKunoichi",
                this,
                eLayer.Detail3D,
                "Kunoichi",
                kunoichi.Scale);
            actor.LoadRelatedResource(eActorCommonSetting.Home);

            while (actor.IsLoading)
            {
                yield return null;
            }

            // The bundle is unloaded with false only after the actor and its related resources
            // have finished loading, so the instantiated objects stay intact.
            ab.Unload(false);

            actor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
            actor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

            // transformの設定.
            actor.Object.transform.localPosition = new Vector3(1.0f, 0.0f, 0.0f);
            // Places the actor at x 1 on the Detail3D root, turned 13 degrees about the vertical
            // axis.
            actor.Object.transform.localRotation = Quaternion.Euler(0.0f, -13.0f, 0.0f);

            m_KunoichiActor = actor;
        }

        // くのいちactorを削除します.
        private void DeleteKunoichiActor()
        {
            if (m_KunoichiActor == null)
            {
                return;
            }

            UnityEngine.Object.Destroy(m_KunoichiActor.gameObject);
            m_KunoichiActor = null;
        }

        // 詳細画面用の3D背景のレイヤー情報を初期化します.
        private void InitializeLayer()
        {
            // The light, camera and environment set up here all use the Detail3D layer.
            const eLayer layer = eLayer.Detail3D;

            GameObject detailRoot = cUtility.GetRoot(layer);
            Camera detailRootCamera = cUtility.GetRootCamera(layer);

            // The root camera is stored before SetupActorCamera, which does nothing if the stored
            // camera is null.
            m_ActorDetailCamera = detailRootCamera;

            SetupActorCamera();

            // Finds a light left by an earlier call on the same root.
            Transform lightTransform = detailRoot.transform.Find("light");

            m_Env = GameManager.ParamManager.UIEnvironmentTable.get(eUIEnvironment.P00_Common_StoryMode);
            // The light is created only once per root; m_Env, which the actor setup relies on, is
            // fetched on every call.
            if (lightTransform != null)
            {
                return;
            }

            GameObject lightGameObject = new GameObject("light");
            Light light = lightGameObject.AddComponent<Light>();

            lightGameObject.name = "light";
            lightGameObject.SetParentNoChangeLocalTransform(detailRoot, true);

            light.type = LightType.Directional;
            // The mask comes from the enum's name, so the light only reaches objects on the Unity
            // layer whose name matches that enum value.
            light.cullingMask = LayerMask.GetMask(layer.ToString());

            light.transform.position = ActorLightPosition;

            // The environment's settings are applied only to a newly created light.
            m_Env.apply(light);
        }

        private void SetupActorCamera()
        {
            if (m_ActorDetailCamera == null)
            {
                return;
            }

            Camera target = m_ActorDetailCamera;

            // Rotation is reset to identity and then turned 180 degrees about the vertical axis,
            // so the camera at z 6.95 looks back along negative z toward the actor near the
            // origin.
            target.transform.position = ActorCameraPosition;
            target.transform.rotation = Quaternion.identity;
            target.transform.Rotate(ActorCameraEulerAngle);
            target.nearClipPlane = ActorCameraNearClip;
            target.farClipPlane = ActorCameraFarClip;

            var verticalAspectAdjuster = target.gameObject.GetComponent<Samurai.ThreeD.cMb3DAdjustVerticalAspect>();

            // The field of view goes to the adjuster's BaseFieldOfView rather than directly to the
            // camera's fieldOfView.
            verticalAspectAdjuster.BaseFieldOfView = ActorCameraFieldOfView;
        }

        /// <summary>
        /// True after executeKunoichi has recorded a detail scene from the list.
        /// </summary>
        public bool KunoichiDetailRequest
        {
            get { return (m_KunoichiDetail != null); }
        }

        /// <summary>
        /// Shows the kunoichi list until return is pressed, a detail is requested or another
        /// kunoichi is picked. Picking a different one updates the server, reloads the actor and
        /// loads its mark atlas together, then rebinds the life display and entry controller. The
        /// previous atlas is released afterwards.
        /// </summary>
        public IEnumerator executeKunoichi(aPrefabController caller)
        {
            // Clears any earlier request so KunoichiDetailRequest only reflects this run.
            m_KunoichiDetail = null;

            cPlayer player = GameManager.ParamManager.Player;
            cPrefabControllerHomeUIKunoichiList klist = new cPrefabControllerHomeUIKunoichiList(this, false);

            yield return cGameManager.StartCoroutine(klist.Create(true));

            while (!klist.IsInitialize)
            {
                yield return null;
            }

            cKunoichi next = null;
            klist.Show(0f);

            klist.Set(player.Kunoichi.ID);
            while (!klist.isLoaded())
            {
                yield return null;
            }

            klist.ShowList();
            while (!klist.InAnimEnd())
            {
                klist.InAnim();
                yield return null;
            }

            klist.AdjustmentList();

            // The next frame is needed for the list's UI positions to update after AdjustmentList.
            yield return null; /// UI座標更新待ち.

            klist.InOutPossibleArrow(true);
            klist.InOutPossibleUI(true);

            while (!klist.PressReturn())
            {
                klist.UpdateLifeFire();
                klist.UpdateShow();

                // A non-negative index means a detail button was pressed; the list's NextScene
                // becomes the scene GoToKunoichiDetail opens.
                int index = klist.PressKunoichiDetail();
                if (index >= 0)
                {
                    m_KunoichiDetail = klist.NextScene;
                    break;
                }

                next = klist.PressKunoichi();
                if (next != null)
                {
                    break;
                }

                yield return null;
            }
            klist.InOutPossibleArrow(false);

            yield return null; ///> Pressを抜けた次フレームにキャンセルを押していたら、inputeを取ってしまう.

            // Choosing the kunoichi already in use counts as no change and only waits for the list
            // animation.
            if (next != null && player.Kunoichi.ID != next.ID)
            {
                klist.HideList();

                while (klist.IsPlayingOutSelectAnim) yield return null;

                GenericUI.FadeOut(0);
                while (GenericUI.IsFadePlaying) yield return null;

                cKunoichi prev = player.Kunoichi;
                player.Kunoichi = next;

                if (prev.ID != player.Kunoichi.ID)
                {
                    cGameServer server = GameManager.ParamManager.GameServer;
                    ArrayList corList = new ArrayList();
                    // The server update, actor reload and atlas load are pooled and stepped
                    // together each frame until all have finished.
                    cCoroutine.Pool(server.setKunoichi(player.Kunoichi.ID), corList);
                    cCoroutine.Pool(LoadKunoichi(player.Kunoichi), corList);
                    cCoroutine.Pool(player.Kunoichi.loadMarkAtlas(false), corList);

                    while (cCoroutine.Run(corList)) yield return null;

                    m_KunoichiLife.setKunoichi(player.Kunoichi);
                    m_Entry.ActorKunoichi = m_KunoichiActor;
                    // The old atlas is released only after the new kunoichi's atlas has loaded.
                    prev.releaseMarkAtlas();
                }

                GenericUI.FadeIn(0.0f);
            }
            else
            {
                while (klist.IsPlayingAnim) yield return null;
            }

            klist.Hide(0f);
            while (klist.IsPlaying) yield return null;

            klist.Destroy(true);
        }

        /// <summary>
        /// Opens a samurai's status detail over this screen. The caller and the background, actor,
        /// life and menu are hidden behind a fade-out and restored afterwards. Only the pieces that
        /// were visible before are shown again.
        /// </summary>
        public IEnumerator ExecuteSamurai(aPrefabController caller, cSamurai samurai)
        {
            // 退避.
            bool bg_disp = m_Background.IsShow;
            // The actor's visibility is read from its GameObject's active flag, while the UI
            // pieces report IsShow.
            bool ac_disp = m_KunoichiActor.Object.activeSelf;
            bool lf_disp = m_KunoichiLife.IsShow;
            bool cm_disp = m_CommonMenu.IsShow;

            GenericUI.FadeOut(0);
            while (GenericUI.IsFadePlaying) yield return null;

            caller.Hide(0f);
            if (bg_disp) m_Background.Hide(0f);
            if (ac_disp) m_KunoichiActor.Hide();
            if (lf_disp) m_KunoichiLife.Hide(0f);
            if (cm_disp) m_CommonMenu.Hide(0f);

            // The caller is hidden and shown again unconditionally, whatever its state before.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail(samurai, this, null, true));

            // The status detail may use the shared Detail3D layer, so InitializeLayer reapplies
            // this screen's camera and fetches its environment again before restoring the UI.
            InitializeLayer();

            // 復旧.
            caller.Show(0f);
            if (bg_disp) m_Background.Show(0f);
            if (ac_disp) m_KunoichiActor.Show();
            if (lf_disp) m_KunoichiLife.Show(0f);
            if (cm_disp) m_CommonMenu.Show(0f);

            GenericUI.FadeIn(0);
        }

        /// <summary>
        /// 自分が属しているルーム情報リスト.
        /// </summary>
        public List<cMultiRoom> RoomList
        {
            get
            {
                // Scans every info for the current MultiID, keeping the last match; returns null
                // when none matches or the matching info reports loading.
                cMultiRoomInfo target = null;
                foreach (cMultiRoomInfo info in m_MultiInfoList)
                {
                    if (info.MultiID == m_LocalData.MultiID)
                    {
                        target = info;
                    }
                }
                return target != null ? target.RoomList : null;
            }
        }

        /// <summary>
        /// Same search as RoomList, for a given multiplayer quest ID instead of the current one.
        /// </summary>
        public List<cMultiRoom> GetRoomList(int mid)
        {
            cMultiRoomInfo target = null;
            foreach (cMultiRoomInfo info in m_MultiInfoList)
            {
                if (info.MultiID == mid)
                {
                    target = info;
                }
            }
            return target != null ? target.RoomList : null;
        }

        /// <summary>
        /// 現在、接続中のルーム.
        /// </summary>
        public cMultiRoom Room
        {
            get
            {
                // Looks up the room whose room_id equals RoomID; returns null when the list is
                // null or nothing matches.
                if (RoomList == null) return null;
                foreach (var room in RoomList)
                {
                    if (room.room_id == RoomID) return room;
                }

                return null;
            }
        }

        /// <summary>
        /// 現在、接続中のルームID.
        /// </summary>
        public uint RoomID
        {
            get
            {
                // With no local data the getter returns 0 and the setter does nothing.
                if (m_LocalData == null) return 0;
                return m_LocalData.RoomID;
            }
            set
            {
                if (m_LocalData == null) return;
                m_LocalData.RoomID = value;
            }
        }

        /// <summary>
        /// ルームリストが存在するか調べる.
        /// </summary>
        public bool IsRoomListOK
        {
            get
            {
                // RoomList is evaluated twice, each time scanning every info.
                return RoomList != null && RoomList.Count > 0;
            }
        }

        /// <summary>
        /// エントリー.
        /// </summary>
        public cPrefabControllerHomeUIMultiPlayStageEntry Entry
        {
            get
            {
                return m_Entry;
            }
        }

        /// <summary>
        /// ステージ選択.
        /// </summary>
        public cPrefabControllerHomeUIMultiPlayStageSelect StageSelect
        {
            get
            {
                return m_StageSelect;
            }
        }

        public bool CheckFriendInStage(int index)
        {
            // The index refers to m_RoomTopList; any room flagged friend in any quest sharing that
            // entry's Part gives true.
            cMultiplayQuestData quest = (cMultiplayQuestData)m_RoomTopList[index];
            foreach (cMultiRoomInfo info in m_MultiInfoList)
            {
                if (info.Multi.Part == quest.Part)
                {
                    foreach (var room in info.RoomList)
                    {
                        if (room.friend)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when a room of the quest with this ID is flagged friend; an unknown ID gives
        /// false.
        /// </summary>
        public bool CheckFriendInQuest(int mid)
        {
            foreach (cMultiRoomInfo info in m_MultiInfoList)
            {
                if (info.MultiID == mid)
                {
                    foreach (var room in info.RoomList)
                    {
                        if (room.friend)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// ルーム、クランのリスト
        /// </summary>
        class cMultiRoomInfo
        {

            /// <summary>
            /// Multi has to be set before SetRoom, since SetRoom filters rooms by Multi's ID.
            /// </summary>
            public cMultiRoomInfo()
            {
            }

            /// <summary>
            /// クラン
            /// </summary>
            public cMultiplayQuestData Multi
            {
                get { return m_Muliti; }
                set { m_Muliti = value; }
            }

            /// <summary>
            /// マルチプレイID
            /// </summary>
            public int MultiID
            {
                get
                {
                    // Reports 0 when no quest is attached.
                    if (Multi == null) return 0;
                    return m_Muliti.ID;
                }
            }

            /// <summary>
            /// ルームリスト. ロード中はnull.
            /// </summary>
            public List<cMultiRoom> RoomList
            {
                get
                {
                    // Null while Loading is true, which callers of the outer RoomList see as no
                    // rooms.
                    if (m_Loading) return null;
                    return m_RoomList;
                }
            }

            /// <summary>
            /// ルームの一覧登録
            /// </summary>
            /// <param name="list"></param>
            public void SetRoom(ArrayList list)
            {
                cGameParamManager pm = cGameManager.GetInstance().ParamManager;
                // Rooms are attached for the quest held in Multi; when Multi is null m_RoomList
                // stays null and RoomList reports null.
                cMultiplayQuestData mlq = Multi;
                if (mlq != null)
                {
                    // Each call replaces the list, so rooms from an earlier call are dropped.
                    m_RoomList = new List<cMultiRoom>();
                    foreach (cMultiRoom room in list)
                    {
                        if (room == null)
                        {
                            continue;
                        }
                        // Keeps only rooms whose quest_id equals this quest's ID.
                        if ((long)room.quest_id != mlq.ID)
                        {
                            continue;
                        }
                        m_RoomList.Add(room);
                    }
                }
            }

            /// <summary>
            /// ロード中かどうか.
            /// </summary>
            public bool Loading { get { return m_Loading; } }

            private bool m_Loading;
            cMultiplayQuestData m_Muliti;
            List<cMultiRoom> m_RoomList;
        }

        /// <summary>
        /// クエストトップのくくりのリスト
        /// </summary>
        public ArrayList RoomTopList
        {
            // Filled by Load with open quests whose Stage is 1.
            get
            {
                return m_RoomTopList;
            }
        }

        /// <summary>
        /// After a quest scene, the home BGM is started first; then the cue sheet for BGM_0003 is
        /// loaded and that track is played.
        /// </summary>
        IEnumerator PlayBGM()
        {
            // ホーム音
            if (Utility.checkQuestScene(SceneManager.PreviousSceneName))
            {
                yield return cGameManager.StartCoroutine(cSceneControllerHomeMain.PlayHomeBgm(true));
            }
            // マルチメインのBGM変更
            yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0003", false));
            SoundManager.PlayBGM("BGM_0003", true, string.Empty, string.Empty);
        }

        /// <summary>
        /// Stops the reserved BGM and releases its cue sheet, which PlayBGM loads again on the next
        /// visit.
        /// </summary>
        IEnumerator StopBGM()
        {
            SoundManager.StopBGMReserved();
            SoundManager.ReleaseCueSheet("BGM_0003");
            yield break;
        }
        #endregion



        // 行き先確定フラグ.
        private string m_KunoichiDetail;

        /// <summary>
        /// Camera position and rotation and the light position used by SetupActorCamera and
        /// InitializeLayer for the Detail3D actor view.
        /// </summary>
        private readonly static Vector3 ActorCameraPosition = new Vector3(-0.04f, 1.146f, 6.95f);
        private readonly static Vector3 ActorCameraEulerAngle = new Vector3(0, 180, 0);
        private readonly static Vector3 ActorLightPosition = new Vector3(0f, 1.5f, 0f);

        /// <summary>
        /// The Detail3D root camera, set by InitializeLayer and configured by SetupActorCamera.
        /// </summary>
        Camera m_ActorDetailCamera;
    }
}

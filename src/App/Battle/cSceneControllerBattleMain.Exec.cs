/*
 * Runs one whole battle scene, from waiting on loaded data through the scene change that follows
 * it. The main coroutine fills the order, status and enemy UI, then runs either one battle or a
 * chain of waves. Each wave goes through Exec_One, Exec_WaveClose, Exec_WaveDummyField and
 * Exec_WaveSetup, in that order. Exec_One calls the start and end battle APIs around Exec_MainLoop
 * and plays the result demos. Exec_MainLoop polls member flags and, on each pass, runs the handler
 * of the first flag that is set. The methods share their state through members such as
 * m_ResultStatus, m_BattleCalc, m_FieldData and m_WaveEncount.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;

namespace Samurai.App.Battle {

public partial class cSceneControllerBattleMain : aSceneController {

        /// <summary>
        /// バトル実行
        /// </summary>
        /// <returns></returns>
        public override System.Collections.IEnumerator Exec() {
                #region PVP以外はここでセーフティーポイント
                // For tower battles whose tower state reports opened, progress is written to local
                // storage before anything else runs. This is the safety point named by the region,
                // and it is taken again before each later wave.
                if (m_isTower && ParamManager.Tower.IsOpened) {
                        ParamManager.Tower.SaveLocalStrage(true, true);
                }
                #endregion

                #region データ、リソース読み込み待ち合わせ
                // ExecWait is the gate for the data and resource loading named by the region. The
                // coroutine yields one frame at a time until it turns true, and nothing below runs
                // before that.
                while (!ExecWait) {
                        yield return null;
                }
                #endregion

                #region setting
                // Paired with setSleepByMode(false), which runs after Exec_ReleaseResources near
                // the end of Exec.
                setSleepByMode(true);

                // Waits until the main UI object exists and reports itself initialized. The three
                // option-based mode setters run only after that point.
                while (m_UIMain == null || !m_UIMain.IsInitialize) {
                        yield return null;
                }
                setFFModeFromOptionSetting();
                setAutoModeFromOptionSetting();
                setCommandModeFromOptionSetting();

                //メインUI表示。１フレーム遅い
                m_UIMain.Show(0.0f);

                //プレイヤーのキャラ０の初期化
                foreach (cMbActorControllerCommonSamurai actor in m_BattleDemo.Samurai) {
                        // Samurai slots can be empty, so null entries are skipped rather than
                        // initialized.
                        if (actor != null)
                                actor.BattleInit();
                }

                //プレイヤー位置を移動
                BattlePoint.resetDefaultPositionPlayer();

                //初次表示用（中身が間違わっていた）
                if (m_Mode == eMode.Normal) {
                        // Only Normal mode writes the initial order, status and enemy widgets
                        // here. Other modes skip this whole block.
                        cSamurai samurai;
                        cPrefabControllerBattleUIOrderItem order;
                        cPrefabControllerBattleUIOrderItem teamOrder;

                        // Five fixed slots are walked. Index i ties together the demo actor slot,
                        // the deck reserve position and the UI order, team order and status items.
                        for (int i = 0; i < 5; i++) {
                                if (m_BattleDemo.Samurai[i] != null) { //戦っているやつを列挙して書き込む
                                        // The samurai data comes from the deck at the same index
                                        // as the demo actor, and its Element is used without a
                                        // null check. A non-null actor at slot i therefore
                                        // requires a deck samurai at slot i.
                                        samurai = m_Player.Deck.getSamuraiOnReserve(i);
                                        order = m_UIMain.GetSamuraiOrder(i); //通常行動とチームの表示
                                        teamOrder = m_UIMain.GetSamuraiTeamOrder(i);
                                        // The item is refreshed from real data on its first
                                        // display; the original comment notes that its contents
                                        // were wrong until this ran.
                                        order.UpdateSamurai(false, false); //初次表示 実データで反映しなおしておく
                                        // Player order numbers are 0 to 4 and enemy order numbers
                                        // are i + 5, that is 5 to 9, so the two sides never share
                                        // a number.
                                        order.Order = i;
                                        order.SetElement(samurai.Element);

                                        teamOrder.UpdateSamurai(false, false);
                                        teamOrder.Order = i;
                                        teamOrder.SetElement(samurai.Element);
                                        // Only the team order item is shown explicitly here. The
                                        // normal order item is filled but Show is not called on it
                                        // in this method.
                                        teamOrder.Show();

                                        cPrefabControllerBattleUIStatusItem status = m_UIMain.GetSamuraiStatusItem(i);
                                        status.SetBattleStatusList(samurai.BattleStatus);
                                }
                        }

                        //サムライ予約
                        cSamurai reserveSamurai = m_Player.Deck.getReservedSamurai();
                        // With no reserved samurai the reserve widget is simply hidden. With one,
                        // the widget is filled and then shown or hidden depending on reserveIndex.
                        if (reserveSamurai != null) {
                                m_UIMain.SetReserveSamurai(reserveSamurai);

                                // reserveIndex == -1 なら予約フェイズなし
                                if (m_Player.Deck.reserveIndex < 0) {
                                        m_UIMain.ShowReserveSamurai();
                                }
                                else {
                                        m_UIMain.HideReserveSamurai();
                                }
                        }
                        else {
                                m_UIMain.HideReserveSamurai();
                        }

                        for (int i = 0; i < 5; i++) {
                                // Enemy actors come from m_BattleDemo.Enemy and enemy data from
                                // m_BattleCalc.Enemy. Both arrays are read with the same index i,
                                // so they must line up slot for slot.
                                if (m_BattleDemo.Enemy[i] != null) {  //戦っているやつを列挙して書き込む
                                        cPrefabControllerBattleUIEnemyStatus st = m_UIMain.GetEnemyStatus(i);
                                        // Binds the status widget to the enemy actor's center node
                                        // before any values are written to it.
                                        st.Target = m_BattleDemo.Enemy[i].getCenterNode();
                                        Samurai.App.Common.cEnemy enemy = m_BattleCalc.Enemy[i];
                                        st.SetHP(enemy.HP, enemy.HPMax);
                                        st.SetElement(enemy.Element);
                                        st.SetName(enemy.Name);
                                        st.SetLevel(enemy.Level);
                                        st.Show();
                                        st.SetEnemyStatus(enemy);

                                        //順番
                                        cPrefabControllerBattleUIOrderItem enemyOrder = m_UIMain.GetEnemyOrder(i);
                                        enemyOrder.SetEnemy(enemy, i);
                                        // Enemy slot 2, for example, gets order number 7, which
                                        // places it after all five player slots.
                                        enemyOrder.Order = i + 5;
                                        enemyOrder.SetElement(enemy.Element);

                                        cPrefabControllerBattleUIStatusItem status = m_UIMain.GetEnemyStatusItem(i);
                                        status.SetBattleStatusList(enemy.BattleStatus);
                                }
                        }

                        // The actor cursor is initialized in the calc object before the UI is
                        // asked to show it.
                        m_BattleCalc.initActorCursor();
                        m_UIMain.ShowOrderCursor(true);
                }
                #endregion
                #region 本戦
                // Enemy status stays hidden while the first-show wait runs.
                DisplayEnemyStatus(false);
                while (IsFirstShowWait()) {
                        yield return null;
                }

                // In wave mode several battles run back to back inside one scene. Otherwise
                // Exec_One runs exactly once.
                if (m_isWave) {
                        // The loop starts at m_WaveCount - 1, so a resumed run continues from the
                        // current wave. For example, with m_WaveCount 3 and m_WaveEnemyCount 5,
                        // indices 2, 3 and 4 can run, which is at most three battles.
                        for (int waveLoopIndex = m_WaveCount - 1; waveLoopIndex < m_WaveEnemyCount; waveLoopIndex++) {
                                yield return cGameManager.StartCoroutine(Exec_One());
                                yield return cGameManager.StartCoroutine(Exec_WaveClose());
                                // Another wave starts only when this is not the last index and the
                                // battle was won. With 5 waves, index 4 always breaks after
                                // Exec_WaveClose, and a loss or escape on any wave breaks at once.
                                if ((waveLoopIndex < m_WaveEnemyCount - 1)
                                        && (m_ResultStatus == eBattleResult.Win)) {
                                        // Exec_WaveDummyField sets m_WaveEncount. When it comes
                                        // back false, the loop ends even though waves remain.
                                        yield return cGameManager.StartCoroutine(Exec_WaveDummyField());
                                        if (m_WaveEncount) {
                                                if (m_isTower && ParamManager.Tower.IsOpened) {
                                                        ParamManager.Tower.SaveLocalStrage(true, true);
                                                }
                                                // Rebuilds the battle objects and the UI for the
                                                // next wave before the loop calls Exec_One again.
                                                yield return cGameManager.StartCoroutine(Exec_WaveSetup());
                                        }
                                        else 
                                                break;
                                }
                                else 
                                        break;
                        }
                }
                else {
                        yield return cGameManager.StartCoroutine(Exec_One());
                }

                // Runs after all waves have finished. The tower end API is sent only the win flag,
                // and the local tower save from the safety points is then deleted.
                if (m_isTower) {
                        var win = m_ResultStatus == eBattleResult.Win;
                        yield return cGameManager.StartCoroutine(GameManager.ParamManager.GameServer.TowerEnd(win));
                        ParamManager.Tower.DeleteLocalStrage();
                }

                #endregion
                #region Exec終了処理

                // Resources are released before any scene change, whatever the mode or result.
                yield return cGameManager.StartCoroutine(Exec_ReleaseResources());

                //寝顔を通常に
                this.setSleepByMode(false);

                // Every mode other than PVPStandard picks its next scene from the result.
                // PVPStandard always goes to the PVP result scene.
                if (cSceneControllerBattleMain.eMode.PVPStandard != m_Mode) {

                        //リトライステータスで飛んだらおかしい
                        if (m_ResultStatus == eBattleResult.Lose) {
                                // next stays empty until one of the two branches below fills it.
                                // DlcUpdate is set only by the callbacks passed to the end-quest
                                // APIs.
                                string next = string.Empty;
                                bool DlcUpdate = false;

                                //野良クエストならセーブデータ消してホームへ
                                if (m_Mode != eMode.Multi) {
                                        cFieldData.DeleteLocalStrage();
                                        if (m_FieldData != null) {
                                                // Reports the quest as lost with a value of 0, then
                                                // syncs the kunoichi. Both calls run only when field
                                                // data exists.
                                                yield return cGameManager.StartCoroutine(GameManager.ParamManager.GameServer.endQuest(m_FieldData, eResultStatus.Lose, 0, x => DlcUpdate = x));
                                                yield return cGameManager.StartCoroutine(GameManager.ParamManager.GameServer.syncKunoichi(this.m_Player.Kunoichi));
                                        }

                                        // Puts the player back in the home phase and drops the
                                        // friend samurai, the quest friend, the quest sequence and
                                        // both asset caches.
                                        m_Player.GamePhase = ePlayerGamePhase.Home;
                                        m_Player.Deck.clearFriendSamurai();
                                        m_Player.QuestFriend = null;
                                        GameManager.ParamManager.clearQuestSequence();
                                        cFieldAssetCache.release();
                                        cFieldAssetCacheFromHome.release();
                                        // A lost tower battle goes to "TowerMain". Any other lost
                                        // solo quest goes to the home scene from the quest table.
                                        if (this.m_isTower) {
                                                next = "TowerMain";
                                        }
                                        else {
                                                next = ParamManager.QuestTable.getHomeScene(false);
                                        }
                                }
                                else {  //マルチクエストだったらマルチの開放処理
                                        // Multiplayer path. The steps run in this order: server
                                        // logout, the resumption handler, TCP close, deleting both
                                        // field saves and then endMultiplayQuest.
                                        next = ParamManager.QuestTable.getHomeScene(false);

                                        // マルチ戦闘でサーバログアウト処理を行う。
                                        LogoutMultiBattleServer();

                                        cMultiplayQuestResumptionHandler multi = new cMultiplayQuestResumptionHandler();
                                        // The resumption handler is run with true, and its
                                        // callback ignores the result.
                                        yield return cGameManager.StartCoroutine(multi.Process(true, delegate(bool _) { }));

                                        // TCP切断 - サーバからも自動で切断される。
                                        cMultiplayFieldController mc = cMultiplayFieldController.GetInstance();
                                        // There may be no multiplay controller instance, so the
                                        // TCP close only runs when one is found.
                                        if (mc != null) {
                                                mc.TcpClose();
                                        }

                                        // 放置クエストを破棄
                                        cFieldData.DeleteLocalStrage();
                                        cFieldData.DeleteLocalStrageForMultiplay();

                                        yield return cGameManager.StartCoroutine(GameManager.ParamManager.GameServer.endMultiplayQuest(m_FieldData, false, x => DlcUpdate = x));

                                        m_Player.GamePhase = ePlayerGamePhase.Home;
                                        GameManager.ParamManager.clearQuestSequence();
                                        cFieldAssetCache.release();				// 敵AIの情報が更新されていると考え、キャッシュを破棄する
                                        cFieldAssetCacheFromHome.release();
                                }

                                // If either end-quest API reported a DLC version change, an error
                                // dialog is shown and the game aborts. The yield break means no
                                // scene change follows.
                                if (DlcUpdate) {
                                        cApiErrorHandler errorhandler = new cApiErrorHandler(cApiErrorHandler.eErrorCode.DLCVersion, false);
                                        yield return cGameManager.StartCoroutine(errorhandler.ErrorDialog());
                                        cGameManager.Abort();
                                        yield break;
                                }

                                // BGM is stopped before every NextScene call in this method.
                                SoundManager.StopBGM();
                                SceneManager.NextScene(next);
                        }
                        //終わったのでフィールドマスターに戻ります。この処理を通るときは、クエスト続きから戦闘終了したときのみ
                        else {
                                // マルチ戦闘でサーバログアウト処理を行う。
                                LogoutMultiBattleServer();

                                // Win or escape outside PVPStandard returns to the previous scene.
                                // The original comment says this is reached only when a battle
                                // ends after a quest was continued.
                                string nextSceneName = SceneManager.PreviousSceneName;
                                eSceneMode nextSceneMode = eSceneMode.Single;
                                // Any previous scene other than FieldMain or FieldWaveMain gets a
                                // Single load and both caches released. For those two field scenes
                                // the load is Additive, which keeps the caches.
                                if (nextSceneName != "FieldMain" && nextSceneName != "FieldWaveMain") {
                                        cFieldAssetCache.release();				// 敵AIの情報が更新されていると考え、キャッシュを破棄する
                                        cFieldAssetCacheFromHome.release();
                                }
                                else {
                                        // 再開でフィールドメイン遷移するときはAdditiveで遷移する(キャッシュのためにMainを破棄したくない)
                                        nextSceneMode = eSceneMode.Additive;
                                }

                                // Tower battles are redirected to "FieldResult" with the parameter
                                // "Tower=1". The load mode chosen above is kept; for example, a
                                // previous scene of FieldMain still gives an Additive load.
                                if (m_isTower) {
                                        nextSceneName = "FieldResult";
                                        m_SceneParamaters.Add("Tower=1");
                                }

                                SoundManager.StopBGM();
                                // m_SceneParamaters is passed as an array, and the list is not
                                // cleared here.
                                SceneManager.NextScene(nextSceneName, nextSceneMode, m_SceneParamaters.ToArray()); //※パラメータクリアしてない
                        }
                }
                else {
                        // PVP の戦闘に関して、キャッシュを必ず次回のリザルト・戦闘に持ち越す
                        cFieldAssetCache cache = cFieldAssetCache.get();
                        if (cache != null) {
                                // Runs only when a cache exists. With no cache the scene still
                                // changes.
                                RleaseBattleDemoCommonSettingsPreLoad_EntryPvp(cache);
                        }

                        // The result mode is passed as a query string inside the scene name.
                        string nextSceneName = "PVPMain?Mode=Result";
                        SoundManager.StopBGM();
                        SceneManager.NextScene(nextSceneName);
                }

                #endregion

        }

        /// <summary>
        /// Runs a single battle or wave. It calls the start API, runs the main loop, sends the end
        /// API, plays the demos for the outcome and shows the result, then releases the demo
        /// actors.
        /// </summary>
        private IEnumerator Exec_One() {
                // 戦闘開始API
                if (this.m_Mode != eMode.Multi && m_FieldData != null) {
                        var server = GameManager.ParamManager.GameServer;
                        int id = this.m_FieldData.getEncountEnemyID();
                        yield return cGameManager.StartCoroutine(server.startBattle(this.m_BattleInfo, id));

                        // 戦闘ループに入る直前で、フィールドデータからエンカウント情報を消去する。
                        // 強制終了対策として巻き戻し可能な戦闘はここでセーブ
                        this.m_FieldData.SaveEncount(true, false, this.m_BattleInfo);
                }

                // Returns when m_isDestroyDummy becomes true or when Exec_Menu sets the break
                // flag.
                yield return cGameManager.StartCoroutine(Exec_MainLoop());

                // プレイエスト中UIを消す
                this.m_UIMain.HideAutoMsg();

                // Between waves in Normal mode, the team order, commands, targets and enemy status
                // are hidden before the result is handled.
                if (this.m_Mode == eMode.Normal && this.m_isWave) {
                        this.m_UIMain.ShowTeamOrder(false);
                        this.m_UIMain.ShowCommand(false, false);
                        this.m_UIMain.HideTarget(this.m_BattleDemo);
                        DisplayEnemyStatus(false);
                }

                // win stays false unless one of the mode branches below sets it from
                // m_ResultStatus.
                bool win = false;
                // Fast-forward is turned off and fullscreen touch is disabled before any result
                // handling starts.
                nonApplyFFMode();
                this.m_UIMain.SetEnabledTouchFullscreen(false);

                // 通常モードの場合
                if (this.m_Mode == eMode.Normal) {
                        // Escape is tracked separately from win so that both flags can be passed
                        // to the end battle API.
                        win = (this.m_ResultStatus == eBattleResult.Win) ? true : false;
                        bool escape = (this.m_ResultStatus == eBattleResult.Escape) ? true : false;

                        var server = GameManager.ParamManager.GameServer;

                        // 入力状況からサーバーAPIを実行
                        if (this.m_BattleInfo != null && this.m_FieldData != null) {
                                // 勝ったら敵パーティ削除
                                if (win) {
                                        this.m_FieldData.winEnemyParty();
                                }

                                // When the deck reports dead samurai, the field data is flagged
                                // before the encounter is saved.
                                if (m_Player.Deck.checkDead()) {
                                        this.m_FieldData.SamuraiDead = true;
                                }

                                // Called with false, the win flag and null, this time after the
                                // loop rather than before it.
                                this.m_FieldData.SaveEncount(false, win, null);

                                Debug.LogInfo(string.Format("BonusRate = {0}", m_BattleCalc.BonusRate));
                                // 他のsuspendKey=falseコルーチンにblockされても最後だけは必ず呼び出す
                                cGameManager.StartCoroutine(server.endBattle(this.m_BattleInfo, win, escape, m_BattleCalc.BonusRate));
                        }

                        // The end API must finish before the game over screen. The wait happens
                        // only when field data exists.
                        if (this.m_ResultStatus == eBattleResult.Lose) {
                                if (this.m_FieldData != null) {
                                        // ゲームオーバーに入った場合は、APIの完了を待ち合わせる。
                                        while (server.isProcessing_endBattle) {
                                                yield return null;
                                        }
                                }

                                // The broken-weapon notice comes first, then the game over screen,
                                // and after that any continue UI is destroyed.
                                yield return cGameManager.StartCoroutine(notifyWeaponBroken());
                                yield return cGameManager.StartCoroutine(this.m_UIMain.ShowGameOver());
                                // コンティニューは問答無用で消す
                                if (m_UIContinue != null) {
                                        m_UIContinue.Destroy(true);
                                        m_UIContinue = null;
                                }
                        }
                }
                else {
                        // Modes other than Normal skip the field APIs here and only close the
                        // chat, if there is a chat manager.
                        win = (m_ResultStatus == eBattleResult.Win) ? true : false;

                        // チャット終了
                        if (m_UIMain.ChatManager != null) {
                                yield return cGameManager.StartCoroutine(m_UIMain.ChatManager.ExecFinish());
                        }
                }

                // BGM is cut before the win demos whenever isPlayableResultWin returns true.
                if (this.isPlayableResultWin()) {
                        SoundManager.StopBGM();
                }
                this.m_BattleCalc.clearStatus();

                // 演出系
                if(m_Mode != cSceneControllerBattleMain.eMode.PVPStandard) { //PVPStandardだけ演出はjsでやるので必ずスキップ
                        switch (this.m_ResultStatus) {
                                case eBattleResult.Win:
                                        // Playable win: the screen fades to half-transparent white
                                        // over 0.1 seconds, the end demo plays, the screen fades
                                        // back and the finish UI runs.
                                        if (this.isPlayableResultWin()) {
                                                GenericUI.SetFadeProperty(new UnityEngine.Color(1.0f, 1.0f, 1.0f, 0.0f), new UnityEngine.Color(1.0f, 1.0f, 1.0f, 0.5f), 0.1f);
                                                GenericUI.FadeOut();
                                                while (GenericUI.IsFadePlaying) {
                                                        yield return null;
                                                }

                                                // All five slots go back to idle before the end
                                                // demo.
                                                for (int i = 0; i < 5; i++) {
                                                        m_BattleDemo.resetToIdle(i);
                                                }

                                                if (m_Mode != cSceneControllerBattleMain.eMode.Multi) {
                                                        this.showPlayerSideAll();
                                                        this.m_BattleDemo.battleEndDemo((win) ? true : false, ParamManager.Player.Kunoichi.ID, this.m_LastSamurai);

                                                        // 普通の勝ちボイス
                                                        if (UnityEngine.Random.value < 0.5f) {
                                                                this.playSamuraiVoiceActor(Constants.SAMURAI_VOICE_VICTORY);
                                                        }
                                                        else {
                                                                this.playKunoichiVoice(Constants.KUNOICHI_VOICE_WIN, eKunoichi.None);
                                                        }
                                                }
                                                else {
                                                        // Multi mode plays its own end demo coroutine and
                                                        // waits for it, instead of the solo demo and voice.
                                                        yield return cGameManager.StartCoroutine(this.playDemoEndBattleMulti_corroutine((win) ? true : false, ParamManager.Player.Kunoichi.ID));
                                                }

                                                GenericUI.FadeIn();
                                                while (GenericUI.IsFadePlaying) {
                                                        yield return null;
                                                }

                                                // Restores the default fade after the white fade
                                                // used above.
                                                GenericUI.SetFadeDefaultProperty();

                                                //UI表示
                                                yield return cGameManager.StartCoroutine(m_UIMain.Finish_PreCreate((win) ? true : false));

                                                // この時点でResult系のリソースを読み込みはじめておく
                                                this.m_BattleResult.StartPreloadFirstShowDialog(this.m_isWave);

                                                yield return cGameManager.StartCoroutine(m_UIMain.Finish((win) ? true : false));
                                        }
                                        else if (m_isWave) {
                                                applyFFMode();
                                                m_BattleDemo.battleIntermissionDemo(ParamManager.Player.Kunoichi.ID, this.m_LastSamurai);

                                                do {
                                                        yield return null;
                                                } while (!BattleDemo.battleDemoIsEnd());

                                                nonApplyFFMode();
                                        }
                                        break;
                                // Only Multi mode plays a lose demo here. Other modes do nothing
                                // in this case.
                                case eBattleResult.Lose:
                                        // 複数人の場合は負けデモを表示する。
                                        if (m_Mode == cSceneControllerBattleMain.eMode.Multi) {
                                                yield return cGameManager.StartCoroutine(this.loseDemo(true));
                                        }
                                        break;
                                // Escape: every slot is reset to idle and cleared of stun, then
                                // the escape demo plays and the code waits until BattleEscape
                                // reports IsEnd.
                                case eBattleResult.Escape:
                                        for (int i = 0; i < 5; i++) {
                                                m_BattleDemo.resetToIdle(i);
                                                m_BattleDemo.resetStunSamurai(i);
                                        }

                                        if (m_Mode != cSceneControllerBattleMain.eMode.Multi) {
                                                m_BattleDemo.battleEscapeDemo(ParamManager.Player.Kunoichi.ID);
                                        }
                                        else {
                                                yield return cGameManager.StartCoroutine(this.playDemoEscapeMulti_corroutine(ParamManager.Player.Kunoichi.ID));
                                        }
                                        while (!this.m_BattleDemo.BattleEscape.IsEnd()) {
                                                yield return null;
                                        }
                                        break;
                        }

                        // battleDemoBattleEscapeEnd is called after the switch, once the escape
                        // demo has ended.
                        if (this.m_ResultStatus == eBattleResult.Escape) {
                                this.m_BattleDemo.battleDemoBattleEscapeEnd();
                        }

                        // リザルト
                        if (win) {
                                // Solo win: the falling result effects are released, the end
                                // battle API is awaited, then the result dialog, the broken-weapon
                                // notice and the final Finish run. The original comment says
                                // experience is computed by the end API, so it must finish before
                                // the dialog.
                                if (this.m_Mode != cSceneControllerBattleMain.eMode.Multi) {
                                        // UIのリザルト降ってくる演出を全部消す
                                        this.m_UIMain.ReleaseFinishResource();

                                        // 戦闘終了APIを呼ぶと経験値が計算されて読み込まれる仕様になったので、ダイアログを出す前にAPIを完了させておく。
                                        if (m_FieldData != null) {
                                                var server = GameManager.ParamManager.GameServer;
                                                while (server.isProcessing_endBattle) {
                                                        yield return null;
                                                }
                                        }

                                        yield return cGameManager.StartCoroutine(this.m_BattleResult.Execute(true, m_isWave));

                                        yield return cGameManager.StartCoroutine(this.notifyWeaponBroken());
                                        yield return cGameManager.StartCoroutine(this.m_UIMain.Finish());
                                }
                                else {
                                        // Multi win: after the result, the screen fades to black
                                        // over 0.3 seconds. No fade in follows in this method, so
                                        // the screen stays black until the scene changes.
                                        yield return cGameManager.StartCoroutine(this.m_BattleResult.Execute(false, m_isWave));

                                        // フェードリザルトが抜けてきた瞬間から全攻撃の領域を真っ黒に塗って遷移するまでマスクする
                                        GenericUI.SetFadeProperty(new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.0f), UnityEngine.Color.black, 0.3f);
                                        GenericUI.FadeOut();
                                }
                        }
                        else if (this.m_ResultStatus != eBattleResult.Lose) {
                                yield return cGameManager.StartCoroutine(this.notifyWeaponBroken());
                        }
                }

                // Resultのミニダイアログが表示された瞬間に、表示に使っているAssetBundleのアンロードを至急
                m_BattleResult.ReleaseAssetBundle();

                // Outside PVPStandard, a battle that was not won fades out. A loss takes 1.8
                // seconds and any other result takes 0.6 seconds, after which the default fade is
                // restored and the game over resources are released.
                if (m_Mode != cSceneControllerBattleMain.eMode.PVPStandard && !win) {
                        GenericUI.SetFadeDefaultProperty();
                        GenericUI.SetFadeDuration(m_ResultStatus == eBattleResult.Lose ? 1.8f : 0.6f);
                        GenericUI.FadeOut();
                        while (GenericUI.IsFadePlaying) {
                                yield return null;
                        }
                        GenericUI.SetFadeDefaultProperty();
                        this.m_UIMain.ReleaseGameOverResource();
                }

                // 全攻撃カットイン
                yield return cGameManager.StartCoroutine(this.m_UIMain.DestroyAllAttackCutIn());

                this.m_BattleDemo.Release();
                this.m_BattleDemo.ReleaseEnemyAll();
        }

        /// <summary>
        /// Drops the calc objects and releases the demo. Within Exec, m_BattleCalc is not used
        /// again until Exec_WaveSetup, after InstantiateBattleObjects and the data load have run.
        /// </summary>
        private IEnumerator Exec_WaveClose() {
                m_BattleCalc = null;
                m_BattleCalcSamuraiSkill = null;
                m_BattleCalcEnemySkill = null;

                //黒い完全暗転。　のこり残像やばいのでひとまず破棄
                m_BattleDemo.Release();

                // Yields one frame so the release happens before the next step.
                yield return null;
        }

        private IEnumerator Exec_WaveSetup() {
                // Battle objects are rebuilt first, then the tower or field data is loaded into
                // them.
                this.InstantiateBattleObjects(true);

                if (m_isTower) {
                        yield return cGameManager.StartCoroutine(this.LoadTowerData());
                }
                else {
                        yield return cGameManager.StartCoroutine(this.LoadFieldData());
                }

                // The cue sheet is swapped only when the BGM name changes. The old sheet is
                // stopped and released before the new one is loaded and played. With the same
                // name, the music keeps playing.
                string BGMName = getBgmName();
                if (BGMName != m_BGMName) {
                        // BGMが変わっている場合、前回のBGMを消さずに次回のシートを読んでしまう
                        SoundManager.StopBGM();
                        if (m_BGMName != null) {
                                SoundManager.ReleaseCueSheet(m_BGMName);
                        }

                        this.m_BGMName = BGMName;
                        yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(this.m_BGMName, false));
                        this.playBgm(false);
                }

                #region 敵のロード
                // corList collects loading coroutines that are run together.
                ArrayList corList = new ArrayList();
                cFieldAssetCache cache = cFieldAssetCache.get();
                cAssetBundle shadow_ab = null;
                // The shadow bundle comes from the field cache when it is cached. Otherwise it is
                // loaded and its loading is pooled. The target bundle is always loaded.
                if (cache != null && cache.Cached) {
                        shadow_ab = cache.getAssetBundle(cFieldAssetCache.eCache.Shadow);
                }
                else {
                        shadow_ab = ResourceManager.Load("Actor/Public/shadow/shadow");
                        cCoroutine.Pool(cCoroutine.IsLoading(shadow_ab, false), corList);
                }

                cAssetBundle target_ab = ResourceManager.Load("Actor/Public/Target/Target");
                cCoroutine.Pool(cCoroutine.IsLoading(target_ab, false), corList);

                // Yields one frame at a time for as long as cCoroutine.Run reports true for the
                // pooled work.
                while (cCoroutine.Run(corList)) {
                        yield return null;
                }

                //敵のアクターの初期化
                corList.Clear();
                cCoroutine.Pool(this.Load_EnemyActorSolo(shadow_ab, cache), corList);
                cCoroutine.Pool(this.m_UIMain.loadEnemyListThumbAtlas(m_BattleCalc.Enemy), corList);

                while (cCoroutine.Run(corList)) {
                        yield return null;
                }

                // Both bundles are unloaded with false once the enemy actors have been built from
                // them.
                shadow_ab.Unload(false);
                target_ab.Unload(false);

                #endregion

                #region 表示関連

                // Empty slots and dead samurai are skipped. Living samurai are cleared of down and
                // interrupt states and set back to idle for the new wave.
                for (int i = 0; i < 5; i++) {
                        cMbActorControllerCommonSamurai samurai = m_BattleDemo.Samurai[i];
                        if (samurai == null) {
                                continue;
                        }
                        if (samurai.IsDead) {
                                continue;
                        }

                        m_BattleDemo.resetDownSamurai(i);
                        m_BattleDemo.resetSamuraiInterrupt(i);
                        m_BattleDemo.resetToIdle(i);
                }

                // All five enemy slots are rewritten because the widgets are reused from the
                // previous wave. A slot gets data only when both the actor and the calc entry
                // exist; otherwise its order is cleared and its widgets are hidden.
                for (int i = 0; i < 5; i++) {
                        cMbActorControllerCommonEnemy enemy_actor = m_BattleDemo.Enemy[i];
                        cPrefabControllerBattleUIEnemyStatus st = m_UIMain.GetEnemyStatus(i);
                        cPrefabControllerBattleUIOrderItem order = m_UIMain.GetEnemyOrder(i);
                        cPrefabControllerBattleUIStatusItem status = m_UIMain.GetEnemyStatusItem(i);
                        Samurai.App.Common.cEnemy enemy = m_BattleCalc.Enemy[i];

                        if (enemy_actor != null && enemy != null) {
                                st.Target = enemy_actor.getCenterNode();
                                st.SetHP(enemy.HP, enemy.HPMax);
                                st.SetElement(enemy.Element);
                                st.SetName(enemy.Name);
                                st.SetLevel(enemy.Level);
                                st.Show();
                                st.SetEnemyStatus(enemy);

                                //順番
                                order.SetEnemy(enemy, i);
                                order.Order = i + 5;
                                order.SetElement(enemy.Element);
                                // Unlike the first setup in Exec, the order item's HP and MP are
                                // refreshed here as well.
                                order.UpdateHPMP();

                                status.SetBattleStatusList(enemy.BattleStatus);
                        }
                        else {
                                //順番
                                order.SetEnemy(null, i);

                                st.Hide(0.0f);
                                status.Hide(0.0f);
                        }
                }

                //敵の情報
                DisplayEnemyStatus(false);

                //ウェーブ
                this.m_UIMain.UpdateWave(m_WaveCount, m_WaveEnemyCount);

                // The cursor is initialized in calc before the UI shows it, the same order used in
                // Exec.
                m_BattleCalc.initActorCursor();
                m_UIMain.ShowOrderCursor(true); //カーソル移動
                #endregion


                // The result object, auto battle, states and flags are reset before the turn array
                // is built, which is the last step of the setup.
                m_BattleResult.Initialize();
                this.setAutoBattle(this.m_AutoBattleEnd);

                InitializeBattleStates();       //ステート再定義
                InitializeBattleFlags();        //フラグ再定義

                m_BattleCalc.setActorTurnArray();
        }

        /// <summary>
        /// Sets m_WaveEncount, which tells Exec whether another wave follows. Tower battles ask the
        /// tower state, field battles step a temporary wave field once, and anything else compares
        /// the counters.
        /// </summary>
        private IEnumerator Exec_WaveDummyField() {
                if (this.m_isTower) {
                        this.m_WaveEncount = ParamManager.Tower.NextWave();
                }
                else if (m_FieldData != null) {
                        cFieldWaveMain waveField = new cFieldWaveMain(this);
                        // The temporary field object is advanced by one state with null and
                        // queried for an encounter, then dropped.
                        waveField.NextState(null);
                        this.m_WaveEncount = waveField.checkEncount();
                        waveField = null;

                }
                else {
                        // For example, with m_WaveCount 3 and m_WaveEnemyCount 5, 2 < 5 gives
                        // true. With m_WaveCount 6 it gives false.
                        this.m_WaveEncount = (m_WaveCount - 1) < m_WaveEnemyCount;
                }
                yield return null;
        }

        /// <summary>
        /// Each pass runs at most one handler, taken in this fixed priority order, and most
        /// handlers clear their flag afterwards. When no flag is set, the pass just yields a frame.
        /// The loop ends on m_isDestroyDummy or on the menu break.
        /// </summary>
        private IEnumerator Exec_MainLoop() {
                eTTY DebugOutputTarget = eTTY.Battle;

                while (!m_isDestroyDummy) {
                        // Cleared at the start of each pass so that only Exec_Menu in this pass
                        // can cause the break.
                        m_isBreakExecMainLoop = false;

                        // 総攻撃っぽい汎用レスポンストラブルシュート
                        if (m_RePreLoadAllAttack) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:総攻撃再先読み");
                                yield return cGameManager.StartCoroutine(Exec_RePreloadAllAttackCutIn());

                                m_RePreLoadAllAttack = false;
                        }

                        //カットイン先読み
                        else if (m_PreloadCutInAssetBundles) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:サムライカットイン先読み");
                                yield return cGameManager.StartCoroutine(preloadCutInAssetBundles());

                                m_PreloadCutInAssetBundles = false;
                        }

                        // PlayEffectBufferの吐き出し処理
                        else if (m_playEffectBufferAll) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:エフェクトバッファ吐き出し");
                                // m_playEffectBufferAllStart is true while the buffer plays. If
                                // m_playEffectBufferAllRetry is set during playback, the flag
                                // stays set and the next pass plays the buffer again.
                                this.m_playEffectBufferAllStart = true;
                                this.m_playEffectBufferAllRetry = false;

                                yield return cGameManager.StartCoroutine(m_BattleCalc.playEffectBufferAllCoroutine());

                                this.m_playEffectBufferAllStart = false;
                                if (!this.m_playEffectBufferAllRetry) {
                                        this.m_playEffectBufferAll = false;
                                }
                        }

                        //サムライスキルのスキル名
                        else if (activeShowSamuraiSkillData()) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:サムライスキルカットイン");
                                // No flag is cleared in this branch, and Exec_SamuraiSkillCutin
                                // only waits one frame.
                                yield return cGameManager.StartCoroutine(Exec_SamuraiSkillCutin());
                        }

                        //クノイチ追撃確認ダイアログ
                        else if (m_ShowDialogKunoichiPursuit) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:クノイチ追撃確認ダイアログ表示");
                                yield return cGameManager.StartCoroutine(this.Exec_KunoichiPursuit());
                                m_ShowDialogKunoichiPursuit = false;
                        }

                        else if (m_PreloadKunoichiPursuit) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:クノイチ追撃UIプリロード");
                                yield return cGameManager.StartCoroutine(preloadPursuit());
                                this.m_PreloadKunoichiPursuit = false;
                        }

                        // Exec_AllAttack()で総攻撃UI呼び出し
                        else if (m_ShowDialogAllAttack) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:総攻撃確認ダイアログ表示");
                                yield return cGameManager.StartCoroutine(Exec_AllAttack());
                                m_ShowDialogAllAttack = false;
                        }

                        else if (m_AllAttackCutIn) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:総攻撃カットイン構築");
                                cKunoichi kunoichi = this.m_Player.Kunoichi;
                                int lead = 0;
                                // lead is an out value from the deck and indexes the BattleDemo
                                // samurai used as the leading actor in the all-attack cut-in.
                                ArrayList array = this.m_Player.Deck.getSamuraiListEnableAllAttack(out lead);
                                yield return cGameManager.StartCoroutine(this.m_UIMain.AllAttackCutIn(kunoichi, array, this.BattleDemo.Samurai[lead]));

                                m_AllAttackCutIn = false;
                        }

                        else if (m_KunoichiPursuitCutIn) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:クノイチ追撃カットイン");
                                yield return cGameManager.StartCoroutine(this.m_UIMain.Pursuance());

                                m_KunoichiPursuitCutIn = false;
                        }

                        // 奥義のカットイン
                        else if (m_BattleCalc.CutIn && m_SamuraiSpecialCutIn) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:サムライの奥義カットイン");
                                yield return cGameManager.StartCoroutine(this.Exec_SamuraiSpecialCutin());

                                m_SamuraiSpecialCutIn = false;
                        }

                        // 協調行動フロー
                        else if (m_CooperationState) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:協調行動実行中");
                                yield return cGameManager.StartCoroutine(this.Exec_Cooperation());

                                m_CooperationState = false;
                        }


                        // 演出前の情報表示。発動しようとしている行動などを出す。
                        else if (m_PreShowDirection) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:アクション演出前演出");
                                yield return cGameManager.StartCoroutine(Exec_PreShowDirection());

                                m_PreShowDirection = false;
                        }

                        // サムライのPVPコマンドカットイン
                        else if (m_PvpCommandCutIn) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:PVPコマンドカットイン");
                                // The second argument is true when the acting side is the enemy.
                                yield return cGameManager.StartCoroutine(m_UIMain.SamuraiCommandCutInPvp(m_BattleCalc.CommandActionData, m_BattleCalc.ActorSide == eActorSide.Enemy));

                                m_PvpCommandCutIn = false;
                        }

                        // サムライのPVPスキルカットイン
                        else if (m_PvpSkillCutIn) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:PVPスキルカットイン");
                                yield return cGameManager.StartCoroutine(Exec_PVPSkillCutin());

                                m_PvpSkillCutIn = false;
                        }


                        else if (m_loadSamuraiContinueEffect) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:コンティニューエフェクト");
                                // Started without a yield, so the effect loads alongside the loop
                                // and its flag is cleared at once.
                                cGameManager.StartCoroutine(this.loadSamuraiContinueEffect());
                                this.m_loadSamuraiContinueEffect = false;
                        }

                        else if (m_ShowTutorial) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:チュートリアル表示");
                                yield return cGameManager.StartCoroutine(m_UIMain.Tutorial());
                                m_ShowTutorial = false;
                        }

                        // touch時処理
                        else if (m_CheckMenu) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:メニュー");
                                yield return cGameManager.StartCoroutine(Exec_Menu());

                                // The break leaves m_CheckMenu set, and the loop condition would
                                // end the loop anyway because Exec_Menu sets the break only when
                                // m_isDestroyDummy is true.
                                if (m_isBreakExecMainLoop) {
                                        break;
                                }

                                m_CheckMenu = false;
                        }

                        // ステータス変更などの獲得などの進行
                        else if (m_CheckTurn) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:Turn");
                                yield return cGameManager.StartCoroutine(CheckTrun());
                                m_CheckTurn = false;
                        }

                        else if (m_ShowKunoichiStatusDetail) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:クノイチ詳細");
                                yield return cGameManager.StartCoroutine(m_UIMain.showKunoichiStatusDetail(m_IndexShowStatusDetail));
                                m_ShowKunoichiStatusDetail = false;
                        }
                        else if (m_ShowSamuraiStatusDetail) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:サムライ詳細");
                                yield return cGameManager.StartCoroutine(m_UIMain.showSamuraiStatusDetail(m_IndexShowStatusDetail));
                                m_ShowSamuraiStatusDetail = false;
                        }

                        else if (m_UseMobileItem) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:アイテム使用");
                                yield return cGameManager.StartCoroutine(m_UIMain.UseMobileItem());
                                m_UseMobileItem = false;
                        }
                        // 負けデモ
                        else if (m_LoseDemoFlag) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:負け演出");
                                yield return cGameManager.StartCoroutine(Exec_LoseDemo());

                                m_LoseDemoFlag = false;
                        }
                        // PVP勝敗表示
                        else if (m_ShowPVPJudgement) {
                                Debug.Log(DebugOutputTarget, "BattleMain_Exec:PVP勝敗表示");

                                bool timeOver = m_PvpMain.checkTimeOver();
                                // Not yielded, so the judgement display plays while the loop goes
                                // on. The time-over check is read just before it starts.
                                cGameManager.StartCoroutine(m_UIMain.ShowPVPJudgement(m_PvpMain.DstInfo.Victory, timeOver));

                                m_ShowPVPJudgement = false;
                        }

                        else {
                                // No flag is set, so the loop idles for one frame.
                                yield return null;
                        }
                }
        }

        /********************************************************
         * アクションメニューの決定時に当たり判定に基づいて処理を分ける
         *  クエストのリトライ・全滅のチェックなど
         * *************************************************/

        private IEnumerator Exec_Menu() {
                // Sets the break flag for Exec_MainLoop when CheckParty has left m_isDestroyDummy
                // true.
                yield return cGameManager.StartCoroutine(CheckParty());

                if (m_isDestroyDummy) {
                        m_isBreakExecMainLoop = true;
                        yield break;
                }
        }

        ///* ************************************************************
        // * サムライスキルのスキル名と演出
        // *************************************************************/
        private IEnumerator Exec_SamuraiSkillCutin() {
                // ここではスキル発動演出は行わなくなった
                yield return null;
        }

        ///* ************************************************************
        // * サムライの奥義名と演出
        // *************************************************************/
        private IEnumerator Exec_SamuraiSpecialCutin() {
                // Multi mode reads the actor from the multi battle point status, and other modes
                // read it from the deck reserve. Both use the calc ActorIndex.
                cSamurai samurai = null;
                if (m_Mode == eMode.Multi) {
                        samurai = m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_Samurai;
                }
                else {
                        samurai = m_Player.Deck.getSamuraiOnReserve(m_BattleCalc.ActorIndex);
                }

                if (samurai != null) {
                        string name = m_BattleCalc.CommandActionData.Name;
                        bool typical = false;
                        // 必殺の忍務シリーズは特別に色違いでNEW表示をつけるようになるよ！
                        if (m_BattleCalc.CommandActionData.Icon == eCommandActionIcon.Typical2) {
                                typical = true;
                        }

                        Debug.Log(eTTY.Battle, "SamuraiSpecialCutIn: " + samurai.Data.Name+","+name+","+typical);
                        // The kunoichi cut-in parameters are set before the special cut-in plays,
                        // and the player side is shown again after it.
                        setKunoichiCutInParam();
                        yield return cGameManager.StartCoroutine(m_UIMain.SamuraiSpecialCutIn(samurai, name, typical));

                        // 奥義カットインはPVPでも共通(PVPのサムライスキルだよ！み↑↓たいな)
                        showPlayerSideAll();
                }
        }


        /* ************************************************************
         * PVPTargetに対するサムライスキルカットイン
         * *************************************************************/
        private IEnumerator Exec_PVPSkillCutin() {
                // Cut-Inなしであっても、バトルデモの流れですぐ描画領域を切るように変更した。
                yield return null;
        }


        /* ************************************************************
         * 負けデモ
         *************************************************************/
        /// <summary>
        /// 負けデモ
        /// </summary>
        /// <returns></returns>
        private IEnumerator Exec_LoseDemo() {
                // The lose demo and the game over preload run together. loseDemo receives true
                // unless the player retired.
                ArrayList coroutineList = new ArrayList();
                cCoroutine.Pool(this.loseDemo(!this.m_Retire), coroutineList);
                cCoroutine.Pool(this.m_UIMain.PreloadGameOver(), coroutineList);
                while (cCoroutine.Run(coroutineList)) {
                        yield return null;
                }
        }

}

}

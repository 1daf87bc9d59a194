/*
 * Drives the player's turn in battle, from choosing a command and target through spending its
 * cost, and handles the continue/retire prompt around it. playerCommandSelect is a per-frame state
 * machine over m_CommandSelectState: None fills the command list, Action reads the chosen command
 * into m_BattleCalc.CommandActionData and shows targets, Target waits for a confirmed target, and
 * the next call returns true and resets to None. Target markers, camera moves and enemy status
 * panels are set by the Show*Target, changeTargetCamera and DisplayEnemyStatus helpers. A
 * command's cost is spent only when its target is confirmed. Other helpers set enemy weakness
 * icons, run the flex wait timer, aim enemy look-at, preload cut-ins, bind a kusari chain between
 * two enemies and pick the battle point prefab path.
 */
using System.Collections;

namespace Samurai.App.Battle {
using Samurai.ThreeD;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class cSceneControllerBattleMain : aSceneController {

    //-------------------------------------------------------------------------------
    //戦闘の継続処理
    eUpdateContinueReturn UpdateContinue() {
        // コンティニューなしのときの処理
        if (m_NoContinue) {
            // リザルト画面へ
            m_ResultStatus = eBattleResult.Lose;
            // With continues disabled the battle is lost at once, without creating the continue
            // UI.
            return eUpdateContinueReturn.GiveUp;
        }
        // リタイアするか
        if (m_Retire == true) {
            // A retire (set by CheckParty from the quest menu) gives up without writing
            // m_ResultStatus here.
            return eUpdateContinueReturn.GiveUp;
        }

        // The first call creates the continue UI and returns; this method never sets m_UIContinue
        // back to null, so later calls only poll the same instance.
        if (m_UIContinue == null) {

            m_UIContinue = new cPrefabControllerCommonUIContinue(this, m_isTower);

            // コンティニューする
            m_UIContinue.continueCallback = delegate() {

                // Runs only when the player chooses to continue; the deck's current reserveIndex
                // picks which reserve samurai is swapped in.
                swapReserveSamuraiToContinueSamurai(m_Player.Deck.reserveIndex, false);
            };

            // Both coroutines are started in the same frame, and this call returns Execute without
            // waiting for either.
            cGameManager.StartCoroutine(m_UIContinue.create());
            cGameManager.StartCoroutine(m_UIContinue.execute());

            return eUpdateContinueReturn.Execute;
        }

        // 実行中
        if (m_UIContinue.IsExecuting == true) {
            // While the prompt is open the caller keeps getting Execute and should call again next
            // frame.
            return eUpdateContinueReturn.Execute;
        }

        // Read only after IsExecuting has gone false, so it holds the player's final choice.
        bool result = m_UIContinue.Result;

        if (result == true) {
            // 続ける処理
            return eUpdateContinueReturn.Continue;
        }

        // リザルト画面へ
        m_ResultStatus = eBattleResult.Lose;

        return eUpdateContinueReturn.GiveUp;
    }

    //-------------------------------------------------------------------------------
    //ウェイト
    bool wait(float sec = 1.0f) {
        // m_Time is one shared accumulator, so two waits running at once would advance the same
        // timer.
        m_Time += Time.deltaTime;
        if (m_Time >= sec) {
            m_Time = 0.0f;
            // Returns true while still waiting and false once sec has passed, resetting m_Time so
            // the next call starts a new wait; with sec 1.0 at 60 fps about 60 calls return true.
            return false;
        }

        return true;
    }

    /// <summary>
    /// The battle controller is both logged out and destroyed, while the field controller below is
    /// only logged out.
    /// </summary>
    void LogoutMultiBattleServer() {
        if (cMultiplayBattleController.GetInstance() != null) {
            cMultiplayBattleController.GetInstance().logout();
            cMultiplayBattleController.GetInstance().Destroy();
        }
    }
    void LogoutMultiFieldServer() {
        if (cMultiplayFieldController.GetInstance() != null) {
            cMultiplayFieldController.GetInstance().logout();
        }
    }

    /// <summary>
    /// True for a non-wave battle, or for a wave battle whose count has reached the enemy count;
    /// m_WaveCount 3 with m_WaveEnemyCount 3 gives true, 2 gives false.
    /// </summary>
    bool isPlayableResultWin() {
        return !m_isWave || !(m_WaveCount < m_WaveEnemyCount);
    }

    /// <summary>
    /// Returning false for both hooks means the scene does not wait on its first show or last hide.
    /// </summary>
    protected override bool IsFirstShowWait() {
        return false;
    }

    protected override bool IsLastHideWait() {
        return false;
    }


    //-------------------------------------------------------------------------------
    /*!
     * 行動パラメータをリセットする
     */
    private void resetActionParam() {
        // Besides the calculator's action data, this resets the flex wait to 1.0 second with its
        // flag off.
        m_BattleCalc.resetActionParam();

        // 待機用パラメータをリセットする
        resetFlexWaitTime();
    }

    /// <summary>
    /// Puts the UI into kunoichi mode, starts the kunoichi sub-state at None and moves the camera
    /// to the overview, which also clears FirstAction and hides enemy status.
    /// </summary>
    private void switchKunoichiCommand() {
        m_UIMain.SetKunoichiMode(true);
        m_UIMain.ShowActiveMark(true);
        m_BattlePoint.hideTargetAll();
        m_TurnState = eTurnState.KunoichiCommand;
        m_KunoichiCommandState = eKunoichiCommandState.None;
        changeTargetCamera(false);
    }

    // 行動選択
    bool playerCommandSelect() {
        // Stays false on every frame except the one where the machine has run past Target, reaches
        // the default case and resets to None.
        bool ret = false;
        //ステータス詳細表示中はコマンド選択なし
          if(UIMain.isShowingSamuraiStatusDetail) {
            // While a samurai's status detail is open the state does not advance at all.
            return ret;
          }
        // Pressing the kunoichi button does not return; the samurai state machine below still runs
        // this frame, and kunoSelect only stops None from refilling the command list.
        bool kunoSelect = false;
        //くのいち変更ボタンが押された
        if (KunoichiCommandEnable && m_UIMain.ChangeButtonPress) {
            switchKunoichiCommand();
            m_UIMain.HideTarget(m_BattleDemo);
            UIMain.SetKunoichiCommandSkipMode(false);
            kunoSelect = true;
        }

        // The acting samurai comes from the reserve deck slot the calculator chose as ActorIndex.
        cSamurai actor = m_Player.Deck.getSamuraiOnReserve(m_BattleCalc.ActorIndex);
        switch (m_CommandSelectState) {
            // None lasts one frame: it shows the command window and order cursor, then moves to
            // Action.
            case eCommandSelectState.None:
                if (kunoSelect == false) {
                    m_UIMain.SetActionCommand(actor);
                }

                m_UIMain.ShowCommand(true);
                m_UIMain.ShowOrderCursor(true);

                m_CommandSelectState++;
                break;

            case eCommandSelectState.Action:
                // Action also lasts one frame, caching the highlighted command so Target can
                // detect when the player moves to another one.
                m_BattleCalc.CommandActionData = m_UIMain.GetActionCommand(actor);

                //コマンドは消費量を満たしているか
                if ((m_BattleCalc.CommandActionData.FlagHP == false ? actor.MP : actor.HP) < actor.getCommandMp(m_UIMain.GetSelectedIndex())) {
                    // The cost is compared against HP when the command's FlagHP is set and against
                    // MP otherwise, using the actor's own cost for the selected slot; these
                    // messages only inform and do not stop the move to Target.
                    m_UIMain.ShowMessage(Text.Get((m_BattleCalc.CommandActionData.FlagHP == false ? "BattleMainCommandDisableMP" : "BattleMainCommandDisableHP")));
                }
                else if(actor.getCommand(m_UIMain.GetSelectedIndex()).isUsage() == false) {
                    // 特殊の場合は回数制限を表示
                    m_UIMain.ShowMessage(Text.Get("BattleMainCommandDisableCount"));
                }
                else {
                    UIMain.HideMessage();
                }

                // 敵の弱点の表示
                if (m_BattleCalc.CommandActionData.checkDisplayWeak() == true) {
                    setEnemyWeak(m_BattleCalc.CommandActionData.Element);
                }
                else {
                    hideEnemyWeak();
                }

                // Single-target ranges start the cursor at the last remembered enemy or samurai
                // index; all-target ranges show a group cursor instead of per-actor markers.
                switch (m_BattleCalc.CommandActionData.Range) {
                    case eAttackRange.EnemySingle:
                        m_UIMain.TargetIndex = m_TargetIndexForEnemy;
                        ShowEnemyTarget();
                        changeTargetCamera(true);
                        break;
                    case eAttackRange.EnemyAll:
                        ShowTargetAll(true);
                        changeTargetCamera(true);
                        break;
                    case eAttackRange.PartySingle:
                        m_UIMain.TargetIndex = m_TargetIndexForSamurai;
                        ShowSamuraiTarget();
                        changeTargetCamera(false);
                        break;
                    case eAttackRange.PartyAll:
                        ShowTargetAll(false);
                        changeTargetCamera(false);
                        DisplayEnemyStatus(false);
                        break;
                    case eAttackRange.Myself:
                        // Only the actor itself is marked, and FirstAction is cleared only when
                        // the camera could frame the actor's loaded object.
                        ShowSamuraiTarget(m_BattleCalc.ActorIndex);
                        bool ret2 = changeSamuraiMyselfCamera(m_BattleCalc.ActorIndex);
                        if (ret2) {
                            m_BattleCalc.FirstAction = false;
                        }
                        DisplayEnemyStatus(false);
                        break;
                    default:
                        break;
                }

                // Always advances, whatever the message above said about cost.
                m_CommandSelectState++;

                break;

            case eCommandSelectState.Target:
                // Re-opens the command window if it was hidden, for example after returning from
                // another view.
                if (m_UIMain.isShowCommand() == false &&
                    m_UIMain.isHideCommand() == true) {
                    m_UIMain.ShowCommand(true, true);
                }

                // Nothing changes while the command window reports idle.
                if (m_UIMain.IsCommandIdle() == true) {
                    break;
                }

                //一つ前の選択肢に戻った場合
                if (m_BattleCalc.CommandActionData != m_UIMain.GetActionCommand(actor)) {
                    // Going back to Action re-reads the new command and rebuilds its targets on
                    // the next frame.
                    m_CommandSelectState--;
                }
                else {
                    // Refreshes the single-target cursor before the selected slot and range decide
                    // whether a target is confirmed.
                    UIMain.UpdateTargetOne();

                    bool targetFlag = false;

                    // 先手取りの場合
                    if (m_UIMain.GetSelectedIndex() == 0) {
                        // For slot 0 a confirm aims at the actor itself and sets the flex wait to
                        // 0.01 seconds.
                        if (m_UIMain.GetCommandCenterPressed()) {
                            targetFlag = true;
                            // カメラを敵から味方に変更
                            UIMain.TargetIndex = m_BattleCalc.ActorIndex;

                            // 対象選択が１人の場合は、ターゲットを決めるのが早いのですぐに戦闘が始まってしまう。
                            // カメラを味方にすぐに変更することで、ターゲットが決まっていない状態ででマーカー等が表示されないようにする

                            // 待機する
                            m_FlexWaitTime = 0.01f;
                        }
                    }
                    else if (m_UIMain.GetSelectedIndex() == 1) {
                        // For slot 1 a confirm takes the calculator's automatic attack target
                        // instead of a player-chosen one.
                        if (m_UIMain.GetCommandCenterPressed()) {
                            targetFlag = true;
                            UIMain.TargetIndex = m_BattleCalc.getAutoAttackTarget();
                        }
                    }

                    // Other slots confirm by range: single ranges need a non-negative index from
                    // GetTargetOne, all ranges use index 0 once the group is chosen.
                    if (targetFlag == false) {

                        switch (m_BattleCalc.CommandActionData.Range) {
                            case eAttackRange.EnemySingle:
                            case eAttackRange.PartySingle:
                                {
                                    //直前に選択したターゲットへすぐに移動するための読み込み先頭インデックスだけ取り出しておく
                                    int targetTop = m_UIMain.GetTargetOne();

                                    // A negative value means nothing was chosen this frame, so
                                    // targetFlag stays false and the state stays in Target.
                                    if (targetTop >= 0) {
                                        //新しいターゲットが選択されたのでカーソルとカメラを移動する
                                        UIMain.TargetIndex = targetTop;

                                        //引数で渡したいので変数
                                        MemorizeTargetIndex(targetTop);

                                        targetFlag = true;
                                    }
                                }
                                break;
                            case eAttackRange.EnemyAll:
                            case eAttackRange.PartyAll:
                                //全体攻撃
                                if (m_UIMain.GetTargetAll()) {
                                    // Group targets store 0 as the target index.
                                    UIMain.TargetIndex = 0;
                                    targetFlag = true;
                                }

                                break;
                            case eAttackRange.Myself:
                                //自分
                                {
                                    //直前に選択したターゲットへすぐに移動するための読み込み先頭インデックスだけ取り出しておく
                                    int targetTop = m_UIMain.GetTargetOne();

                                    // Same as a single target, but the choice is not memorized.
                                    if (targetTop >= 0) {
                                        //新しいターゲットが選択されたのでカーソルとカメラを移動する
                                        UIMain.TargetIndex = targetTop;

                                        targetFlag = true;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // 自動戦闘はターゲットの決定を省いているので、ここで
                    if (m_AutoBattle) {
                        // In auto battle the calculator's target replaces whatever the UI
                        // selection produced.
                        UIMain.TargetIndex = m_BattleCalc.TargetIndex;
                    }

                    // A confirm needs a chosen target, a non-negative index and direct action
                    // enabled; otherwise the state stays in Target and nothing is spent.
                    if (targetFlag == true && UIMain.TargetIndex >= 0 &&
                        UIMain.isEnableActionCommandDirect() == true) {

                        // 移動する
                        m_UIMain.ShowCommand(false);

                        // 消費の処理はここで行うようにする
                        UseCommandActionCost(m_BattleCalc.ActorIndex, m_BattleCalc.CommandActionData);

                        // Cost was spent just above, once per confirmed command, so backing out to
                        // another command never charges the first.
                        m_BattleCalc.TargetIndex = UIMain.TargetIndex;

                        m_UIMain.HideTarget(m_BattleDemo);
                        m_UIMain.hideTargetAll();
                        m_BattlePoint.hideTargetAll();

                        // Moves past Target, so the next call reaches the default case and returns
                        // true.
                        m_CommandSelectState++;
                    }
                }

                // In auto battle the state goes back to None at the end of every Target pass,
                // including one that just advanced.
                if (m_AutoBattle == true) {
                    m_CommandSelectState = eCommandSelectState.None;
                }

                break;
            default:
                // Any state past Target ends selection: reset to None and report the command as
                // chosen.
                m_CommandSelectState = eCommandSelectState.None;
                ret = true;
                break;
        }
        return ret;
    }

    void setAutoBattle(bool flag) {
        Samurai.Debug.Log(eTTY.Battle, string.Format("setAutoBattle({0})", flag));

        m_AutoBattle = flag;
        m_UIMain.SetAutoMode(flag);
        m_BattlePoint.hideTargetAll();

        // Device sleep is disabled while auto battle runs and enabled again when it stops.
        if (flag) {
            cUtility.DisableSleep();
        } else {
            cUtility.EnableSleep();
        }
    }

    /// <summary>
    /// Acts only when the UI toggle differs from m_AutoBattle; any change in either direction
    /// restarts command selection from None.
    /// </summary>
    void execAutoButton() {
        if (m_UIMain.isAutoMode != m_AutoBattle) {
            setAutoBattle(m_UIMain.isAutoMode);

            if (m_UIMain.isAutoMode == true) {

                m_UIMain.HideTarget(m_BattleDemo);
                m_UIMain.ShowCommand(false);
            }

            // Restarting at None makes the command list rebuild on the next playerCommandSelect
            // call.
            m_CommandSelectState = eCommandSelectState.None;
        }
    }

    /// <summary>
    /// Copies the fast-forward toggle to the battle demo only when they differ.
    /// </summary>
    void execFFButton() {
        if (m_BattleDemo.FF != m_UIMain.isFFMode) {
            m_BattleDemo.FF = m_UIMain.isFFMode;
        }
    }

    // ターゲットは選択できないので集約する
    private void ShowSamuraiTarget() {
        // Clears battle point and UI markers and marks the player side before any new markers are
        // placed.
        m_BattlePoint.hideTargetAll();
        m_UIMain.hideTargetAll();

        m_UIMain.isTargetEnemySide = false;
        m_UIMain.HideTarget(m_BattleDemo);

        // Without direct action the old markers stay cleared and none are drawn.
        if (m_UIMain.isEnableActionCommandDirect() == false) {
            return;
        }

        // Checks each of the five player slots; a slot is marked only if the calculator allows it
        // as a target and its demo actor exists.
        for (int index = 0; index < 5; index++) {
            if (m_BattleCalc.checkTargetSamurai(index) == false) {
                continue;
            }

            // The marker is placed at the actor's CenterNodeName child; the two false arguments
            // are the ones the enemy version passes as true and as its weakness flag.
            if (m_BattleDemo.Samurai[index] != null) {
                GameObject node = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[index].Object);
                m_UIMain.TargetOne(
                        index,
                        node,
                        m_BattleDemo.Samurai[index].getTargetMark(),
                        false,
                        false
                    );
            }
        }
    }
    /// <summary>
    /// Marks one samurai only, after the same clearing and direct-action check as the overload
    /// above.
    /// </summary>
    private void ShowSamuraiTarget(int index) {
        m_BattlePoint.hideTargetAll();
        m_UIMain.hideTargetAll();
        m_UIMain.isTargetEnemySide = false;
        m_UIMain.HideTarget(m_BattleDemo);

        if (m_UIMain.isEnableActionCommandDirect() == false) {
            return;
        }

        // An untargetable slot leaves no marker at all.
        if (m_BattleCalc.checkTargetSamurai(index) == false) {
            return;
        }

        // 指定したサムライだけターゲットをつける
        GameObject node = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[index].Object);
        m_UIMain.TargetOne(
                index,
                node,
                m_BattleDemo.Samurai[index].getTargetMark(),
                false,
                false
            );
    }

    // ターゲット全体カーソルを表示し、敵旗が立ち続ける。
    private void ShowTargetAll(bool enemyFlag) {
        // Clears markers first; with direct action disabled it returns before any group cursor or
        // no-target message is shown.
        m_BattlePoint.hideTargetAll();
        m_UIMain.HideTarget(m_BattleDemo);

        if (m_UIMain.isEnableActionCommandDirect() == false) {
            return;
        }

        // カーソルを表示・非表示
        if (enemyFlag) {
            m_BattlePoint.showTargetAllEnemy();
        } else {
            m_BattlePoint.showTargetAllPlayer();
        }

        // Counts only slots that are both valid targets and have a demo actor, on the side given
        // by enemyFlag.
        int targetCount = 0;
        if (enemyFlag == false) {
            // サムライ集合
            for (int index = 0; index < 5; index++) {
                if (m_BattleCalc.checkTargetSamurai(index) == false) {
                    continue;
                }
                if (m_BattleDemo.Samurai[index] == null) {
                    continue;
                }
                targetCount++;
            }
        }
        else {
            // 敵集合
            for (int index = 0; index < 5; index++) {
                if (m_BattleCalc.checkTargetEnemy(index) == false) {
                    continue;
                }
                if (m_BattleDemo.Enemy[index] == null) {
                    continue;
                }
                targetCount++;
            }
        }

        if (enemyFlag) {
            m_UIMain.showTargetAllEnemy();
        }
        else {
            m_UIMain.showTargetAllPlayer();
        }

        // With zero valid targets the group cursor is still shown, with a no-target message added.
        if (targetCount == 0) {
            m_UIMain.ShowMessage(Text.Get("CommonNoTargetDialogText"));
        }
        else {
            m_UIMain.HideMessage();
        }

        // ターゲットカーソルは敵が先頭側から順に消えて、一人もいなくなると見えなくなるので、使わない
        m_UIMain.disableTarget();
    }

    // 先頭の敵をターゲットとする
    // cadに渡して、パッシブスキルの参照先を切り替えられるようにしている
    private void ShowEnemyTarget(cCommandActionData cad = null) {
        // Clears markers and marks the enemy side before drawing enemy markers.
        m_BattlePoint.hideTargetAll();
        m_UIMain.hideTargetAll();

        m_UIMain.isTargetEnemySide = true;
        eElement element = eElement.None;
        // A passed cad takes priority over the calculator's current command; with neither, the
        // element stays None for the weakness check.
        cCommandActionData data = cad ?? m_BattleCalc.CommandActionData;
        if (data != null) {
            element = data.Element;
        }

        m_UIMain.HideTarget(m_BattleDemo);
        if (m_UIMain.isEnableActionCommandDirect() == false) {
            return;
        }

        // Checks each of the five enemy slots, reading the enemy from the calculator and the actor
        // from the demo.
        for (int index = 0; index < 5; index++) {
            cEnemy enemy = m_BattleCalc.Enemy[index];
            //コマンドの対象ではない
            if (m_BattleCalc.checkTargetEnemy(index) == false) {
                continue;
            }

            if (m_BattleDemo.Enemy[index] == null) {
                continue;
            }

            // 耐性弱点ターゲットマーク
            bool flag_target_element = false;

            // The marker shows the weakness form when this enemy is weak to the command's element.
            if (enemy.checkWeakElement(element) == true) {
                flag_target_element = true;
            }

            GameObject node = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[index].Object);

            m_UIMain.TargetOne(index, node, m_BattleDemo.Enemy[index].getTargetMark(), true, flag_target_element);
        }
    }


    // コマンド消費系

    private bool CheckCommandActionCost(int index, cCommandActionData data) {
        // Returns true only when the command is allowed and affordable for the samurai at index;
        // null data or a missing actor give false.
        bool ret = false;
        if (data == null) {
            return false;
        }

        cSamurai actor = m_Player.Deck.getSamuraiOnReserve(index);
        if (actor != null) {
            // A physical or magic ban fails the check before the debug and burst bypasses, so bans
            // still apply with free cost on.
            switch (data.AttackType) {
                case eAttackType.Physical:
                    if (actor.checkBattleStatusBanPhysical()) {
                        return false;
                    }
                    break;
                case eAttackType.Magic:
                    if (actor.checkBattleStatusBanMagic()) {
                        return false;
                    }
                    break;
            }

            if (m_UIMain.DebugCostFree == true) {
                return true;
            }

            // A burst actor passes without any cost check.
            if (actor.Burst == true) {
                //燃えていたら必殺は撃てます
                return true;
            }

            // The command must be in the actor's list and usable at that slot.
            int findex = actor.Data.getCommandActionIndex(data.ID);
            if (findex >= 0 && actor.checkCommandActionUsable(findex) == true) {
                ret = true;
            }

            // 先頭のサムライが無理で末尾のサムライが出来る場合
            if (ret == false && index == 5) {
                // Only index 5 retries, with index 4; since 4 is not 5 the recursion stops after
                // one step.
                return CheckCommandActionCost(index - 1, data);
            }
        }

        return ret;
    }

    /// <summary>
    /// Spends a samurai command's cost; playerCommandSelect calls this only after a target is
    /// confirmed.
    /// </summary>
    private void UseCommandActionCost(int index, cCommandActionData data) {
        cSamurai actor = m_Player.Deck.getSamuraiOnReserve(index);
        if (actor != null) {
            // Debug free cost and burst both skip spending entirely.
            if (m_UIMain.DebugCostFree == true) {
                return;
            }

            if (actor.Burst == true) {
                //燃えていたら必殺は撃てます
                return;
            }

            // Nothing is spent when the command's MP is zero or the calculator exempts chakra.
            if (data.MP > 0 && m_BattleCalc.ExemptChakra == false) {
                int findex = actor.Data.getCommandActionIndex(data.ID);
                if (findex >= 0) {
                    // The amount taken is the actor's own cost for that slot, not data.MP; HP is
                    // paid when FlagHP is set and MP otherwise, and only MP use sets useChakra.
                    int use_value = actor.getCommandMp(findex);
                    if (data.FlagHP) {
                        actor.HP -= use_value;
                    }
                    else {
                        actor.MP -= use_value;
                        if (m_FieldData != null) {
                            m_FieldData.useChakra = true;
                        }
                    }

                    // Records one use of this command slot each time the cost is actually paid.
                    actor.countUseSamuraiCommand(findex);

                    if (m_UIMain != null) {
                        m_UIMain.UpdateMPHP();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A missing kunoichi fails, debug free passes, and a zero-MP command always passes.
    /// </summary>
    private bool CheckKunoichiCommandCost(cKunoichiCommandData data) {
        cKunoichi actor = m_Player.Kunoichi;

        if (actor != null) {
            if (m_UIMain.DebugCostFree == true) {
                return true;
            }

            if (data.MP > 0) {
                int findex = actor.getCommandIndex(data);
                if (findex == -1) {
                    return false;
                }

                // Enough MP means at least the cost; MP 20 against cost 20 passes.
                if (actor.MP >= data.MP) {
                    return true;
                }

                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes data.MP directly without checking that MP is enough; CheckKunoichiCommandCost is the
    /// check for that.
    /// </summary>
    private void UseKunoichiCommandCost(cKunoichiCommandData data) {
        cKunoichi actor = m_Player.Kunoichi;

        if (actor != null) {
            if (m_UIMain.DebugCostFree == true) {
                return;
            }

            if (data.MP > 0) {
                int findex = actor.getCommandIndex(data);
                if (findex == -1) {
                    return;
                }

                // Only positive costs for commands the kunoichi has are taken, and paying one sets
                // useChakra.
                actor.MP -= data.MP;
                if (m_FieldData != null) {
                    m_FieldData.useChakra = true;
                }
            }
        }
    }

    public void ResetActorPositionAll(bool showReset = true) {
        m_BattleDemo.ResetActorPositionAll(showReset);
    }

    public void KunoichiAttackInstructionEnd() {
        m_BattleDemo.KunoichiAttackInstructionEnd();
    }

    //-------------------------------------------------------------------------------
    /*!
     * バトルデモの再生を中断する
     * @param   eInterruptBattleDemoPlayMode    BattleDemoにて再生中の演出を中断するモード
     */
    public void InterruptDemoPlay(string demoName, eInterruptBattleDemoPlayMode mode) {
        m_BattleDemo.InterruptDemoPlay(demoName, mode);
    }

    /// <summary>
    /// Only enemy status panels are affected.
    /// </summary>
    private void DisplayStatus(bool flag) {
        DisplayEnemyStatus(flag);
    }
    //---------------------------------------------------------
    private void DisplayEnemyStatus(bool flag) {
        // Panels are handled for all five slots, whether or not an enemy is there.
        for (int index = 0; index < 5; index++) {
            if (m_BattleDemo.Enemy[index] != null) {
                cPrefabControllerBattleUIEnemyStatus ctrl = m_UIMain.GetEnemyStatus(index);
                cEnemy enemy = m_BattleCalc.Enemy[index];

                // A missing or dead enemy always has its panel hidden, even when flag asks to
                // show.
                if (enemy == null) {
                    ctrl.Hide();
                    continue;
                }

                if (enemy.IsDead) {
                    ctrl.Hide();
                    continue;
                }

                if (flag) {
                    ctrl.Show();

                    // The battle status icons are hidden when the enemy currently has no battle
                    // status.
                    if (ctrl.ExistEnemyBattleStatus() != true) {
                        ctrl.HideBattleStatusIcon();
                    }
                }
                else {
                    ctrl.Hide();
                }
            }
            else {
                // Without a demo actor, the panel is hidden when one exists.
                cPrefabControllerBattleUIEnemyStatus ctrl = m_UIMain.GetEnemyStatus(index);

                if (ctrl != null) {
                    ctrl.Hide();
                }
            }
        }
    }
    //---------------------------------------------------------
    //ターゲットをつけるマーカーのバトルポイントを存在する位置にハードコードで置く
    //カメラによるLOD対象であり、カメラが移動して低頻度モードになっても敵が動くの見えちゃう
    private void setTargetBattlePointPosition() {
        // The first five rows go to player nodes and the remaining three to enemy nodes.
        float[,] targetPos = {
                {-2.8f, 0.2f, -6.35f},
                {-1.5f, 0.2f, -5.29f},
                { 0.0f, 0.2f, -4.55f},
                { 1.62f, 0.2f, -4.5f},
                { 3.16f, 0.2f, -4.75f},
                { 0.0f, 0.2f, 4.0f},
                {-2.8f, 0.2f, 4.0f},
                { 2.8f, 0.2f, 4.8f }
            };

        for (int i = 0; i < targetPos.GetLength(0); i++) {
            cMbBattlePointNode node = null;
            if (i < 5) {
                node = m_BattlePoint.GetTargetNode("Player/Samurai" + i);
            }
            else {
                // Rows past five map back to enemy node numbers from 0; row 6 sets
                // "Enemy0/Samurai1".
                int index = i - 5;
                node = m_BattlePoint.GetTargetNode("Enemy0/Samurai" + index);
            }
            node.transform.position = new Vector3(targetPos[i, 0], targetPos[i, 1], targetPos[i, 2]);
        }
    }
    //---------------------------------------------------------
    private void resetBattlePointPosition() {
        // actor の近くに移動させたので、デフォルト位置に戻す
        ResetActorPositionAll();
    }
    //---------------------------------------------------------
    // cClient.nextAction() で使用
    private void changeTargetCamera(bool enemy, bool use_calc = true, eActorSide side = eActorSide.Player) {
        // With use_calc set, the side argument is replaced by the calculator's actor side, so side
        // only matters when use_calc is false.
        if (use_calc == true) {
            side = m_BattleCalc.ActorSide;
        }

        // Enemy targets: a player actor gets an actor camera only when ActorIndex is non-negative,
        // then enemy panels are shown.
        if (enemy) {
            if (side == eActorSide.Player) {
                if (m_BattleCalc.ActorIndex >= 0) {
                    m_BattleCamera.moveGlobalCameraToActorSamuraiEntire(m_BattleCalc.ActorIndex);
                }
            }
            else {
                // For an enemy actor the camera frames the target side, and FirstAction is cleared
                // only when use_calc is set.
                m_BattleCamera.moveGlobalCameraToTargetSamuraiEntire(0.375f, 0.0f);

                if (use_calc == true) {
                    m_BattleCalc.FirstAction = false;
                }
            }
            DisplayEnemyStatus(true);
            hidePlayerSideOthers();
        }
        else {
            // Party targets: the overview camera is used and enemy panels are hidden.
            m_BattleCamera.moveGlobalCameraToEntire(11);

            if (use_calc == true) {
                // 飛ばしたのでカメラ移動後にここが呼ばれるrun状態でない＝true
                m_BattleCalc.FirstAction = false;
            }

            DisplayEnemyStatus(false);
            showPlayerSideAll();
        }
    }
    //---------------------------------------------------------
    private bool changeSamuraiMyselfCamera(int actor_index, bool is_hide_chara = true) {
        // Returns true only when the acting samurai's object is loaded, which lets the caller
        // clear FirstAction.
        bool result = false;

        float radius_offset = 0.0f;
        int samu_index = actor_index;

        if (m_BattleDemo.Samurai[samu_index].Object == null) {
            radius_offset = 0.0f;
        }
        else {
            // The camera radius grows with the character's scale; scale 1.2 gives an offset of
            // 1.2, and an unloaded object uses 0.
            float char_scale = m_BattleDemo.Samurai[samu_index].GetScale();
            radius_offset = char_scale * 1.0f;

            // 移動させられる
            result = true;
        }

        // The camera is moved even when the object is not loaded.
        m_BattleCamera.moveGlobalCameraToActorSamuraiEntire(actor_index, 0.375f, radius_offset);

        if (is_hide_chara) {
            // 味方の通常のサムライの方向以外を隠す
            hidePlayerSideOthers();
        }
        return result;
    }

    //-------------------------------------------------------------------------------
    /*!
     * リタイアチェック
     */
    private IEnumerator CheckParty() {

        // Builds the quest menu and waits until both its creation coroutine and its initialization
        // finish before running it.
        var ui = new cPrefabControllerCommonUIQuestMenu(this, m_isTower);
        yield return cGameManager.StartCoroutine(ui.Create());
        while (ui.IsInitialize == false) { yield return null; }

        // 実行する
        yield return cGameManager.StartCoroutine(ui.Execute(null));

        // m_Retire is what UpdateContinue reads to give up the battle.
        m_Retire = ui.Retire;

        // The menu is destroyed once its result has been copied out.
        ui.Destroy();
        ui = null;
    }

    private IEnumerator CheckTrun() {
        // Runs the turn menu and finishes when it does.
        yield return cGameManager.StartCoroutine(m_UIMain.showTurnMenu());
    }

    //-------------------------------------------------------------------------------
    private void initializeSamuraiStatus() {
        // Clears battle-only effects and the Getaway flag on each of the five deck slots, skipping
        // empty ones.
        if (m_Player != null) {
            cDeck deck = m_Player.Deck;

            for (int index = 0; index < 5; index++) {
                cSamurai sam = deck.getSamurai(index);
                if (sam == null) {
                    continue;
                }

                // バトル中に適用された効果を解除する
                sam.ClearBattleStatus();

                // 撤退フラグもここでクリアしておく。
                sam.Getaway = false;
            }
        }
    }

    /// <summary>
    /// Sets at most one of the five icons per enemy, choosing in the order reflect, absorb, weak,
    /// resist, invalid.
    /// </summary>
    void setEnemyWeak(eElement element) {
        for (int index = 0; index < 5; index++) {
            if (m_BattleCalc.Enemy[index] != null) {
                // The resistance value is what separates resist from invalid below.
                int value = m_BattleCalc.Enemy[index].getResistElement(element);
                bool flag_weak = m_BattleCalc.Enemy[index].checkWeakElement(element);
                // Resist means a value between 0 and 100 exclusive; 50 with no other flag shows
                // resist, while 0 or less shows nothing.
                bool flag_resist = !(value < 100 && value > 0) ? false : true;
                bool flag_absorption = m_BattleCalc.Enemy[index].checkAbsorptionElement(element);
                // A value of 100 or more is invalid, but only if none of the flags before it
                // apply.
                bool flag_invalid = value >= 100;
                bool flag_reflex = m_BattleCalc.Enemy[index].checkReflexElement(element);

                bool weak = false;
                bool invaild = false;
                bool resist = false;
                bool absorb = false;
                bool reflection = false;

                if (flag_reflex) { // 反射
                    reflection = true;
                }
                else if (flag_absorption) { // 属性吸収
                    absorb = true;
                }
                else if (flag_weak == true) {
                    weak = true;
                }
                else if (flag_resist == true) {
                    resist = true;
                }
                else if (flag_invalid == true) {
                    invaild = true;
                }

                // All five setters are called, so a previous icon is always overwritten; slots
                // with no enemy are left as they were.
                m_UIMain.GetEnemyStatus(index).SetWeak(weak);
                m_UIMain.GetEnemyStatus(index).SetInvailed(invaild);
                m_UIMain.GetEnemyStatus(index).SetResist(resist);
                m_UIMain.GetEnemyStatus(index).SetAbsorb(absorb);
                m_UIMain.GetEnemyStatus(index).SetReflection(reflection);
            }
        }
    }

    /// <summary>
    /// Clears every weakness icon on each panel that exists.
    /// </summary>
    void hideEnemyWeak() {
        for (int index = 0; index < 5; index++) {
            cPrefabControllerBattleUIEnemyStatus ctrl = m_UIMain.GetEnemyStatus(index);
            if (ctrl == null) {
                continue;
            }

            ctrl.SetWeak(false);
            ctrl.SetInvailed(false);
            ctrl.SetResist(false);
            ctrl.SetAbsorb(false);
            ctrl.SetReflection(false);
        }
    }
    //---------------------------------------------------------
    void resetFlexWaitTime() {
        // Resetting gives a full 1.0 second with the countdown off; clearing sets 0 with it off.
        m_FlexWaitTimeFlag = false;
        m_FlexWaitTime = 1.0f;
    }
    void updateFlexWaitTime() {
        // Counts down only while m_FlexWaitTimeFlag is set, and clears itself once the time
        // reaches zero.
        if (m_FlexWaitTimeFlag) {
            m_FlexWaitTime -= Time.deltaTime;
            if (m_FlexWaitTime <= 0.0f) {
                clearFlexWaitTime();
            }
        }
    }
    void clearFlexWaitTime() {
        m_FlexWaitTimeFlag = false;
        m_FlexWaitTime = 0.0f;
    }

    //---------------------------------------------------------
    //敵全体がサムライのボーンを指定したダミーオブジェクトに視線を向ける
    void lookatTargetAllEnemy(int samurai_index) {
        GameObject dummy_object;
        // An index outside the demo's samurai array is logged and falls back to look-at dummy 2.
        if (samurai_index < 0 || BattleDemo.Samurai.Length <= samurai_index) {
            Samurai.Debug.Log(eTTY.Battle, "samurai_index = " + samurai_index);
            dummy_object = m_LookatDummyObject[2];
        }
        else {
            dummy_object = m_LookatDummyObject[samurai_index];
        }
        // Every enemy actor present looks at the same dummy.
        foreach (cMbActorControllerCommonEnemy enemy in BattleDemo.Enemy) {
            if (enemy != null) {
                enemy.LookAtCharacter(null, dummy_object);
            }
        }
    }
    //敵全体の視線割り込みを解除する
    void disableLookatTargetAllEnemy() {
        // Passing null for both arguments removes the look-at on each enemy.
        foreach (cMbActorControllerCommonEnemy enemy in BattleDemo.Enemy) {
            if (enemy != null) {
                enemy.LookAtCharacter(null, null);
            }
        }
    }
    //---------------------------------------------------------
    //サムライのボーンを特定しダミーオブジェクトを作り、その座標に合わせる
    GameObject createLookatDummyObject(cMbBattlePointNode node, cMbActorControllerCommonSamurai actor) {
        // node is only tested for null; a null node returns no dummy object.
        if (node != null) {
            GameObject dummy_object = new GameObject();
            dummy_object.name = "LookatDummyObject_" + actor.name;

            //もし頭のボーンの原点が見つかれば、その座標に合わせる
            GameObject head_object = actor.SearchObjectFromName("Bip001 Head");
            // The dummy takes the head bone's world position when that bone exists.
            if (head_object != null) {
                dummy_object.transform.position = head_object.transform.position;
            }
            //見つからなければターゲットマーカーの設置位置＞真正面になるようY座標をLOOKAT_POS_HEIGHTにしておく
            else {
                // Without the head bone only the local Y is set, leaving X and Z at the new
                // object's defaults.
                Vector3 pos = dummy_object.transform.localPosition;
                pos.y = LOOKAT_POS_HEIGHT;
                dummy_object.transform.localPosition = pos;
            }
            //サムライ集合より後で読み込まれる(靴が読み込まれてから)ので親ノードを設定せずにシーンに設置しておく(親ノードの生存チェックで削除されてしまう為)
            return dummy_object;
        }
        return null;
    }
    //---------------------------------------------------------
    //ターゲットを選ぶとき、敵以外は半透明で表示して味方のターゲットにつける
    void hidePlayerSideNotarget() {
        // Acts only when the current actor is on the enemy side, then shows the player side at
        // full alpha with -1 as the index argument.
        if (m_BattleCalc.ActorSide == eActorSide.Enemy) {//ターゲットが味方の場合
            m_BattleDemo.ShowPlayerSideActor(true, -1);
            m_BattleDemo.setAlphaPlayerSideActor(1.0f, -1);
        }
    }
    //まだ実行者が決まっていない場合はベースキャラのみ表示して
    //実行者が味方でターゲットが敵の場合、味方の実行者と突っ立っているサムライ集合を半透明で表示
    void hidePlayerSideOthers() {
        // Acts only when the current actor is a player; it too shows the player side at full
        // alpha, not faded.
        if (m_BattleCalc.ActorSide == eActorSide.Player) {
            m_BattleDemo.ShowPlayerSideActor(true, -1);
            m_BattleDemo.setAlphaPlayerSideActor(1.0f, -1);
        }
    }
    /// <summary>
    /// The two helpers below differ only in alpha: 1.0 here, 0.0 in hidePlayerSideAll.
    /// </summary>
    void showPlayerSideAll() {
        m_BattleDemo.ShowPlayerSideActor(true, -1);
        m_BattleDemo.setAlphaPlayerSideActor(1.0f, -1);
    }
    void hidePlayerSideAll() {
        m_BattleDemo.ShowPlayerSideActor(true, -1);
        m_BattleDemo.setAlphaPlayerSideActor(0.0f, -1);
    }

    //現在の行動者から次の行動者を決める
    public void reSelectActor() {
        // FirstAction and the action parameters are cleared before the calculator selects again.
        m_BattleCalc.FirstAction = false;

        resetActionParam();

        // When no actor is selected, cursor, camera and look-at are all left unchanged.
        if (m_BattleCalc.selectActor(true)) {
            // A player actor gets the order cursor, an actor camera and every enemy looking at it;
            // an enemy actor hides the cursor.
            if (m_BattleCalc.ActorSide == eActorSide.Player) {
                m_UIMain.ShowOrderCursor(true);
                m_BattleCamera.moveGlobalCameraToActorSamuraiEntire(m_BattleCalc.ActorIndex);
                lookatTargetAllEnemy(m_BattleCalc.ActorIndex);
            }
            else {
                m_UIMain.ShowOrderCursor(false);
            }
        }
    }
    //-------------------------------------------------------------------------------
    private IEnumerator preloadAllAttackCutIn(bool prepre = false) {
        // The flag stops a second preload from starting while one runs; such a call ends at once
        // without loading.
        if (m_isMovingLoad == true) {
            yield break;
        }
        m_isMovingLoad = true;

        cKunoichi kunoichi = m_Player.Kunoichi;
        int lead;
        // lead is the deck index used to pick the demo samurai passed with the list.
        ArrayList array = m_Player.Deck.getSamuraiListEnableAllAttack(out lead);

        // The prepre variant runs the earlier preload and does not pass the kunoichi.
        if (prepre) {
            yield return cGameManager.StartCoroutine(m_UIMain.PrePreloadAllAttackCutIn(array, BattleDemo.Samurai[lead]));
        }
        else {
            yield return cGameManager.StartCoroutine(m_UIMain.PreloadAllAttackCutIn(kunoichi, array, BattleDemo.Samurai[lead]));
        }

        // Cleared only after the preload coroutine has finished.
        m_isMovingLoad = false;
    }

    //---------------------------------------------------------
    // ■かたちえカットインコール
    private void startAllAttackCutIn() {
        // Sets up the kunoichi cut-in parameters before raising m_AllAttackCutIn.
        Samurai.Debug.Log(eTTY.Battle, "startAllAttackCutIn");

        // パラメータ設定
        setKunoichiCutInParam();

        // 開始チェックを有効に
        m_AllAttackCutIn = true;
    }

    //---------------------------------------------------------
    private IEnumerator BindKusariEnemy() {
        // Collects the kusari joints found on enemies in slots 0 to 4.
        cMbActorKusariJoint jointRoot = null;
        cMbActorKusariJoint jointTip = null;
        int indexRoot = 0;
        int indexTip = 0;
        // A later enemy with the same joint type replaces an earlier one, so only the last root
        // and last tip are kept.
        for (int i = 0; i < 5; i++) {
            if (m_BattleDemo.Enemy[i] == null) {
                continue;
            }

            cMbActorKusariJoint searchKusariJointResult = m_BattleDemo.Enemy[i].searchKusariJoint();
            if (searchKusariJointResult != null) {
                if (searchKusariJointResult.JointType == cMbActorKusariJoint.eJointType.Root) {
                    jointRoot = searchKusariJointResult;
                    indexRoot = i;
                }
                else if (searchKusariJointResult.JointType == cMbActorKusariJoint.eJointType.Tip) {
                    jointTip = searchKusariJointResult;
                    indexTip = i;
                }
            }

        }

        // A chain is created only when both ends were found and their labels match.
        if (jointRoot != null && jointTip != null) {
            if (jointRoot.JointLabel == jointTip.JointLabel) {

                cAssetBundle kusari_ab = null;
                kusari_ab = ResourceManager.Load("Actor/Public/kusari/kusari");

                // Waits frame by frame for the bundle before instantiating from it.
                while (kusari_ab.IsLoading) { yield return null; }

                GameObject kusariObject = UnityEngine.Object.Instantiate(kusari_ab.Object) as GameObject;
                cMbActorKusari kusari = kusariObject.GetComponent<cMbActorKusari>();

                aMbActorControllerCommonBattle rootActor = m_BattleDemo.Enemy[indexRoot];
                aMbActorControllerCommonBattle tipActor = m_BattleDemo.Enemy[indexTip];
                // Binds the two joints and actors before each actor aligns its own joint to the
                // chain.
                kusari.BindJoint(jointRoot, jointTip, rootActor, tipActor);

                // Both actors refer to the same chain instance.
                rootActor.Kusari = kusari;
                rootActor.setupKusariJoint(); //位置合わせが必要なのでここで

                tipActor.Kusari = kusari;
                tipActor.setupKusariJoint(); //位置合わせが必要なのでここで


                // The bundle is unloaded once the chain is instantiated and set up.
                kusari_ab.Unload(false);
            }
        }
    }
    //-------------------------------------------------------------------------------
    /*!
     * バトルポイント
     */
    private string GetBattlePointPath() {
        // Picks the battle point prefab path for the current mode.
        switch (m_Mode) {
            case eMode.Multi:
                return "BattlePoint/BattlePointMulti";

            case eMode.PVPStandard:
                return "BattlePoint/BattlePointPvp";

            case eMode.Solo:
            // Solo and any mode not listed use the default battle point.
            default:
                return "BattlePoint/BattlePoint0a";
        }
    }

    //勝利演出のフェードアウトが待たれ終わったのでカットイン演出に移行する前に起動しアセットをpreleaseしてカットイン演出に備える
    private void setShowCutInMoveCameraParameters() {
        // Changes the action state and requests preloading of cut-in bundles before the calculator
        // computes the action.
        m_ActionState = eActionState.ShowCutInMoveCamera;

        // Enemy status panels and the team order are hidden after the action is calculated.
        m_PreloadCutInAssetBundles = true;
        m_BattleCalc.calcAction();
        DisplayStatus(false);
        UIMain.ShowTeamOrder(false);
    }

}

}

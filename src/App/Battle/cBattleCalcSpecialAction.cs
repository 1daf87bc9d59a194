/*
 * For one special command, builds up to two pending status effects, one per add-status slot of the
 * command data. For each effect it decides which party or enemy positions are targeted and which
 * of them are hit, then later applies the effects to the battle. The write-only properties hold
 * the decks, enemy array, side sizes, PvP flag and battle calculator, and the nested class reads
 * them directly. So they must be set before calcAction or calcActionPvp runs. m_SupportHitArray
 * carries the results from the calc step to the feedback step, and avoidAttackOverride can cancel
 * hits between those two steps.
 */
using System;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    /// <summary>
    /// 割算出来る特殊な効果の処理
    /// </summary>
    public class cBattleCalcSpecialAction
    {
        /// <summary>
        /// 加算付与命中判定を格納したリスト
        /// </summary>
        private ArrayList m_SupportHitArray = new ArrayList();
        /// <summary>
        /// SupportHitArrayプロパティ
        /// </summary>
        public ArrayList SupportHitArray { get { return m_SupportHitArray; } }
        /// <summary>
        /// バトル計算クラス
        /// </summary>
        private cBattleCalc m_BattleCalc;
        /// <summary>
        /// Pvpかどうか
        /// </summary>
        private bool m_isPvp;
        /// <summary>
        /// 侍側の部隊
        /// </summary>
        private cDeck m_SamuraiDeck;
        /// <summary>
        /// 敵側の部隊
        /// </summary>
        private cEnemy[] m_Enemy;
        /// <summary>
        /// PVPの侍側の部隊
        /// </summary>
        private cPvpDeck m_PvpSamuraiDeck;
        /// <summary>
        /// PVPの敵側の部隊
        /// </summary>
        private cPvpDeck m_PvpRivalDeck;
        /// <summary>
        /// 侍の最大数
        /// </summary>
        private int m_SamuraiMax;
        /// <summary>
        /// 敵の最大数
        /// </summary>
        private int m_EnemyMax;
        /// <summary>
        /// BattleCalcプロパティ
        /// </summary>
        public cBattleCalc BattleCalc { set { m_BattleCalc = value; } }
        /// <summary>
        /// isPvp
        /// </summary>
        public bool isPvp { set { m_isPvp = value; } }
        /// <summary>
        /// SamuraiDeck
        /// </summary>
        public cDeck SamuraiDeck { set { m_SamuraiDeck = value; } }
        /// <summary>
        /// Enemy
        /// </summary>
        public cEnemy[] Enemy { set { m_Enemy = value; } }
        /// <summary>
        /// PvpSamuraiDeck
        /// </summary>
        public cPvpDeck PvpSamuraiDeck { set { m_PvpSamuraiDeck = value; } }
        /// <summary>
        /// PvpRivalDeck
        /// </summary>
        public cPvpDeck PvpRivalDeck { set { m_PvpRivalDeck = value; } }
        /// <summary>
        /// SamuraiMax
        /// </summary>
        public int SamuraiMax { set { m_SamuraiMax = value; } }
        /// <summary>
        /// EnemyMax
        /// </summary>
        public int EnemyMax { set { m_EnemyMax = value; } }
        /// <summary>
        /// 計算
        /// </summary>
        public void calcAction(cSpecialCommandActionData sd, eAttackRange range, string name, int actorIndex, int targetIndex, int level, cBattleCalc bc)
        {
            // Results from the previous action are discarded so each call starts from an empty
            // list.
            m_SupportHitArray.Clear();

            // Slots 0 and 1 are the only add-status slots read. A slot whose status is None is
            // skipped, so the list ends up holding zero, one or two entries.
            for (int i = 0; i < 2; ++i)
            {
                eBattleStatus effect = sd.getAddStatus(i);
                if (effect == eBattleStatus.None)
                {
                    continue;
                }
                // The slot index is appended to the name, so a name "X" yields "X0" and "X1". The
                // constructor runs the hit checks at once, using the parent's deck and enemy
                // fields.
                cSupportHitSpecial support = new cSupportHitSpecial(this, sd, i, name + i.ToString(), range, actorIndex, targetIndex, level, bc);
                m_SupportHitArray.Add(support);
            }
        }

        //　PVP用の追加
        public void calcActionPvp(cSpecialCommandActionData sd, eActorSide actorSide, eAttackRange range, string name, int actorIndex, int targetIndex, int level, cPvpActionQueue queue)
        {
            // This is the PvP counterpart of calcAction. It takes the acting side and the action
            // queue instead of the battle calculator, and clears the list first for the same
            // reason.
            m_SupportHitArray.Clear();

            for (int i = 0; i < 2; ++i)
            {
                eBattleStatus effect = sd.getAddStatus(i);
                if (effect == eBattleStatus.None)
                {
                    continue;
                }
                // Ranges in this constructor are resolved relative to actorSide rather than fixed
                // to the player party.
                cSupportHitSpecial support = new cSupportHitSpecial(this, sd, i, name + i.ToString(), range, actorSide, actorIndex, targetIndex, level, queue);
                m_SupportHitArray.Add(support);
            }
        }
        /// <summary>
        /// フィードバック
        /// </summary>
        public void actionFeedback(int actorIndex)
        {
            // i counts only non-null entries and is passed on as the slot number in each status
            // name. calcAction never adds null, so i equals the list position.
            int i = 0;
            foreach (cSupportHitSpecial support in m_SupportHitArray)
            {
                if (support == null)
                {
                    continue;
                }

                support.feedback(i, actorIndex);
                ++i;
            }

            // Clearing after applying keeps the same effects from being applied a second time by a
            // later call.
            m_SupportHitArray.Clear();
        }

        public void actionFeedbackPvp(eActorSide actorSide, int actorIndex)
        {
            // Unlike actionFeedback, this method leaves the list in place; the next calcActionPvp
            // empties it.
            int i = 0;
            foreach (cSupportHitSpecial support in m_SupportHitArray)
            {
                if (support == null)
                {
                    continue;
                }

                support.feedbackPvp(i, actorSide, actorIndex);
                ++i;
            }
        }

        //強制で回避上書き(ヘルファイヤ用)
        public void avoidAttackOverride(eActorSide targetSide, cSamurai samurai)
        {
            // This overload looks in the PvP deck of the given side for the samurai by reference.
            // It then clears that one position's hit in every entry aimed at that side.
            bool playerSide = targetSide == eActorSide.Player;
            cPvpDeck targetDeck = playerSide ? m_PvpSamuraiDeck : m_PvpRivalDeck;
            int targetIndex = -1;
            // Only positions 0 to 3 are searched, although Hit has 5 slots.
            for (int i = 0; i < 4; ++i)
            {
                if (samurai == targetDeck.getSamurai(i))
                {
                    targetIndex = i;
                    break;
                }
            }
            // A samurai not found in the deck leaves every entry unchanged.
            if (targetIndex == -1)
                return;

            foreach (cSupportHitSpecial support in m_SupportHitArray)
            {
                if (support == null)
                {
                    continue;
                }

                // Entries aimed at the other side keep their hits. This only has an effect between
                // calcActionPvp and actionFeedbackPvp.
                if (playerSide != support.IsPlayerSide)
                    continue;

                support.Hit[targetIndex] = false;
            }
        }
        /// <summary>
        /// This overload clears every hit of every entry aimed at the given side, so feedback
        /// applies nothing to that side for this action.
        /// </summary>
        public void avoidAttackOverride(eActorSide targetSide)
        {
            bool playerSide = targetSide == eActorSide.Player;
            foreach (cSupportHitSpecial support in m_SupportHitArray)
            {
                if (support == null)
                {
                    continue;
                }

                if (playerSide != support.IsPlayerSide)
                    continue;

                for (int i = 0; i < support.Hit.Length; ++i)
                {
                    support.Hit[i] = false;
                }
            }
        }

        /// <summary>
        /// 命中判定等を行うクラス
        /// </summary>
        public class cSupportHitSpecial
        {
            /// <summary>
            /// 親のクラス
            /// </summary>
            public cBattleCalcSpecialAction Parent;
            /// <summary>
            /// ステータス
            /// </summary>
            public cBattleStatus Status;
            /// <summary>
            /// プレイヤー側かどうか
            /// </summary>
            public bool IsPlayerSide;
            /// <summary>
            /// 命中判定
            /// </summary>
            public bool[] Hit = new bool[5];
            /// <summary>
            /// 付与対象
            /// </summary>
            public bool[] Target = new bool[5];

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public cSupportHitSpecial(cBattleCalcSpecialAction parent, cSpecialCommandActionData sd, int index, string name, eAttackRange range, int actorIndex, int targetIndex, int level, cBattleCalc bc)
            {
                // Status is built from the slot's effect, its level-scaled ST parameter, its turn
                // count and the suffixed name. The slot's own range then picks which positions get
                // a hit check. A target left unchecked keeps Target false and is ignored by
                // feedback.
                Parent = parent;
                eBattleStatus effect = sd.getAddStatus(index);
                int param = getAddStatusSTParam(sd, level, index);
                Status = new cBattleStatus(effect, param, sd.getAddStatusSTTurn(index), name);

                eCommandStatusRate rate = sd.getAddStatusRate(index);

                // The single-target slot ranges only run when the command's own range matches. For
                // example, a PartySingle slot on an EnemySingle command checks nothing and applies
                // nothing, but IsPlayerSide is still set.
                switch (sd.getAddStatusRange(index))
                {
                    case eAttackRange.PartySingle:
                        if (range == eAttackRange.PartySingle || range == eAttackRange.Myself)
                        {
                            int begin = targetIndex;
                            int end = begin + 1;
                            checkHitSamurai(begin, end, rate);
                        }
                        IsPlayerSide = true;
                        break;

                    case eAttackRange.PartyAll:
                        // Every party position from 0 to m_SamuraiMax - 1 is checked.
                        checkHitSamurai(0, parent.m_SamuraiMax, rate);
                        IsPlayerSide = true;
                        break;

                    case eAttackRange.Myself:
                        // Myself checks the acting samurai's position, not targetIndex.
                        int begin1 = actorIndex;
                        int end1 = begin1 + 1;
                        checkHitSamurai(begin1, end1, rate);
                        IsPlayerSide = true;
                        break;

                    case eAttackRange.EnemySingle:
                        if (range == eAttackRange.EnemySingle)
                        {
                            int begin = targetIndex;
                            int end = begin + 1;
                            // Enemy checks get getAddStatusParam as the accuracy parameter, not
                            // the ST parameter stored in Status. They also get bc so the main
                            // attack's hit results can be consulted.
                            checkHitEnemy(begin, end, rate, actorIndex, sd.getAddStatusParam(index, level), bc);
                        }
                        IsPlayerSide = false;
                        break;

                    case eAttackRange.EnemyAll:
                        checkHitEnemy(0, parent.m_EnemyMax, rate, actorIndex, sd.getAddStatusParam(index, level), bc);
                        IsPlayerSide = false;
                        break;
                }
            }

            // pvp用
            public cSupportHitSpecial(cBattleCalcSpecialAction parent, cSpecialCommandActionData sd, int index, string name, eAttackRange range, eActorSide actorSide, int actorIndex, int targetIndex, int level, cPvpActionQueue queue)
            {
                Parent = parent;
                eBattleStatus effect = sd.getAddStatus(index);
                int param = getAddStatusSTParam(sd, level, index);
                Status = new cBattleStatus(effect, param, sd.getAddStatusSTTurn(index), name);

                // In PvP, "party" means the actor's side and "enemy" means the opposite side.
                // targetSide is that opposite side.
                bool playerSide = actorSide == eActorSide.Player;
                eActorSide targetSide = actorSide == eActorSide.Player ? eActorSide.Enemy : eActorSide.Player;

                eCommandStatusRate rate = sd.getAddStatusRate(index);

                switch (sd.getAddStatusRange(index))
                {
                    case eAttackRange.PartySingle:
                        if (range == eAttackRange.PartySingle || range == eAttackRange.Myself)
                        {
                            int begin = targetIndex;
                            int end = begin + 1;
                            // Passing actorSide as both the actor and the target side marks this
                            // as an own-side check, which checkHitSamuraiPvp forces to a hit. The
                            // ST parameter is also used as the accuracy parameter here.
                            checkHitSamuraiPvp(begin, end, rate, actorIndex, param, actorSide, actorSide, queue);
                        }
                        IsPlayerSide = playerSide;
                        break;

                    case eAttackRange.PartyAll:
                        // The bound is the size of the actor's own side: m_SamuraiMax when the
                        // player acts, m_EnemyMax otherwise.
                        checkHitSamuraiPvp(0, (playerSide) ? parent.m_SamuraiMax : parent.m_EnemyMax, rate, actorIndex, param, actorSide, actorSide, queue);
                        IsPlayerSide = playerSide;
                        break;

                    case eAttackRange.Myself:
                        int begin1 = actorIndex;
                        int end1 = begin1 + 1;
                        checkHitSamuraiPvp(begin1, end1, rate, actorIndex, param, actorSide, actorSide, queue);
                        IsPlayerSide = playerSide;
                        break;

                    case eAttackRange.EnemySingle:
                        if (range == eAttackRange.EnemySingle)
                        {
                            int begin = targetIndex;
                            int end = begin + 1;
                            // Here the target deck is the opposite side, so guard and accuracy
                            // checks apply.
                            checkHitSamuraiPvp(begin, end, rate, actorIndex, param, actorSide, targetSide, queue);//パラメータにtargetを渡す
                        }
                        IsPlayerSide = !playerSide;
                        break;

                    case eAttackRange.EnemyAll:
                        // The bound is the size of the side opposite the actor.
                        checkHitSamuraiPvp(0, (!playerSide) ? parent.m_SamuraiMax : parent.m_EnemyMax, rate, actorIndex, param, actorSide, targetSide, queue);
                        IsPlayerSide = !playerSide;
                        break;
                }
            }

            /// <summary>
            /// 侍の命中判定
            /// </summary>
            private void checkHitSamurai(int begin, int end, eCommandStatusRate rate)
            {
                // Positions from begin up to but not including end are checked. Null or dead
                // samurai keep Target false. In PvP the player PvP deck is read, otherwise the
                // reserve deck.
                for (int i = begin; i < end; ++i)
                {
                    cSamurai ss = Parent.m_isPvp ? Parent.m_PvpSamuraiDeck.getSamurai(i) : Parent.m_SamuraiDeck.getSamuraiOnReserve(i);
                    if (ss == null)
                    {
                        continue;
                    }
                    
                    // 死亡している場合は終了
                    if (ss.IsDead)
                    {
                        continue;
                    }

                    Target[i] = true;

                    // A Param rate always hits party members; only enemy checks use an accuracy
                    // formula.
                    if (rate == eCommandStatusRate.Param)
                    {
                        Hit[i] = true;
                    }
                    else
                    {
                        // Unity's float Random.Range includes both ends. Fix30 hits on a roll of
                        // 0.25 and misses on 0.31, and Fix100 always hits.
                        Hit[i] = UnityEngine.Random.Range(0.0f, 1.0f) <= getRateValue(rate);
                    }
                }
            }

            /// <summary>
            /// 敵の命中判定
            /// </summary>
            private void checkHitEnemy(int begin, int end, eCommandStatusRate rate, int actorIndex, int param, cBattleCalc bc)
            {
                // The checks run in this order. First, a non-support command whose main attack
                // missed this enemy makes the effect miss. Second, a Param rate hits if the enemy
                // has a direct-hit negative status, otherwise it compares the actor's MAtk with
                // the enemy's MDef. Third, a fixed rate is rolled. Guard is then applied last.
                for (int i = begin; i < end; ++i)
                {
                    int targetMDef;
                    cBattleActor bActor = null;
                    bool stun = false;
                    cEnemy enemy = Parent.m_Enemy[i];
                    if (enemy == null)
                    {
                        continue;
                    }
                    
                    // 死亡している場合は終了
                    if (enemy.IsDead)
                    {
                        continue;
                    }
                    
                    bool isDirectHitNegativeStatus = enemy.checkBattleStatusDirectHitNegativeStatus();

                    targetMDef = enemy.MDef;
                    bActor = enemy;
                    stun = enemy.Stun;

                    Target[i] = true;

                    // The status can only land where the main attack landed, unless the command
                    // itself is a support action.
                    if (cBattleCalcCommon.checkSupportAction(bc.CommandActionData) == false &&
                        bc.Hit[i] == false)
                    {
                        Hit[i] = false;
                    }
                    else if (rate == eCommandStatusRate.Param)
                    {
                        if (isDirectHitNegativeStatus)
                        {
                            Hit[i] = true;
                        }
                        else
                        {
                            // The actor is read from the non-PvP reserve deck by actorIndex.
                            cSamurai samurai = Parent.m_SamuraiDeck.getSamuraiOnReserve(actorIndex);
                            int sAtk = samurai.MAtk;
                            Hit[i] = cBattleCalcCommon.calcSupportAccuracy(sAtk, (int)targetMDef, param, stun);
                        }
                    }
                    else
                    {
                        Hit[i] = UnityEngine.Random.Range(0.0f, 1.0f) <= getRateValue(rate);
                    }

                    // Guard cancels even a forced hit, because this check comes after every
                    // branch.
                    if (bActor.IsGuard)
                        Hit[i] = false;
                }
            }

            // pvp用の変更、バトル計算クラス上での計算の場合だけMAtk
            // MDefに変更する(計算自体は全く一緒派ら)
            /// <summary>
            /// 侍の命中判定
            /// </summary>
            private void checkHitSamuraiPvp(int begin, int end, eCommandStatusRate rate, int actorIndex, int param, eActorSide actorSide, eActorSide targetSide, cPvpActionQueue queue)
            {
                for (int i = begin; i < end; ++i)
                {
                    int targetMDef;
                    bool isDirectHitNegativeStatus;
                    bool stun = false;
                    // The deck is chosen by targetSide, so the same loop serves own-side and
                    // opposite-side checks.
                    cSamurai sSamurai = targetSide == eActorSide.Player ? Parent.m_PvpSamuraiDeck.getSamurai(i) : Parent.m_PvpRivalDeck.getSamurai(i);
                    if (sSamurai == null)
                    {
                        continue;
                    }
                    
                    // 死亡している場合は終了
                    if (sSamurai.IsDead)
                    {
                        continue;
                    }
                    
                    isDirectHitNegativeStatus = sSamurai.checkBattleStatusDirectHitNegativeStatus();

                    targetMDef = sSamurai.MDef;
                    stun = sSamurai.Stun;

                    Target[i] = true;

                    // The condition list is chosen from queue.ActorSide alone, as the list of the
                    // side opposing the queue's actor. A recorded miss at position i forces a miss
                    // here.
                    cSamuraiActionCondition[] conditionList = queue.ActorSide == eActorSide.Player ? queue.RivalCondition : queue.PlayerCondition;
                    if (conditionList != null && conditionList[i] != null && !conditionList[i].Hit)
                    {
                        Hit[i] = false;
                    }
                    else if (rate == eCommandStatusRate.Param)
                    {
                        if (isDirectHitNegativeStatus)
                        {
                            Hit[i] = true;
                        }
                        else
                        {
                            //　発動側
                            cSamurai samurai = actorSide == eActorSide.Player ? Parent.m_PvpSamuraiDeck.getSamurai(actorIndex) : Parent.m_PvpRivalDeck.getSamurai(actorIndex);
                            int sAtk = (int)samurai.MAtk;
                            Hit[i] = cBattleCalcCommon.calcSupportAccuracy(sAtk, (int)targetMDef, param, stun);
                        }
                    }
                    else
                    {
                        Hit[i] = UnityEngine.Random.Range(0.0f, 1.0f) <= getRateValue(rate);
                    }

                    // An own-side target is forced to hit, overriding the condition list, the
                    // accuracy check and the roll. Opposite-side targets lose the hit only when
                    // guarding.
                    if (actorSide == targetSide)
                        Hit[i] = true;//自身はガード判定無し
                    else
                        if (sSamurai.IsGuard)
                            Hit[i] = false;
                }
            }
            
            /// <summary>
            /// 加算付与の値の取得
            /// </summary>
            public int getAddStatusSTParam(cSpecialCommandActionData sd, int level, int index)
            {
                // The value comes from the command data for this slot at the given level, with no
                // further change.
                int param = sd.getAddStatusSTParam(index, level);

                return param;
            }
            
            /// <summary>
            /// フィードバック
            /// </summary>
            public void feedback(int index, int actorIndex)
            {
                // The status name is a fixed prefix plus the slot number, so slot 1 ends in "_1".
                // Non-targets, missing members and members that have died since the calc step are
                // skipped.
                string name = "cBattleCalcSpecialAction.feedback_13333_" + index;
                if (IsPlayerSide)
                {
                    for (int i = 0; i < Parent.m_SamuraiMax; ++i)
                    {
                        if (!Target[i])
                        {
                            continue;
                        }

                        cSamurai ss = Parent.m_SamuraiDeck.getSamuraiOnReserve(i);
                        if (ss == null)
                        {
                            continue;
                        }

                        // 死亡している場合は終了
                        if (ss.IsDead)
                        {
                            continue;
                        }

                        if (Hit[i])
                        {
                            // One Status object is passed to every recipient, so Activated is
                            // reset before each call. It is true only when the recipient is the
                            // acting samurai.
                            if (i == actorIndex)
                            {
                                Status.Activated = true;
                            }
                            else
                            {
                                Status.Activated = false;
                            }

                            Parent.m_BattleCalc.addBattleStatusForSamurai(name, i, Status, true);
                        }
                        else
                        {
                            // A missed target still gets a no-hit effect, unlike in feedbackPvp.
                            Parent.m_BattleCalc.addBattleStatusEffectNoHitForSamurai(name, i, Status);
                        }
                    }
                }
                else
                {
                    // Enemy recipients never have Activated changed, so it keeps whatever value
                    // the last party-side use left on it.
                    for (int i = 0; i < Parent.m_EnemyMax; ++i)
                    {
                        if (!Target[i])
                        {
                            continue;
                        }

                        cEnemy enemy = Parent.m_Enemy[i];
                        if (enemy == null)
                            continue;
                        
                        // 死亡している場合は終了
                        if (enemy.IsDead)
                        {
                            continue;
                        }

                        if (Hit[i])
                        {
                            Parent.m_BattleCalc.addBattleStatusForEnemy(name, i, Status, true);
                        }
                        else
                        {
                            Parent.m_BattleCalc.addBattleStatusEffectNoHitForEnemy(name, i, Status);
                        }
                    }
                }
            }

            public void feedbackPvp(int index, eActorSide actorSide, int actorIndex)
            {
                // The status is added straight to each hit samurai with no name; misses produce
                // nothing.
                if (IsPlayerSide)
                {
                    for (int i = 0; i < Parent.m_SamuraiMax; ++i)//相手が実際にどれだけいるかは関係無い(判定付け行う前で構わない)
                    {
                        if (!Target[i])
                        {
                            continue;
                        }

                        cSamurai ss = Parent.m_PvpSamuraiDeck.getSamurai(i);
                        if (ss == null)
                        {
                            continue;
                        }

                        // 死亡している場合は終了
                        if (ss.IsDead)
                        {
                            continue;
                        }

                        if (Hit[i])
                        {
                            // Activated is true only for the actor's own position, and only when
                            // the player side acted.
                            if (actorSide == eActorSide.Player && i == actorIndex)
                            {
                                Status.Activated = true;
                            }
                            else
                            {
                                Status.Activated = false;
                            }

                            cBattleCalcCommon.AddBattleStatus(ss, Status);
                        }
                    }
                }
                else
                {
                    // The rival deck is bounded by m_EnemyMax, and Activated is true only when the
                    // enemy side acted and this is the actor.
                    for (int i = 0; i < Parent.m_EnemyMax; ++i)
                    {
                        if (!Target[i])
                        {
                            continue;
                        }

                        cSamurai ss = Parent.m_PvpRivalDeck.getSamurai(i);
                        if (ss == null)
                            continue;

                        // 死亡している場合は終了
                        if (ss.IsDead)
                        {
                            continue;
                        }

                        if (Hit[i])
                        {
                            if (actorSide == eActorSide.Enemy && i == actorIndex)
                            {
                                Status.Activated = true;
                            }
                            else
                            {
                                Status.Activated = false;
                            }

                            cBattleCalcCommon.AddBattleStatus(ss, Status);
                        }
                    }
                }

            }

            /// <summary>
            /// 数値の取得
            /// </summary>
            private float getRateValue(eCommandStatusRate rate)
            {
                // Fix10 to Fix100 map to 0.1 to 1.0. Param and any other value give 0.0, but
                // callers only reach this for non-Param rates.
                switch (rate)
                {
                    case eCommandStatusRate.Param:
                        break;
                    case eCommandStatusRate.Fix10:
                        return 0.1f;
                    case eCommandStatusRate.Fix20:
                        return 0.2f;
                    case eCommandStatusRate.Fix30:
                        return 0.3f;
                    case eCommandStatusRate.Fix40:
                        return 0.4f;
                    case eCommandStatusRate.Fix50:
                        return 0.5f;
                    case eCommandStatusRate.Fix60:
                        return 0.6f;
                    case eCommandStatusRate.Fix70:
                        return 0.7f;
                    case eCommandStatusRate.Fix80:
                        return 0.8f;
                    case eCommandStatusRate.Fix90:
                        return 0.9f;
                    case eCommandStatusRate.Fix100:
                        return 1.0f;
                }

                return 0.0f;
            }
        }
    }
}

/*
 * Decides which samurai skills fire during a PvP battle and applies their effects to the two
 * four-slot decks. The battle-start and turn-start passes scan all eight slots. The before-action
 * pass may pull a samurai forward in the turn order, and Calc handles one queued action for its
 * actor, its targets and their living teammates as supporters. Most paths use the same gate: skill
 * timing, a PvP filter, the ForAll filter, a 0–99 roll against the skill's ratio, then every term
 * through checkActivateSkillTerm. Passing skills are recorded on a cSamuraiActionCondition or as a
 * support entry on the queue. Feedback and FeedbackSupport then walk each skill and its Chain
 * links, running a one-shot effect or turning the skill into a battle status placed by range.
 */
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Battle
{
    /// <summary>
    /// Keeps no fields of its own. All state lives in the decks, in the action queue and its
    /// conditions, and in the skill tables reached through ParamManager. In every eight-slot loop
    /// and in the turn array, numbers 0–3 mean player slots 0–3 and 4–7 mean rival slots 0–3.
    /// </summary>
    public static class cBattleCalcPvpSamuraiSkill
    {
        #region ParamManager プロパティ

        /// <summary>
        /// Fetched from the game manager singleton on every access, so each skill, action or status
        /// lookup below goes through cGameManager.GetInstance() again.
        /// </summary>
        private static cGameParamManager ParamManager
        {
            get { return cGameManager.GetInstance().ParamManager; }
        }
        #endregion

        /// <summary>
        /// Resolves skills for one queued action at the given timing. It first takes the actor and
        /// its condition from the queue and builds index-aligned lists of targets and their
        /// conditions. The actor's skills fire and feed back onto the targets, then each target's
        /// skills fire with the actor as their target, and finally teammate support runs on both
        /// sides. Returns true only when some Feedback call created a battle status. Skills that
        /// end in a one-shot effect can still fire and change conditions while the result stays
        /// false.
        /// </summary>
        public static bool Calc(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, int turn)
        {
            if (queue == null)
            {
                return false;
            }

            cSamurai actor;
            cSamuraiActionCondition actorCondition;

            cPvpDeck actorDeck;

            // Both branches read the condition from queue.ActorCondition; only the deck differs.
            // Any ActorSide other than Player is treated as the rival side.
            if (queue.ActorSide == eActorSide.Player)
            {
                actorDeck = playerDeck;

                actor = actorDeck.getSamurai(queue.ActorIndex);
                actorCondition = queue.ActorCondition;
            }
            else
            {
                actorDeck = rivalDeck;

                actor = actorDeck.getSamurai(queue.ActorIndex);
                actorCondition = queue.ActorCondition;
            }

            if (actorDeck == null)
            {
                return false;
            }

            if (actor == null)
            {
                return false;
            }

            // A dead actor resolves nothing at all, support included, because the method returns
            // before CalcSupport is reached.
            if (actor.IsDead == true)
            {
                return false;
            }

            // ActorCondition must be set: the private Calc adds passing skills to it, and Feedback
            // reads its skill list.
            if (actorCondition == null)
            {
                return false;
            }

            // Each loop below adds a samurai and its condition together, so CalcTarget further
            // down can pair them by index.
            List<cSamurai> targetList = new List<cSamurai>();
            List<cSamuraiActionCondition> targetConditionList = new List<cSamuraiActionCondition>();

            cPvpDeck targetDeck = null;

            // Targets are gathered only for a single target (TargetIndex other than -1) or a
            // ForAll action. Otherwise both lists stay empty, targetDeck stays null, and only the
            // actor and its supporters are resolved.
            if ((queue.TargetIndex != -1) || (queue.ForAll))
            {
                // Any TargetSide other than Player reads the rival deck and RivalCondition,
                // mirroring the actor branch.
                if (queue.TargetSide == eActorSide.Player)
                {
                    targetDeck = playerDeck;

                    if (queue.ForAll == true)
                    {
                        // ForAll walks the four slots of the target deck, skipping empty slots but
                        // not dead samurai, so a fallen samurai can still be listed and have its
                        // own skills checked.
                        for (int i = 0; i < 4; ++i)
                        {
                            var samurai = targetDeck.getSamurai(i);
                            if (samurai == null)
                            {
                                continue;
                            }

                            targetList.Add(samurai);

                            var condition = queue.PlayerCondition[i];
                            if (condition == null)
                            {
                                // A slot with no stored condition gets a fresh one built from
                                // current HP. It lives only in the local list;
                                // queue.PlayerCondition is not updated, so skills recorded on it
                                // cannot be read back through the queue.
                                condition = new cSamuraiActionCondition(samurai.HP);
                            }
                            targetConditionList.Add(condition);
                        }
                    }
                    else
                    {
                        // TargetIndex indexes both the deck and the condition array, so it must
                        // lie in 0–3 on this path.
                        var target = targetDeck.getSamurai(queue.TargetIndex);

                        if (target != null)
                        {
                            targetList.Add(target);
                        }

                        // Reading the condition happens even when the target slot is empty. target
                        // is then null, and no fresh condition is built from it.
                        var targetCondition = queue.PlayerCondition[queue.TargetIndex];
                        if ((targetCondition == null) && (target != null))
                        {
                            targetCondition = new cSamuraiActionCondition(target.HP);
                        }
                        // When the slot is empty, a condition (possibly null) is appended with no
                        // samurai beside it. The loop below runs over targetList.Count, so that
                        // entry is never read.
                        targetConditionList.Add(targetCondition);
                    }
                }
                else
                {
                    // Same gathering as the player side, reading RivalCondition instead of
                    // PlayerCondition.
                    targetDeck = rivalDeck;

                    if (queue.ForAll == true)
                    {
                        for (int i = 0; i < 4; ++i)
                        {
                            var samurai = targetDeck.getSamurai(i);
                            if (samurai == null)
                            {
                                continue;
                            }

                            targetList.Add(samurai);

                            var condition = queue.RivalCondition[i];
                            if (condition == null)
                            {
                                condition = new cSamuraiActionCondition(samurai.HP);
                            }
                            targetConditionList.Add(condition);
                        }
                    }
                    else
                    {
                        var target = targetDeck.getSamurai(queue.TargetIndex);

                        if (target != null)
                        {
                            targetList.Add(target);
                        }

                        var targetCondition = queue.RivalCondition[queue.TargetIndex];
                        if ((targetCondition == null) && (target != null))
                        {
                            targetCondition = new cSamuraiActionCondition(target.HP);
                        }
                        targetConditionList.Add(targetCondition);
                    }
                }
            }

            // Stays false unless one of the Feedback calls below returns true, which requires a
            // battle status to have been created.
            bool result = false;

            // The actor's skills are checked first with isActor true. Its Feedback receives the
            // whole target list, so EnemySingle effects land on targetList[0] and EnemyAll effects
            // on every listed target. Any damage rollback or HP override the actor triggers
            // changes actorCondition here, before the targets are examined.
            if (CalcActor(actor, actorCondition, actorDeck, queue, timing, turn))
            {
                if (Feedback(actor, actorDeck, actorCondition, targetList, targetConditionList, queue))
                {
                    result = true;
                }
            }

            // Each target is checked after the actor's effects are in place, so statuses just
            // added to it are already on the samurai. A target's Feedback gets the actor as its
            // only enemy, so that target's enemy-range effects land on the actor, while the avoid
            // and under-damage overrides act on the target's own condition.
            for (int index = 0; index < targetList.Count; ++index)
            {
                if (CalcTarget(targetList[index], targetConditionList[index], targetDeck, queue, timing, turn))
                {
                    if (Feedback(targetList[index], targetDeck, targetConditionList[index], new List<cSamurai> { actor }, new List<cSamuraiActionCondition> { actorCondition }, queue))
                    {
                        result = true;
                    }
                }
            }

            // Support runs last, whether or not the actor or the targets fired anything.
            // CalcSupport queues at most one skill per supporter, and FeedbackSupport then applies
            // every entry on the queue's support list.
            if (CalcSupport(playerDeck, rivalDeck, queue, timing, turn))
            {
                if (FeedbackSupport(playerDeck, rivalDeck, queue))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs StartBattle skills for every samurai in both decks. All passing skills of one slot
        /// are gathered into a single new condition and applied with no target list. That condition
        /// is then stored in the queue's PlayerCondition or RivalCondition slot, replacing what was
        /// there. Returns true if any skill in any slot passed, whether or not Feedback created a
        /// status.
        /// </summary>
        public static bool CalcStartBattle(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, int turn)
        {
            bool result = false;

            eSkillTiming timing = eSkillTiming.StartBattle;

            // i runs 0–7: values 0–3 read player slots 0–3 and values 4–7 read rival slots 0–3.
            for (int i = 0; i < 8; ++i)
            {
                cPvpDeck deck;
                cSamurai samurai;
                if (i < 4)
                {
                    deck = playerDeck;
                    samurai = deck.getSamurai(i);
                }
                else
                {
                    deck = rivalDeck;
                    samurai = deck.getSamurai(i - 4);
                }

                if (samurai == null)
                {
                    continue;
                }

                if (samurai.checkEnableSkill(true) == false)
                {
                    continue;
                }

                cSamuraiActionCondition condition = null;

                // Unlike the private Calc, slots are not de-duplicated here, so the same skill in
                // slots 0 and 1 can be rolled and added twice.
                for (int j = 0; j < 3; ++j)
                {
                    eSamuraiSkill skill = samurai.getSamuraiSkill(j);
                    if (skill == eSamuraiSkill.None)
                    {
                        continue;
                    }

                    cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                    if (data == null)
                    {
                        continue;
                    }

                    if (data.Timing != timing)
                    {
                        continue;
                    }

                    if (checkUseForPvp(data) == false)
                    {
                        continue;
                    }

                    if (checkEnableForAll(data, queue) == false)
                    {
                        continue;
                    }

                    // Random.Range with int arguments returns 0–99. The skill passes when the roll
                    // is not above ratio, which is Ratio scaled by the samurai's rate and
                    // truncated. For example, Ratio 40 with rate 1.5 gives 60 and passes on rolls
                    // 0–60, 61 of the 100 values; a ratio of 99 or more always passes.
                    int random = UnityEngine.Random.Range(0, 100);
                    int ratio = (int)(data.Ratio * samurai.getBattleStatusSamuraiSkillRate());
                    if (random > ratio)
                    {
                        continue;
                    }

                    bool isOver = true;

                    // Every one of the TermMax terms must pass; the first failing term rejects the
                    // skill.
                    for (int k = 0; k < cBaseSamuraiSkillData.TermMax; ++k)
                    {
                        cBaseSamuraiSkillData.sTerm term = data.Term[k];
                        // A new condition is built from current HP for each term, so terms that
                        // read condition state see a fresh condition rather than the result of an
                        // earlier action. isActor is true, so action-using terms read
                        // queue.CommandAction as if this samurai were acting.
                        if (checkActivateSkillTerm(term, data, samurai, new cSamuraiActionCondition(samurai.HP), deck, queue, true, turn) == false)
                        {
                            isOver = false;
                            break;
                        }
                    }

                    if (isOver == false)
                    {
                        continue;
                    }

                    result = true;

                    // The condition is created only when the first skill passes, so a slot with no
                    // passing skill leaves its queue entry untouched.
                    if (condition == null)
                    {
                        condition = new cSamuraiActionCondition(samurai.HP);
                    }

                    condition.addSamuraiSkill(skill);
                }

                // Feedback runs before the condition is stored. With null target lists,
                // EnemySingle and EnemyAll statuses have nowhere to go, so only party-wide and
                // self statuses and one-shot effects take effect.
                if (condition != null)
                {
                    if (i < 4)
                    {
                        Feedback(samurai, deck, condition, null, null, queue);
                        queue.PlayerCondition[i] = condition;
                    }
                    else
                    {
                        Feedback(samurai, deck, condition, null, null, queue);
                        queue.RivalCondition[i - 4] = condition;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same scan as CalcStartBattle at StartTurn timing, but it stops after the first slot that
        /// gets any skill, so at most one samurai per call has turn-start skills applied. Player
        /// slots are scanned before rival slots, so a passing player samurai takes precedence over
        /// every rival. Nothing is returned, and callers cannot tell from this call whether a skill
        /// fired.
        /// </summary>
        public static void CalcStartTurn(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, int turn)
        {
            eSkillTiming timing = eSkillTiming.StartTurn;

            for (int i = 0; i < 8; ++i)
            {
                cPvpDeck deck;
                cSamurai samurai;
                if (i < 4)
                {
                    deck = playerDeck;
                    samurai = deck.getSamurai(i);
                }
                else
                {
                    deck = rivalDeck;
                    samurai = deck.getSamurai(i - 4);
                }

                if (samurai == null)
                {
                    continue;
                }

                if (samurai.checkEnableSkill(true) == false)
                {
                    continue;
                }

                cSamuraiActionCondition condition = null;

                for (int j = 0; j < 3; ++j)
                {
                    eSamuraiSkill skill = samurai.getSamuraiSkill(j);
                    if (skill == eSamuraiSkill.None)
                    {
                        continue;
                    }

                    cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                    if (data == null)
                    {
                        continue;
                    }

                    if (data.Timing != timing)
                    {
                        continue;
                    }

                    if (checkUseForPvp(data) == false)
                    {
                        continue;
                    }

                    if (checkEnableForAll(data, queue) == false)
                    {
                        continue;
                    }

                    // Same roll as in CalcStartBattle: passes when the 0–99 roll is at most the
                    // scaled, truncated ratio.
                    int random = UnityEngine.Random.Range(0, 100);
                    int ratio = (int)(data.Ratio * samurai.getBattleStatusSamuraiSkillRate());
                    if (random > ratio)
                    {
                        continue;
                    }

                    bool isOver = true;

                    for (int k = 0; k < cBaseSamuraiSkillData.TermMax; ++k)
                    {
                        cBaseSamuraiSkillData.sTerm term = data.Term[k];
                        if (checkActivateSkillTerm(term, data, samurai, new cSamuraiActionCondition(samurai.HP), deck, queue, true, turn) == false)
                        {
                            isOver = false;
                            break;
                        }
                    }

                    if (isOver == false)
                    {
                        continue;
                    }

                    if (condition == null)
                    {
                        condition = new cSamuraiActionCondition(samurai.HP);
                    }

                    condition.addSamuraiSkill(skill);
                }

                // Reaching here means this slot fired. The break below ends the outer slot loop,
                // so later slots are not even rolled this turn.
                if (condition != null)
                {
                    if (i < 4)
                    {
                        Feedback(samurai, deck, condition, null, null, queue);
                        queue.PlayerCondition[i] = condition;
                    }
                    else
                    {
                        Feedback(samurai, deck, condition, null, null, queue);
                        queue.RivalCondition[i - 4] = condition;
                    }

                    // 一つ発動してしまったらおしまい
                    break;
                }
            }
        }

        /// <summary>
        /// Looks for a StartAction skill with the QuickActionMyself effect on a samurai who has not
        /// yet acted this turn. The first one whose roll passes gets a new action queue carrying
        /// that skill on its ActorCondition. It is also moved in actorTurnArray to position
        /// actorTurn, so it acts next. Returns null when none fires. Skill terms and the ForAll
        /// filter are not checked on this path.
        /// </summary>
        public static cPvpActionQueue CalcBeforeAction(cPvpDeck playerDeck, cPvpDeck rivalDeck, int[] actorTurnArray, int actorTurn, int turn)
        {
            eSkillTiming timing = eSkillTiming.StartAction;

            for (int i = 0; i < 8; ++i)
            {
                cSamurai samurai;
                if (i < 4)
                {
                    samurai = playerDeck.getSamurai(i);
                }
                else
                {
                    samurai = rivalDeck.getSamurai(i - 4);
                }

                if (samurai == null)
                {
                    continue;
                }

                if (samurai.checkEnableSkill(true) == false)
                {
                    continue;
                }

                // actorTurnArray holds slot numbers 0–7 in acting order, and actorTurn is the
                // position now acting. A samurai at or before that position is skipped. A slot
                // missing from the array gives IndexOf -1, which is also skipped for any actorTurn
                // of 0 or more.
                if (System.Array.IndexOf(actorTurnArray, i) <= actorTurn)
                {
                    continue;
                }

                // The first QuickActionMyself skill that passes returns at once, so lower slots,
                // and player samurai before rival ones, take precedence.
                for (int j = 0; j < 3; ++j)
                {
                    eSamuraiSkill skill = samurai.getSamuraiSkill(j);
                    if (skill == eSamuraiSkill.None)
                    {
                        continue;
                    }

                    cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                    if (data == null)
                    {
                        continue;
                    }

                    if (data.Timing != timing)
                    {
                        continue;
                    }

                    if (checkUseForPvp(data) == false)
                    {
                        continue;
                    }

                    if (data.Effect != eSkillEffect.QuickActionMyself)
                    {
                        continue;
                    }

                    int random = UnityEngine.Random.Range(0, 100);
                    int ratio = (int)(data.Ratio * samurai.getBattleStatusSamuraiSkillRate());
                    if (random > ratio)
                    {
                        continue;
                    }

                    // ここまで来たらもう発動する
                    cPvpActionQueue queue;

                    if (i < 4)
                    {
                        // The queue is built with only the side and the deck index; slot number i
                        // is turned back into a deck index by subtracting 4 on the rival side.
                        queue = new cPvpActionQueue(eActorSide.Player, i);
                    }
                    else
                    {
                        queue = new cPvpActionQueue(eActorSide.Enemy, i - 4);
                    }

                    // The condition starts from current HP and holds only the quick-action skill.
                    // FeedbackOneShotSkill does nothing for this effect, so the turn-array change
                    // below is its whole result.
                    queue.ActorCondition = new cSamuraiActionCondition(samurai.HP);
                    queue.ActorCondition.addSamuraiSkill(skill);

                    // Example: array [5,2,0,7,1,3,4,6], actorTurn 1, slot 7 at position 3.
                    // quickActorTurn shifts positions 1–2 one place right and writes 7 at position
                    // 1, giving [5,7,2,0,1,3,4,6]. The caller's array is changed in place.
                    quickActorTurn(actorTurnArray, actorTurn, i);

                    return queue;
                }
            }

            return null;
        }

        #region 独自メソッド

        /// <summary>
        /// Checks up to three skill slots of one samurai at the given timing and adds every passing
        /// skill to condition, returning true if at least one was added. isActor tells the terms
        /// whether this samurai performs the queued action or receives it. condition must be
        /// non-null, since passing skills are written to it.
        /// </summary>
        private static bool Calc(cSamurai samurai, cSamuraiActionCondition condition, cPvpDeck deck, cPvpActionQueue queue, eSkillTiming timing, bool isActor, int turn)
        {
            if (samurai.checkEnableSkill(true) == false)
            {
                return false;
            }

            eSamuraiSkill skill = eSamuraiSkill.None;

            bool result = false;

            for (int i = 0; i < 3; ++i)
            {
                eSamuraiSkill checkSkill = samurai.getSamuraiSkill(i);
                if (checkSkill == eSamuraiSkill.None)
                {
                    continue;
                }

                // Only slot 1 is compared with slot 0; a repeat in slot 2 is rolled and can be
                // added again.
                if ((i == 1) && (samurai.getSamuraiSkill(0) == samurai.getSamuraiSkill(1)))
                {
                    continue;
                }

                cSamuraiSkillData data = ParamManager.getSamuraiSkillData(checkSkill);
                if (data == null)
                {
                    continue;
                }

                if (data.Timing != timing)
                {
                    continue;
                }

                if (checkUseForPvp(data) == false)
                {
                    continue;
                }

                if (checkEnableForAll(data, queue) == false)
                {
                    continue;
                }

                int random = UnityEngine.Random.Range(0, 100);
                int ratio = (int)(data.Ratio * samurai.getBattleStatusSamuraiSkillRate());
                if (random > ratio)
                {
                    continue;
                }

                bool isOver = true;

                for (int j = 0; j < cBaseSamuraiSkillData.TermMax; ++j)
                {
                    cBaseSamuraiSkillData.sTerm term = data.Term[j];
                    // Terms see this samurai's own condition for the current action, so its
                    // recorded hit, after-HP and down flags decide the dead and down terms.
                    if (checkActivateSkillTerm(term, data, samurai, condition, deck, queue, isActor, turn) == false)
                    {
                        isOver = false;
                        break;
                    }
                }

                if (isOver == false)
                {
                    continue;
                }

                skill = checkSkill;

                condition.addSamuraiSkill(skill);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Fixes isActor true, so terms about using an action can pass and terms about being
        /// attacked fail. Terms that ignore isActor, such as party HP or turn number, behave the
        /// same either way.
        /// </summary>
        private static bool CalcActor(cSamurai samurai, cSamuraiActionCondition condition, cPvpDeck deck, cPvpActionQueue queue, eSkillTiming timing, int turn)
        {
            const bool isActor = true;
            return Calc(samurai, condition, deck, queue, timing, isActor, turn);
        }

        /// <summary>
        /// Fixes isActor false, so terms about receiving an attack or status can pass and terms
        /// about the samurai's own action fail.
        /// </summary>
        private static bool CalcTarget(cSamurai samurai, cSamuraiActionCondition condition, cPvpDeck deck, cPvpActionQueue queue, eSkillTiming timing, int turn)
        {
            const bool isActor = false;
            return Calc(samurai, condition, deck, queue, timing, isActor, turn);
        }

        #region 技発動条件計算

        /// <summary>
        /// Evaluates one term and returns false only when that term's check fails. Any term value
        /// with no case here falls through to true and does not block the skill. No004 and No016
        /// always fail. Attack-related terms all read queue.CommandAction, the action being
        /// resolved, whichever side the checked samurai is on.
        /// </summary>
        private static bool checkActivateSkillTerm(cBaseSamuraiSkillData.sTerm term, cBaseSamuraiSkillData skill, cSamurai samurai, cSamuraiActionCondition condition, cPvpDeck deck, cPvpActionQueue queue, bool isActor, int turn)
        {
            switch (term.Term)
            {
                // term.Value is the percentage threshold; the HP-rate check compares strictly
                // below it.
                case eSkillTerm.No001:
                    {
                        // 001.使用者のパーティHPが〇％以下
                        if (checkActivateSkillTermPartyHPRate(deck, term.Value) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No003:
                    {
                        // 003.使用者のパーティの誰かが混乱状態
                        if (checkActivateSkillTermPartyConfuse(deck) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No004:
                    {
                        // 004.使用者のパーティの誰かが戦闘不能（未使用）
                        return false;
                    }
                case eSkillTerm.No005:
                    {
                        // 005.自身が異常スリップダメージまたは行動制限などの異常状態
                        if (checkActivateSkillTermNegativeStatus(samurai) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No006:
                    {
                        // 006.自身の行動が「攻撃アクション」
                        if (checkActivateSkillTermAttackAction(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No007:
                    {
                        // 007.自身が物理攻撃を行使（カウンター含む）
                        if (checkActivateSkillTermPhysicalAttack(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No008:
                    {
                        // 008.自身が魔法攻撃を行使（カウンター含む）
                        if (checkActivateSkillTermMagicAttack(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                // Shares its check with No007, so the two terms pass in exactly the same cases.
                case eSkillTerm.No009:
                    {
                        // 009.自身が物理攻撃を行使（カウンター含まない）
                        if (checkActivateSkillTermPhysicalAttack(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No010:
                    {
                        // 010.自身が魔法ダメージ攻撃を行使（カウンター含まない）※回復を除く
                        if (checkActivateSkillTermMagicDamage(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No011:
                    {
                        // 011.自身が全体または単体を対象に、異常状態を付与する攻撃行動
                        if (checkActivateSkillTermAddNegativeStatus(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No012:
                    {
                        // 012.相手が使用者に物理攻撃（カウンター含むが反撃では発動しない）
                        if (checkActivateSkillTermUnderPhysicalAttack(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No013:
                    {
                        // 013.相手が使用者に魔法攻撃（カウンター含むがカウンター返しでは発動しない）
                        if (checkActivateSkillTermUnderMagicAttack(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No014:
                    {
                        // 014.相手が使用者に異常状態を付与
                        if (checkActivateSkillTermReceiveNegativeStatus(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No015:
                    {
                        // 015.自身が回復行動を使用
                        if (checkActivateSkillTermHealAction(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No016:
                    {
                        // 016.パーティ全体が存命状態
                        return false;
                    }
                case eSkillTerm.No017:
                    {
                        // 017.自身が戦闘不能に陥る
                        if (checkActivateSkillTermDead(condition) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No018:
                    {
                        // 018.自身が転倒状態から回復
                        if (checkActivateSkillTermDown(samurai, condition) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No019:
                    {
                        // 019.自身が転倒状態になる
                        if (checkActivateSkillTermWillDown(condition) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No020:
                    {
                        // 020.自身が物理またはまほうダメージ攻撃を使用（カウンター含まない）※回復を除く
                        if (checkActivateSkillTermPhysicalAndMagicAttack(isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No021:
                    {
                        // 021.相手が使用者に物理またはまほうダメージ攻撃（カウンター含むが反撃・カウンター返しでは発動しない）
                        if (checkActivateSkillTermUnderPhysicalAndMagicAttack(samurai, isActor, queue.CommandAction) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No022:
                    {
                        // 022.相手から【火】属性の攻撃アクション。カウンター含まない（物理の場合は反射や吸収がないもののみ発動）
                        if (checkActivateSkillTermUnderAttack(isActor, samurai, queue.CommandAction, eElement.Fire) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No023:
                    {
                        // 023.相手から【水】属性の攻撃アクション。カウンター含まない（物理の場合は反射や吸収がないもののみ発動）
                        if (checkActivateSkillTermUnderAttack(isActor, samurai, queue.CommandAction, eElement.Water) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No024:
                    {
                        // 024.相手から【雷】属性の攻撃アクション。カウンター含まない（物理の場合は反射や吸収がないもののみ発動）
                        if (checkActivateSkillTermUnderAttack(isActor, samurai, queue.CommandAction, eElement.Thunder) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No025:
                    {
                        // 025.相手から【風】属性の攻撃アクション。カウンター含まない（物理の場合は反射や吸収がないもののみ発動）
                        if (checkActivateSkillTermUnderAttack(isActor, samurai, queue.CommandAction, eElement.Wind) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No026:
                    {
                        // 026.相手から【光】属性の攻撃アクション。カウンター含まない（物理の場合は反射や吸収がないもののみ発動）
                        if (checkActivateSkillTermUnderAttack(isActor, samurai, queue.CommandAction, eElement.Light) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No027:
                    {
                        // 027.相手から【闇】属性の攻撃アクション。カウンター含まない（物理の場合は反射や吸収がないもののみ発動）
                        if (checkActivateSkillTermUnderAttack(isActor, samurai, queue.CommandAction, eElement.Dark) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No028:
                    {
                        // 028.定型保護を除いた、使用者が受ける付与済みの属性を含む属性攻撃アクション。カウンター含まない（物理の場合は反射や吸収がないもののみ発動）
                        if (checkActivateSkillTermUnderAttackSelectedElement(isActor, samurai, queue.CommandAction, skill) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No029:
                    {
                        // 029.定型保護を除いた、相手が使用者に異常状態を付与
                        if (checkActivateSkillTermReceiveNegativeStatus(isActor, queue.CommandAction, skill) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No030:
                    {
                        // 030.定型保護を除いた、自身が全体または単体を対象に、異常状態を付与する攻撃行動
                        if (checkActivateSkillTermAddNegativeStatus(isActor, queue.CommandAction, skill) == false)
                        {
                            return false;
                        }
                    }
                    break;
                // For this term and the two after it, term.Value is the turn number compared with
                // turn.
                case eSkillTerm.No031:
                    {
                        // 031.指定したターンになったら発動
                        if (checkActivateSkillTermTriggerTurn(turn, term.Value) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No032:
                    {
                        // 032.指定したターンから最終ターンまで発動
                        if (checkActivateSkillTermTriggerTurnOver(turn, term.Value) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No033:
                    {
                        // 033.指定したターンの前のターンまで（指定したターンまで）発動
                        if (checkActivateSkillTermTriggerTurnBefore(turn, term.Value) == false)
                        {
                            return false;
                        }
                    }
                    break;
                // term.Value is passed as the samurai id to look for in the user's deck.
                case eSkillTerm.No034:
                    {
                        // 034.デッキ内に特定侍がいる
                        if (checkActivateSkillTermUniqueSamuraiInDeck(deck, term.Value) == false)
                        {
                            return false;
                        }
                    }
                    break;
                // The element and weapon terms read their accepted sets from the skill data
                // itself, not from term.Value.
                case eSkillTerm.No035:
                    {
                        // 035.デッキ内に特定属性の侍がいる
                        if (checkActivateSkillTermElementSamuraiInDeck(deck, skill) == false)
                        {
                            return false;
                        }
                    }
                    break;
                case eSkillTerm.No036:
                    {
                        // 036.デッキ内に特定武器の侍がいる
                        if (checkActivateSkillTermWeaponTypeSamuraiInDeck(deck, skill) == false)
                        {
                            return false;
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Passes when the deck's total HP rate is strictly below percent/100. Example: percent 30
        /// gives 0.3, so a rate of 0.29 passes and exactly 0.3 fails. percent 0 never passes for a
        /// non-negative rate.
        /// </summary>
        private static bool checkActivateSkillTermPartyHPRate(cPvpDeck deck, int percent)
        {
            float hpRate = deck.getTotalHpRateOfExistSamurai();

            float checkRate = percent * 0.01f;

            if (hpRate < checkRate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes if any present, living member of the given deck has the Confuse status; empty
        /// slots and dead members are ignored.
        /// </summary>
        private static bool checkActivateSkillTermPartyConfuse(cPvpDeck deck)
        {
            for (int i = 0; i < 4; ++i)
            {
                var samurai = deck.getSamurai(i);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.IsDead)
                {
                    continue;
                }
                if (samurai.checkBattleStatus(eBattleStatus.Confuse))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Delegates entirely to the samurai's own negative-status check; the queued action and the
        /// condition play no part.
        /// </summary>
        private static bool checkActivateSkillTermNegativeStatus(cSamurai samurai)
        {
            return samurai.checkBattleStatusNegative();
        }

        /// <summary>
        /// Passes only for the acting samurai with an action whose range is EnemySingle or
        /// EnemyAll. Attack type and support actions are not considered, so any enemy-targeted
        /// command counts.
        /// </summary>
        private static bool checkActivateSkillTermAttackAction(bool isActor, eCommandAction commandAction)
        {
            if (isActor == false)
            {
                return false;
            }

            if (commandAction == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(commandAction);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range == eAttackRange.EnemySingle) || (actionData.Range == eAttackRange.EnemyAll))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Actor only; needs an enemy range and the Physical attack type. Support actions aimed at
        /// enemies are not excluded here, unlike in the magic-damage check.
        /// </summary>
        private static bool checkActivateSkillTermPhysicalAttack(bool isActor, eCommandAction commandAction)
        {
            if (isActor == false)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            if (actionData.AttackType == eAttackType.Physical)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Actor only; needs an enemy range and the Magic attack type, with support actions not
        /// excluded.
        /// </summary>
        private static bool checkActivateSkillTermMagicAttack(bool isActor, eCommandAction commandAction)
        {
            if (isActor == false)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            if (actionData.AttackType == eAttackType.Magic)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like the magic-attack check, but it first rejects anything checkSupportAction flags, so
        /// only magic aimed at enemies that is not a support action passes.
        /// </summary>
        private static bool checkActivateSkillTermMagicDamage(bool isActor, eCommandAction commandAction)
        {
            if (isActor == false)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(actionData) == true)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            if (actionData.AttackType == eAttackType.Magic)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Actor only; any non-support action with an enemy range passes, whatever its attack type.
        /// </summary>
        private static bool checkActivateSkillTermPhysicalAndMagicAttack(bool isActor, eCommandAction commandAction)
        {
            if (isActor == false)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(actionData) == true)
            {
                return false;
            }

            if ((actionData.Range == eAttackRange.EnemySingle) || (actionData.Range == eAttackRange.EnemyAll))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Actor only; passes when an enemy-range action carries an AddStatus whose table entry has
        /// the Negative trend. A status with no table entry fails.
        /// </summary>
        private static bool checkActivateSkillTermAddNegativeStatus(bool isActor, eCommandAction commandAction)
        {
            if (isActor == false)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            eBattleStatus addStatus = actionData.AddStatus;

            if (addStatus == eBattleStatus.None)
            {
                return false;
            }

            cBattleStatusData statusData = ParamManager.getBattleStatusData(addStatus);
            if (statusData == null)
            {
                return false;
            }

            if (statusData.StatusTrend == eStatusTrend.Negative)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used for No030. The status trend is not looked up: any non-None AddStatus on an
        /// enemy-range action passes unless skill.checkNegativeStatus returns true for it.
        /// </summary>
        private static bool checkActivateSkillTermAddNegativeStatus(bool isActor, eCommandAction commandAction, cBaseSamuraiSkillData skill)
        {
            if (isActor == false)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            eBattleStatus addStatus = actionData.AddStatus;
            if (addStatus == eBattleStatus.None)
            {
                return false;
            }

            // 特定の能力異常を保護
            if (skill.checkNegativeStatus(addStatus) == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Receiving side only. Passes for a non-support, enemy-range Physical action; whether it
        /// hits, is absorbed or is interrupted is not considered.
        /// </summary>
        private static bool checkActivateSkillTermUnderPhysicalAttack(bool isActor, eCommandAction commandAction)
        {
            if (isActor == true)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(actionData) == true)
            {
                return false;
            }

            if (actionData.AttackType == eAttackType.Physical)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Receiving side only. Passes for a non-support, enemy-range Magic action, again without
        /// looking at the outcome.
        /// </summary>
        private static bool checkActivateSkillTermUnderMagicAttack(bool isActor, eCommandAction commandAction)
        {
            if (isActor == true)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(actionData) == true)
            {
                return false;
            }

            if (actionData.AttackType == eAttackType.Magic)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Receiving side only. Any non-support enemy-range action passes unless the samurai
        /// absorbs or reflects its element. A single-target physical attack also fails while the
        /// samurai has an Interrupt set; magic and area physical attacks are not affected by
        /// Interrupt.
        /// </summary>
        private static bool checkActivateSkillTermUnderPhysicalAndMagicAttack(cSamurai samurai, bool isActor, eCommandAction commandAction)
        {
            if (isActor == true)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(actionData) == true)
            {
                return false;
            }

            if (samurai.checkAbsorptionElement(actionData.Element) || samurai.checkReflexElement(actionData.Element))
            {
                return false;
            }

            if (actionData.AttackType == eAttackType.Physical && actionData.Range == eAttackRange.EnemySingle)
            {
                if (samurai.Interrupt != null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Receiving side; the action's element must equal element exactly. Absorption, reflection
        /// and the Interrupt test apply only to physical attacks, so a magic attack of that element
        /// passes even when the samurai absorbs or reflects it. Support actions are not excluded.
        /// </summary>
        private static bool checkActivateSkillTermUnderAttack(bool isActor, cSamurai samurai, eCommandAction commandAction, eElement element)
        {
            if (isActor == true)
            {
                return false;
            }

            if (samurai == null)
            {
                return false;
            }

            eCommandAction action = commandAction;
            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            if (actionData.Element != element)
            {
                return false;
            }

            if (actionData.AttackType == eAttackType.Physical)
            {
                if ((actionData.Range == eAttackRange.EnemySingle) && (samurai.Interrupt != null))
                {
                    return false;
                }

                if (samurai.checkAbsorptionElement(actionData.Element) || samurai.checkReflexElement(actionData.Element))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same as the fixed-element check, except that any element for which the skill's
        /// checkActionElement returns true is accepted, letting one skill react to several
        /// elements.
        /// </summary>
        private static bool checkActivateSkillTermUnderAttackSelectedElement(bool isActor, cSamurai samurai, eCommandAction commandAction, cBaseSamuraiSkillData skill)
        {
            if (isActor == true)
            {
                return false;
            }

            if (samurai == null)
            {
                return false;
            }

            eCommandAction action = commandAction;
            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            // 属性付与を保護
            if (skill.checkActionElement(actionData.Element) == false)
            {
                return false;
            }

            if (actionData.AttackType == eAttackType.Physical)
            {
                if ((actionData.Range == eAttackRange.EnemySingle) && (samurai.Interrupt != null))
                {
                    return false;
                }

                if (samurai.checkAbsorptionElement(actionData.Element) || samurai.checkReflexElement(actionData.Element))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Receiving side; passes when an enemy-range action adds a status whose table trend is
        /// Negative. Whether the status actually lands is not checked.
        /// </summary>
        private static bool checkActivateSkillTermReceiveNegativeStatus(bool isActor, eCommandAction commandAction)
        {
            if (isActor == true)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            eBattleStatus addStatus = actionData.AddStatus;

            if (addStatus == eBattleStatus.None)
            {
                return false;
            }

            cBattleStatusData statusData = ParamManager.getBattleStatusData(addStatus);
            if (statusData == null)
            {
                return false;
            }

            if (statusData.StatusTrend == eStatusTrend.Negative)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used for No029. Like the actor-side overload, it skips the trend lookup and rejects only
        /// statuses for which skill.checkNegativeStatus returns true.
        /// </summary>
        private static bool checkActivateSkillTermReceiveNegativeStatus(bool isActor, eCommandAction commandAction, cBaseSamuraiSkillData skill)
        {
            if (isActor == true)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if ((actionData.Range != eAttackRange.EnemySingle) && (actionData.Range != eAttackRange.EnemyAll))
            {
                return false;
            }

            eBattleStatus addStatus = actionData.AddStatus;
            if (addStatus == eBattleStatus.None)
            {
                return false;
            }

            // 特定の能力異常を保護
            if (skill.checkNegativeStatus(addStatus) == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Actor only; passes when the action's icon is Heal or its special type is Heal1. Range is
        /// not checked, so a heal aimed anywhere counts.
        /// </summary>
        private static bool checkActivateSkillTermHealAction(bool isActor, eCommandAction commandAction)
        {
            if (isActor == false)
            {
                return false;
            }

            eCommandAction action = commandAction;

            if (action == eCommandAction.None)
            {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(action);
            if (actionData == null)
            {
                return false;
            }

            if (actionData.Icon == eCommandActionIcon.Heal)
            {
                return true;
            }

            if (actionData.SpecialDataType == eSamuraiSpecialType.Heal1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads only the condition: it needs a recorded hit and an AfterHP of exactly 0. The
        /// samurai's own state is not read.
        /// </summary>
        private static bool checkActivateSkillTermDead(cSamuraiActionCondition condition)
        {
            if (condition.Hit == false)
            {
                return false;
            }

            if (condition.AfterHP == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs both the samurai's current Down flag and the condition's Down flag; the will-down
        /// check below reads only the condition.
        /// </summary>
        private static bool checkActivateSkillTermDown(cSamurai samurai, cSamuraiActionCondition condition)
        {
            if ((samurai.Down == true) && (condition.Down == true))
            {
                return true;
            }

            return false;
        }

        private static bool checkActivateSkillTermWillDown(cSamuraiActionCondition condition)
        {
            if (condition.Down == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example with triggerTurn 3: turn 3 passes this check and both inclusive checks below;
        /// turn 4 passes only the at-or-after check; turn 2 passes only the at-or-before check.
        /// </summary>
        private static bool checkActivateSkillTermTriggerTurn(int turn, int triggerTurn)
        {
            if (turn == triggerTurn)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inclusive, so the trigger turn itself passes, as do all later turns.
        /// </summary>
        private static bool checkActivateSkillTermTriggerTurnOver(int turn, int triggerTurn)
        {
            if (turn >= triggerTurn)
            {
                return true;
            }

            return false;
        }

        private static bool checkActivateSkillTermTriggerTurnBefore(int turn, int triggerTurn)
        {
            if (turn <= triggerTurn)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only delegates to the deck's own lookup, with the id taken from term.Value.
        /// </summary>
        private static bool checkActivateSkillTermUniqueSamuraiInDeck(cPvpDeck deck, int id)
        {
            if (deck.checkUniqueSamurai(id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries enum values 0 through 7 in order and passes on the first one that the skill
        /// accepts and the deck contains. An element value outside that range is never tried.
        /// </summary>
        private static bool checkActivateSkillTermElementSamuraiInDeck(cPvpDeck deck, cBaseSamuraiSkillData skill)
        {
            for (int i = 0; i < 8; ++i)
            {
                eElement element = (eElement)i;
                if (skill.checkSamuraiElement(element) && deck.checkElementSamurai(element))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same pattern as the element check, over weapon-type values 0 through 11.
        /// </summary>
        private static bool checkActivateSkillTermWeaponTypeSamuraiInDeck(cPvpDeck deck, cBaseSamuraiSkillData skill)
        {
            for (int i = 0; i < 12; ++i)
            {
                eWeaponType weapon = (eWeaponType)i;
                if (skill.checkSamuraiWeaponType(weapon) && deck.checkWeaponTypeSamurai(weapon))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion // 技発動条件計算

        #region 技効果計算

        /// <summary>
        /// Applies every skill recorded on condition, following each skill's Chain to further
        /// skills. For each link, FeedbackOneShotSkill first tries effects that act directly;
        /// otherwise the skill becomes one battle status placed by its range. Returns true only if
        /// a battle status was created. If a listed skill has no data, it returns false at once,
        /// and the skills after it are not applied even if earlier ones already were.
        /// </summary>
        private static bool Feedback(cSamurai actor, cPvpDeck actorDeck, cSamuraiActionCondition condition, List<cSamurai> targetList, List<cSamuraiActionCondition> targetConditionList, cPvpActionQueue queue)
        {
            bool result = false;

            // Shared by all chains in this call, so a skill already reached by any chain is not
            // followed again. A skill listed directly on the condition is still processed, even if
            // an earlier chain covered it.
            List<eSamuraiSkill> assignedSkillList = new List<eSamuraiSkill>();

            foreach (eSamuraiSkill eSkill in condition.SamuraiSkillList)
            {

                eSamuraiSkill checkSkill = eSkill;

                cSamuraiSkillData data = ParamManager.getSamuraiSkillData(checkSkill);
                if (data == null)
                {
                    return false;
                }

                // Example: skill A chains to B and B chains back to A. A is applied and recorded,
                // then B is loaded and applied. A is then found in the list, so data stays null
                // and the loop ends.
                while (data != null)
                {
                    if (!FeedbackOneShotSkill(data, actor, actorDeck, condition, targetList, targetConditionList, queue))
                    {
                        cBattleStatus battleStatus = cBattleCalcCommon.createBattleStatus(data);
                        // No status for this link ends its chain; the outer foreach moves on to
                        // the next listed skill.
                        if (battleStatus == null)
                        {
                            break;
                        }

                        result = true;

                        // Only these four ranges place the status. Any other range, PartySingle
                        // included, adds nothing here, though result has already been set;
                        // FeedbackSupport routes PartySingle to the actor.
                        switch (data.Range)
                        {
                        // PartyAll means the actor's own deck: the present, living members that
                        // checkTargetSamurai accepts for this skill.
                        case eAttackRange.PartyAll:
                            {
                                for (int i = 0; i < 4; ++i)
                                {
                                    cSamurai samurai = actorDeck.getSamurai(i);
                                    if (samurai == null)
                                    {
                                        continue;
                                    }

                                    if (samurai.IsDead == true)
                                    {
                                        continue;
                                    }

                                    if (cBattleCalcCommon.checkTargetSamurai(data, samurai) == false)
                                    {
                                        continue;
                                    }

                                    samurai.AddBattleStatus(battleStatus);
                                }
                            }

                            break;
                        case eAttackRange.Myself:
                            {
                                actor.AddBattleStatus(battleStatus);
                            }
                            break;
                        case eAttackRange.EnemySingle:
                            {
                                if ((targetList != null) && (targetList.Count > 0))
                                {
                                    // Only the first target is used. An empty list, as in an
                                    // action with no target, is skipped.
                                    targetList[0].AddBattleStatus(battleStatus);
                                }
                            }

                            break;
                        // Each listed target is filtered through checkTargetSamurai, but dead ones
                        // are not skipped, and the ForAll list built by Calc can include them.
                        case eAttackRange.EnemyAll:
                            {
                                if (targetList != null)
                                {
                                    foreach (cSamurai target in targetList)
                                    {
                                        if (cBattleCalcCommon.checkTargetSamurai(data, target) == false)
                                        {
                                            continue;
                                        }

                                        target.AddBattleStatus(battleStatus);
                                    }
                                }
                            }

                            break;
                        }
                    }

                    //連鎖済みに登録
                    assignedSkillList.Add(checkSkill);

                    //データを切り替えて連鎖を確認
                    checkSkill = (eSamuraiSkill)data.Chain;
                    // Clearing data ends the loop unless the next link is set and not yet visited;
                    // Chain is cast directly to a skill id.
                    data = null;
                    //連鎖済みとかぶった場合は見ない
                    if (checkSkill != eSamuraiSkill.None && !assignedSkillList.Contains(checkSkill))
                    {
                        data = ParamManager.getSamuraiSkillData(checkSkill);
                    }
                }
            }

            return result;
        }

        // 技データの効果のみを単発で処理する
        // battle_statusに関係しない処理やパーティ全体への効果など
        private static bool FeedbackOneShotSkill(cSamuraiSkillData data, cSamurai actor, cPvpDeck actorDeck, cSamuraiActionCondition condition, List<cSamurai> targetList, List<cSamuraiActionCondition> targetConditionList, cPvpActionQueue queue)
        {
            // Returning true tells the caller the skill was fully handled here, so no battle
            // status is created. QuickActionMyself, AddAllAttackCount and KunoichiPursuit do
            // nothing yet still return true, which keeps them from becoming statuses. Any effect
            // without a case returns false, so the caller builds a status instead.
            if (data == null)
            {
                return false;
            }

            switch (data.Effect)
            {
            case eSkillEffect.CureConfuse:
                {
                    cureConfuse(data, actor, actorDeck);
                }
                break;
            case eSkillEffect.QuickActionMyself:
                {
                    // 発動条件計算で色々する
                }
                break;
            case eSkillEffect.ClearNegativeStatus:
                {
                    cureAllNegativeStatus(data, actor, actorDeck);
                }
                break;
            case eSkillEffect.AvoidPhysical:
            case eSkillEffect.AvoidMagic: 
            case eSkillEffect.AvoidPhysicalAndMagic:
            case eSkillEffect.AvoidAgainstAction:
                {
                    // All four avoid effects share this handler; what kind of attack triggers them
                    // is decided earlier by the skill's terms, not here.
                    avoidAttackOverride(data, actor, condition, queue);
                }
                break;
            case eSkillEffect.AvoidNegativeStatus:
                {
                    avoidNegativeStatusOverride(data, actor, condition, queue);
                }
                break;
            case eSkillEffect.AddAllAttackCount:
                {
                }
                break;
            case eSkillEffect.KunoichiPursuit:
                {
                    // 効果はなし
                }
                break;
            case eSkillEffect.LastmanStanding:
                {
                    // Acts on the samurai Feedback was called for, using that samurai's condition.
                    lastmanStandingOverride(actor, condition);
                }
                break;
            case eSkillEffect.UnderPhysicalDamage:
            case eSkillEffect.UnderMagicDamage:
                {
                    underDamageOverride(data, actor, condition);
                }
                break;
            case eSkillEffect.RecoveryDown:
                {
                    // Clears the down state on the samurai directly; the condition's Down flag is
                    // left as it is.
                    actor.Down = false;
                }
                break;
            default:
                return false;
            }

            return true;
        }

        /// <summary>
        /// PartyAll clears Confuse on the present, living members of deck. Myself clears it on the
        /// actor alone, with no dead check. Every other range does nothing.
        /// </summary>
        private static void cureConfuse(cSamuraiSkillData data, cSamurai actor, cPvpDeck deck)
        {
            if (data.Range == eAttackRange.PartyAll)
            {
                for (int i = 0; i < 4; ++i)
                {
                    cSamurai samurai = deck.getSamurai(i);
                    if (samurai == null)
                    {
                        continue;
                    }

                    if (samurai.IsDead == true)
                    {
                        continue;
                    }

                    samurai.clearBattleStatusConfuse();
                }
            }
            else if (data.Range == eAttackRange.Myself)
            {
                actor.clearBattleStatusConfuse();
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Same range handling as cureConfuse, clearing every negative status instead of Confuse
        /// alone.
        /// </summary>
        private static void cureAllNegativeStatus(cSamuraiSkillData data, cSamurai actor, cPvpDeck deck)
        {
            if (data.Range == eAttackRange.PartyAll)
            {
                for (int i = 0; i < 4; ++i)
                {
                    cSamurai samurai = deck.getSamurai(i);
                    if (samurai == null)
                    {
                        continue;
                    }

                    if (samurai.IsDead == true)
                    {
                        continue;
                    }

                    samurai.clearBattleStatusNegative();
                }
            }
            else if (data.Range == eAttackRange.Myself)
            {
                actor.clearBattleStatusNegative();
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Only the Myself range has an effect. The damage on this condition is rolled back through
        /// rollbackDamage(false), and queue.SpecialAction is marked with the queue's TargetSide and
        /// the actor for display. PartyAll and every other range return without changes.
        /// </summary>
        private static void avoidAttackOverride(cSamuraiSkillData data, cSamurai actor, cSamuraiActionCondition condition, cPvpActionQueue queue)
        {
            if (data.Range == eAttackRange.PartyAll)
            {
                return;
            }
            else if (data.Range == eAttackRange.Myself)
            {
                // ダメージをなしにする
                condition.rollbackDamage(false);

                // 演出用にフラグを立てておく
                queue.SpecialAction.avoidAttackOverride(queue.TargetSide, actor);
            }
            else
            {
                return;
            }
        }
        
        /// <summary>
        /// Myself only: undoes every support action recorded on the condition and sets the same
        /// SpecialAction mark used for attack avoidance. Other ranges change nothing.
        /// </summary>
        private static void avoidNegativeStatusOverride(cSamuraiSkillData data, cSamurai actor, cSamuraiActionCondition condition, cPvpActionQueue queue)
        {
            if (data.Range == eAttackRange.PartyAll)
            {
                return;
            }
            else if (data.Range == eAttackRange.Myself)
            {
                // サポートを全部無しにする
                condition.rollbackSupportAction();

                // 演出用にフラグを立てておく
                queue.SpecialAction.avoidAttackOverride(queue.TargetSide, actor);
            }
        }

        /// <summary>
        /// Sets HP to 1 on both the condition and the samurai and recomputes Damage to match.
        /// Example: BeforeHP 250 gives AfterHP 1 and Damage 249. Nothing here checks that the hit
        /// was lethal; that is left to the skill's terms.
        /// </summary>
        private static void lastmanStandingOverride(cSamurai actor, cSamuraiActionCondition condition)
        {
            condition.AfterHP = 1;
            condition.Damage = condition.BeforeHP - condition.AfterHP;
            actor.HP = 1;
        }

        /// <summary>
        /// Scales the recorded damage by Param percent with truncation, then recomputes AfterHP
        /// with a floor of 0. Example: Param 50 and Damage 155 give 77.5, truncated to 77; with
        /// BeforeHP 60, AfterHP would be -17 and is set to 0. samurai.HP is not changed here,
        /// unlike in the last-man override.
        /// </summary>
        private static void underDamageOverride(cSamuraiSkillData data, cSamurai actor, cSamuraiActionCondition condition)
        {
            float percent = data.Param * 0.01f;

            int value = (int)(condition.Damage * percent);

            condition.Damage = value;
            condition.AfterHP = condition.BeforeHP - value;

            if (condition.AfterHP < 0)
            {
                condition.AfterHP = 0;
            }
        }

        /// <summary>
        /// Moves slot number index to position actorTurnOrigin in actorTurnArray, shifting the
        /// entries in between one place later. Nothing changes when index already sits before that
        /// position. When index is not in the array, IndexOf gives -1, so any origin of 0 or more
        /// also returns early.
        /// </summary>
        private static void quickActorTurn(int[] actorTurnArray , int actorTurnOrigin, int index)
        {
            int changeIndex = actorTurnOrigin;
            int foundIndex = -1;

            foundIndex = System.Array.IndexOf(actorTurnArray, index);

            if (changeIndex > foundIndex)
            {
                return;
            }

            // Walks backwards so each entry is copied before it is overwritten. The value at
            // foundIndex is overwritten by the shift and written again at changeIndex.
            for (int i = foundIndex - 1; i >= changeIndex; --i)
            {
                actorTurnArray[i + 1] = actorTurnArray[i];
            }

            actorTurnArray[changeIndex] = index;
        }

        #endregion // 技効果計算

        /// <summary>
        /// Rejects null data and three effects: AddAllAttackCount, KunoichiPursuit and QuickAction.
        /// QuickActionMyself is not among them, so it passes and can be picked up by
        /// CalcBeforeAction.
        /// </summary>
        private static bool checkUseForPvp(cSamuraiSkillData data)
        {
            if (data == null)
            {
                return false;
            }

            switch (data.Effect)
            {
            case eSkillEffect.AddAllAttackCount:
            case eSkillEffect.KunoichiPursuit:
            case eSkillEffect.QuickAction:
                {
                    return false;
                }
            default:
                break;
            }

            return true;
        }

        /// <summary>
        /// Only the Disable setting filters, and only for ForAll actions; None and any other
        /// setting pass. data must be non-null.
        /// </summary>
        private static bool checkEnableForAll(cSamuraiSkillData data, cPvpActionQueue queue)
        {
            if (data.EnableForAll == eSamuraiSkillEnableForAll.None)
            {
                return true;
            }

            if ((data.EnableForAll == eSamuraiSkillEnableForAll.Disable) && (queue.ForAll == true))
            {
                return false;
            }

            return true;
        }

        #endregion // 独自メソッド

        #region サポート戦闘

        /// <summary>
        /// Checks the living teammates of the actor, and of a single target when one exists, for
        /// support skills at this timing. Each supporter is tried separately and may queue one
        /// entry on the queue. Returns true if any entry was queued. ForAll actions get supporters
        /// on the actor's side only.
        /// </summary>
        private static bool CalcSupport(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, int turn)
        {
            bool result = false;

            cSamurai actorSamurai = null;
            cSamurai targetSamurai = null;
            cSamuraiActionCondition actorCondition = null;
            cSamuraiActionCondition targetCondition = null;
            cPvpDeck actorDeck = null;
            cPvpDeck targetDeck = null;

            // サポート発動者を取得
            if (queue.ActorSide == eActorSide.Player)
            {
                actorSamurai = playerDeck.getSamurai(queue.ActorIndex);
                actorDeck = playerDeck;
            }
            else
            {
                actorSamurai = rivalDeck.getSamurai(queue.ActorIndex);
                actorDeck = rivalDeck;
            }

            actorCondition = queue.ActorCondition;

            // サポート対象武将を取得
            if (queue.ForAll == false && queue.TargetIndex != -1)
            {
                // Reached only for a single target. targetSamurai stays null for ForAll or
                // no-target actions, which skips the target-side loop below.
                if (queue.TargetSide == eActorSide.Player)
                {
                    targetSamurai = playerDeck.getSamurai(queue.TargetIndex);
                    targetCondition = queue.PlayerCondition[queue.TargetIndex];
                    targetDeck = playerDeck;
                }
                else
                {
                    targetSamurai = rivalDeck.getSamurai(queue.TargetIndex);
                    targetCondition = queue.RivalCondition[queue.TargetIndex];
                    targetDeck = rivalDeck;
                }
            }

            for (int i = 0; i < 4; ++i)
            {
                // The actor's own slot is skipped. The other three slots of its deck are tried as
                // supporters, with terms evaluated for the actor with isActor true.
                if (i == queue.ActorIndex)
                {
                    continue;
                }

                if (CalcSupport(queue.ActorSide, i, actorSamurai, actorCondition, actorDeck, queue, timing, true, turn))
                {
                    result = true;
                }
            }

            if (targetSamurai != null)
            {
                for (int i = 0; i < 4; ++i)
                {
                    // The target's own slot is skipped; its teammates are tried with isActor
                    // false, so only receiving-side terms can pass for the target.
                    if (i == queue.TargetIndex)
                    {
                        continue;
                    }

                    if (CalcSupport(queue.TargetSide, i, targetSamurai, targetCondition, targetDeck, queue, timing, false, turn))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Tries the supporter at index in deck on behalf of actor, which is the supported samurai,
        /// not the supporter. Only skills with SupportActive set are considered. The roll uses the
        /// supporter's rate, while target filtering and terms use the supported samurai, its
        /// condition and its deck. The first passing skill is queued with side, index and isActor,
        /// and the method returns true at once.
        /// </summary>
        private static bool CalcSupport(eActorSide side, int index, cSamurai actor, cSamuraiActionCondition condition, cPvpDeck deck, cPvpActionQueue queue, eSkillTiming timing, bool isActor, int turn)
        {
            var supporter = deck.getSamurai(index);
            if (supporter == null)
            {
                return false;
            }

            if (supporter.IsDead)
            {
                return false;
            }

            if (supporter.checkEnableSkill(true) == false)
            {
                return false;
            }

            for (int i = 0; i < 3; ++i)
            {
                eSamuraiSkill checkSkill = supporter.getSamuraiSkill(i);
                if (checkSkill == eSamuraiSkill.None)
                {
                    continue;
                }

                if ((i == 1) && (supporter.getSamuraiSkill(0) == supporter.getSamuraiSkill(1)))
                {
                    continue;
                }

                cSamuraiSkillData data = ParamManager.getSamuraiSkillData(checkSkill);
                if (data == null)
                {
                    continue;
                }

                if (data.SupportActive == false)
                {
                    continue;
                }

                if (data.Timing != timing)
                {
                    continue;
                }

                if (checkUseForPvp(data) == false)
                {
                    continue;
                }

                if (checkEnableForAll(data, queue) == false)
                {
                    continue;
                }

                // checkTargetSamurai is given the supported samurai, so the skill's target filter
                // decides whom this supporter can help.
                if (cBattleCalcCommon.checkTargetSamurai(data, actor) == false)
                {
                    continue;
                }

                int random = UnityEngine.Random.Range(0, 100);
                int ratio = (int)(data.Ratio * supporter.getBattleStatusSamuraiSkillRate());
                if (random > ratio)
                {
                    continue;
                }

                bool isOver = true;

                for (int j = 0; j < cBaseSamuraiSkillData.TermMax; ++j)
                {
                    cBaseSamuraiSkillData.sTerm term = data.Term[j];
                    // Terms are read from the supported samurai's point of view: an actor-side
                    // supporter reacts to the actor's action, a target-side one to the target
                    // receiving it.
                    if (checkActivateSkillTerm(term, data, actor, condition, deck, queue, isActor, turn) == false)
                    {
                        isOver = false;
                        break;
                    }
                }

                if (isOver == false)
                {
                    continue;
                }

                cPvpSupportSkillQueue supportQueue = null;
                supportQueue = new cPvpSupportSkillQueue(checkSkill, side, index, isActor);
                // Only this supporter's first passing skill is queued per call; its later slots
                // are not rolled.
                queue.addPvpSupportSkillQueue(supportQueue);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the actor and target lists from the queue, then applies every entry in
        /// PvpSupportSkillQueueList. Entries with IsActorSide set apply to the actor, with the
        /// targets as its enemies. The others apply to each target, with the actor as its enemy.
        /// Returns true if any entry created a battle status.
        /// </summary>
        private static bool FeedbackSupport(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue)
        {
            bool result = false;

            cSamurai actorSamurai = null;
            List<cSamurai> targetSamuraiList = new List<cSamurai>();
            cSamuraiActionCondition actorCondition = null;
            List<cSamuraiActionCondition> targetConditionList = new List<cSamuraiActionCondition>();
            cPvpDeck actorDeck = null;
            cPvpDeck targetDeck = null;

            // サポート発動者を取得
            if (queue.ActorSide == eActorSide.Player)
            {
                actorSamurai = playerDeck.getSamurai(queue.ActorIndex);
                actorDeck = playerDeck;
            }
            else
            {
                actorSamurai = rivalDeck.getSamurai(queue.ActorIndex);
                actorDeck = rivalDeck;
            }

            actorCondition = queue.ActorCondition;

            // サポート対象武将を取得
            if (queue.TargetSide == eActorSide.Player)
            {
                targetDeck = playerDeck;
            }
            else
            {
                targetDeck = rivalDeck;
            }

            // A single target is added with its stored condition as they are, even if null. ForAll
            // adds present, living members only, unlike Calc's ForAll list, which keeps dead ones.
            if (queue.ForAll == false && queue.TargetIndex != -1)
            {
                if (queue.TargetSide == eActorSide.Player)
                {
                    cSamurai target = playerDeck.getSamurai(queue.TargetIndex);
                    targetSamuraiList.Add(target);

                    cSamuraiActionCondition targetCondition = queue.PlayerCondition[queue.TargetIndex];
                    targetConditionList.Add(targetCondition);
                }
                else
                {
                    cSamurai target = rivalDeck.getSamurai(queue.TargetIndex);
                    targetSamuraiList.Add(target);

                    cSamuraiActionCondition targetCondition = queue.RivalCondition[queue.TargetIndex];
                    targetConditionList.Add(targetCondition);
                }
            }
            else if (queue.ForAll == true)
            {
                for (int i = 0; i < 4; ++i)
                {
                    if (queue.TargetSide == eActorSide.Player)
                    {
                        cSamurai target = playerDeck.getSamurai(i);
                        if (target == null)
                        {
                            continue;
                        }

                        if (target.IsDead == true)
                        {
                            continue;
                        }

                        targetSamuraiList.Add(target);

                        cSamuraiActionCondition targetCondition = queue.PlayerCondition[i];
                        targetConditionList.Add(targetCondition);
                    }
                    else
                    {
                        cSamurai target = rivalDeck.getSamurai(i);
                        if (target == null)
                        {
                            continue;
                        }

                        if (target.IsDead == true)
                        {
                            continue;
                        }

                        targetSamuraiList.Add(target);

                        cSamuraiActionCondition targetCondition = queue.RivalCondition[i];
                        targetConditionList.Add(targetCondition);
                    }
                }
            }

            // Every entry on the list is applied, including any added to the queue before this
            // call.
            foreach (cPvpSupportSkillQueue support in queue.PvpSupportSkillQueueList)
            {
                if (support == null)
                {
                    // サポートが居ない
                    continue;
                }

                if (support.IsActorSide)
                {
                    // 対象が発動者
                    if (FeedbackSupport(actorSamurai, actorDeck, actorCondition, targetSamuraiList, targetConditionList, queue, support.SamuraiSkill))
                    {
                        result = true;
                    }
                }
                else
                {
                    // 対象が自陣の武将
                    for (int i = 0; i < targetSamuraiList.Count; ++i)
                    {
                        // A non-actor entry is applied once per listed target; the condition list
                        // stays aligned with the samurai list because both were filled together
                        // above.
                        if (FeedbackSupport(targetSamuraiList[i], targetDeck, targetConditionList[i], new List<cSamurai> { actorSamurai }, new List<cSamuraiActionCondition> { actorCondition }, queue, support.SamuraiSkill))
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Applies one support skill and its Chain links to actor, with the same one-shot and
        /// battle-status handling as Feedback. It starts from a single skill, and PartySingle is
        /// placed on actor alongside Myself. Returns false if the starting skill has no data, and
        /// true if any link created a status.
        /// </summary>
        private static bool FeedbackSupport(cSamurai actor, cPvpDeck actorDeck, cSamuraiActionCondition condition, List<cSamurai> targetList, List<cSamuraiActionCondition> targetConditionList, cPvpActionQueue queue, eSamuraiSkill skill)
        {
            bool result = false;

            List<eSamuraiSkill> assignedSkillList = new List<eSamuraiSkill>();

            eSamuraiSkill checkSkill = skill;

            cSamuraiSkillData data = ParamManager.getSamuraiSkillData(checkSkill);
            if (data == null)
            {
                return false;
            }

            while (data != null)
            {
                if (!FeedbackOneShotSkill(data, actor, actorDeck, condition, targetList, targetConditionList, queue))
                {
                    cBattleStatus battleStatus = cBattleCalcCommon.createBattleStatus(data);
                    if (battleStatus == null)
                    {
                        // A link with no status ends the chain, and with it the whole call, since
                        // only one skill is processed here.
                        break;
                    }

                    result = true;

                    switch (data.Range)
                    {
                    case eAttackRange.PartyAll:
                        {
                            for (int i = 0; i < 4; ++i)
                            {
                                cSamurai samurai = actorDeck.getSamurai(i);
                                if (samurai == null)
                                {
                                    continue;
                                }

                                if (samurai.IsDead == true)
                                {
                                    continue;
                                }

                                if (cBattleCalcCommon.checkTargetSamurai(data, samurai) == false)
                                {
                                    continue;
                                }

                                samurai.AddBattleStatus(battleStatus);
                            }
                        }

                        break;
                    case eAttackRange.PartySingle:
                    case eAttackRange.Myself:
                        {
                            actor.AddBattleStatus(battleStatus);
                        }
                        break;
                    case eAttackRange.EnemySingle:
                        {
                            if ((targetList != null) && (targetList.Count > 0))
                            {
                                targetList[0].AddBattleStatus(battleStatus);
                            }
                        }

                        break;
                    case eAttackRange.EnemyAll:
                        {
                            if (targetList != null)
                            {
                                foreach (cSamurai target in targetList)
                                {
                                    if (cBattleCalcCommon.checkTargetSamurai(data, target) == false)
                                    {
                                        continue;
                                    }

                                    target.AddBattleStatus(battleStatus);
                                }
                            }
                        }

                        break;
                    }
                }

                //連鎖済みに登録
                assignedSkillList.Add(checkSkill);

                //データを切り替えて連鎖を確認
                checkSkill = (eSamuraiSkill)data.Chain;
                // Same cycle guard as in Feedback, scoped to this one support skill's chain.
                data = null;
                //連鎖済みとかぶった場合は見ない
                if (checkSkill != eSamuraiSkill.None && !assignedSkillList.Contains(checkSkill))
                {
                    data = ParamManager.getSamuraiSkillData(checkSkill);
                }
            }

            return result;
        }

        #endregion // サポート戦闘
    }
}

/*
 * Applies leader skills for both sides of a PvP match. Calc runs calcActivateLeaderSkill for each
 * deck against the other. That method takes the skill of the samurai in slot 0, follows its Chain
 * links, and turns each link into a battle status. activateLeaderSkill then adds that status to
 * matching living samurai in slots 0 to 3 of either the actor's party or the rival's, as the
 * skill's range decides.
 */
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    /**
    * バトル計算クラス（ＰＶＰ専用）
    */
    public static class cBattleCalcPvpLeaderSkill
    {
        private static cGameParamManager ParamManager { get { return Samurai.App.cGameManager.GetInstance().ParamManager; } }

        /**
        * @brief  リーダースキルの適用
        */
        public static void Calc(cPvpDeck playerDeck, cPvpDeck rivalDeck)
        {
            // リーダースキルの計算
            calcActivateLeaderSkill(playerDeck, rivalDeck);
            calcActivateLeaderSkill(rivalDeck, playerDeck);
        }

        /**
        * @brief  発動するリーダースキルの計算
        */
        public static void calcActivateLeaderSkill(cPvpDeck actorDeck, cPvpDeck rivalDeck)
        {
            // Slot 0 holds the leader; an empty slot or no skill means this deck applies nothing.
            cSamurai actor = actorDeck.getSamurai(0);
            if (actor == null) return;

            // リーダースキルが指定されているか
            eLeaderSkill leader = actor.getLeaderSkill();
            if (leader == eLeaderSkill.None) return;

            // リーダースキルデータ取得
            cLeaderSkillData leaderData = ParamManager.getLeaderSkillData(leader);
            if (leaderData == null) return;

            // Records applied skills so a looping chain such as A to B to A stops instead of
            // repeating.
            List<eLeaderSkill> chainList = new List<eLeaderSkill>();

            // 連鎖的に適用可能なリーダースキルをさかのぼる
            while (leaderData != null)
            {
                // 状態を作る
                cBattleStatus status = cBattleCalcCommon.createBattleStatus(leaderData);
                // A missing status ends the whole chain; a range other than PartyAll or EnemyAll
                // applies nothing but still follows the chain.
                if (status == null) break;

                // 自分もしくは敵に状態を反映させる
                if (leaderData.Range == eAttackRange.PartyAll) activateLeaderSkill(actorDeck, status);        // 自分
                else if (leaderData.Range == eAttackRange.EnemyAll) activateLeaderSkill(rivalDeck, status);   // 敵

                // リストに追加
                chainList.Add(leader);
                // A Chain of None, or one already applied, leaves leaderData null and ends the
                // loop.
                leader = (eLeaderSkill)leaderData.Chain;
                leaderData = null;
                status = null;

                // 連鎖先のリーダースキルがあり、まだ適用されていなければ取得
                if (leader != eLeaderSkill.None && !chainList.Contains(leader))
                    leaderData = ParamManager.getLeaderSkillData(leader);
            }
        }

        /**
        * @brief  発動するリーダースキルの計算
        */
        private static void activateLeaderSkill(cPvpDeck deck, cBattleStatus status)
        {
            if (status == null) return;

            // すべてのサムライに対して
            for (int i = 0; i < 4; i++)
            {
                cSamurai samurai = deck.getSamurai(i);
                if (samurai == null) continue;
                if (samurai.IsDead) continue;

                // 属性に反するステータスなら無効（ダメージと回復）
                if (status.WeaponType != eWeaponType.None && samurai.Data.WeaponType != status.WeaponType) continue;
                // None disables a filter: a status with Element Fire and the other filters None
                // reaches every living Fire samurai in the deck.
                if (status.Sex != eSex.None && samurai.Data.Sex != status.Sex) continue;
                if (status.Element != eElement.None && samurai.Data.Element != status.Element) continue;

                // 現在の状態に送る
                samurai.AddBattleStatus(status);
            }
        }
    }
}

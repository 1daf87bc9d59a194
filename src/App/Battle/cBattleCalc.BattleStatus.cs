using System;

using Samurai.App.Common;
using Samurai.App.Field;

using UnityEngine;

namespace Samurai.App.Battle
{
    public partial class cBattleCalc : Samurai.ThreeD.aBattleCalcBase
    {
        public bool checkBattleEnd() {
            bool bRet = false;

            bool bSamurai = false;
            bool bEnemy = false;

            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++) {
                cSamurai samurai = m_Player.Deck.getSamuraiOnReserve( i );
                if (samurai == null) {
                    continue;
                }
                if (samurai.IsDead) {
                    continue;
                }
                bSamurai = true;
                break;
            }
            for (int i = 0; i < AppDefine.ENEMY_MEMBER_NUM; i++) {
                cEnemy enemy = m_Enemy[i];
                if (enemy == null) {
                    continue;
                }
                if (enemy.IsDead) {
                    continue;
                }
                bEnemy = true;
                break;
            }

            if (bSamurai && bEnemy) {
                return false;
            }

            if (bEnemy) {
                if (m_Player.Deck.reserveIndex < 0)
                {
                    bool bDefeated = (m_Player.Deck.getReservedSamurai() == null);
                    m_BattleMain.DefeatedFlag = bDefeated;
                    bRet = bDefeated;
                }
                else {
                    bool bDefeated = true;
                    m_BattleMain.DefeatedFlag = bDefeated;
                    bRet = bDefeated;
                }
            }
            else {
                if (m_BattleMain.ResultStatus != eBattleResult.Win) {
                    m_BattleMain.ResultStatus = eBattleResult.Win;
                }
            }
            if (m_BattleMain.ResultStatus == eBattleResult.Win) {
                bRet = true;
            }

            return bRet;
        }

        /// 全員が行動したかどうかを判定する
        // 呼び出し元が味方側の判定だとそのまま使えるんだけど敵側はこれだとダメだなぁ
        // 多分全ての敵側の行動が終わったら～とかにしないと
        // とりあえず独立させよう・・・ここだけ生生しい変数名は見逃してくれ・・・
        // ただの道具メニューとか使うと、ここの判定おかしくなっちゃうかもだから
        // もうちょっと煮詰める方向で（苦笑）
        public bool checkBattleEnemyEnd()
        {
            int mine = m_ActorTurn;
            for (int i = 5; i < 10; i++ )
            {
                cEnemy enemy = m_Enemy[i - 5];
                // 最大の行動番号を取得
                if (enemy == null)
                {
                    continue;
                }
                if (enemy.IsDead)
                {
                    continue;
                }
                int max = System.Array.FindIndex(m_ActorTurnArray, x => x == i);

                // actP_turn が生きている私の行動順より上なら
                // まだ行動してないってことよね ？
                if (mine <= max)
                {
                    return false;
                }
            }

            return true;
        }

        /// バトルステータスをクリア
        public void clearStatus()
        {
            // 城主まで
            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
                if (samurai == null)
                {
                    continue;
                }
                samurai.clearStatus(true);
            }
        }

		/// 連撃フラグのカウントを増やす
		/*
		 *  引数
		 *  なし      1カウント増える
		 *  int指定　 指定したカウント増える
		 *  max        最大カウント増える
		 * 
		*/

		//ここを0以下の場合は処理しないように修正
		public void addAllAttackCount( int num = 1)
		{
			// 救援も含めて生存が二人以上いないとカウントしない
			// → 多分、終了周りの判定後でもフラグ立つのねぇ
			if (m_Player.Deck.getNumberOfExistSamurai() <= 1)
			{
				return;
			}
			
			m_Player.AllAttackCount += num;
			if (m_Player.AllAttackCount > 8) {
				m_Player.AllAttackCount = 8;
			}
			if (num > 0) {
				calcAllAttack();
			}
		}

        private void addAllAttackCountMax() {
            this.addAllAttackCount(8);
        }

		void calcAllAttack()
		{
		}
		
		// もう登録済みだが、確認取るのに便利なように、独立させておく
		public bool checkAllAttack()
		{
			return m_AllAttack;
		}

        // 登録する
        public void setAllAttack()
        {
            m_AllAttack = true;
            m_actionFeedbackCounter2 = 0;
        }

		// 退治閑散(あれから成長とかも考慮した方がいいんじゃねとか思ったり)
		public bool enableAllAttack()
		{
			if (!m_LastActionIsDown)
			{
				return false;
			}

			if (!m_Player.Deck.enableAllAttack())
			{
				return false;
			}
			if (!CheckEnemyAlive())
			{
				return false;
			}
			if (!checkDownAllEnemyThisAction())
			{
				return false;
			}
			return true;
		}

        public bool checkDownAllEnemy()
        {
            // 誰か生きてなければダウンさせることもなかろうて
            if (!CheckEnemyAlive())
            {
                return false;
            }
            foreach (cEnemy enemy in m_Enemy)
            {
                if (enemy == null)
                {
                    continue;
                }
                if (enemy.IsDead)
                {
                    continue;
                }
                if (!enemy.Down)
                {
                    return false;
                }
            }

            return true;
        }

		// 直立エネミーが存在するかを判定する
		private bool checkExistStandingEnemy() {

            if (!CheckEnemyAlive())
            {
                return false;
            }
            foreach (cEnemy enemy in m_Enemy)
            {
                if (enemy == null)
                {
                    continue;
                }
                if (enemy.IsDead)
                {
                    continue;
                }
                if (!enemy.Down)
                {
                    return true;
                }
            }
			return false;
		}

		// 連撃カウントをクリアする（滅多につかわん
        public void resetAllAttack()
        {
            m_Player.AllAttackCount = 0;
            m_actionFeedbackCounter2 = 0;

        }
        
		// 城主限定で、味方一人を回復する
        public void leaderSkillHealHP(cSamurai actor, int index, int param)
        {
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            int damageParam = (actor.MAtk * param) / 100;
            if (m_BattleDemo.Samurai[index].Object == null)
            {
                return;
            }
            GameObject centerNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[index].Object);

            m_UIMain.Damage(centerNode, eDamageType.Cure, damageParam);
            samurai.HP += damageParam;
            cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder(index);
            cPrefabControllerBattleUIOrderItem order2 = m_UIMain.GetSamuraiTeamOrder(index);
            if (order != null)
            {
                order.UpdateHPMP(false, false);
            }
            if (order2 != null)
            {
                order2.UpdateHPMP(false, false);
            }
        }
        
		// 数値変換無しバージョン
		// これは、侍側のスキルでHP回復 & ゲスト☆アスラ城主スキルで使われてる
        public void leaderSkillHealHP(cSamurai actor, cSamurai samurai, int param)
        {
            if (samurai == null)
            {
                return;
            }
            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                if ((object)samurai == m_Player.Deck.getSamuraiOnReserve(i))
                {
                    this.leaderSkillHealHP(actor, i, param);
                    return;
                }
            }
        }
        
		// 敵側のスキルでHP回復(index指定あり)
        public void skillHealHP(cEnemy actor, int index, int param)
        {
            cEnemy enemy = m_Enemy[index];
            int damageParam = (actor.MAtk * param) / 100;
            if (m_BattleDemo.Enemy[index].Object == null)
            {
                return;
            }
            GameObject centerNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[index].Object);

            m_UIMain.Damage(centerNode, eDamageType.Cure, damageParam);
            enemy.HP += damageParam;
            cPrefabControllerBattleUIOrderItem order = m_UIMain.GetEnemyOrder(index);
            if (order != null)
            {
                order.UpdateHPMP(false, false);
            }
        }
	   
		// スキルでHPを回復する
        public void skillHealHP(cEnemy actor, cEnemy enemy, int param)
        {
            if (enemy == null)
            {
                return;
            }
            for (int i = 0; i < AppDefine.ENEMY_MEMBER_NUM; i++)
            {
                if ((object)enemy == m_Enemy[i])
                {
                    this.skillHealHP(actor, i, param);
                    return;
                }
            }
        }

        // 混乱治療
        public void cureConfuse(int index)
        {
            if (index < 0 || index >= AppDefine.TEAM_MEMBER_NUM)
            {
                return;
            }

            // 指定された状態しか治さない
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai == null)
            {
                return;
            }
            if (!samurai.checkBattleStatusConfuse())
            {
                return;
            }
            samurai.clearBattleStatusConfuse();
        }

        public void cureConfuse(cSamurai samurai)
        {
            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                if ((object)samurai == m_Player.Deck.getSamuraiOnReserve(i))
                {
                    this.cureConfuse(i);
                    return;
                }
            }
        }

        // 混乱治療
        public void cureEnemyConfuse(int index)
        {
            if (index < 0 || index >= AppDefine.ENEMY_MEMBER_NUM)
            {
                return;
            }

            // 指定された状態しか治さない
            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return;
            }
            if (!enemy.checkBattleStatusConfuse())
            {
                return;
            }
            enemy.clearBattleStatusConfuse();
        }

        public void cureEnemyConfuse(cEnemy enemy)
        {
            for (int i = 0; i < AppDefine.ENEMY_MEMBER_NUM; i++)
            {
                if ((object)enemy == m_Enemy[i])
                {
                    this.cureEnemyConfuse(i);
                    return;
                }
            }
        }

        // 全ての、悪い状態を治療する
        public void cureAllNegativeStatus(int index)
        {
            string prefix = "NOGENRE_";
            if (index < 0 || index >= AppDefine.TEAM_MEMBER_NUM)
            {
                return;
            }

            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai == null)
            {
                return;
            }
            if (samurai.checkBattleStatusNegative())
            {
                samurai.clearBattleStatusNegative();
                for (int i = 0; i < m_BattleStatus.Count; i++)
                {
                    // ヒット系統
                    cBattleStatus status = (cBattleStatus)m_BattleStatus[i];
                    addBattleStatusEffectHitForSamurai(prefix + i.ToString(), index, status);
                }
            }
            else
            {
                // ステータスを持っていないので、効果なし
                for (int i = 0; i < m_BattleStatus.Count; i++)
                {
                    // 効果なし系統
                    cBattleStatus status = (cBattleStatus)m_BattleStatus[i];
                    addBattleStatusEffectNotTargetForSamurai(prefix + i.ToString(), index, status);
                }

            }
        }

        public void cureAllNegativeStatus(cSamurai samurai)
        {
            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                if ((object)samurai == m_Player.Deck.getSamuraiOnReserve(i))
                {
                    this.cureAllNegativeStatus(i);
                    return;
                }
            }
        }
        // 全ての、悪い状態を治療する
        public void cureEnemyAllNegativeStatus(int index)
        {
            string prefix = "NOGENRE_";
            if (index < 0 || index >= AppDefine.ENEMY_MEMBER_NUM)
            {
                return;
            }

            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return;
            }
            if (enemy.checkBattleStatusNegative())
            {
                enemy.clearBattleStatusNegative();
                m_BattleDemo.CureNegativeStatusEffectForEnemy(index);
                for (int i = 0; i < m_BattleStatus.Count; i++)
                {
                    // ヒット系統
                    cBattleStatus status = (cBattleStatus)m_BattleStatus[i];
                    addBattleStatusEffectHitForEnemy(prefix + i.ToString(), index, status);
                }
            }
            else
            {
                // ステータスを持っていないので、効果なし
                for (int i = 0; i < m_BattleStatus.Count; i++)
                {
                    // 効果なし系統
                    cBattleStatus status = (cBattleStatus)m_BattleStatus[i];
                    addBattleStatusEffectNotTargetForEnemy(prefix + i.ToString(), index, status);
                }
            }
        }
        public void cureEnemyAllNegativeStatus(cEnemy enemy)
        {
            for (int i = 0; i < AppDefine.ENEMY_MEMBER_NUM; i++)
            {
                if ((object)enemy == m_Enemy[i])
                {
                    this.cureEnemyAllNegativeStatus(i);
                    return;
                }
            }
        }


		// 指定した味方にHP時回復をかける
		public void regenerateEffect(int index)
		{
			if (index < 0 || index >= AppDefine.TEAM_MEMBER_NUM)
			{
				return;
			}

            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai == null)
            {
                return;
            }
            
			// このコマンドは、回復をかける系統だ

            // 他と違ってActorTurnの値を使うのではなく、そもそも
            // 全ての行動は一周するので直接値を設定する
            cBattleStatus status = new cBattleStatus(eBattleStatus.None,
            m_KunoichiCommandData.Param,
            m_KunoichiCommandData.ActiveTurn,
            m_KunoichiCommandData.Name, false,
            m_KunoichiCommandData.TargetElement,
            m_KunoichiCommandData.TargetSex,true,false,false
			,eTimingSkillEffectEnd.None,null);

			// 回復はHPだけにかかるステータス
			status.ID = eBattleStatus.HpRegenerate;
			addBattleStatusEffectHitForSamurai("cBattleCalc.regenerateEffect_1111",index, status ,m_KunoichiCommandData.EffectLevel);
		}

		// 物理防御：ダメージ計算で使用されるためm_Player.Deck内のSamuraiは参照できない
		public void underPhysicalDamage(cSamurai samurai, cBattleStatus status)
		{
            if (m_EnemyActionData.AttackType != eAttackType.Physical)
            {
                return;
            }
            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                if ((object)samurai == m_Player.Deck.getSamuraiOnReserve(i))
                {
                    m_Damage[i] = (int)(((float)m_Damage[i] * (float)status.Param) * 0.01f);
                    return;
                }
            }
            // 特殊攻撃で複数対象攻撃がヒットしない場合がある
#if UNITY_EDITOR
			Debug.Log("damage 0 samurai");
#endif
            return;
        }

		// 魔法防御：ダメージ計算で使用されるためm_Player.Deck内のSamuraiは参照できない
		public void underMagicDamage(cSamurai samurai, cBattleStatus status)
		{
            if (m_EnemyActionData.AttackType != eAttackType.Magic)
            {
                return;
            }
            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                if ((object)samurai == m_Player.Deck.getSamuraiOnReserve(i))
                {
                    m_Damage[i] = (int)(((float)m_Damage[i] * (float)status.Param) * 0.01f);
                    return;
                }
            }
#if UNITY_EDITOR
			Debug.Log("damage 0 samurai magic");
#endif
            // 特殊攻撃で複数対象攻撃がヒットしない場合がある
            return;
        }

		// 物理防御：ダメージ計算で使用されるためm_Player.Deck内のSamuraiは参照できない
		public void underPhysicalDamage(cEnemy enemy, cBattleStatus status)
		{
			if (m_CommandActionData.AttackType != eAttackType.Physical)
            {
                return;
            }
            for (int i = 0; i < AppDefine.ENEMY_MEMBER_NUM; i++)
            {
                if ((object)enemy == m_Enemy[i])
                {
                    m_Damage[i] = (int)(((float)m_Damage[i] * (float)status.Param) * 0.01f);
                    return;
                }
            }
            // 特殊攻撃で複数対象攻撃がヒットしない場合がある
#if UNITY_EDITOR
			Debug.Log("damage 0 enemy");
#endif
            return;
        }

		// 魔法防御：ダメージ計算で使用されるためm_Player.Deck内のSamuraiは参照できない
		public void underMagicDamage(cEnemy enemy, cBattleStatus status)
		{
			if (m_CommandActionData.AttackType != eAttackType.Magic)
            {
                return;
            }
            for (int i = 0; i < AppDefine.ENEMY_MEMBER_NUM; i++)
            {
                if ((object)enemy == m_Enemy[i])
                {
                    m_Damage[i] = (int)(((float)m_Damage[i] * (float)status.Param) * 0.01f);
                    return;
                }
            }
            // 特殊攻撃で複数対象攻撃がヒットしない場合がある
#if UNITY_EDITOR
			Debug.Log("damage 0 enemy magic");
#endif
            return;
        }

        public void setDisplayBattleStatus(int index)
        {
            if (index < 0 || index >= AppDefine.ENEMY_MEMBER_NUM * 2)
            {
                return;
            }
			// 城主までか、敵か
            if (index < 5)
            {
                cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
                if (samurai == null)
                {
                    return;
                }
                cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder(index);
                order.UpdateHPMP(false, false);
                order.DisplayBattleStatus();

                order = m_UIMain.GetSamuraiTeamOrder(index);
                order.UpdateHPMP(false, false);
                // Hideだとステータス残った状態で表示されるので、Showにすることで更新を強行する
                // こっちか上のどっちかが本物だけど、そこをきちっと調べている時間がないので・・・
                order.Show(0.0f);
            }
            else
            {
                int uiIndex = index - 5;
                cEnemy enemy = m_Enemy[uiIndex];
                if (enemy == null)
                {
                    return;
                }
                cPrefabControllerBattleUIOrderItem order = m_UIMain.GetEnemyOrder(uiIndex);
                order.UpdateHPMP(false, false);
                order.DisplayBattleStatus();
            }
        }

        // 全キャラクターのStatusを表示させる
        public void setDisplayBattleStatusAll()
        {
            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM * 2; i++)
            {
                this.setDisplayBattleStatus(i);
            }
        }
        // 今動いているコマンドのエフェクトレベルを獲得する
        // サイズ最大みたいなのが3段階でて来たので、対応できるようにしている
        private int getEffectLevelFromCommand()
        {
            // エフェクトレベルを探す
            int val;
            if (this.CommandActionData != null)
            {
                val = this.CommandActionData.EffectLevel;
            }
            else if (this.EnemyActionData != null)
            {
                val = this.EnemyActionData.EffectLevel;
            }
            else if (this.KunoichiCommandData != null)
            {
                val = this.KunoichiCommandData.EffectLevel;
            }
            else
            {
                val = 0;
            }
            return val;
        }

        private void addDamageEffectForSamuraiAuto( int index, bool isDown )
        {
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (m_Hit[index])
            {
                if (m_Break[index])
                {
                    this.addDamageEffectForSamurai(index, eDamageType.Break);
                }
                else if (m_ElementCritical[index])
                {
                    this.addDamageEffectForSamurai(index, eDamageType.Weak);
                }
                else if (m_Critical[index])
                {
                    this.addDamageEffectForSamurai(index, eDamageType.Critical);
                }
                else
                {
                    this.addDamageEffectForSamurai(index, eDamageType.Normal);
                }
                if (samurai.checkBattleStatusAvoidDown())
                {
                    this.addDamageEffectForSamurai(index, eDamageType.DownCancel);
                }
            }
            else
            {
                if (m_Absorption[index] > 0)
                {
                    this.addDamageEffectForSamurai(index, eDamageType.Absorption);
                }
                else if (m_ReflexRate[index] > 0.0f)
                {
                    this.addDamageEffectForSamurai(index, eDamageType.Reflex);
                }
                else
                {
                    this.addDamageEffectForSamurai(index, eDamageType.Miss);
                }
            }
        }

        private void addDamageEffectForSamurai(int index, eDamageType type)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_SAMURAI_7777";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Samurai[index], type, m_Damage[index]);
#if UNITY_EDITOR
				Debug.Log("addDamageEffectForSamurai:" + index + ".damage=" + m_Damage[index]);
#endif
			}
        }

        // 追加ダメージ用
        private void addDamageEffectForSamurai(int index, eDamageType type, int damage)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_SAMURAI_7777";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Samurai[index], type, damage);
#if UNITY_EDITOR

                Debug.Log("addDamageEffectForSamurai(Kari):" + index + ".damage=" + damage);
#endif
            }
        }

        private void addHealEffectForSamurai(int index)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_SAMURAI_7777";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Samurai[index], eDamageType.Cure, m_Heal, this.getEffectLevelFromCommand());
            }
        }

        private void addAbsorptionEffectForSamurai(int index, int num)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_SAMURAI_7777";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Samurai[index], eDamageType.Cure, num, 1);
            }
        }

        private void addAbsorptionEffectForSamurai(int index)
        {
            this.addAbsorptionEffectForSamurai(index, m_Absorption[index]);
        }

        public void addBattleStatusEffectHitForSamurai(string key, int actor_index, cBattleStatus status, int l = 0)
        {
            int level = l <= 0 ? this.getEffectLevelFromCommand() : l;
            if (m_BattleEffectBuffer != null)
            {
                aMbActorControllerCommonBattle actor = m_BattleDemo.Samurai[actor_index];
                m_BattleEffectBuffer.requestStatus(key, actor, status, cBattleEffectBuffer.eKind.Hit, level, true, actor.getQueNameBattleStatus(status.ID));
            }
        }
        
		// 成功しなかったときは戦闘演出だけを入れる
        public void addBattleStatusEffectNoHitForSamurai(string key, int actor_index, cBattleStatus status)
        {
            if (m_BattleEffectBuffer != null)
            {
                m_BattleEffectBuffer.requestStatus(key, m_BattleDemo.Samurai[actor_index], status, cBattleEffectBuffer.eKind.Miss, this.getEffectLevelFromCommand(), true, string.Empty);
            }

        }

        // ステータスを効かせないことで現状をひょーじしたい
        private void addBattleStatusEffectNotTargetForSamurai(string key, int actor_index, cBattleStatus status)
        {
            if (m_BattleEffectBuffer != null)
            {
                m_BattleEffectBuffer.requestStatus(key, m_BattleDemo.Samurai[actor_index], status, cBattleEffectBuffer.eKind.Outside, this.getEffectLevelFromCommand(), true, string.Empty);
            }
        }

        private void addDamageEffectForEnemyAuto(int index)
        {
            cEnemy enemy = m_Enemy[index];
            if (m_Hit[index])
            {
                if (m_Break[index])
                {
                    this.addDamageEffectForEnemy(index, eDamageType.Break);
                }
                else if (m_ElementCritical[index])
                {
                    this.addDamageEffectForEnemy(index, eDamageType.Weak);
                }
                else if (m_Critical[index])
                {
                    this.addDamageEffectForEnemy(index, eDamageType.Critical);
                }
                else if (m_ResistElementRate[index] == 0.0f)
                {
                    this.addDamageEffectForEnemy(index, eDamageType.Invalid);
                }
				else if (m_ResistElementRate[index] < 1.0f)
				{
					this.addDamageEffectForEnemy(index, eDamageType.Resist);
				}
				else
                {
                    this.addDamageEffectForEnemy(index, eDamageType.Normal);
                }

                if (enemy.checkBattleStatusAvoidDown())
                {
                    this.addDamageEffectForEnemy(index, eDamageType.DownCancel);
                }
            }
            else
            {
                if (m_Absorption[index] > 0)
                {
                    this.addDamageEffectForEnemy(index, eDamageType.Absorption);
                }
                else if (m_ReflexRate[index] > 0.0f)
                {
                    this.addDamageEffectForEnemy(index, eDamageType.Reflex);
                }
                else
                {
                    this.addDamageEffectForEnemy(index, eDamageType.Miss);
                }
            }
        }

        private void addDamageEffectForEnemy(int index, eDamageType type)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_ENEMY_8888";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Enemy[index], type, m_Damage[index]);
            }
        }
        private void addDamageEffectForEnemy(int index, eDamageType type, int damage)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_ENEMY_8888";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Enemy[index], type, damage);
            }
        }

        // 中断時に受けるダメージは、中断ターンのダメージ比率に依存するので注意
        private void addInterruptDamageEffectForEnemy(int index, eDamageType type)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_ENEMY_8888";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Enemy[index], type, m_InterruptDamage);
            }
        }

        private void addHealEffectForEnemy(int index)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_ENEMY_8888";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Enemy[index], eDamageType.Cure, m_Heal,this.getEffectLevelFromCommand());
            }
        }

        private void addAbsorptionEffectForEnemy(int index, int num)
        {
            if (m_BattleEffectBuffer != null)
            {
                string key = "DAMAGE_ENEMY_8888";
                m_BattleEffectBuffer.requestDamage(key, m_BattleDemo.Enemy[index], eDamageType.Cure, num, 1);
            }
        }

        private void addAbsorptionEffectForEnemy(int index)
        {
            this.addAbsorptionEffectForEnemy(index, m_Absorption[index]);
        }

        private void addBattleStatusEffectHitForEnemy(string key, int actor_index, cBattleStatus status)
        {
            if (m_BattleEffectBuffer != null)
            {
				aMbActorControllerCommonBattle actor = m_BattleDemo.Enemy[actor_index];
                m_BattleEffectBuffer.requestStatus(key, actor, status, cBattleEffectBuffer.eKind.Hit, this.getEffectLevelFromCommand(), true, actor.getQueNameBattleStatus(status.ID));
            }
        }

		// 成功しなかったときは戦闘演出だけを入れる
        public void addBattleStatusEffectNoHitForEnemy(string key, int actor_index, cBattleStatus status)
        {
            if (m_BattleEffectBuffer != null)
            {
                m_BattleEffectBuffer.requestStatus(key, m_BattleDemo.Enemy[actor_index], status, cBattleEffectBuffer.eKind.Miss, this.getEffectLevelFromCommand(), true, string.Empty);
            }
        }

        public bool checkTargetSamurai(int index, eWeaponType weaponType, eElement element, eSex sex)
        {
            if (index < 0 || index >= AppDefine.TEAM_MEMBER_NUM)
            {
                return false;
            }
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai == null)
            {
                return false;
            }
            if (samurai.IsDead)
            {
                return false;
            }
            
			// 武器に関するスキルのために対象を判別する処理を追加
            // ここで武器種に限定がかかのは、武器に関するスキルだけ
            if (weaponType != eWeaponType.None)
            {
                if (samurai.WeaponType != weaponType)
                {
                    return false;
                }
            }

            if (element != eElement.None)
            {
                if (samurai.Element != element)
                {
                    return false;
                }
            }
            if (sex != eSex.None)
            {
                if (samurai.Sex != sex)
                {
                    return false;
                }
            }
            return true;
        }

        public bool checkTargetSamurai( int index, cBattleStatus status )
        {
            if (index < 0 || index >= AppDefine.TEAM_MEMBER_NUM)
            {
                return false;
            }

            if (status == null)
            {
                return false;
            }
            return this.checkTargetSamurai(index, status.WeaponType, status.Element, status.Sex);
        }
        // くのいちコマンド専用
        public bool checkTargetSamurai(int index)
        {
            if (this.KunoichiCommandData != null)
            {
                return this.checkTargetSamurai(index, eWeaponType.None, this.KunoichiCommandData.TargetElement, this.KunoichiCommandData.TargetSex);
            }

            // 安全のためにこうしてるけどこっちいくことあるのかしらー？
            return this.checkTargetSamurai(index, eWeaponType.None, eElement.None, eSex.None);
        }
        // targetに指定された対象じゃなかったことがわかるように、メニューとかだしてる
        private void addBattleStatusEffectNotTargetForEnemy(string key, int actor_index, cBattleStatus status)
        {
            if (m_BattleEffectBuffer != null)
            {
                m_BattleEffectBuffer.requestStatus(key, m_BattleDemo.Enemy[actor_index], status, cBattleEffectBuffer.eKind.Outside, this.getEffectLevelFromCommand(), true, string.Empty);
            }
        }

        // 指定したインデックスの侍に、指定したステータスを追加
        public bool addBattleStatusForSamurai(string key, int index, cBattleStatus status, bool effect = true)
        {
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (m_BattleDemo.Samurai[index].Object == null)
            {
                return false;
            }
            if (!this.checkTargetSamurai(index, status))
            {
                if (effect)
                {
                    this.addBattleStatusEffectNotTargetForSamurai(key, index, status);
                }
                return false;
            }

            if (checkClearBattleStatus(status.ID)) {
                // クリア系は、効果がないときのエフェクトを入れる
                if (samurai.ClearBattleStatus(status.getStatusTrendReverse(), status.getBattleStatusType())) {
                    if (effect) {
                        this.addBattleStatusEffectHitForSamurai(key, index, status, 0);
                    }

                    return true;
                }
                if (effect) {
                    this.addBattleStatusEffectNotTargetForSamurai(key, index, status );
                }

                return false;
            } else if ( status.ID == eBattleStatus.RecoveryDown ) {
                recoveryStun(samurai,true);
                return true;
            }

			// バトルステータスの耐性処理
			if (samurai.resistBattleStatus( status.ID ))
			{
                if (effect)
                {
                    this.addBattleStatusEffectNotTargetForSamurai(key, index, status);
                }
                return false;
			}
			samurai.AddBattleStatus(status);
            if (!effect)
            {
                return true;
            }
            this.addBattleStatusEffectHitForSamurai(key, index, status,0);
            return true;
        }

        // キャラクター換算でバフセット
        // 固定値、スキルからのセットアップ
        public void addBattleStatusForSamurai(cSamurai samurai, cBattleStatus status, int effect_key=0, bool effect=true, cSamurai skillOwner=null,eSamuraiSkill skill = eSamuraiSkill.None)
        {
			// 一応危険はないので、可読性を高める
			string key;
            if (skill == eSamuraiSkill.None)
            {
                key = "cBattleCalc.addBattleStatusForSamurai_5555_" + effect_key.ToString();
            }
            else
            {
                key = "SAMURAI_SKILL_" + effect_key.ToString();
            }
			for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                if ((object)samurai == m_Player.Deck.getSamuraiOnReserve(i))
                {
                    this.addBattleStatusForSamurai(key, i, status, effect);
                    if (skill != eSamuraiSkill.None && skillOwner != null)
                    {
                        m_BattleEffectBuffer.requestSamuraiSkillCutin(key, skillOwner, skill, cBattleEffectBuffer.eCutinType.Solo);
                    }
                }
            }
        }

        private bool addBattleStatusForKunoichi(string key, int index, cBattleStatus status, bool effect = true)
        {
            cKunoichiData kunoichi = m_BattleMain.getKunoichiDataMulti(index);
            if (kunoichi == null)
            {
                return false;
            }
            if (m_BattleDemo.Samurai[index].Object == null)
            {
                return false;
            }
            
			// くのいちの時は属性だけ
            if (status.Element != eElement.None)
            {
                if (kunoichi.Element != status.Element)
                {
                    // 要素が違うので失敗したときのエフェクトを出す
                    if (effect)
                    {
                        this.addBattleStatusEffectNotTargetForSamurai(key, index, status);
                    }
                    return false;
                }
            }
            if (status.Sex != eSex.None)
            {
                if (kunoichi.Sex != status.Sex)
                {
                    // 性別が違うので失敗したときのエフェクトを出す
                    if (effect)
                    {
                        this.addBattleStatusEffectNotTargetForSamurai(key, index, status);
                    }
                    return false;
                }
            }
            m_BattleMain.addBattleStatusKunoichiMulti(index, status);
            if (!effect)
            {
                return true;
            }
            this.addBattleStatusEffectHitForSamurai(key, index, status);
            return true;
        }

        public bool checkTargetEnemy(int index, eElement element)
        {
            if (index < 0 || index >= AppDefine.ENEMY_MEMBER_NUM)
            {
                return false;
            }
            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return false;
            }
            if (enemy.IsDead)
            {
                return false;
            }
            if (element != eElement.None)
            {
                if (enemy.Element != element)
                {
                    return false;
                }
            }
            return true;
        }
        public bool checkTargetEnemy(int index, cBattleStatus status)
        {
            if (status == null )
            {
                return false;
            }
            return this.checkTargetEnemy(index, status.Element);
        }
        // くのいちコマンド専用
        public bool checkTargetEnemy(int index)
        {
            if (this.KunoichiCommandData != null)
            {
                return this.checkTargetEnemy(index, this.KunoichiCommandData.TargetElement);
            }

            // 安全のためにこうしてるけどこっちいくことあるのかしらー？
            return this.checkTargetEnemy(index, eElement.None);
        }
        // 指定したインデックスの敵に、指定したステータスを追加
        public void addBattleStatusForEnemy(string key, int index, cBattleStatus status, bool effect = true)
        {
            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return;
            }
            if (enemy.IsDead)
            {
                return;
            }
            if (m_BattleDemo.Enemy[index].Object == null)
            {
                return;
            }
            if (!this.checkTargetEnemy(index, status))
            {
                if (effect)
                {
                    this.addBattleStatusEffectNotTargetForEnemy(key, index, status);
                }
                return;
            }

            if (checkClearBattleStatus(status.ID)) {
                // クリア系は、効果がないときのエフェクトを入れる
                if (enemy.ClearBattleStatus(status.getStatusTrendReverse(), status.getBattleStatusType())) {
                    if (effect) {
                        this.addBattleStatusEffectHitForEnemy(key, index, status);
                    }
                }
                else {
                    if (effect) {
                        this.addBattleStatusEffectNotTargetForEnemy(key, index, status);
                    }
                }
                return;
            }
            else if (status.ID == eBattleStatus.RecoveryDown)
            {
                recoveryStun(enemy, true);
                return;
            }

			// バトルステータスの耐性処理
			if (enemy.resistBattleStatus( status.ID ))
			{
                if (effect)
                {
                    this.addBattleStatusEffectNotTargetForEnemy(key, index, status);
                }
                return;
			}
            enemy.AddBattleStatus(status);
            if (!effect)
            {
                return;
            }
            this.addBattleStatusEffectHitForEnemy(key, index, status);
        }

        public bool checkClearBattleStatus(eBattleStatus id)
        {
            return cBattleCalcCommon.checkClearBattleStatus(id);
        }

        // キャラクター換算でバフセット
        // 固定値、スキルからのセットアップ
        public void addBattleStatusForEnemy(cEnemy enemy, cBattleStatus status, bool effect = true, int effect_key = 0, cSamurai skillOwner = null, eSamuraiSkill skill = eSamuraiSkill.None)
        {
            // 一応危険はないので、可読性を高める
            string key;
            if (skill == eSamuraiSkill.None)
            {
                key = "cBattleCalc.addBattleStatusForEnemy_9999" + effect_key.ToString();
            }
            else
            {
                key = "SAMURAI_SKILL_" + effect_key.ToString();
            }

            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                if ((object)enemy == m_Enemy[i])
                {
                    this.addBattleStatusForEnemy(key, i, status, effect);
                    // スキルカットインを差し込む場合
                    if (skill != eSamuraiSkill.None)
                    {
                        m_BattleEffectBuffer.requestSamuraiSkillCutin(key, skillOwner, skill, cBattleEffectBuffer.eCutinType.Solo);
                    }
                }
            }

        }

        public bool checkSamuraiWaitPerform(cSamurai samurai)
        {
            if (samurai == null)
            {
                return false;
            }
            if (samurai.IsDead)
            {
                return false;
            }
            if ((object)samurai == this.getActorSamurai())
            {
                return false;
            }
            // 本来の侍側であること
            for (int i = 0; i < AppDefine.TEAM_MEMBER_NUM; i++)
            {
                cSamurai actor = m_Player.Deck.getSamuraiOnReserve(i);
                if ((object)samurai == actor)
                {
                    // 行動済みかどうか
                    if (m_Performed[i])
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
        // 敵逆側のセットアップ
        public bool checkEnemyWaitPerform(cEnemy enemy)
        {
            if (enemy == null)
            {
                return false;
            }
            if (enemy.IsDead)
            {
                return false;
            }
            if ((object)enemy == this.getActorEnemy())
            {
                return false;
            }
            // 本来の敵側であること
            for (int i = 0; i < AppDefine.ENEMY_MEMBER_NUM; i++)
            {
                int index = i + 5;
                cEnemy actor = m_Enemy[i];
                if ((object)actor == enemy)
                {
                    // 行動済みかどうか
                    if (m_Performed[index])
                    {
                        return false;
                    }

                    return true;
                }
            }
            return false;
        }

        public cSamurai getActorSamurai()
        {
            if (m_ActorSide != TURN_SAMURAI)
            {
                return null;
            }
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
            return samurai;
        }
    }
}

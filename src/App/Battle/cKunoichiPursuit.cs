/*
 * Works out the kunoichi's follow-up attack for one battle action from the player's pursuit
 * setting and the per-enemy damage already held in a cBattleCalc. The cBattleCalc constructor runs
 * the setup constructor, stores the calc and calls calcPursuit. calcPursuit turns the positive
 * damages into one base value, then either hits every living enemy in random order or picks one
 * random living, non-downed enemy and tries instant death before ordinary damage. Results go into
 * five arrays indexed by enemy slot like m_Calc.Enemy, read through Hit, Damage, Resist, Invalid
 * and Down. All rolls use the shared ParamManager.Random and advance its state.
 */
using System;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    public class cKunoichiPursuit
    {
        /// <summary>
        /// m_ForAll and m_InstantDeath are derived from m_Pursuit in the setup constructor, and
        /// calcInstantDeath can later clear m_InstantDeath. m_Index holds the chosen single target
        /// and stays 0 in the all-enemy mode.
        /// </summary>
        private eKunoichiPursuit m_Pursuit;
        private int m_Index;
        private bool m_ForAll;
        private bool m_InstantDeath;

        private cBattleCalc m_Calc;
        /// <summary>
        /// Cleared to false or 0 by the setup constructor, then written by calcPursuitSingle and
        /// calcInstantDeath.
        /// </summary>
        private bool[] m_Hit = new bool[cBattleUIUtility.EnemyMax];
        private int[] m_Damage = new int[cBattleUIUtility.EnemyMax];
        private bool[] m_Resist = new bool[cBattleUIUtility.EnemyMax];
        private bool[] m_Invalid = new bool[cBattleUIUtility.EnemyMax];
        private bool[] m_Down = new bool[cBattleUIUtility.EnemyMax];

        #region Constructor

        /// <summary>
        /// The pursuit type is read once here, so later changes to the player's setting do not
        /// affect this instance. m_Calc stays null and nothing is computed; only the cBattleCalc
        /// constructor goes on to calculate.
        /// </summary>
        public cKunoichiPursuit()
        {
            m_Pursuit = ParamManager.Player.Kunoichi.Pursuit;
            m_Index = 0;
            m_ForAll = false;
            if (m_Pursuit == eKunoichiPursuit.AttackForAll)
            {
                m_ForAll = true;
            }

            m_InstantDeath = false;
            if (m_Pursuit == eKunoichiPursuit.InstantDeath)
            {
                m_InstantDeath = true;
            }

            for (int i = 0; i < cBattleUIUtility.EnemyMax; i++)
            {
                m_Hit[i] = false;
                m_Damage[i] = 0;
                m_Resist[i] = false;
                m_Invalid[i] = false;
                m_Down[i] = false;
            }
        }

        /// <summary>
        /// this() runs first, so the arrays are cleared and the flags set before calcPursuit reads
        /// m_Calc.
        /// </summary>
        public cKunoichiPursuit(cBattleCalc calc)
            :
            this()
        {
            m_Calc = calc;
            calcPursuit();
        }

        //コピーコンストラクタ
        public cKunoichiPursuit(cKunoichiPursuit s)
        {
            // The field initializers give this instance its own arrays, and the loop copies values
            // into them, so the copy's results are independent. m_Calc is shared by reference, and
            // the player's setting is not read again.
            m_Pursuit = s.m_Pursuit;
            m_Index = s.m_Index;
            m_ForAll = s.m_ForAll;
            m_InstantDeath = s.m_InstantDeath;

            m_Calc = s.m_Calc;

            for (int i = 0; i < cBattleUIUtility.EnemyMax; i++)
            {
                m_Hit[i] = s.m_Hit[i];
                m_Damage[i] = s.m_Damage[i];
                m_Resist[i] = s.m_Resist[i];
                m_Invalid[i] = s.m_Invalid[i];
                m_Down[i] = s.m_Down[i];
            }
        }
        #endregion

        #region Property

        public eKunoichiPursuit Pursuit
        {
            get { return m_Pursuit; }
        }

        public int Index
        {
            get { return m_Index; }
        }

        public bool ForAll
        {
            get { return m_ForAll; }
        }

        public bool InstantDeath
        {
            get { return m_InstantDeath; }
        }
        #endregion

        private static cGameParamManager ParamManager
        {
            get { return cGameManager.GetInstance().ParamManager; }
        }

        private static cBattleConstantsData BC
        {
            get { return ParamManager.BattleConstantsData; }
        }

        /// <summary>
        /// Every Next call in this class draws from this shared generator.
        /// </summary>
        private static System.Random Random
        {
            get { return ParamManager.Random; }
        }


        public bool[] Hit
        {
            get { return m_Hit; }
        }

        public int[] Damage
        {
            get { return m_Damage; }
        }

        public bool[] Resist
        {
            get { return m_Resist; }
        }

        public bool[] Invalid
        {
            get { return m_Invalid; }
        }

        public bool[] Down
        {
            get { return m_Down; }
        }


        /// <summary>
        /// Averages only the positive entries of m_Calc.Damage with integer division: {120, 0, 80}
        /// gives (120 + 80) / 2 = 100. A single positive entry is used as is, and none at all gives
        /// 0.
        /// </summary>
        private void calcPursuit()
        {
            int damage = 0;

            List<int> dmglist = new List<int>();

            foreach (int d in m_Calc.Damage)
            {
                if (d > 0)
                {
                    damage += d;
                    dmglist.Add(d);
                }
            }

            if (dmglist.Count > 1)
            {
                damage /= dmglist.Count;
            }


            // In the all-enemy mode no single target is chosen and instant death is never tried.
            if (m_ForAll)
            {
                calcPursuitForAll(damage);
            }
            else
            {
                selectTarget();

                // A successful instant death skips the damage calculation entirely. For a boss,
                // calcInstantDeath returns false, so the single-target damage path runs instead.
                if (!calcInstantDeath())
                {
                    calcPursuitSingle(m_Index, damage);
                }
            }
        }

        /// <summary>
        /// Strikes every present, living enemy once, in random order. count is each enemy's
        /// position in that order and picks its hit rate, so BC.PursuitHitRateAttackForAll needs an
        /// entry for each position up to the number of living enemies, at most EnemyMax.
        /// </summary>
        private void calcPursuitForAll(int damage)
        {
            List<int> targets = new List<int>();

            for (int i = 0; i < cBattleUIUtility.EnemyMax; i++)
            {
                cEnemy e = m_Calc.Enemy[i];

                if (e == null)     //未出現
                {
                    continue;
                }

                if (e.IsDead)  //既にやられている
                {
                    continue;
                }

                targets.Add(i);
            }

            int count = 0;
            while (targets.Count > 0)
            {
                int index = Random.Next(targets.Count);
                int target = targets[index];

                calcPursuitSingle(target, damage, count);
                targets.RemoveAt(index);
                count++;
            }
        }

        /// <summary>
        /// Empty or dead slots are skipped and keep their cleared values; num only matters in the
        /// all-enemy mode.
        /// </summary>
        private void calcPursuitSingle(int index, int damage, int num = 0)
        {
            cEnemy target = m_Calc.Enemy[index];


            if (target == null)
            {
                return;
            }

            if (target.IsDead)
            {
                return;
            }



            // A hit is assumed here; only AttackForAll can turn it off.
            m_Hit[index] = true;

            if (m_Pursuit == eKunoichiPursuit.AttackForAll)
            {
                int hitRate = BC.PursuitHitRateAttackForAll[num];

                // 100%なら外さない
                if (hitRate == 100)
                {
                    m_Hit[index] = true;
                }
                else
                {
                    // r runs from 0 to 99 and misses only when r exceeds hitRate, so a rate of 70
                    // hits on 71 of the 100 values.
                    int r = Random.Next(100);
                    if (r - hitRate > 0)
                    {
                        m_Hit[index] = false;
                    }
                }
            }

            if (m_Hit[index])
            {
                eElement elm = eElement.Almighty;

                //無属性でダメージが無効ならばダメージ計算を行わない
                if (target.getInvalidElement(elm) || target.checkAbsorptionElement(elm) || target.checkReflexElement(elm))
                {
                    // Invalid, absorbed or reflected damage marks m_Invalid and leaves m_Damage at
                    // 0.
                    m_Invalid[index] = true;
                    return;
                }

                // Pursuit types other than the three in getDamageRate give 0 here, and therefore 0
                // damage.
                float damageRate = getDamageRate();

                float weakRate = target.checkWeakElement(elm) ? BC.DamageRateWeak : 1.0f;

                // A resistance of 20 gives a factor of 0.8 and sets m_Resist; any resistance above
                // 0 counts as resisted.
                float resistRate = (100.0f - target.getResistElement(elm)) * 0.01f;

                if (resistRate < 1.0f)
                {
                    m_Resist[index] = true;
                }

                // A resistance above 100 would give a negative factor, so the factor is clamped to
                // 0 and the hit deals no damage.
                if (resistRate < 0)
                {
                    resistRate = 0.0f;
                }

                float battleAntiRate = target.getBattleStatusAntiElementRate(elm);

                //ダメージを 0.9 ～ 1.1 倍にする
                float rand = (0.9f + (((float)Random.Next(200)) / 1000f));

                // rand spans 0.9 to 1.099 because Next(200) gives 0 to 199. For example, base 100,
                // rate 1.5, no weakness, resist factor 0.8, anti rate 1 and rand 1.0 give 120; the
                // int cast truncates toward zero.
                m_Damage[index] = (int)(damage * damageRate * weakRate * resistRate * battleAntiRate * rand);


                // Down is set only on a hit that passed the invalid check.
                if(m_Pursuit == eKunoichiPursuit.Critical)
                {
                    m_Down[index] = true;
                }
            }
        }

        /// <summary>
        /// Candidates are present, living enemies that are not already down, a stricter list than
        /// the all-enemy mode uses.
        /// </summary>
        private void selectTarget()
        {
            List<int> targets = new List<int>();

            for (int i = 0; i < cBattleUIUtility.EnemyMax; i++)
            {
                cEnemy e = m_Calc.Enemy[i];

                if (e == null)     //未出現
                {
                    continue;
                }

                if (e.IsDead)  //既にやられている
                {
                    continue;
                }

                if (e.Down)     //既にダウン
                {
                    continue;
                }

                targets.Add(i);
            }

            // With one candidate, no roll is made. An empty list goes to the else branch, where
            // Random.Next(0) returns 0 and targets[0] throws, so at least one eligible enemy is
            // required.
            if (targets.Count == 1)
            {
                m_Index = targets[0];
            }
            else
            {
                int index = Random.Next(targets.Count);
                m_Index = targets[index];
            }
        }


        private bool calcInstantDeath()
        {
            if (!m_InstantDeath)
            {
                return false;
            }

            cEnemy target = m_Calc.Enemy[m_Index];
            // Bosses are exempt. The flag is cleared, so InstantDeath then reads false, and
            // calcPursuit falls back to damage at PursuitDamageRateFailedInstantDeath.
            if (target.IsBoss())
            {
                m_InstantDeath = false;
                return false;
            }

            // Records the hit without setting any damage, so m_Damage for this slot stays 0.
            m_Hit[m_Index] = true;

            return true;
        }

        private float getDamageRate()
        {
            float rate = 0.0f;
            switch (m_Pursuit)
            {
                case eKunoichiPursuit.Critical:
                    rate = BC.PursuitDamageRateCritical;
                    break;

                case eKunoichiPursuit.AttackForAll:
                    rate = BC.PursuitDamageRateAttackForAll;
                    break;

                case eKunoichiPursuit.InstantDeath:
                    rate = BC.PursuitDamageRateFailedInstantDeath;
                    break;
            }
            return rate;
        }


    }
}

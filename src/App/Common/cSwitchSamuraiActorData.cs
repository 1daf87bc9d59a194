/*
 * Describes one costume-switch rule for a samurai: a priority, a target samurai,
 * weapon/level/grade/rank conditions, an actor name and a demo-to-motion map. All of it is read
 * from binary data by load. Each check method tests a single condition, and callers combine them.
 * CompareTo orders rules by descending priority, so sorting a collection of rules puts the highest
 * priority first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// サムライキャラクターの着せ替え設定
    /// </summary>
    public class cSwitchSamuraiActorData : IComparable
    {
        /// <summary>
        /// 優先度
        /// </summary>
        private int       m_Priority          = 0;
        
        /// <summary>
        /// 対象となるサムライID
        /// </summary>
        private eSamurai  m_TargetESamurai;
        
        /// <summary>
        /// 武器条件
        /// </summary>
        private eWeapon   m_ConditionWeapon;
        
        /// <summary>
        /// LV条件
        /// </summary>
        private int       m_ConditionLevel    = 0;
        
        /// <summary>
        /// 階級条件
        /// </summary>
        private int       m_ConditionGrade    = 0;
        
        /// <summary>
        /// 段位条件
        /// </summary>
        private int       m_ConditionRank     = 0;
        
        /// <summary>
        /// アクター名
        /// </summary>
        private string    m_ActorName         = null;

        /// <summary>
        /// デモに適用するアニメーション
        /// </summary>
        private Dictionary<string,string> m_Demo =                                 // デモに適用するアニメーション
            new Dictionary<string,string>();
        /// <summary>
        /// 優先度を取得する、現在の優先度を返します.
        /// </summary>
        public int       Priority { get { return m_Priority; } }
        /// <summary>
        /// 対象になるサムライを取得する、現在のサムライ情報を返します.
        /// </summary>
        public eSamurai  TargetESamurai { get { return m_TargetESamurai; } }
        /// <summary>
        /// 条件にある武器を取得.
        /// </summary>
        public eWeapon   ConditionWeapon { get { return m_ConditionWeapon; } }
        /// <summary>
        /// LVを取得.
        /// </summary>
        public int       ConditionLevel { get { return m_ConditionLevel; } }
        /// <summary>
        /// 階級を取得.
        /// </summary>
        public int       ConditionGrade { get { return m_ConditionGrade; } }
        /// <summary>
        /// 段位を取得.
        /// </summary>
        public int       ConditionRank { get { return m_ConditionRank; } }
        /// <summary>
        /// アクター名を取得.
        /// </summary>
        public string    ActorName { get { return m_ActorName; } }
        /// <summary>
        /// デモ画面で適用するアニメーション名を取得.
        /// </summary>
        public Dictionary<string, string>    Demo { get { return m_Demo; } }

        /// <summary>
        ///指定された武器が条件に合致するかどうか
        /// </summary>
        /// <param name="weapon"></param>
        /// <returns></returns>
        public bool checkWeapon(eWeapon weapon)
        {
            // A weapon condition of 0 acts as a wildcard and accepts any weapon.
            return ((m_ConditionWeapon == 0) || (m_ConditionWeapon == weapon));
        }

        /// <summary>
        /// 指定されたLvが条件に合致するかどうか
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public bool checkLevel(int level)
        {
            // The level, grade and rank conditions are minimum thresholds. With the default 0, any
            // non-negative value passes.
            return (m_ConditionLevel <= level);
        }

        /// <summary>
        /// 指定された格が条件に合致するかどうか
        /// </summary>
        /// <param name="grade"></param>
        /// <returns></returns>
        public bool checkGrade(int grade)
        {
            return (m_ConditionGrade <= grade);
        }

        /// <summary>
        /// 指定された段位が条件に合致するかどうか
        /// </summary>
        /// <param name="rank"></param>
        /// <returns></returns>
        public bool checkRank(int rank)
        {
            return (m_ConditionRank <= rank);
        }

        /// <summary>
        /// 値の読み込み
        /// </summary>
        /// <param name="reader"></param>
        public void load(cBinaryReader reader)
        {
            int i = 0;

            // Layout: six ushorts (priority, target, weapon, level, grade, rank), the demo count,
            // the actor name, then the demo name/motion pairs.
            m_Priority        = reader.getUShort();
            m_TargetESamurai  = (eSamurai)reader.getUShort();
            m_ConditionWeapon = (eWeapon)reader.getUShort();
            m_ConditionLevel  = reader.getUShort();
            m_ConditionGrade  = reader.getUShort();
            m_ConditionRank   = reader.getUShort();

            // The demo count is read before the actor name but used only afterwards, so this read
            // order has to match the stream.
            int MaxDemo       = reader.getUShort();

            m_ActorName       = reader.getString();

            for (i = 0; i < MaxDemo; i++)
            {
                string DemoName = reader.getString();
                string MotionName = reader.getString();
                // Indexer assignment means a repeated demo name overwrites the earlier motion
                // (last one wins) instead of throwing.
                m_Demo[DemoName] = MotionName;
            }
        }

        /// <summary>
        /// ソート用
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(System.Object obj)
        {
            // Throws on null or on any other type rather than ordering it, so only collections of
            // this type can be sorted.
            if (obj == null)
            {
                throw new ArgumentNullException();
            }

            cSwitchSamuraiActorData pData = obj as cSwitchSamuraiActorData;

            if (pData == null)
            {
                throw new ArgumentException();
            }

            // Int32.CompareTo returns -1, 0 or 1, so negating it is safe. For example, this
            // priority 10 against 5 gives 1, then -1, so priority 10 sorts first.
            return (this.m_Priority.CompareTo(pData.m_Priority)) * (-1);
        }
    }
}

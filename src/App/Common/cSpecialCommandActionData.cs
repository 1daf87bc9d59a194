/*
 * Holds a special command's type and its fixed set of AddStatusMax (two) extra status effects,
 * read from binary data, and derives level-scaled values from them. The constructor allocates the
 * effect array, so load can fill each element in place. Every index getter returns a neutral
 * default for an out-of-range index instead of throwing. The level-taking overloads interpolate
 * linearly from the base value toward AddParam, but only when that effect's AddParamType names the
 * matching value kind.
 */
using System;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Common
{
    /// <summary>    
    /// 特技とハニーの行動データです
    /// </summary>    
    public class cSpecialCommandActionData
    {
        /// <summary>
        /// 追加状態異常効果の最大数です
        /// </summary>
        public const int AddStatusMax = 2;

        /// <summary>
        /// 特技のタイプです
        /// </summary>
        private eSamuraiSpecialType m_Type;

        /// <summary>
        /// 攻撃成功時の追加状態異常効果です
        /// </summary>
        public struct sAddStatus
        {
            /// <summary>
            /// 追加状態異常効果の種類。
            /// </summary>
            public eBattleStatus Status;

            /// <summary>
            /// 効果範囲
            /// </summary>
            public eAttackRange Range;
            /// <summary>
            /// 効果の発動率
            /// </summary>
            public eCommandStatusRate Rate;
            /// <summary>
            /// パラメータ
            /// </summary>
            public ushort Param;
            /// <summary>
            /// STパラメータ
            /// </summary>
            public ushort STParam;
            /// <summary>
            /// 継続ターン
            /// </summary>
            public ushort STTurn;
            /// <summary>
            /// 追加値加算・減算を適用するパラメータと適用切り替え。
            /// </summary>
            public eCommandActionAddParamType AddParamType;
            /// <summary>
            /// 加算か減算する値。
            /// </summary>
            public ushort AddParam;
        }
        
        /// <summary>
        /// 追加状態異常効果
        /// </summary>
        private sAddStatus[] m_AddStatus;

        /// <summary>
        /// 特技のタイプを取得
        /// </summary>
        public eSamuraiSpecialType Type { get { return m_Type; } }

        /// <summary>
        /// 追加状態異常効果の種類を取得
        /// </summary>
        public eBattleStatus getAddStatus(int index)
        {
            // Indices outside 0..AddStatusMax-1 give None rather than an IndexOutOfRangeException.
            // The sibling getters follow the same pattern.
            if (index < 0 || index >= AddStatusMax) { return eBattleStatus.None; }
            return m_AddStatus[index].Status;
        }

        /// <summary>
        /// 効果範囲を取得
        /// </summary>
        public eAttackRange getAddStatusRange(int index)
        {
            if (index < 0 || index >= AddStatusMax) { return eAttackRange.None; }
            return m_AddStatus[index].Range;
        }

        /// <summary>
        /// 効果の発動率を取得。
        /// </summary>
        public eCommandStatusRate getAddStatusRate(int index)
        {
            // The fallback here is eCommandStatusRate.Param, not a None value.
            if (index < 0 || index >= AddStatusMax) { return eCommandStatusRate.Param; }
            return m_AddStatus[index].Rate;
        }

        /// <summary>
        /// パラメータ加算を適用する値を取得
        /// </summary>
        public int getAddStatusParam(int index)
        {
            if (index < 0 || index >= AddStatusMax) { return 0; }
            return m_AddStatus[index].Param;
        }

        /// <summary>
        /// STパラメータを取得
        /// </summary>
        public int getAddStatusSTParam(int index)
        {
            if (index < 0 || index >= AddStatusMax) { return 0; }
            return m_AddStatus[index].STParam;
        }

        /// <summary>
        /// 継続ターンを取得
        /// </summary>
        public int getAddStatusSTTurn(int index)
        {
            if (index < 0 || index >= AddStatusMax) { return 0; }
            return m_AddStatus[index].STTurn;
        }

        /// <summary>
        /// 追加値の適用タイプを取得
        /// </summary>
        public eCommandActionAddParamType getAddStatusAddParamType(int index)
        {
            if (index < 0 || index >= AddStatusMax) { return eCommandActionAddParamType.None; }
            return m_AddStatus[index].AddParamType;
        }

        /// <summary>
        /// 加算か減算する値を取得
        /// </summary>
        public int getAddStatusAddParam(int index)
        {
            if (index < 0 || index >= AddStatusMax) { return 0; }
            return m_AddStatus[index].AddParam;
        }

        /// <summary>
        /// 最低値と最高値と現在のレベルを渡すと値を計算してくれます.
        /// </summary>
        public int getCalcParam(int p_min, int p_max, int level)
        {
            // Linear interpolation: level 1 yields p_min and LevelMax yields p_max, and levels
            // outside that range extrapolate past the ends. For example, p_min 10, p_max 30,
            // LevelMax 10 and level 5 give 10 + (20*4)/9 = 10 + 8 = 18, because integer division
            // truncates. If p_max is below p_min, the value falls as the level rises.
            int MaxLevel = cSamuraiCommand.LevelMax;

            int p = p_min + (((p_max - p_min) * (level - 1)) / (MaxLevel - 1));

            return p;
        }

        /// <summary>
        /// レベルに応じたパラメータを取得
        /// </summary>
        public int getAddStatusParam(int index, int level)
        {
            /// <summary>
            /// 元となるバフやデバフなど
            /// </summary>
            int Param = getAddStatusParam(index);

            /// <summary>
            /// 増減タイプ参照で
            /// 増減させるバフやデバフなどの数値
            /// </summary>
            int AddParam = getAddStatusAddParam(index);
            
            /// <summary>
            /// 参照用
            /// </summary>            
            int Val = Param;

            // AddParam acts as the value reached at maximum level, not an amount added. The Add
            // and Dec types use the same interpolation, so the direction comes only from whether
            // AddParam is above or below Param. Any other type, including the ST types, returns
            // Param unchanged.
            switch (getAddStatusAddParamType(index))
            {
                case eCommandActionAddParamType.ParamAdd: Val = getCalcParam(Param, AddParam, level);     break;
                case eCommandActionAddParamType.ParamDec: Val = getCalcParam(Param, AddParam, level);     break;
            }

            return Val;
        }

        /// <summary>
        /// レベルに応じたSTパラメータを取得
        /// </summary>
        public int getAddStatusSTParam(int index, int level)
        {
            /// <summary>
            /// 元となるバフやデバフなど
            /// </summary>
            int Param = getAddStatusSTParam(index);
            
            /// <summary>
            /// 増減タイプ参照で
            /// 増減させるバフやデバフなどの数値
            /// </summary>
            int AddParam = getAddStatusAddParam(index);

            /// <summary>
            /// 参照用
            /// </summary>            
            int Val = Param;

            // Mirrors the overload above for STParam, reacting only to the STParamAdd and
            // STParamDec types.
            switch (getAddStatusAddParamType(index))
            {
                case eCommandActionAddParamType.STParamAdd: Val = getCalcParam(Param, AddParam, level);   break;
                case eCommandActionAddParamType.STParamDec: Val = getCalcParam(Param, AddParam, level);   break;
            }

            return Val;
        }

        /// <summary>
        /// data load
        /// </summary>
        /// <param name="reader">reader</param>
        public void load(cBinaryReader reader)
        {
            // Layout: a ushort type, then for each of the two effects eight ushorts in the order
            // status, range, rate, param, ST param, ST turn, add-param type and add-param.
            m_Type = (eSamuraiSpecialType)reader.getUShort();

            for (int i = 0; i < AddStatusMax; i++)
            {
                m_AddStatus[i].Status = (eBattleStatus)reader.getUShort();
                m_AddStatus[i].Range = (eAttackRange)reader.getUShort();
                m_AddStatus[i].Rate = (eCommandStatusRate)reader.getUShort();
                m_AddStatus[i].Param = reader.getUShort();
                m_AddStatus[i].STParam = reader.getUShort();
                m_AddStatus[i].STTurn = reader.getUShort();
                
                m_AddStatus[i].AddParamType = (eCommandActionAddParamType)reader.getUShort();
                m_AddStatus[i].AddParam = reader.getUShort();
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cSpecialCommandActionData()
        {
            // The array elements start zeroed. load assigns fields through m_AddStatus[i]; this
            // writes into the element itself because array elements of a struct type are
            // variables, not copies.
            m_AddStatus = new sAddStatus[AddStatusMax];
        }
   }
}

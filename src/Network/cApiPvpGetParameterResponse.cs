/*
 * Holds the decoded reply of a PvP parameter fetch. Deserialize takes the parsed key/value
 * dictionary and copies each key into a private field, and the paired public properties then read
 * or overwrite those fields. The two array fields start as empty arrays, so they are not null
 * before Deserialize runs. exOperationType and m_Notices are not declared in this class, so they
 * come from the aApiResponse base; Deserialize reads the first and fills the second.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// PVPパラメータ取得レスポンス.
    /// </summary>
    public class cApiPvpGetParameterResponse : aApiResponse
    {
        /// <summary> レスポンスコード </summary>
        public enum eCode
        {
            /// <summary> 成功 </summary>
            OK,
        }
        /// <summary> レスポンスコード </summary>
        private eCode m_code;
        /// <summary> レスポンスコードを設定する.</summary>
        public eCode code { get { return m_code; } set { m_code = value; } }

        /// <summary> バトルポイント </summary>
        private byte m_Bp;
        /// <summary> バトルポイントを設定する.</summary>
        public byte Bp { get { return m_Bp; } set { m_Bp = value; } }
        /// <summary> バトルポイント最終更新時刻 </summary>
        private string m_BpAt;
        /// <summary> バトルポイント最終更新時刻を設定する.</summary>
        public string BpAt { get { return m_BpAt; } set { m_BpAt = value; } }
        /// <summary> AI生成用デッキインデックス </summary>
        private byte m_DeckIndex;
        /// <summary> AI生成用デッキインデックスを設定する.</summary>
        public byte DeckIndex { get { return m_DeckIndex; } set { m_DeckIndex = value; } }
        /// <summary> スタンダードランキング </summary>
        private cPvpRankingParam[] m_StandardRankings = new cPvpRankingParam[0];
        /// <summary> スタンダードランキングを設定する.</summary>
        public cPvpRankingParam[] StandardRankings { get { return m_StandardRankings; } set { m_StandardRankings = value; } }
        /// <summary> 対戦可能プレイヤーリスト </summary>
        private cPvpPlayerListParam[] m_OpponentPlayers = new cPvpPlayerListParam[0];
        /// <summary> 対戦可能プレイヤーリストを設定する.</summary>
        public cPvpPlayerListParam[] OpponentPlayers { get { return m_OpponentPlayers; } set { m_OpponentPlayers = value; } }
        /// <summary> ユーザーのレート </summary>
        private string m_Rate;
        /// <summary> ユーザーのレートを設定する.</summary>
        public string Rate { get { return m_Rate; } set { m_Rate = value; } }
        /// <summary> スタンダードモードポイント </summary>
        private uint m_StandardPoint;
        /// <summary> スタンダードモードポイントを設定する.</summary>
        public uint StandardPoint { get { return m_StandardPoint; } set { m_StandardPoint = value; } }
        /// <summary> スタンダードモード最大ポイント </summary>
        private uint m_StandardPointMax;
        /// <summary> スタンダードモード最大ポイントを設定する.</summary>
        public uint StandardPointMax { get { return m_StandardPointMax; } set { m_StandardPointMax = value; } }
        /// <summary> スタンダードモード勝利数 </summary>
        private uint m_StandardWinCount;
        /// <summary> スタンダードモード勝利数を設定する.</summary>
        public uint StandardWinCount { get { return m_StandardWinCount; } set { m_StandardWinCount = value; } }
        /// <summary> スタンダードモード最大連勝数 </summary>
        private uint m_StandardMaxWinningStreakCount;
        /// <summary> スタンダードモード最大連勝数を設定する.</summary>
        public uint StandardMaxWinningStreakCount { get { return m_StandardMaxWinningStreakCount; } set { m_StandardMaxWinningStreakCount = value; } }
        /// <summary> スタンダードモード敗北数 </summary>
        private uint m_StandardLoseCount;
        /// <summary> スタンダードモード敗北数を設定する.</summary>
        public uint StandardLoseCount { get { return m_StandardLoseCount; } set { m_StandardLoseCount = value; } }
        /// <summary> スタンダードランキング順位 </summary>
        private uint m_StandardRanking;
        /// <summary> スタンダードランキング順位を設定する.</summary>
        public uint StandardRanking { get { return m_StandardRanking; } set { m_StandardRanking = value; } }

        /// <summary>
        /// デシリアライズ処理.
        /// </summary>
        /// <param name="dict">デシリアライズオブジェクト.</param>
        public override void Deserialize(Dictionary<string, object> dict)
        {
            // The code string is mapped onto eCode, and eCode declares only OK.
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // Bp and DeckIndex are stored as byte, so this class can hold only 0 to 255 for them;
            // what happens to a larger server number is decided inside aParam.Cast.
            m_Bp = aParam.Cast<byte>(dict, "Bp");
            // BpAt stays a raw string; no time parsing happens in this class.
            m_BpAt = aParam.GetString(dict, "BpAt");
            m_DeckIndex = aParam.Cast<byte>(dict, "DeckIndex");
            // The same 0 == exOperationType result goes to both GetList and Deserialize_ObjectArr,
            // so fetching the list and decoding its elements always use one setting;
            // OpponentPlayers below follows the same pattern.
            m_StandardRankings = aParam.Deserialize_ObjectArr<cPvpRankingParam>(
                aParam.GetList(dict, "StandardRankings", 0 == exOperationType), 0 == exOperationType);
            m_OpponentPlayers = aParam.Deserialize_ObjectArr<cPvpPlayerListParam>(
                aParam.GetList(dict, "OpponentPlayers", 0 == exOperationType), 0 == exOperationType);
            // Rate is kept as a string, so any numeric use of it needs parsing outside this class.
            m_Rate = aParam.GetString(dict, "Rate");
            // The six Standard counters from here on are all read as uint, so none of them can
            // hold a negative value in this class.
            m_StandardPoint = aParam.Cast<uint>(dict, "StandardPoint");
            m_StandardPointMax = aParam.Cast<uint>(dict, "StandardPointMax");
            m_StandardWinCount = aParam.Cast<uint>(dict, "StandardWinCount");
            m_StandardMaxWinningStreakCount = aParam.Cast<uint>(dict, "StandardMaxWinningStreakCount");
            m_StandardLoseCount = aParam.Cast<uint>(dict, "StandardLoseCount");
            m_StandardRanking = aParam.Cast<uint>(dict, "StandardRanking");
            // Notices tests 1 == exOperationType where the arrays above test 0 ==, so for one
            // exOperationType at most one of the two tests is true; with exOperationType 0, the
            // ranking and opponent calls get true and Notices gets false.
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(
                aParam.GetList(dict, "Notices", 1 == exOperationType), 1 == exOperationType);
        }
    }
}

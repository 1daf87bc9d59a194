/*
 * Decodes the result of a PVP battle into one object. It holds the remaining BP and its time
 * string, the deck index used, the ranking and opponent lists, the rate, point totals, win and
 * loss counts, the win flag, the points gained, per-samurai experience, the title and point
 * rewards, the opponent's friend data and a samurai list. Deserialize fills every field in one
 * pass from the parsed dictionary. It replaces arrays and the nested friend object outright rather
 * than merging them. Array fields start as empty arrays, so they are not null before that pass.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// PVPバトル処理
	/// </summary>
	public class cApiPvpBattleResponse : aApiResponse
	{
		/// <summary>
		/// レスポンスコード
		/// </summary>
		public enum eCode
		{
			/// <summary>
			/// OK
			/// </summary>
			OK = 0, 
		}

        /// <summary>
        /// レスポンスコード
        /// </summary>
        private eCode m_code;

        /// <summary>
        /// BP
        /// </summary>
        private byte m_Bp;

        /// <summary>
        /// BP
        /// </summary>
        private string m_BpAt;

        /// <summary>
        /// 使用されたデッキ番号
        /// </summary>
        private byte m_DeckIndex;

        /// <summary>
        /// PVPランキング
        /// </summary>
        private cPvpRankingParam[] m_StandardRankings = new cPvpRankingParam[0];

        /// <summary>
        /// PVP対戦者
        /// </summary>
        private cPvpPlayerListParam[] m_OpponentPlayers = new cPvpPlayerListParam[0];

        /// <summary>
        /// PVPレート
        /// </summary>
        private string m_Rate;
        /// <summary>
        /// PVPポイント
        /// </summary>
        private uint m_StandardPoint;
        /// <summary>
        /// 最大PVPポイント
        /// </summary>
        private uint m_StandardPointMax;
        /// <summary>
        /// PVP勝利数
        /// </summary>
        private uint m_StandardWinCount;
        /// <summary>
        /// PVP連勝記録
        /// </summary>
        private uint m_StandardMaxWinningStreakCount;
        /// <summary>
        /// PVP敗北数
        /// </summary>
        private uint m_StandardLoseCount;
        /// <summary>
        /// PVP順位
        /// </summary>
        private uint m_StandardRanking;
        /// <summary>
        /// 勝利結果
        /// </summary>
        private bool m_IsWin;
        /// <summary>
        /// 獲得ポイント
        /// </summary>
        private int m_AddPoint;

        /// <summary>
        /// 経験値
        /// </summary>
        private int[] m_SamuraiExp = new int[0];

        /// <summary>
        /// 称号報酬
        /// </summary>
        private cPvpTitleReward[] m_RankUpReward = new cPvpTitleReward[0];

        /// <summary>
        /// 累計ポイント報酬
        /// </summary>
        private cItemParam[] m_PointReward = new cItemParam[0];

        /// <summary>
        /// 対戦相手のフレンドパラメータ
        /// </summary>
        private cFriendParam m_FriendParam;

        //侍
        private cSamuraiParam[] m_Samurais = new cSamuraiParam[0];


        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }

        /// <summary>
        /// ロールBP
        /// </summary>
        public byte Bp { get { return this.m_Bp; } set { this.m_Bp = value; } }

        /// <summary>
        /// BP回復完了時刻
        /// </summary>
        public string BpAt { get { return this.m_BpAt; } set { this.m_BpAt = value; } }

        /// <summary>
        /// 使用されたデッキ番号
        /// </summary>
        public byte DeckIndex { get { return this.m_DeckIndex; } set { this.m_DeckIndex = value; } }

        /// <summary>
        /// PVPランキング
        /// </summary>
        public cPvpRankingParam[] StandardRankings { get { return this.m_StandardRankings; } set { this.m_StandardRankings = value; } }

        /// <summary>
        /// PVP対戦者
        /// </summary>
        public cPvpPlayerListParam[] OpponentPlayers { get { return this.m_OpponentPlayers; } set { this.m_OpponentPlayers = value; } }

        /// <summary>
        /// PVPレート
        /// </summary>
        public string Rate { get { return this.m_Rate; } set { this.m_Rate = value; } }

        /// <summary>
        /// PVPポイント
        /// </summary>
        public uint StandardPoint { get { return this.m_StandardPoint; } set { this.m_StandardPoint = value; } }

        /// <summary>
        /// 最大PVPポイント
        /// </summary>
        public uint StandardPointMax { get { return this.m_StandardPointMax; } set { this.m_StandardPointMax = value; } }

        /// <summary>
        /// PVP勝利数
        /// </summary>
        public uint StandardWinCount { get { return this.m_StandardWinCount; } set { this.m_StandardWinCount = value; } }

        /// <summary>
        /// PVP連勝記録
        /// </summary>
        public uint StandardMaxWinningStreakCount { get { return this.m_StandardMaxWinningStreakCount; } set { this.m_StandardMaxWinningStreakCount = value; } }

        /// <summary>
        /// PVP敗北数
        /// </summary>
        public uint StandardLoseCount { get { return this.m_StandardLoseCount; } set { this.m_StandardLoseCount = value; } }

        /// <summary>
        /// PVP順位
        /// </summary>
        public uint StandardRanking { get { return this.m_StandardRanking; } set { this.m_StandardRanking = value; } }

        /// <summary>
        /// 勝利結果
        /// </summary>
        public bool IsWin { get { return this.m_IsWin; } set { this.m_IsWin = value; } }

        /// <summary>
        /// 獲得ポイント
        /// </summary>
        public int AddPoint { get { return this.m_AddPoint; } set { this.m_AddPoint = value; } }

        /// <summary>
        /// 経験値
        /// </summary>
        public int[] SamuraiExp { get { return this.m_SamuraiExp; } set { this.m_SamuraiExp = value; } }

        /// <summary>
        /// 称号報酬
        /// </summary>
        public cPvpTitleReward[] RankUpReward { get { return this.m_RankUpReward; } set { this.m_RankUpReward = value; } }

        /// <summary>
        /// 累計ポイント報酬
        /// </summary>
        public cItemParam[] PointReward { get { return this.m_PointReward; } set { this.m_PointReward = value; } }

        /// <summary>
        /// フレンドパラメータ
        /// </summary>
        public cFriendParam FriendParam { get { return this.m_FriendParam; } set { this.m_FriendParam = value; } }

        /// <summary>
        /// Starts as an empty array; Deserialize replaces it with the entries decoded from the
        /// "Samurais" list.
        /// </summary>
        public cSamuraiParam[] Samurais { get { return this.m_Samurais; } set { this.m_Samurais = value; } }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        public override void Deserialize(Dictionary<string, System.Object> dict)
        {
            // The code string is mapped onto eCode, which declares only OK.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // Bp and DeckIndex are bytes, so both go through Cast<byte> and their type limits them
            // to 0 to 255.
            this.m_Bp = aParam.Cast<byte>(dict, "Bp");
            // BpAt is kept as the raw reply string and is not parsed into a time here.
            this.m_BpAt = aParam.GetString(dict, "BpAt");
            this.m_DeckIndex = aParam.Cast<byte>(dict, "DeckIndex");

            // Both lists replace the previous arrays whole; earlier rankings or opponents are not
            // kept.
            this.m_StandardRankings = aParam.Deserialize_ObjectArr<cPvpRankingParam>(aParam.GetList(dict, "StandardRankings", false), false);
            this.m_OpponentPlayers = aParam.Deserialize_ObjectArr<cPvpPlayerListParam>(aParam.GetList(dict, "OpponentPlayers", false), false);

            // Rate is held as a string, not a number, so any arithmetic on it needs parsing by the
            // caller.
            this.m_Rate = aParam.GetString(dict, "Rate");
            // The point, win, streak, loss and ranking counts are all unsigned and read with
            // Cast<uint>.
            this.m_StandardPoint = aParam.Cast<uint>(dict, "StandardPoint");
            this.m_StandardPointMax = aParam.Cast<uint>(dict, "StandardPointMax");
            this.m_StandardWinCount = aParam.Cast<uint>(dict, "StandardWinCount");
            this.m_StandardMaxWinningStreakCount = aParam.Cast<uint>(dict, "StandardMaxWinningStreakCount");
            this.m_StandardLoseCount = aParam.Cast<uint>(dict, "StandardLoseCount");
            // StandardRanking is a single uint place value, separate from the StandardRankings
            // array read earlier.
            this.m_StandardRanking = aParam.Cast<uint>(dict, "StandardRanking");
            this.m_IsWin = aParam.Cast<bool>(dict, "IsWin");
            // AddPoint is a signed int, unlike the unsigned totals above, so its type allows a
            // negative value.
            this.m_AddPoint = aParam.Cast<int>(dict, "AddPoint");

            // Plain ints use Deserialize_Arr, while the object arrays below use
            // Deserialize_ObjectArr to build cPvpTitleReward and cItemParam entries.
            this.m_SamuraiExp = aParam.Deserialize_Arr<int>(aParam.GetList(dict, "SamuraiExp", false));
            // Title rewards and accumulated-point rewards come from separate keys and stay in
            // separate arrays.
            this.m_RankUpReward = aParam.Deserialize_ObjectArr<cPvpTitleReward>(aParam.GetList(dict, "RankUpReward", false), false);
            this.m_PointReward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "PointReward", false), false);

            // A new cFriendParam is created on each pass, so one held from an earlier battle
            // result keeps its old values.
            this.m_FriendParam = new cFriendParam();
            // The friend data comes from a nested object under "FriendParam", read with GetHash
            // rather than GetList.
            this.m_FriendParam.Deserialize(aParam.GetHash(dict, "FriendParam"));

            // Samurai entries become cSamuraiParam objects, separate from the int list in
            // SamuraiExp; nothing here pairs the two arrays by index.
            this.m_Samurais = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(dict, "Samurais", false), false);

            // Notices is not declared in this class; this writes the field inherited from
            // aApiResponse.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

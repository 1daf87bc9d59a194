/*
 * Holds the decoded reply to the quest end request. Deserialize copies each key of the parsed
 * dictionary into a private field, and the public properties expose those fields. Array fields
 * start empty, while questReward stays null until Deserialize creates it. The keys read here, and
 * their order, match cApiQuestEnd2Response. exOperationType and m_Notices come from the
 * aApiResponse base.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// クエスト終了レスポンス.
    /// </summary>
    public class cApiQuestEndResponse : aApiResponse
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

		/// <summary> プレイヤーの取得経験値 </summary>
		private int m_playerExp = 0;
		/// <summary> プレイヤーの取得経験値を設定する.</summary>
		public int playerExp { get { return m_playerExp; } set { m_playerExp = value; } }
		/// <summary> 侍の取得経験値(神器保有第一枚) </summary>
		private int[] m_samuraiExp				= new int[]{};
		/// <summary> 侍の取得経験値(神器保有第一枚)を設定する.</summary>
		public int[] samuraiExp { get { return m_samuraiExp; } set { m_samuraiExp = value; } }
		/// <summary> 取得色彩総量 </summary>
		private int m_total_money;
		/// <summary> 取得色彩総量を設定する.</summary>
		public int total_money { get { return m_total_money; } set { m_total_money = value; } }
		/// <summary> 報酬アイテム </summary>
		private cItemParam[] m_item				= new cItemParam[]{};
		/// <summary> 報酬アイテムを設定する.</summary>
		public cItemParam[] item { get { return m_item; } set { m_item = value; } }
		/// <summary> モンスター討伐報酬 </summary>
		private cItemParam[] m_battleReward		= new cItemParam[]{};
		/// <summary> モンスター討伐報酬を設定する.</summary>
		public cItemParam[] battleReward { get { return m_battleReward; } set { m_battleReward = value; } }
		/// <summary> キルミッション報酬 </summary>
		private cItemParam[] m_missionReward	= new cItemParam[]{};
		/// <summary> キルミッション報酬を設定する.</summary>
		public cItemParam[] missionReward { get { return m_missionReward; } set { m_missionReward = value; } }
		/// <summary> クエスト報酬 </summary>
		private cItemParam m_questReward;
		/// <summary> クエスト報酬を設定する.</summary>
		public cItemParam questReward { get { return m_questReward; } set { m_questReward = value; } }
		/// <summary> 洞窟スタンプ </summary>
		private uint m_flag;
		/// <summary> 洞窟スタンプを設定する.</summary>
		public uint flag { get { return m_flag; } set { m_flag = value; } }
		/// <summary> 色彩総量 </summary>
		private uint m_money;
		/// <summary> 色彩総量を設定する.</summary>
		public uint money { get { return m_money; } set { m_money = value; } }
		/// <summary> dlc更新フラグ </summary>
		private bool m_dlc_update;
		/// <summary> dlc更新フラグを設定する.</summary>
		public bool dlc_update { get { return m_dlc_update; } set { m_dlc_update = value; } }
		/// <summary> 友情ポイント数を設定する.</summary>
		private uint m_friends;
		/// <summary> 友情ポイント数を設定する.</summary>
		public uint friends { get { return m_friends; } set { m_friends = value; } }

		/// <summary>
		/// デシリアライズ処理.
		/// </summary>
		/// <param name="dict">デシリアライズオブジェクト.</param>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			// eCode declares only OK, so the code string has one named value to map onto.
			m_code									= aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_playerExp								= aParam.Cast<int>(dict, "playerExp");
			// samuraiExp is a plain int array and uses Deserialize_Arr with the list alone. The
			// three cItemParam arrays below hand the 0 == exOperationType result to
			// Deserialize_ObjectArr as well.
			m_samuraiExp							= aParam.Deserialize_Arr<int>(aParam.GetList(dict, "samuraiExp", 0 == exOperationType));
			// total_money and playerExp are int, so they can hold negatives, while money, flag and
			// friends are read as uint.
			m_total_money							= aParam.Cast<int>(dict, "total_money");
			m_item									= aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "item", 0 == exOperationType), 0 == exOperationType);
			m_battleReward							= aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "battleReward", 0 == exOperationType), 0 == exOperationType);
			m_missionReward							= aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "missionReward", 0 == exOperationType), 0 == exOperationType);
			// questReward is read as one nested dictionary through GetHash, not as a list. A fresh
			// cItemParam is created and filled from it, so each Deserialize call leaves
			// m_questReward pointing at a new object.
			Dictionary<string, object> dic_questReward	= aParam.GetHash( dict, "questReward" );
			m_questReward							= new cItemParam();
			m_questReward.Deserialize( dic_questReward );
			m_flag									= aParam.Cast<uint>(dict, "flag");
			m_money									= aParam.Cast<uint>(dict, "money");
			// dlc_update is cast directly to bool, with no fallback in this method.
			m_dlc_update							= aParam.Cast<bool>(dict, "dlc_update");
			m_friends								= aParam.Cast<uint>(dict, "friends");
			// Notices uses 1 == exOperationType while the arrays above use 0 ==. For example,
			// exOperationType 0 gives true to samuraiExp, item, battleReward and missionReward and
			// false to Notices.
			m_Notices									= aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", 1 == exOperationType), 1 == exOperationType);
		}
    }
}

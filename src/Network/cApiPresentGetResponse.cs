/*
 * Decodes the reply to claiming presents. It keeps the received items as cItemParam entries, the
 * free and paid gems, money, AP with its time string, the response code and the inherited notices.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// プレゼント受け取り
	/// </summary>
	public class cApiPresentGetResponse : aApiResponse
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
        /// Holds item entries here, unlike the cPresentParam entries in the box listing; starts
        /// empty, so it is not null before Deserialize runs.
        /// </summary>
        private cItemParam[] m_present = new cItemParam[0];

        /// <summary>
        /// [OPT]無料ジェム
        /// </summary>
        private uint m_GemFree;

        /// <summary>
        /// [OPT]有料ジェム
        /// </summary>
        private uint m_GemPaid;

        /// <summary>
        /// [OPT]所持金
        /// </summary>
        private uint m_money;

        /// <summary>
        /// [OPT]最大AP
        /// </summary>
        private uint m_Ap;

        /// <summary>
        /// Raw string from the reply; no time parsing happens in this class.
        /// </summary>
        private string m_ApAt;


        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }

        /// <summary>
        /// プレゼント情報
        /// </summary>
        public cItemParam[] present { get { return this.m_present; } set { this.m_present = value; } }

        /// <summary>
        /// [OPT]無料ジェム
        /// </summary>
        public uint GemFree { get { return this.m_GemFree; } set { this.m_GemFree = value; } }

        /// <summary>
        /// [OPT]有料ジェム
        /// </summary>
        public uint GemPaid { get { return this.m_GemPaid; } set { this.m_GemPaid = value; } }

        /// <summary>
        /// [OPT]所持金
        /// </summary>
        public uint money { get { return this.m_money; } set { this.m_money = value; } }

        /// <summary>
        /// [OPT]最大AP
        /// </summary>
        public uint Ap { get { return this.m_Ap; } set { this.m_Ap = value; } }

        public string ApAt { get { return this.m_ApAt; } set { this.m_ApAt = value; } }

        public override void Deserialize(Dictionary<string, System.Object> dict)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // The whole array is replaced, not merged with items from an earlier claim.
            this.m_present = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "present", false), false);
            // The four counts are unsigned and read with Cast<uint>, in the same way as the AP
            // charge reply reads its gem fields.
            this.m_GemFree = aParam.Cast<uint>(dict, "GemFree");
            this.m_GemPaid = aParam.Cast<uint>(dict, "GemPaid");
            this.m_money = aParam.Cast<uint>(dict, "money");
            this.m_Ap = aParam.Cast<uint>(dict, "Ap");
            // ApAt comes in as text, as it does in the AP charge reply.
            this.m_ApAt = aParam.GetString(dict, "ApAt");
            // Writes the inherited notice field last.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

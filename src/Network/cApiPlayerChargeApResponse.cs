/*
 * Decodes the reply to the AP charge call. It copies the AP value, its time string and both gem
 * balances into fields alongside the response code and the inherited notices. Each field is filled
 * by one Deserialize pass and can also be set directly.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// AP回復
	/// </summary>
	public class cApiPlayerChargeApResponse : aApiResponse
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
        /// Unsigned, so Deserialize reads it with Cast&lt;uint&gt;; stays 0 until filled.
        /// </summary>
        private uint m_Ap;
        /// <summary>
        /// Kept as the raw string from the reply; nothing here parses it into a time.
        /// </summary>
        private string m_ApAt;
        private uint m_GemFree;
        private uint m_GemPaid;


        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }

        /// <summary>
        /// [OPT]最大AP
        /// </summary>
        public uint Ap { get { return this.m_Ap; } set { this.m_Ap = value; } }

        public string ApAt { get { return this.m_ApAt; } set { this.m_ApAt = value; } }

        /// <summary>
        /// [OPT]無料ジェム
        /// </summary>
        public uint GemFree { get { return this.m_GemFree; } set { this.m_GemFree = value; } }

        /// <summary>
        /// [OPT]有料ジェム
        /// </summary>
        public uint GemPaid { get { return this.m_GemPaid; } set { this.m_GemPaid = value; } }

        public override void Deserialize(Dictionary<string, System.Object> dict)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            this.m_Ap = aParam.Cast<uint>(dict, "Ap");
            this.m_ApAt = aParam.GetString(dict, "ApAt");
            // Free and paid gems come from separate keys and are kept apart; nothing here adds
            // them together.
            this.m_GemFree = aParam.Cast<uint>(dict, "GemFree");
            this.m_GemPaid = aParam.Cast<uint>(dict, "GemPaid");
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

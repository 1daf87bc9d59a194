using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 即時回復
	/// </summary>
	public class cApiPvpBpRecoveryResponse : aApiResponse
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
        /// 回復できないときのエラーコード
        /// </summary>
        private int m_Error = 0;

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
        /// 回復できないときのエラーコード(0:回復OK, 1:BP上限値回復済み, 2:購入上限回数超過, 3:宝石不足)
        /// </summary>
        public int Error { get { return this.m_Error; } set { this.m_Error = value; } }

        /// <summary>
        /// A refusal is reported through Error, not through code, because eCode defines only OK.
        /// </summary>
        public override void Deserialize(Dictionary<string, System.Object> dict)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // Bp is a byte, limited to 0 to 255.
            this.m_Bp = aParam.Cast<byte>(dict, "Bp");
            // BpAt stays a raw string.
            this.m_BpAt = aParam.GetString(dict, "BpAt");
            // Only 0 means BP was recovered. 1 means BP is already at its maximum, 2 means the
            // purchase limit was exceeded, and 3 means there are not enough gems. code can still
            // be OK in all these cases.
            this.m_Error = aParam.Cast<int>(dict, "Error");
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

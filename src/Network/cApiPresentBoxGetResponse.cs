/*
 * Decodes the present-box listing into a response code, an array of cPresentParam entries and the
 * inherited notice list.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// プレゼントボックス情報取得
	/// </summary>
	public class cApiPresentBoxGetResponse : aApiResponse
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
        /// Starts as an empty array, so reading present before Deserialize gives zero entries
        /// instead of null.
        /// </summary>
        private cPresentParam[] m_present = new cPresentParam[0];

        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }

        /// <summary>
        /// プレゼント情報
        /// </summary>
        public cPresentParam[] present { get { return this.m_present; } set { this.m_present = value; } }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        public override void Deserialize(Dictionary<string, System.Object> dict)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));

            // Deserialize replaces the whole array with whatever the list under "present" decodes
            // to; earlier entries are neither kept nor merged.
            this.m_present = aParam.Deserialize_ObjectArr<cPresentParam>(aParam.GetList(dict, "present", false), false);
            // Writes the notice field inherited from aApiResponse.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// オプション設定更新
	/// </summary>
	public class cApiOptionParamSetResponse : aApiResponse
	{
		/// <summary>
		/// レスポンスコード
		/// </summary>
		public enum eCode
		{
			/// <summary>
			/// OK
			/// </summary>
			OK,
		}

        /// <summary>
        /// レスポンスコード
        /// </summary>
        private eCode m_code;

        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        public override void Deserialize (Dictionary<string, System.Object> dict)
		{
            // Only OK is defined, so the reply carries no result data beyond the code and notices.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // The optional flag lets a reply without Notices still deserialize.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

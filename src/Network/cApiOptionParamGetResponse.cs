/*
 * Decodes the option-fetch reply into a response code, a freshly built cOptionParam and the
 * inherited notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// オプション情報取得
	/// </summary>
	public class cApiOptionParamGetResponse : aApiResponse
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
        /// Null until Deserialize runs or the setter is used.
        /// </summary>
        private cOptionParam m_Param;

        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }
        public cOptionParam Param { get { return this.m_Param; } set { this.m_Param = value; } }

        public override void Deserialize(Dictionary<string, object> dict)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // A new object is made before filling, so a cOptionParam obtained from an earlier call
            // keeps its old values.
            this.m_Param = new cOptionParam();
            this.m_Param.Deserialize(aParam.GetHash(dict, "Param"));
            // Writes the notice field inherited from aApiResponse.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

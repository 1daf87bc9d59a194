/*
 * Holds the decoded reply of the simple official-info call: a response code, a newest ID and the
 * notice list inherited from aApiResponse, all filled in one Deserialize pass over the parsed
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// オフィシャル情報(シンプル)取得
	/// </summary>
	public class cApiOfficialInfoSimpleResponse : aApiResponse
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
        /// Stays 0 until Deserialize runs or the setter is used.
        /// </summary>
        private int m_newestID;

        public int newestID { get { return this.m_newestID; } set { this.m_newestID = value; } }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        public override void Deserialize (Dictionary<string, System.Object> dict)
		{
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            this.m_newestID = aParam.Cast<int>(dict, "newestID");
            // Notices is not declared in this class, so this writes the field inherited from
            // aApiResponse.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

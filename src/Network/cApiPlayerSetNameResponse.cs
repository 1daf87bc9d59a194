/*
 * Decodes the reply to the rename call, keeping the response code, the name string the server
 * sends back and the inherited notice list.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// プレイヤー名更新
	/// </summary>
	public class cApiPlayerSetNameResponse : aApiResponse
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
        /// プレイヤー名
        /// </summary>
        private string m_name;

        
        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }

        /// <summary>
        /// プレイヤー名
        /// </summary>
        public string name { get { return this.m_name; } set { this.m_name = value; } }

        public override void Deserialize(Dictionary<string, System.Object> dict)
        {
            // The string is mapped onto eCode, whose only declared member is OK.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // Stored as received; nothing here compares it with the name that was sent in the
            // request.
            this.m_name = aParam.GetString(dict, "name");
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

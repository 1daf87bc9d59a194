/*
 * Decodes the reply to the profile-text update, keeping the response code, the comment string
 * returned by the server and the inherited notice list.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// プレイヤー自己紹介文更新
	/// </summary>
	public class cApiPlayerSetProfileResponse : aApiResponse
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
        /// 自己紹介文（128文字以内）
        /// </summary>
        private string m_comment;

        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }

        /// <summary>
        /// 自己紹介文（128文字以内）
        /// </summary>
        public string comment { get { return this.m_comment; } set { this.m_comment = value; } }

        public override void Deserialize(Dictionary<string, System.Object> dict)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // Taken as sent back; the 128-character limit in the field's doc comment is not
            // checked here.
            this.m_comment = aParam.GetString(dict, "comment");
            // Notices goes to the field inherited from aApiResponse, as in the other replies.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

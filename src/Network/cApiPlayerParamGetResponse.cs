/*
 * Decodes the player-info reply into a response code, a newly built cPlayerParam and the inherited
 * notice list.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// プレイヤー情報取得
	/// </summary>
	public class cApiPlayerParamGetResponse : aApiResponse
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
        /// プレイヤー情報パラメータ
        /// </summary>
        private cPlayerParam m_param;

        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code { get { return this.m_code; } set { this.m_code = value; } }

        /// <summary>
        /// プレイヤー情報パラメータ
        /// </summary>
        public cPlayerParam param { get { return this.m_param; } set { this.m_param = value; } }

        public override void Deserialize(Dictionary<string, System.Object> dict)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            // Each call swaps in a fresh cPlayerParam, so a reference taken before this call keeps
            // its old values.
            this.m_param = new cPlayerParam();
            // The key is lowercase "param" here, unlike the "Param" key read by the option reply.
            this.m_param.Deserialize(aParam.GetHash(dict, "param"));
            // Writes the notice field inherited from aApiResponse.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
	}
}

using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// 洞窟スタンプ一覧取得(部分)レスポンス.
    /// </summary>
    public class cApiQuestFlagPartGetResponse : aApiResponse
    {
        /// <summary> レスポンスコード </summary>
        public enum eCode
        {
            /// <summary> 成功 </summary>
            OK,
        }
        /// <summary> レスポンスコード </summary>
        private eCode m_code;
        /// <summary> レスポンスコードを設定する.</summary>
        public eCode code { get { return m_code; } set { m_code = value; } }

        /// <summary> 洞窟スタンプ </summary>
        private uint[] m_flag			= new uint[]{};
        /// <summary> 洞窟スタンプを設定する.</summary>
        public uint[] flag { get { return m_flag; } set { m_flag = value; } }

		/// <summary>
		/// デシリアライズ処理.
		/// </summary>
		/// <param name="dict">デシリアライズオブジェクト.</param>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			// Only OK is declared in eCode.
			m_code							= aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// flag is read as a uint array. The list lookup passes 0 == exOperationType.
			m_flag							= aParam.Deserialize_Arr<uint>(aParam.GetList(dict, "flag", 0 == exOperationType));
			// Notices uses the reverse test, 1 == exOperationType.
			m_Notices							= aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", 1 == exOperationType), 1 == exOperationType);
		}
    }
}

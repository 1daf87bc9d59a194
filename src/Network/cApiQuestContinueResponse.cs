using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// コンティニューレスポンス.
    /// </summary>
    public class cApiQuestContinueResponse : aApiResponse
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

		/// <summary> フリージェム数 </summary>
		private uint m_GemFree;
		/// <summary> フリージェム数を設定する.</summary>
		public uint GemFree { get { return m_GemFree; } set { m_GemFree = value; } }
		/// <summary> 有償ジェム数 </summary>
		private uint m_GemPaid;
		/// <summary> 有償ジェム数を設定する.</summary>
		public uint GemPaid { get { return m_GemPaid; } set { m_GemPaid = value; } }

		/// <summary>
		/// デシリアライズ処理.
		/// </summary>
		/// <param name="dict">デシリアライズオブジェクト.</param>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			// Only OK is declared in eCode.
			m_code		= aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// The free and paid gem counts are read separately as uint, so neither can be
			// negative.
			m_GemFree	= aParam.Cast<uint>(dict, "GemFree");
			m_GemPaid	= aParam.Cast<uint>(dict, "GemPaid");
			// Notices uses the 1 == exOperationType test, the same as in the other responses.
			m_Notices		= aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", 1 == exOperationType), 1 == exOperationType);
		}
    }
}

/*
 * Reads the book reply: Deserialize converts the code string to eCode, builds a cBookParam from
 * the nested book hash and fills the inherited m_Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 図鑑取得レスポンス.
	/// </summary>
	public class cApiBookGetResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cBookParam m_book;
		public cBookParam book { get { return m_book; } set { m_book = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// A fresh cBookParam is made on every Deserialize call, so an earlier book object is
			// replaced, not updated in place.
			m_book = new cBookParam();
			m_book.Deserialize(aParam.GetHash(dict, "book"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}

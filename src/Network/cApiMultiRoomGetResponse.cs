/*
 * Turns the server's reply for the multiplayer room list into a result code, an array of
 * cMultiRoom entries and the Notices list. Deserialize must run on the parsed JSON dictionary
 * before these properties hold server data.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// マルチプレイの部屋一覧取得レスポンス.
	/// </summary>
	public class cApiMultiRoomGetResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		/// <summary>
		/// Starts as an empty array, so Rooms is not null on a fresh instance.
		/// </summary>
		private cMultiRoom[] m_Rooms = new cMultiRoom[0];
		public cMultiRoom[] Rooms { get { return m_Rooms; } set { m_Rooms = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_Rooms = aParam.Deserialize_ObjectArr<cMultiRoom>(aParam.GetList(dict, "Rooms", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}

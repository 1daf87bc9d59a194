/*
 * Holds the game status reply, which Deserialize fills one field at a time from a parsed
 * dictionary. String fields such as Game, CDN, Banner, Chat, Host and ShortId are copied with
 * GetString. The flags Exist, Terms, Banned and Closed, and the numbers Port, RoomId and QuestId,
 * are converted with Cast. code and FgGstatus are parsed from strings into enums. The Notices list
 * is read last, into the inherited m_Notices field.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ゲームステータス取得レスポンス.
	/// </summary>
	public class cApiGameStatusGetResponse : aApiResponse
	{
		/// <summary>
		/// This is typed as Errors.APIErrorCode rather than a nested eCode enum, so its possible
		/// values are defined outside this class.
		/// </summary>
		private Errors.APIErrorCode m_code;
		public Errors.APIErrorCode code { get { return m_code; } set { m_code = value; } }
		private string m_Game;
		public string Game { get { return m_Game; } set { m_Game = value; } }
		private string m_CDN;
		public string CDN { get { return m_CDN; } set { m_CDN = value; } }
		private string m_Banner;
		public string Banner { get { return m_Banner; } set { m_Banner = value; } }
		private string m_Chat;
		public string Chat { get { return m_Chat; } set { m_Chat = value; } }
		private bool m_Exist;
		public bool Exist { get { return m_Exist; } set { m_Exist = value; } }
		private bool m_Terms;
		public bool Terms { get { return m_Terms; } set { m_Terms = value; } }
		private string m_DlcVersion;
		public string DlcVersion { get { return m_DlcVersion; } set { m_DlcVersion = value; } }
		private bool m_Banned;
		public bool Banned { get { return m_Banned; } set { m_Banned = value; } }
		private bool m_Closed;
		public bool Closed { get { return m_Closed; } set { m_Closed = value; } }
		private string m_CloseUntil;
		public string CloseUntil { get { return m_CloseUntil; } set { m_CloseUntil = value; } }
		private string m_ShortId;
		public string ShortId { get { return m_ShortId; } set { m_ShortId = value; } }
		private FgGIDStatus m_FgGstatus;
		public FgGIDStatus FgGstatus { get { return m_FgGstatus; } set { m_FgGstatus = value; } }
		private string m_FgGurl;
		public string FgGurl { get { return m_FgGurl; } set { m_FgGurl = value; } }
		private string m_Host;
		public string Host { get { return m_Host; } set { m_Host = value; } }
		/// <summary>
		/// Port, RoomId and QuestId are uint, so any value stored in them is zero or more.
		/// </summary>
		private uint m_Port;
		public uint Port { get { return m_Port; } set { m_Port = value; } }
		private uint m_RoomId;
		public uint RoomId { get { return m_RoomId; } set { m_RoomId = value; } }
		private uint m_QuestId;
		public uint QuestId { get { return m_QuestId; } set { m_QuestId = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<Errors.APIErrorCode>(aParam.GetString(dict, "code"));
			m_Game = aParam.GetString(dict, "Game");
			m_CDN = aParam.GetString(dict, "CDN");
			m_Banner = aParam.GetString(dict, "Banner");
			m_Chat = aParam.GetString(dict, "Chat");
			m_Exist = aParam.Cast<bool>(dict, "Exist");
			m_Terms = aParam.Cast<bool>(dict, "Terms");
			m_DlcVersion = aParam.GetString(dict, "DlcVersion");
			m_Banned = aParam.Cast<bool>(dict, "Banned");
			m_Closed = aParam.Cast<bool>(dict, "Closed");
			// CloseUntil is kept as a raw string, and no date parsing happens here.
			m_CloseUntil = aParam.GetString(dict, "CloseUntil");
			m_ShortId = aParam.GetString(dict, "ShortId");
			// FgGstatus arrives as a string and is parsed by the same Deserialize_Enum call that
			// is used for code.
			m_FgGstatus = aParam.Deserialize_Enum<FgGIDStatus>(aParam.GetString(dict, "FgGstatus"));
			m_FgGurl = aParam.GetString(dict, "FgGurl");
			m_Host = aParam.GetString(dict, "Host");
			m_Port = aParam.Cast<uint>(dict, "Port");
			m_RoomId = aParam.Cast<uint>(dict, "RoomId");
			m_QuestId = aParam.Cast<uint>(dict, "QuestId");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}

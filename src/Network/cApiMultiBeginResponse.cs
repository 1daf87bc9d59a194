/*
 * Parses the multiplayer start reply: Deserialize reads the code, a uid, two int lists, the token,
 * host and port strings or numbers, a nested cMultiPlayerParam and the inherited notices from one
 * parsed dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// マルチプレイ開始レスポンス.
	/// </summary>
	public class cApiMultiBeginResponse : aApiResponse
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
		/// The uid is a uint, the same type that cApiMultiResultRequest sends in its uid field.
		/// </summary>
		private uint m_uid;
		public uint uid { get { return m_uid; } set { m_uid = value; } }
		private int[] m_itemlist = new int[0];
		public int[] itemlist { get { return m_itemlist; } set { m_itemlist = value; } }
		private int[] m_moneylist = new int[0];
		public int[] moneylist { get { return m_moneylist; } set { m_moneylist = value; } }
		private string m_token;
		public string token { get { return m_token; } set { m_token = value; } }
		private string m_host;
		public string host { get { return m_host; } set { m_host = value; } }
		private int m_port;
		public int port { get { return m_port; } set { m_port = value; } }
		private cMultiPlayerParam m_param;
		public cMultiPlayerParam param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_uid = aParam.Cast<uint>(dict, "uid");
			// Plain int arrays go through Deserialize_Arr<int>, which takes no flag, unlike the
			// object arrays.
			m_itemlist = aParam.Deserialize_Arr<int>(aParam.GetList(dict, "itemlist", false));
			m_moneylist = aParam.Deserialize_Arr<int>(aParam.GetList(dict, "moneylist", false));
			m_token = aParam.GetString(dict, "token");
			m_host = aParam.GetString(dict, "host");
			m_port = aParam.Cast<int>(dict, "port");
			// A new cMultiPlayerParam is built on each call and then filled from the "param"
			// sub-dictionary, so a repeated Deserialize never mixes old and new values in it.
			m_param = new cMultiPlayerParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}

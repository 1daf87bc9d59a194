/*
 * Holds the play count reply: Deserialize reads the result code, a list of cPlayCountParam objects
 * under "count", and the inherited notices, replacing the empty arrays the fields start with.
 */
namespace Samurai.Network
{
	//クエスト挑戦回数を取得
	public class cApiQuestPlayCountGet2Response : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}

		private eCode m_code;
		public eCode code
		{
			set { m_code = value; }
			get { return m_code; }
		}

		private cPlayCountParam[] m_count = new cPlayCountParam[0];

		public cPlayCountParam[] count
		{
			set { m_count = value; }
			get { return m_count; }
		}

		public override void Deserialize( System.Collections.Generic.Dictionary<string, object> dict )
		{
			m_code = aParam.Deserialize_Enum <eCode> (aParam.GetString(dict, "code"));
			m_count = aParam.Deserialize_ObjectArr<cPlayCountParam>( aParam.GetList(dict, "count"), false );
			m_Notices = aParam.Deserialize_ObjectArr <cNoticeParam> ( aParam.GetList(dict, "Notices", true), true );
		}
	}
}

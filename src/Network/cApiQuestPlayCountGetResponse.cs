/*
 * Holds the play count reply: Deserialize reads the string code into eCode, the "count" list as
 * plain ints rather than parameter objects, and the inherited notice array.
 */
namespace Samurai.Network
{
	public class cApiQuestPlayCountGetResponse : aApiResponse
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

		private int[] m_count = new int[0];

		public int[] count
		{
			set { m_count = value; }
			get { return m_count; }
		}

		public override void Deserialize( System.Collections.Generic.Dictionary<string, object> dict )
		{
			m_code = aParam.Deserialize_Enum <eCode> (aParam.GetString(dict, "code"));
			m_count = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "count") );
			m_Notices = aParam.Deserialize_ObjectArr <cNoticeParam> ( aParam.GetList(dict, "Notices", true), true );
		}
	}
}

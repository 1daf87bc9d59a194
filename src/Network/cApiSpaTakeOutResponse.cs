/*
 * Holds the reply of the spa take-out call: Deserialize reads the code, a nested cKunoichiParam,
 * the friend_name string and the inherited notices from the parsed dictionary.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiSpaTakeOutResponse : aApiResponse
    {
        /// <summary> 応答コード </summary>
        public enum eCode
        {
            OK = 0, //!< OK
        }
        
        private eCode m_code;
        /// <summary>応答コードを取得/設定</summary>
        public eCode code { get { return m_code; } set { m_code = value; } }
        
        private cKunoichiParam m_param;
        public cKunoichiParam param { get { return m_param; } set { m_param = value; } }
        
        private string m_friend_name;
        public string friend_name { get { return m_friend_name; } set { m_friend_name = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			m_code     = (eCode)aParam.Deserialize_Enum<eCode>( aParam.GetString( dict,	"code" ) );
			// A new cKunoichiParam is made on each Deserialize and filled from the nested param
			// hash through its own Deserialize.
			m_param = new cKunoichiParam();
			m_param.Deserialize( aParam.GetHash( dict,"param" ) );
// friend_name is a plain string, unlike param, which is parsed as an object.
m_friend_name = aParam.GetString(dict, "friend_name");
m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}
		
    }
}

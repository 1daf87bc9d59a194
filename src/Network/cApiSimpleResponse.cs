/*
 * Holds the reply of the debug simple call; Deserialize reads the code, the helloWorld string and
 * the inherited notices from the parsed dictionary.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiSimpleResponse : aApiResponse
    {
        /// <summary> 応答コード </summary>
        public enum eCode
        {
            OK = 0, //!< OK
        }
        
        private eCode m_code;
        /// <summary>応答コードを取得/設定</summary>
        public eCode code { get { return m_code; } set { m_code = value; } }
        
        private string m_helloWorld;
        public string helloWorld { get { return m_helloWorld; } set { m_helloWorld = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			m_code     = (eCode)aParam.Deserialize_Enum<eCode>( aParam.GetString( dict,	"code" ) );
// Taken as a string through GetString with no conversion, unlike the code above, which is parsed
// as an enum.
m_helloWorld = aParam.GetString(dict, "helloWorld");
m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}
        
    }
}

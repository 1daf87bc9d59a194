/*
 * Holds the reply of the sign-up call, reading only is_created and the inherited notices from the
 * parsed dictionary.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiSignupResponse : aApiResponse
    {
        /// <summary> 応答コード </summary>
        public enum eCode
        {
            OK = 0, //!< OK
        }
        
        private bool m_is_created;
        public bool is_created { get { return m_is_created; } set { m_is_created = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			// Read through Cast<bool>; this reply reads no code key.
			m_is_created = aParam.Cast<bool>(dict, "is_created");
m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}
		
    }
}

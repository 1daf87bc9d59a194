/*
 * Holds the reply of the spa friends call: Deserialize reads the code, an array of cSpaFriendParam
 * under the FriendKunoichi key and the inherited notices.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiSpaFriendsResponse : aApiResponse
    {
        /// <summary> 応答コード </summary>
        public enum eCode
        {
            OK = 0, //!< OK
        }
        
        private eCode m_code;
        /// <summary>応答コードを取得/設定</summary>
        public eCode code { get { return m_code; } set { m_code = value; } }
        
        /// <summary>
        /// Starts as an empty array, so callers can iterate it before Deserialize has run.
        /// </summary>
        private cSpaFriendParam[] m_FriendKunoichi = new cSpaFriendParam[ 0 ];
        public cSpaFriendParam[] FriendKunoichi { get { return m_FriendKunoichi; } set { m_FriendKunoichi = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			m_code     = (eCode)aParam.Deserialize_Enum<eCode>( aParam.GetString( dict,	"code" ) );
// The dictionary key is FriendKunoichi, exactly matching the property name.
m_FriendKunoichi     = aParam.Deserialize_ObjectArr<cSpaFriendParam>( aParam.GetList( dict,	"FriendKunoichi" ,false ), false );
m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}
		
    }
}

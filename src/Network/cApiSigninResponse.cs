/*
 * Holds the reply of the sign-in call: Deserialize reads the last sign-in time as a string, two
 * single login bonus objects, a bonus array and the inherited notices.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiSigninResponse : aApiResponse
    {
        /// <summary> 応答コード </summary>
        public enum eCode
        {
            OK = 0, //!< OK
        }


        /// <summary>
        /// Kept as the raw string from the dictionary; no date parsing happens here.
        /// </summary>
        private string m_last_signed_in_at;
        public string last_signed_in_at { get { return m_last_signed_in_at; } set { m_last_signed_in_at = value; } }

        private cLoginBonusParam m_bonus_normal;
        public cLoginBonusParam bonus_normal { get { return m_bonus_normal; } set { m_bonus_normal = value; } }
        private cLoginBonusParam m_bonus_campaign;
        public cLoginBonusParam bonus_campaign { get { return m_bonus_campaign; } set { m_bonus_campaign = value; } }

        private cLoginBonusParam[] m_bonus = new cLoginBonusParam[ 0 ];
        public cLoginBonusParam[] bonus { get { return m_bonus; } set { m_bonus = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			m_last_signed_in_at = aParam.GetString( dict,	"last_signed_in_at" );
			// A new object is created before its Deserialize gets the nested hash, so bonus_normal
			// is replaced on every call rather than updated; bonus_campaign works the same way.
			m_bonus_normal = new cLoginBonusParam();
			m_bonus_normal.Deserialize( aParam.GetHash( dict,"bonus_normal" ) );
			m_bonus_campaign = new cLoginBonusParam();
			m_bonus_campaign.Deserialize( aParam.GetHash( dict,"bonus_campaign" ) );
// Unlike the two single bonuses, bonus is parsed as an array and starts empty.
m_bonus     = aParam.Deserialize_ObjectArr<cLoginBonusParam>( aParam.GetList( dict,	"bonus" ,false ), false );
m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}
   }
}

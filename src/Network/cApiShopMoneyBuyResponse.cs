/*
 * Holds the reply of the money purchase call; Deserialize copies the code, the kunoichi id list,
 * the money amount and the inherited notices from the parsed dictionary into fields.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiShopMoneyBuyResponse : aApiResponse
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
        /// Exposed through the money property declared after Deserialize.
        /// </summary>
        private uint m_money;

        private uint[] m_kunoichi = new uint[ 0 ];
        public uint[] kunoichi { get { return m_kunoichi; } set { m_kunoichi = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			m_code     = (eCode)aParam.Deserialize_Enum<eCode>( aParam.GetString( dict,	"code" ) );
// Read with Deserialize_Arr as an array of plain uint values, not as parsed objects like the list
// fields of the other responses here.
m_kunoichi     = aParam.Deserialize_Arr<uint>( aParam.GetList( dict,	"kunoichi" ,false ) );
m_money = aParam.Cast<uint>(dict, "money");
m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}

        public uint money { get { return m_money; } set { m_money = value; } }
    }
}

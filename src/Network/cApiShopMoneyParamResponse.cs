/*
 * Holds the reply of the money shop parameter call: Deserialize fills the code, an array of
 * cShopItemParam and the inherited notices from the parsed dictionary.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiShopMoneyParamResponse : aApiResponse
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
        /// Empty array by default, so ItemList reads as non-null before Deserialize unless a caller
        /// assigns null.
        /// </summary>
        private cShopItemParam[] m_ItemList = new cShopItemParam[ 0 ];
        public cShopItemParam[] ItemList { get { return m_ItemList; } set { m_ItemList = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			// The code string is turned into an eCode through Deserialize_Enum and then cast.
			m_code     = (eCode)aParam.Deserialize_Enum<eCode>( aParam.GetString( dict,	"code" ) );
m_ItemList     = aParam.Deserialize_ObjectArr<cShopItemParam>( aParam.GetList( dict,	"ItemList" ,false ), false );
m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}
		
    }
}

/*
 * Holds the reply of the spa take-in call: Deserialize reads the code, the free and paid gem
 * counts, life, the life_at time string, money and the inherited notices from the parsed
 * dictionary.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiSpaTakeInResponse : aApiResponse
    {
        /// <summary> 応答コード </summary>
        public enum eCode
        {
            OK = 0, //!< OK
            /// <summary>
            /// Numbered 5, so the code value in the reply must convert to 5 to land on this member.
            /// </summary>
            SpaNoFreeTime = 5,
        }
                
        private eCode m_code;
        /// <summary>応答コードを取得/設定</summary>
        public eCode code { get { return m_code; } set { m_code = value; } }

        /// <summary>
        /// Free and paid gems come under separate keys and are kept apart; this class does not add
        /// them together.
        /// </summary>
        private uint m_gem_free;
        public uint gem_free { get { return m_gem_free; } set { m_gem_free = value; } }
        private uint m_gem_paid;
        public uint gem_paid { get { return m_gem_paid; } set { m_gem_paid = value; } }
        private uint m_life;
        public uint life { get { return m_life; } set { m_life = value; } }
		/// <summary>
		/// Kept as the raw string, not parsed into a time.
		/// </summary>
		private string m_life_at;
		public string life_at { get { return m_life_at; } set { m_life_at = value; } }
        private uint m_money;
        public uint money { get { return m_money; } set { m_money = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			m_code     = (eCode)aParam.Deserialize_Enum<eCode>( aParam.GetString( dict,	"code" ) );
			m_gem_free = aParam.Cast<uint>(dict, "gem_free");
			m_gem_paid = aParam.Cast<uint>(dict, "gem_paid");
			m_life = aParam.Cast<uint>(dict, "life");
			m_life_at = aParam.GetString( dict,	"life_at" );
			m_money = aParam.Cast<uint>(dict, "money");
			m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}
    }
}

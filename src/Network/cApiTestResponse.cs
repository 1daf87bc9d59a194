/*
 * Holds the reply of the debug test call. Deserialize reads the code, one field for each of bool,
 * sbyte, byte, short, ushort, int, uint, long and ulong through Cast, and the inherited notices.
 */
namespace Samurai.Network
{
    /** レスポンスデータ */
    public class cApiTestResponse : aApiResponse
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
        /// Each of these fields is read with Cast under the key of the same name, with one generic
        /// type argument per C# type.
        /// </summary>
        private bool m_typeBool;
        public bool typeBool { get { return m_typeBool; } set { m_typeBool = value; } }
        
        private sbyte m_typeSbyte;
        public sbyte typeSbyte { get { return m_typeSbyte; } set { m_typeSbyte = value; } }
        
        private byte m_typeByte;
        public byte typeByte { get { return m_typeByte; } set { m_typeByte = value; } }
        
        private short m_typeShort;
        public short typeShort { get { return m_typeShort; } set { m_typeShort = value; } }
        
        private ushort m_typeUshort;
        public ushort typeUshort { get { return m_typeUshort; } set { m_typeUshort = value; } }
        
        private int m_typeInt;
        public int typeInt { get { return m_typeInt; } set { m_typeInt = value; } }
        
        private uint m_typeUint;
        public uint typeUint { get { return m_typeUint; } set { m_typeUint = value; } }
        
        private long m_typeLong;
        public long typeLong { get { return m_typeLong; } set { m_typeLong = value; } }
        
        private ulong m_typeUlong;
        public ulong typeUlong { get { return m_typeUlong; } set { m_typeUlong = value; } }

        /// <summary>デシリアライズ</summary>
        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
			// The code is the only field here turned from a string into an enum; the rest go
			// through Cast.
			m_code     = (eCode)aParam.Deserialize_Enum<eCode>( aParam.GetString( dict,	"code" ) );
m_typeBool = aParam.Cast<bool>(dict, "typeBool");
m_typeSbyte = aParam.Cast<sbyte>(dict, "typeSbyte");
m_typeByte = aParam.Cast<byte>(dict, "typeByte");
m_typeShort = aParam.Cast<short>(dict, "typeShort");
m_typeUshort = aParam.Cast<ushort>(dict, "typeUshort");
m_typeInt = aParam.Cast<int>(dict, "typeInt");
m_typeUint = aParam.Cast<uint>(dict, "typeUint");
m_typeLong = aParam.Cast<long>(dict, "typeLong");
// The nine Cast calls run in declaration order, and since Cast<T> returns T, changing one type
// means changing the matching field and property types too.
m_typeUlong = aParam.Cast<ulong>(dict, "typeUlong");
m_Notices     = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( dict,	"Notices" ,true ), true );
		}
        
    }
}

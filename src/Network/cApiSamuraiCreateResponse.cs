/*
 * Holds the create reply: Deserialize converts the code string to eCode, builds a fresh
 * cSamuraiParam from the nested "param" dictionary, and fills the inherited notices. Before
 * Deserialize runs, param is null, since it has no initializer.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSamuraiCreateResponse : aApiResponse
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

        private cSamuraiParam m_param;

        public cSamuraiParam param
        {
            set { m_param = value; }
            get { return m_param; }
        }

        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
            m_param = new cSamuraiParam();
            m_param.Deserialize(aParam.GetHash(dict, "param"));
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
        }
    }
}

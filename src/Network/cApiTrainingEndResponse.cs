/*
 * Receives the training-end reply. It holds the code, a cSamuraiParam and a cItemParam read from
 * the nested "param" and "item" objects, plus the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 修行終了レスポンス.
	/// </summary>
	public class cApiTrainingEndResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cSamuraiParam m_param;
		public cSamuraiParam param { get { return m_param; } set { m_param = value; } }
		private cItemParam m_item;
		public cItemParam item { get { return m_item; } set { m_item = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// A new object is made on every call before it is filled, so an instance handed out by
			// an earlier read is not overwritten.
			m_param = new cSamuraiParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_item = new cItemParam();
			m_item.Deserialize(aParam.GetHash(dict, "item"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}

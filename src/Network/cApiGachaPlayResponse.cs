/*
 * Holds the result of a gacha draw, filled by Deserialize from a parsed dictionary. Deserialize
 * overwrites every field: it parses the code string into eCode and reads five lists into typed
 * arrays of items, samurais and weapons. Items, AddItems and SetItems share the cItemParam type
 * but come from separate keys, so each keeps its own contents.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ガチャを引くレスポンス.
	/// </summary>
	public class cApiGachaPlayResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		/// <summary>
		/// Each array starts empty, so reading a property before Deserialize runs gives length zero
		/// rather than null.
		/// </summary>
		private cItemParam[] m_Items = new cItemParam[0];
		public cItemParam[] Items { get { return m_Items; } set { m_Items = value; } }
		private cItemParam[] m_AddItems = new cItemParam[0];
		public cItemParam[] AddItems { get { return m_AddItems; } set { m_AddItems = value; } }
		private cItemParam[] m_SetItems = new cItemParam[0];
		public cItemParam[] SetItems { get { return m_SetItems; } set { m_SetItems = value; } }
		private cSamuraiParam[] m_samurais = new cSamuraiParam[0];
		public cSamuraiParam[] samurais { get { return m_samurais; } set { m_samurais = value; } }
		private cWeaponParam[] m_weapons = new cWeaponParam[0];
		public cWeaponParam[] weapons { get { return m_weapons; } set { m_weapons = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_Items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "Items", false), false);
			m_AddItems = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "AddItems", false), false);
			m_SetItems = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "SetItems", false), false);
			m_samurais = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(dict, "samurais", false), false);
			m_weapons = aParam.Deserialize_ObjectArr<cWeaponParam>(aParam.GetList(dict, "weapons", false), false);
			// m_Notices is not declared in this class, so it is inherited from aApiResponse.
			// Unlike the other lists, it is read with true passed to both GetList and
			// Deserialize_ObjectArr.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}

/*
 * Holds a player's account snapshot (ids, currencies, slot counts and arrays of owned samurai,
 * weapons, items, facilities, decks, missions and similar child records) and turns it into text
 * and back from a key/value dictionary through the aParam base. Serialize builds the text by plain
 * string concatenation in a fixed key order and hands each child array to Serialize_ObjectArr.
 * Deserialize reads the same keys back through the base helpers Cast, GetString, GetList and
 * Deserialize_ObjectArr. Every property reads and writes its backing field directly with no
 * checks, so the object is plain mutable state.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// The numeric fields are value types that start at zero, while Name, Comment and ApAt stay
	/// null until a setter or Deserialize fills them.
	/// </summary>
	public class cPlayerParam : aParam {

		public cPlayerParam(){
		}

		public uint ID{ get{return m_ID;} set{m_ID = value;}}
		public uint InviteCode{ get{return m_InviteCode;} set{m_InviteCode = value;}}
		public string Name{ get{return m_Name;} set{m_Name = value;}}
		public string Comment{ get{return m_Comment;} set{m_Comment = value;}}
		public byte Level{ get{return m_Level;} set{m_Level = value;}}
		public uint Exp{ get{return m_Exp;} set{m_Exp = value;}}
		public uint Money{ get{return m_Money;} set{m_Money = value;}}
		/// <summary>
		/// GemFree and GemPaid are kept as two separate counters, and nothing in this class
		/// combines them.
		/// </summary>
		public uint GemFree{ get{return m_GemFree;} set{m_GemFree = value;}}
		public uint GemPaid{ get{return m_GemPaid;} set{m_GemPaid = value;}}
		public uint MultiContinueItem{ get{return m_MultiContinueItem;} set{m_MultiContinueItem = value;}}
		public ushort SamuraiSlots{ get{return m_SamuraiSlots;} set{m_SamuraiSlots = value;}}
		public ushort WeaponSlots{ get{return m_WeaponSlots;} set{m_WeaponSlots = value;}}
		public uint AppealSamurai{ get{return m_AppealSamurai;} set{m_AppealSamurai = value;}}
		public uint GachaPoint{ get{return m_GachaPoint;} set{m_GachaPoint = value;}}

		/// <summary>
		/// Array properties hand out the stored array itself, so a caller that edits an element
		/// edits this object's state. A setter may also replace the array with null.
		/// </summary>
		public cKunoichiParam[] KunoichiList{ get{return m_KunoichiList;} set{m_KunoichiList = value;}}
		public cSamuraiParam[] SamuraiList{ get{return m_SamuraiList;} set{m_SamuraiList = value;}}
		public cWeaponParam[] WeaponList{ get{return m_WeaponList;} set{m_WeaponList = value;}}
		public cItemParam[] ItemList{ get{return m_ItemList;} set{m_ItemList = value;}}
		public cFacilityParam[] FacilityList{ get{return m_FacilityList;} set{m_FacilityList = value;}}
		public cDeckParam[] Deck{ get{return m_Deck;} set{m_Deck = value;}}
		public cItemParam[] MobileItemList{ get{return m_MobileItemList;} set{m_MobileItemList = value;}}
		public int PresentCount{ get{return m_PresentCount;} set{m_PresentCount = value;}}
		public uint Kunoichi{ get{return m_Kunoichi;} set{m_Kunoichi = value;}}
		public cItemParam[] EventItemList{ get{return m_EventItemList;} set{m_EventItemList = value;}}
		public cMissionParam[] MissionList{ get{return m_MissionList;} set{m_MissionList = value;}}
		public uint UsedCount{ get{return m_UsedCount;} set{m_UsedCount = value;}}
		public uint Ap{ get{return m_Ap;} set{m_Ap = value;}}
		/// <summary>
		/// ApAt is kept as a string rather than a parsed time, and Serialize writes it back between
		/// quotes exactly as stored.
		/// </summary>
		public string ApAt{ get{return m_ApAt;} set{m_ApAt = value;}}
		public uint Medal{ get{return m_Medal;} set{m_Medal = value;}}
		public uint Friends{ get{return m_Friends;} set{m_Friends = value;}}
		public cIntimateParam[] IntimateList{ get{return m_IntimateList;} set{m_IntimateList = value;}}

		private uint m_ID;
		private uint m_InviteCode;
		private string m_Name;
		private string m_Comment;
		private byte m_Level;
		private uint m_Exp;
		private uint m_Money;
		private uint m_GemFree;
		private uint m_GemPaid;
		private uint m_MultiContinueItem;
		private ushort m_SamuraiSlots;
		private ushort m_WeaponSlots;
		private uint m_AppealSamurai;
		private uint m_GachaPoint;

		/// <summary>
		/// Each list starts as a zero-length array so Serialize has an array to pass to
		/// Serialize_ObjectArr on a freshly built object, before any Deserialize call or setter has
		/// run.
		/// </summary>
		private cKunoichiParam[] m_KunoichiList = new cKunoichiParam[ 0 ];
		private cSamuraiParam[] m_SamuraiList = new cSamuraiParam[ 0 ];
		private cWeaponParam[] m_WeaponList = new cWeaponParam[ 0 ];
		private cItemParam[] m_ItemList = new cItemParam[ 0 ];
		private cFacilityParam[] m_FacilityList = new cFacilityParam[ 0 ];
		private cDeckParam[] m_Deck = new cDeckParam[ 0 ];
		private cItemParam[] m_MobileItemList = new cItemParam[ 0 ];
		private int m_PresentCount = 0;
		private uint m_Kunoichi = 0;
		private cItemParam[] m_EventItemList = new cItemParam[ 0 ];
		private cMissionParam[] m_MissionList = new cMissionParam[ 0 ];
		private uint m_UsedCount = 0;
		private uint m_Ap = 0;
		/// <summary>
		/// Unlike the counters around it, m_ApAt has no initializer and is null until set.
		/// Serialize then writes "ApAt":"" because concatenating null in C# yields an empty string.
		/// </summary>
		private string m_ApAt;
		private uint m_Medal;
		private uint m_Friends;
		private cIntimateParam[] m_IntimateList = new cIntimateParam[ 0 ];

		public override string Serialize(){
			// Numbers are appended in their default ToString form, so an m_Level of 7 becomes
			// "Level":7. Strings are placed between quote marks as stored. The key names here must
			// match the ones Deserialize looks up, or a round trip loses the field.
			var str =
				"{\"ID\":" + m_ID +
				",\"InviteCode\":" + m_InviteCode +
				",\"Name\":\"" + m_Name + "\"" +
				",\"Comment\":\"" + m_Comment + "\"" +
				",\"Level\":" + m_Level +
				",\"Exp\":" + m_Exp +
				",\"Money\":" + m_Money +
				",\"GemFree\":" + m_GemFree +
				",\"GemPaid\":" + m_GemPaid +
				",\"MultiContinueItem\":" + m_MultiContinueItem +
				",\"SamuraiSlots\":" + m_SamuraiSlots +
				",\"WeaponSlots\":" + m_WeaponSlots +
				",\"AppealSamurai\":" + m_AppealSamurai +
				",\"GachaPoint\":" + m_GachaPoint +
				",\"KunoichiList\":" + Serialize_ObjectArr( m_KunoichiList ) +
				",\"SamuraiList\":" + Serialize_ObjectArr( m_SamuraiList ) +
				",\"WeaponList\":" + Serialize_ObjectArr( m_WeaponList ) +
				",\"ItemList\":" + Serialize_ObjectArr( m_ItemList ) +
				",\"FacilityList\":" + Serialize_ObjectArr( m_FacilityList ) +
				",\"Deck\":" + Serialize_ObjectArr( m_Deck ) +
				",\"MobileItemList\":" + Serialize_ObjectArr( m_MobileItemList ) +
				",\"PresentCount\":" + m_PresentCount +
				",\"Kunoichi\":" + m_Kunoichi +
				",\"EventItemList\":" + Serialize_ObjectArr( m_EventItemList ) +
				",\"MissionList\":" + Serialize_ObjectArr( m_MissionList ) +
				",\"UsedCount\":" + m_UsedCount +
				",\"Ap\":" + m_Ap +
				",\"ApAt\":\"" + m_ApAt + "\"" +
				",\"Medal\":" + m_Medal +
				",\"Friends\":" + m_Friends +
				",\"IntimateList\":" + Serialize_ObjectArr( m_IntimateList ) +
				",}";
			return str;
		}

		/// <summary>
		/// Every field is overwritten from dict, arrays included, so values set before the call are
		/// replaced. The key names mirror those written by Serialize, and renaming a key on one
		/// side alone breaks the round trip.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> dict){
			m_ID = Cast<uint>(dict, "ID");
			m_InviteCode = Cast<uint>(dict, "InviteCode");
			m_Name = GetString(dict, "Name");
			m_Comment = GetString(dict, "Comment");
			// Level, SamuraiSlots and WeaponSlots are read with the narrower types byte and ushort
			// to match their fields. The conversion itself is left to Cast.
			m_Level = Cast<byte>(dict, "Level");
			m_Exp = Cast<uint>(dict, "Exp");
			m_Money = Cast<uint>(dict, "Money");
			m_GemFree = Cast<uint>(dict, "GemFree");
			m_GemPaid = Cast<uint>(dict, "GemPaid");
			m_MultiContinueItem = Cast<uint>(dict, "MultiContinueItem");
			m_SamuraiSlots = Cast<ushort>(dict, "SamuraiSlots");
			m_WeaponSlots = Cast<ushort>(dict, "WeaponSlots");
			m_AppealSamurai = Cast<uint>(dict, "AppealSamurai");
		m_GachaPoint = Cast<uint>(dict, "GachaPoint");

			// Each list is fetched with GetList(..., false) and turned into typed child objects by
			// Deserialize_ObjectArr, replacing the empty default array.
			m_KunoichiList = Deserialize_ObjectArr<cKunoichiParam>(GetList(dict, "KunoichiList", false));
			m_SamuraiList = Deserialize_ObjectArr<cSamuraiParam>(GetList(dict, "SamuraiList", false));
			m_WeaponList = Deserialize_ObjectArr<cWeaponParam>(GetList(dict, "WeaponList", false));
			m_ItemList = Deserialize_ObjectArr<cItemParam>(GetList(dict, "ItemList", false));
			m_FacilityList = Deserialize_ObjectArr<cFacilityParam>(GetList(dict, "FacilityList", false));
			m_Deck = Deserialize_ObjectArr<cDeckParam>(GetList(dict, "Deck", false));
			m_MobileItemList = Deserialize_ObjectArr<cItemParam>(GetList(dict, "MobileItemList", false));
			// PresentCount is the one signed counter in this class and is read as int to match
			// m_PresentCount.
			m_PresentCount = Cast<int>(dict, "PresentCount");
			m_Kunoichi = Cast<uint>(dict, "Kunoichi");
			m_EventItemList = Deserialize_ObjectArr<cItemParam>(GetList(dict, "EventItemList", false));
			m_MissionList = Deserialize_ObjectArr<cMissionParam>(GetList(dict, "MissionList", false));
			m_UsedCount = Cast<uint>(dict, "UsedCount");
			m_Ap = Cast<uint>(dict, "Ap");
			m_ApAt = GetString(dict, "ApAt");
			m_Medal = Cast<uint>(dict, "Medal");
			m_Friends = Cast<uint>(dict, "Friends");
			m_IntimateList = Deserialize_ObjectArr<cIntimateParam>(GetList(dict, "IntimateList", false));
		}
	}
}

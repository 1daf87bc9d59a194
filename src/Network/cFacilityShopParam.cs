/*
 * Holds a facility shop's id, banner name and end time. These are written as JSON-style object
 * text and read back from a dictionary under the same three keys.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cFacilityShopParam : aParam {
		private uint m_ShopID;
		private string m_BannerName;
		private string m_EndAt;

		public cFacilityShopParam() {
		}
		public uint ShopID { get{ return m_ShopID; } set{ m_ShopID = value; } }
		public string BannerName { get{ return m_BannerName; } set{ m_BannerName = value; } }
		public string EndAt { get{ return m_EndAt; } set{ m_EndAt = value; } }

		public override string Serialize() {
			// BannerName and EndAt go out quoted exactly as they are, so a null value turns into
			// empty quotes.
			return "{\"ShopID\":" + m_ShopID + ",\"BannerName\":\"" + m_BannerName + "\",\"EndAt\":\"" + m_EndAt + "\",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ShopID = Cast<uint>( dict, "ShopID" );
			m_BannerName = GetString( dict, "BannerName" );
			m_EndAt = GetString( dict, "EndAt" );
		}
	}
}

using System.Collections.Generic;

namespace Samurai.Network {
	/// <summary>
	/// A tower the player can enter: its ID, the floor reached and the play count.
	/// </summary>
	public class cTowerParam : aParam {
		private int m_TowerId;
		private int m_Floor;
		private int m_Count;

		public cTowerParam() {
		}
		public int TowerId { get{ return m_TowerId; } set{ m_TowerId = value; } }
		public int Floor { get{ return m_Floor; } set{ m_Floor = value; } }
		public int Count { get{ return m_Count; } set{ m_Count = value; } }

		public override string Serialize() {
			return "{\"TowerId\":" + m_TowerId + ",\"Floor\":" + m_Floor + ",\"Count\":" + m_Count + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_TowerId = Cast<int>( dict, "TowerId" );
			m_Floor = Cast<int>( dict, "Floor" );
			m_Count = Cast<int>( dict, "Count" );
		}
	}
}

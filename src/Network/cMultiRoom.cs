/*
 * Describes a multiplayer room by its quest id, room id, current player count, capacity and a
 * friend flag, written to JSON by hand and read back under the same keys.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cMultiRoom : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number
			quest_id	UInt32	0
			room_id	UInt32	1
			players	UInt32	2
			capacity	UInt32	3
			friend	Boolean	4
		*/
		private uint m_quest_id;
		private uint m_room_id;
		private uint m_players;
		private uint m_capacity;
		private bool m_friend;

		public uint quest_id { get { return m_quest_id; } set { m_quest_id = value; } }
		public uint room_id { get { return m_room_id; } set { m_room_id = value; } }
		public uint players { get { return m_players; } set { m_players = value; } }
		public uint capacity { get { return m_capacity; } set { m_capacity = value; } }
		public bool friend { get { return m_friend; } set { m_friend = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			json += "\"quest_id\":" + m_quest_id.ToString() + ",";
			json += "\"room_id\":" + m_room_id.ToString() + ",";
			json += "\"players\":" + m_players.ToString() + ",";
			json += "\"capacity\":" + m_capacity.ToString() + ",";
			// friend is written as lowercase true or false rather than bool.ToString's True or
			// False. For example, quest 10, room 5, 2 of 4 players and friend set give quest_id
			// 10, room_id 5, players 2, capacity 4 and friend true.
			json += "\"friend\":" + ((m_friend == false) ? "false" : "true") + ",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_quest_id = Cast<uint>(dict, "quest_id");
			m_room_id = Cast<uint>(dict, "room_id");
			m_players = Cast<uint>(dict, "players");
			m_capacity = Cast<uint>(dict, "capacity");
			// All four counts are read with Cast<uint> and the flag with Cast<bool>, which mirrors
			// the types Serialize writes.
			m_friend = Cast<bool>(dict, "friend");
		}
	}
}

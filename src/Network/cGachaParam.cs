/*
 * Describes one gacha: its id, what is spent as Bet and Ticket, the amounts spent and received for
 * single and serial draws, step progress, and a list of detail entries. Serialize writes all the
 * fields as JSON-style object text. Deserialize reads them back under the same keys and builds
 * DetailList as cGachaDetailParam objects.
 */
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.Network {
	public class cGachaParam : aParam {
		private uint m_Id;
		/// <summary>
		/// Bet and Ticket are enums from Samurai.App.Common, and they travel as quoted text rather
		/// than numbers.
		/// </summary>
		private eGachaBet m_Bet;
		private eGachaTicket m_Ticket;
		private uint m_SingleBetNum;
		private uint m_SingleGetNum;
		private uint m_SerialBetNum;
		private uint m_SerialGetNum;
		/// <summary>
		/// StepNum and MaxStepNum are stored as given; nothing here keeps StepNum at or below
		/// MaxStepNum.
		/// </summary>
		private uint m_StepNum;
		private uint m_MaxStepNum;
		private cGachaDetailParam[] m_DetailList = new cGachaDetailParam[ 0 ];

		public cGachaParam() {
		}
		public uint Id { get{ return m_Id; } set{ m_Id = value; } }
		public eGachaBet Bet { get{ return m_Bet; } set{ m_Bet = value; } }
		public eGachaTicket Ticket { get{ return m_Ticket; } set{ m_Ticket = value; } }
		public uint SingleBetNum { get{ return m_SingleBetNum; } set{ m_SingleBetNum = value; } }
		public uint SingleGetNum { get{ return m_SingleGetNum; } set{ m_SingleGetNum = value; } }
		public uint SerialBetNum { get{ return m_SerialBetNum; } set{ m_SerialBetNum = value; } }
		public uint SerialGetNum { get{ return m_SerialGetNum; } set{ m_SerialGetNum = value; } }
		public uint StepNum { get{ return m_StepNum; } set{ m_StepNum = value; } }
		public uint MaxStepNum { get{ return m_MaxStepNum; } set{ m_MaxStepNum = value; } }
		public cGachaDetailParam[] DetailList { get{ return m_DetailList; } set{ m_DetailList = value; } }

		public override string Serialize() {
			// Concatenating an enum calls its ToString, so Bet and Ticket go out as their member
			// names in quotes, or as digits for a value with no named member. Deserialize reads
			// that same string back with GetString and passes it to Deserialize_Enum.
			return "{\"Id\":" + m_Id + ",\"Bet\":\"" + m_Bet + "\",\"Ticket\":\"" + m_Ticket + "\",\"SingleBetNum\":" + m_SingleBetNum + ",\"SingleGetNum\":" + m_SingleGetNum + ",\"SerialBetNum\":" + m_SerialBetNum + ",\"SerialGetNum\":" + m_SerialGetNum + ",\"StepNum\":" + m_StepNum + ",\"MaxStepNum\":" + m_MaxStepNum + ",\"DetailList\":" + Serialize_ObjectArr( m_DetailList ) + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_Id = Cast<uint>( dict, "Id" );
			m_Bet = Deserialize_Enum<eGachaBet>( GetString( dict, "Bet" ) );
			m_Ticket = Deserialize_Enum<eGachaTicket>( GetString( dict, "Ticket" ) );
			m_SingleBetNum = Cast<uint>( dict, "SingleBetNum" );
			m_SingleGetNum = Cast<uint>( dict, "SingleGetNum" );
			m_SerialBetNum = Cast<uint>( dict, "SerialBetNum" );
			m_SerialGetNum = Cast<uint>( dict, "SerialGetNum" );
			m_StepNum = Cast<uint>( dict, "StepNum" );
			m_MaxStepNum = Cast<uint>( dict, "MaxStepNum" );
			m_DetailList = Deserialize_ObjectArr<cGachaDetailParam>( GetList( dict, "DetailList", false ), false );
		}
	}
}

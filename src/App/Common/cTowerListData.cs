/*
 * Holds the tower schedule read from a binary stream and answers which entry is open at a given
 * time or under a given number. cTower.Init uses it to choose among towers. Each entry's Start and
 * End are rebuilt as cTime values when read.
 */
using System.Collections;

namespace Samurai.App.Common {
	public class cTowerListData {
		private ArrayList				m_Data = new ArrayList();

		public cTowerListData() {}

		public int	Count { get { return m_Data.Count; }}

		public void	load(cBinaryReader reader) {
			while(reader.Reader.BaseStream.Position < reader.Reader.BaseStream.Length) {
				m_Data.Add(new cData(reader));
			}
		}

		/// <summary>
		/// Considers only enabled entries whose window contains the time, with the start inclusive
		/// and the end exclusive. It returns the entry with the earliest start; on equal starts,
		/// the first in file order wins. Returns null when nothing matches.
		/// </summary>
		public cData getOpenedTower(cTime datetime) {
			cData		result = null;
			foreach(cData data in m_Data) {
				if(!data.Enable)	continue;
				if(datetime.Ticks < data.Start.Ticks ||
					datetime.Ticks >= data.End.Ticks)	continue;
				if(result == null ||
					result.Start.Ticks > data.Start.Ticks) {
					result = data;
				}
			}
			return result;
		}
		/// <summary>
		/// new cTime() uses the GameServer time when it is available and device time otherwise.
		/// </summary>
		public cData getOpenedTower() {	return getOpenedTower(new cTime());	}
		/// <summary>
		/// Matches on number and the enabled flag only, ignoring the date window. The first match
		/// wins.
		/// </summary>
		public cData getOpenedTower(int No) {
			cData		result = null;
			foreach(cData data in m_Data) {
				if(data.No == No && data.Enable) {
					result = data;
					break;
				}
			}
			return result;
		}

		// ・タワーNO		2 
		// ・有効無効フラグ	1 
		// ・開始日時		2+1+1+1+1 
		// ・終了日時		2+1+1+1+1 
		// ・参照先		2 
		public class	cData {
			private ushort			m_No;
			private bool			m_Enable;
			private ushort			m_StartYear;
			private byte			m_StartMonth;
			private byte			m_StartDay;
			private byte			m_StartHour;
			private byte			m_StartMinute;
			private ushort			m_EndYear;
			private byte			m_EndMonth;
			private byte			m_EndDay;
			private byte			m_EndHour;
			private byte			m_EndMinute;
			private ushort			m_Reference;
		
			/// <summary>
			/// Reads four ushorts (number, start year, end year, reference), then four start bytes,
			/// then four end bytes, then a flag byte of which only bit 0 is used.
			/// </summary>
			public	cData(cBinaryReader reader) {
				m_No				= reader.getUShort();
				m_StartYear			= reader.getUShort();
				m_EndYear			= reader.getUShort();
				m_Reference			= reader.getUShort();
				
				m_StartMonth		= reader.getByte();
				m_StartDay			= reader.getByte();
				m_StartHour			= reader.getByte();
				m_StartMinute		= reader.getByte();
				
				m_EndMonth			= reader.getByte();
				m_EndDay			= reader.getByte();
				m_EndHour			= reader.getByte();
				m_EndMinute			= reader.getByte();
				
				m_Enable			= (reader.getByte() & 1) != 0;
			}
			
			public	ushort		No { get { return m_No; } }
			public	bool		Enable { get { return m_Enable; } }
			public	cTime		Start {
				// Seconds are always 0, and a new cTime is built on each access.
				get { return new cTime(m_StartYear, m_StartMonth, m_StartDay, m_StartHour, m_StartMinute, 0); }
			}
			public	cTime		End {
				get { return new cTime(m_EndYear, m_EndMonth, m_EndDay, m_EndHour, m_EndMinute, 0); }
			}
			public	ushort		Reference { get { return m_Reference; } }
		}
	}
}

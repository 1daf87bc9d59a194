/*
 * Holds a set of battle status icons with no duplicates and pages through them three at a time for
 * display. Add and Remove change the set, Update advances the page offset once per second when
 * there are more than three entries, and Get and the sprite getters read the entries relative to
 * that offset. CheckUpdate reports, once, that any of these changes has happened.
 */
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cStateHolder
	{
		/// <summary>
		/// The page size: the number of entries shown at once and the step by which m_Offset
		/// advances.
		/// </summary>
		private	const	int	StateMax = 3;
	
		private	List<eBattleStatusIcon>	m_List = new List<eBattleStatusIcon>();
		private	int						m_Offset;
		private	float					m_Time;
		private bool					m_UpdateFlag;
		
		public cStateHolder()
		{
		}
		
		public void Add(eBattleStatusIcon state)
		{
			// A state that is already held is ignored, so the list never holds duplicates.
			if(m_List.IndexOf(state) < 0) {
				m_List.Add(state);
				m_UpdateFlag = true;
			}
		}
		
		public void Remove(eBattleStatusIcon state)
		{
			if(m_List.IndexOf(state) >= 0) {
				m_List.Remove(state);
				// Removing an entry resets paging to the first page, because the old offset may
				// now point past the end.
				m_Offset = 0;
				m_Time = 0f;
				m_UpdateFlag = true;
			}
		}
		
		public void Clear()
		{
			m_List.Clear();
			m_Offset = 0;
			m_Time = 0f;
			m_UpdateFlag = true;
		}
		
		public int Count { get { return m_List.Count;}}

		public eBattleStatusIcon Get(int index)
		{
			// Index is relative to the current page; with offset 3 and five entries, Get(0)
			// returns entry 3 and Get(2) falls outside the list and returns None.
			index += m_Offset;
			if(index >= 0 && index < m_List.Count) {
				return m_List[index];
			} else {
				return eBattleStatusIcon.None;
			}
		}
		
		public string GetSprite(int index)
		{
			index += m_Offset;
			if(index >= 0 && index < m_List.Count) {
				return cBattleUIUtility.GetStatusIcon(m_List[index]);
			} else {
				return null;
			}
		}
		
		public string GetSprite2(int index)
		{
			index += m_Offset;
			if(index >= 0 && index < m_List.Count) {
				return cBattleUIUtility.GetStatusIcon2(m_List[index]);
			} else {
				return null;
			}
		}
		
		public void Update()
		{
			// With five entries and one second per step, the offset goes 0, 3, then back to 0,
			// because 6 is not less than 5.
			if(m_List.Count > StateMax) {
				m_Time += UnityEngine.Time.deltaTime;
				if(m_Time >= 1f) {
					m_Time = 0f;
					m_Offset += StateMax;
					if(m_Offset >= m_List.Count) {
						m_Offset = 0;
					}
					m_UpdateFlag = true;
				}
			}
		}
		
		public bool CheckUpdate()
		{
			// The flag is cleared on read, so each change is reported to only one caller.
			if(m_UpdateFlag) {
				m_UpdateFlag = false;
				return true;
			}
			return false;
		}
	}
}

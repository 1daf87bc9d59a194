/*
 * Holds the battle input: four player samurai slots and four rival slots, filled by index before
 * the PvP calculation runs.
 */
using Samurai.App.Common;

namespace Samurai.App.Pvp {
	public class cPvpSrcInfo
	{
		private cSamurai[] m_Samurai = new cSamurai[4];
		private cSamurai[] m_Rival   = new cSamurai[4];

		public cSamurai[] Samurai {
			get { return m_Samurai; }
		}
		
		public cSamurai[] Rival {
			get { return m_Rival; }
		}
		
		public void setSamurai(int index, cSamurai samurai) {
			// Indexes outside 0 to 3 are ignored without an error, and setRival follows the same
			// rule.
			if (index < 0 || index >= 4) { return; }
			
			m_Samurai[index] = samurai;
		}
		
		public void setRival(int index, cSamurai rival) {
			if (index < 0 || index >= 4) { return; }
			
			m_Rival[index] = rival;
		}
	}
}

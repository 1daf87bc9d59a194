/*
 * Holds fourteen growth values stored as unsigned shorts and scaled by 0.001, so a stored 1500
 * becomes 1.5. getParam maps a battle parameter to the slot at its integer value minus one, and
 * needs load to have run first.
 */
namespace Samurai.App.Common
{
	public class cGrowParam
	{
		private const int Length = 14;

		private float[] m_Param;

		public cGrowParam() { }
		public float getParam(eBattleParameter id)
		{
			int idx = (int)id - 1;
			return this.m_Param[idx];
		}

		public void load(cBinaryReader reader)
		{
			this.m_Param = new float[Length];
			for (int i = 0; i < Length; i++) {
				this.m_Param[i] = reader.getUShort() * 0.001f;
			}
		}
	}
}

/*
 * One intimacy level record. load stores the ID, then reads a level byte and six signed shorts in
 * a fixed order: the minimum and maximum intimacy values, followed by four rates and bonuses.
 * Every field keeps its default until load is called.
 */
namespace Samurai.App.Common
{
	public class cIntimateData
	{
		private eIntimate m_ID;
		private int m_Level;
		private int m_IntimateValueMin;
		private int m_IntimateValueMax;
		private int m_DownHelpRate;
		private int m_PursuitAdditional;
		private int m_HealingRate;
		private int m_AvoidanceRate;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cIntimateData(cIntimateData data = null)
		{
			if (data == null) return;
		}

		public eIntimate Intimate { get { return this.m_ID; } }
		public int Level { get { return this.m_Level; } }
		public int IntimateValueMin { get { return this.m_IntimateValueMin; } }
		public int IntimateValueMax { get { return this.m_IntimateValueMax; } }
		public int DownHelpRate { get { return this.m_DownHelpRate; } }
		public int PursuitAdditional { get { return this.m_PursuitAdditional; } }
		public int HealingRate { get { return this.m_HealingRate; } }
		public int AvoidanceRate { get { return this.m_AvoidanceRate; } }

		public void load(eIntimate id, cBinaryReader reader)
		{
			this.m_ID = id;
			// The asset's field order must match this read order, or every value after a mismatch
			// shifts.
			this.m_Level = reader.getByte();
			this.m_IntimateValueMin = reader.getShort();
			this.m_IntimateValueMax = reader.getShort();
			this.m_DownHelpRate = reader.getShort();
			this.m_PursuitAdditional = reader.getShort();
			this.m_HealingRate = reader.getShort();
			this.m_AvoidanceRate = reader.getShort();
		}
	}
}

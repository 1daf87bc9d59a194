/// <summary>
/// 魔精コスト.
/// </summary>
using System;

namespace Samurai.App.Common
{
	/// <summary>
	/// Label and cost for one gem-cost entry. The entry holds None, an empty label and zero until
	/// load reads the label string and an unsigned 16-bit cost.
	/// </summary>
	public class cGemCost
	{
		private eGemCost m_ID;
		private string m_Label;
		private UInt16 m_Cost;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cGemCost()
		{
			this.m_ID = eGemCost.None;
			this.m_Label = string.Empty;
			this.m_Cost = 0;
		}

		public eGemCost ID
		{
			get
			{
				return this.m_ID;
			}
		}
		public string Label
		{
			get
			{
				return this.m_Label;
			}
		}
		public UInt16 Cost
		{
			get
			{
				return this.m_Cost;
			}
		}



		/// <summary>
		/// ロード.
		/// </summary>
		public void load(eGemCost id, cBinaryReader reader)
		{
			this.m_ID = id;
			this.m_Label = reader.getString();
			this.m_Cost = reader.getUShort();
		}
	}
}

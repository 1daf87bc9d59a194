namespace Samurai.App.Common
{
	/// <summary>
	/// 定数: 装備アイテム.
	/// </summary>
	public class cConstantsEquipItemData
	{
		private string m_CreateCostExpression;

		/// <summary>
		/// 製造費の式 ("EI_cost" を買値に置き換えて計算する).
		/// </summary>
		public string CreateCostExpression
		{
			get { return m_CreateCostExpression; }
		}

		public void load(cBinaryReader reader)
		{
			m_CreateCostExpression = reader.getString(1024);
		}
	}
}

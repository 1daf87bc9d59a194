/*
 * Holds the samurai sell constants. It reads five expression strings, each with a 1024 limit, then
 * one integer factor per rarity. Before load the expressions are empty strings.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// さむらい売却用定数テーブル: the sell price formula, its sub-formulas and the factor of each rarity.
	/// </summary>
	public class cConstantsSamuraiSell
	{
		private string m_SellPriceExpression = "";
		private string m_LevelParamExpression = "";
		private string m_GrowParamExpression = "";
		private string m_EquipCompParamExpression = "";
		private string m_LuckParamExpression = "";
		/// <summary>
		/// Sized by eRare.Num, so load reads exactly that many factors. RareFactor hands out this
		/// same array, so writes through it change the stored values.
		/// </summary>
		private int[] m_RareFactor = new int[ ( int )eRare.Num ];

		public string SellPriceExpression { get { return m_SellPriceExpression; } }
		public string LevelParamExpression { get { return m_LevelParamExpression; } }
		public string GrowParamExpression { get { return m_GrowParamExpression; } }
		public string EquipCompParamExpression { get { return m_EquipCompParamExpression; } }
		public string LuckParamExpression { get { return m_LuckParamExpression; } }
		public int[] RareFactor { get { return m_RareFactor; } }

		public void load( cBinaryReader reader )
		{
			m_SellPriceExpression = reader.getString( 1024 );
			m_LevelParamExpression = reader.getString( 1024 );
			m_GrowParamExpression = reader.getString( 1024 );
			m_EquipCompParamExpression = reader.getString( 1024 );
			m_LuckParamExpression = reader.getString( 1024 );
			for ( int i = 0; i < m_RareFactor.Length; ++i ) {
				m_RareFactor[i] = reader.getInt();
			}
		}
	}
}

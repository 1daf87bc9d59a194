namespace Samurai.App.Common
{
	/// <summary>
	/// さむらい属性補正用のデータ: one set of parameter magnifications (hundredths) per samurai type.
	/// </summary>
	public class cConstantsSamuraiTypeMag
	{
		private cSamuraiMagParam[] m_MagParam = new cSamuraiMagParam[0];

		/// <summary>
		/// An int count, then for each samurai type (in eSamuraiType order) its 14 parameters
		/// (HP, MP, Atk, Def, MAtk, MDef, Agi, Luck, Faith, Care, Sp_Atk, Sp_Def, Sp_MAtk, Sp_MDef).
		/// </summary>
		public void load( cBinaryReader reader )
		{
			int n = reader.getInt();
			m_MagParam = new cSamuraiMagParam[n];
			for ( int i = 0; i < n; ++i ) {
				int[] p = new int[14];
				for ( int j = 0; j < p.Length; ++j ) {
					p[j] = reader.getInt();
				}
				m_MagParam[i] = new cSamuraiMagParam( p[0], p[1], p[2], p[3], p[4], p[5], p[6], p[7], p[8], p[9], p[10], p[11], p[12], p[13] );
			}
		}

		public cSamuraiMagParam getMagParam( eSamuraiType type )
		{
			return m_MagParam[ ( int )type ];
		}
	}
}

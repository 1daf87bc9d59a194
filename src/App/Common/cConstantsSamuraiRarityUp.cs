namespace Samurai.App.Common {

//------------------------------------------------------------------------------
/// <summary>
/// Constants of a samurai's rarity up (block 15 of Param/Constants): the cost formula, in
/// which "BaseRarityParam" stands for the base samurai's cost and each material parameter name
/// for the cost of that material (cSynthUtil.getRareUpCost).
/// Record layout (load): getString() RarityUpCostEval; int N; N x getString() material
/// parameter names (N is 5, one per material slot).
/// </summary>
public class cConstantsSamuraiRarityUp
{
	public const int MATERIAL_MAX = 5;

	private string m_RarityUpCostEval = "BaseRarityParam";
	private string[] m_MaterialParam = new string[] { "MaterialParam0", "MaterialParam1", "MaterialParam2", "MaterialParam3", "MaterialParam4" };

	public cConstantsSamuraiRarityUp()
	{
	}

	public void load( cBinaryReader reader )
	{
		m_RarityUpCostEval = reader.getString();
		int n = reader.getInt();
		m_MaterialParam = new string[n];
		for( int i = 0; i < n; ++i ) {
			m_MaterialParam[i] = reader.getString();
		}
	}

	/// <summary>
	/// The cost formula.
	/// </summary>
	public string RarityUpCostEval {
		get { return m_RarityUpCostEval; }
	}

	/// <summary>
	/// The name standing for the cost of material slot index in the formula.
	/// </summary>
	public string GetMaterialParam( int index )
	{
		if( index < 0 || index >= m_MaterialParam.Length || string.IsNullOrEmpty( m_MaterialParam[index] ) ) {
			return "MaterialParam" + index;
		}
		return m_MaterialParam[index];
	}
}

}

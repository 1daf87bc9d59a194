namespace Samurai.App.Common {
	/// <summary>
	/// 属性. Values 1..6 are the six chakra elements; samurai tables index them as value-1.
	/// </summary>
	public enum eElement {
		None = 0,
		Null = None,
		Fire = 1,
		Water = 2,
		Thunder = 3,
		Wind = 4,
		Light = 5,
		Dark = 6,
		Almighty = 7,	// 全属性
		End = Almighty,	// end of the six chakra elements (Random.Range upper bound, exclusive)
		Num = 8,	// per-element tables read Num bytes (0..7)
		Max = Num,
	}
}

namespace Samurai.App.Field {
	// プロジェクト名 = Samurai

	public enum eFieldSymbol {
		None = 0,
		ChakraS = 1,
		ChakraL = 2,
		TreasureS = 3,
		TreasureL = 4,
		Money = 5,
		PowerSpotS = 6,
		PowerSpotL = 7,
		Enemy = 8,
		Boss = 9,
		Goal = 10,
		Up = 11,
		Down = 12,
		Portal = 13,
	}
}

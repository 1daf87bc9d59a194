namespace Samurai.App.Field {
// file = フィールド

	public enum eFieldEffect {
		ChakraGet1 = 0,
		ChakraGet2 = 1,
		PowerSpot1 = 2,
		Treasure1 = 3,
		Money1 = 4,
		Warp1 = 5,
		Max = 6,
	}
}

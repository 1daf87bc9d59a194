namespace Samurai.App.Field {
	// プロジェクト名 = Samurai

	public enum eDir {
		Forward = 0,
		Left = 1,
		Back = 2,
		Right = 3,

		None = -1,
	}
}

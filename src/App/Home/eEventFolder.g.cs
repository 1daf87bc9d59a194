namespace Samurai.App.Home {
	// file = イベントフォルダ
	public enum eEventFolder {
		None = 0,
		Top = 1,
		Kunoichi = 2,
		Key = 3,
		KeyItem = 4,
		Event = 5,
		Max = 6,
	}
}

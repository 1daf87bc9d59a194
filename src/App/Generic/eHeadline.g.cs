namespace Samurai.App.Generic {
	// プロジェクト名 = Samurai

	public enum eHeadline {
		DataDownload = 0,
		Home = 1,
		FgGID = 2,
		Mission = 3,
		Max = 4,
	}
}

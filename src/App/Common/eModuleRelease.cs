namespace Samurai.App.Common {
	/// <summary>
	/// 機能の解放. Param/Management holds Num records; valid values are TalkChara to Num-1, NoNNN is NNN.
	/// </summary>
	public enum eModuleRelease {
		TalkChara = 0,
		No001 = 1,
		No002 = 2,
		No003 = 3,
		No012 = 12,
		Num,
	}
}

namespace Samurai.App.UICommon {
	internal enum eCommonStatusParamType {
		Default = 0,
		Cost,
		Critical,
		SamuraiLuck,
		Additive
	}
}

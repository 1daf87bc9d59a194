namespace Samurai.App.Common {
	/// <summary>
	/// 共通ダイアログのボタン構成.
	/// </summary>
	public enum eGenericUiCommonDialogButton {
		Ok = 3,	// the OK-only dialog, which other callers pass as 3
	}
}

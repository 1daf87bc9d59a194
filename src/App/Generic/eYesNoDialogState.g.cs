namespace Samurai.App.Generic {

	public enum eYesNoDialogState {
		None = 0,
		Active = 1,
		Yes = 2,
		No = 3,
	}
}

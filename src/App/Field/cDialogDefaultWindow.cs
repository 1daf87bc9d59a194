
namespace Samurai.App.Field
{
	/// <summary>
	/// ダイアログの既定値. eDefaultFocus はYes/Noダイアログに渡す既定の行指定
	/// (GenericMain.ShowYesNoDialog の最後の引数) .
	/// </summary>
	public class cDialogDefaultWindow
	{
		public static class eDefaultFocus
		{
			public const int No = 1;
		}
	}
}

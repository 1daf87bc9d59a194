/*
 * Five kinds of added parameter, with None at 0 and the others counting up from 1.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// 行動の追加パラメータ種別.
	/// </summary>
	public enum eCommandActionAddParamType {
		None = 0,
		ParamAdd,
		ParamDec,
		STParamAdd,
		STParamDec,
	}
}

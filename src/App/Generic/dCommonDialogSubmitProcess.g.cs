using UnityEngine;

namespace Samurai.App.Generic {
	/// <summary>
	/// OKDialogコンポーネント
	/// YesNoCancelDialogので使うよ
	/// </summary>
	/// <param name="flag">ボタンのYesフラグ</param>
	public delegate void dCommonDialogSubmitProcess( bool flag );
}

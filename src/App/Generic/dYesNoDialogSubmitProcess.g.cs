using UnityEngine;

namespace Samurai.App.Generic {
	/// <summary>
	/// YesNoDialogコンポーネント
	/// YesNoDialogで使うよ
	/// </summary>
	/// <param name="yes">押されたのがYESかどうか</param>
	public delegate void dYesNoDialogSubmitProcess( bool yes );
}

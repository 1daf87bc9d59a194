using UnityEngine;

namespace Samurai.App.Field {
	/// <summary>
	/// フィールドコントローラーの実行が終わった時に実行するメソッド
	/// </summary>
	/// <param name="fc">フィールドコントローラー</param>
	public delegate void FieldControllerCallback( aFieldController fc );
}

using UnityEngine;

namespace Samurai.App.Home {

/// <summary>
/// 公式コミュニティ(外部アプリ)への橋渡し. オプションの「コミュニティ」ボタンから呼ばれる。
/// この環境には外部アプリがないので、何も開かない(ログのみ)。
/// </summary>
public class cLobiCommunityBridge {

	/// <summary>
	/// 公式コミュニティを開く.
	/// </summary>
	public static void officialCommunityHandler() {
		Debug.Log( "officialCommunityHandler: no community app" );
	}
}

}

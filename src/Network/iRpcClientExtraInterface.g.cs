using UnityEngine;
using Collection = System.Collections;

namespace Samurai.Network {
	/// <summary>
	/// 切断が発生した際のエキストラの呼び出し
	/// </summary>
	public interface iRpcClientExtraInterface {
		/// <summary>
		/// 更新
		/// </summary>
		void Update();
		// 切断メッセージ
		void OnDisconnectMessage(string message);
	}
}

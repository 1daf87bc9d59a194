using Samurai.App.Common;
using Collection = System.Collections;

namespace Samurai.Network {
	/// <summary>
	/// RPCクライアントのリスナー
	/// O_Object,Stream等がコンポーネントに直接あるのでこれを作って
	/// Stream側はUpdateで現状呼んでいます
	/// </summary>
	public interface iRpcClientListener {
		void Update();
		Collection.IEnumerator ApplicationPause( bool pauseStatus );
		Collection.IEnumerator ApplicationQuit();
	}
} // Network

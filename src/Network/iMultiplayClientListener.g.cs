using UnityEngine;
using Collection = System.Collections;

namespace Samurai.Network {
	/// <summary>
	/// マルチプレイクライアントからの通知リスナー
	/// </summary>
    public interface iMultiplayClientListener {
    	void Update();
    	Collection.IEnumerator ApplicationPause( bool pauseStatus );
    	void ApplicationQuit();
    }
}

using System.Collections;
using UnityEngine;

namespace Samurai.App.Generic {

/// <summary>
/// ムービー再生(cPrefabControllerGenericMovie の movie).
/// Load で読み込み、Play で再生。再生が終わると isPlaying が false になる(loop 中は Stop まで続く)。
/// 映像の中身を持たない環境では1フレームで再生終了となる。
/// </summary>
public class cMbGenericMoviePlayer : MonoBehaviour {

	/// <summary>
	/// ループ再生.
	/// </summary>
	public bool loop = false;

	private Object m_Movie = null;
	private bool m_Waiting = false;
	private bool m_Playing = false;

	/// <summary>
	/// 再生開始待ち.
	/// </summary>
	public bool isWaiting {
		get { return m_Waiting; }
	}

	/// <summary>
	/// 再生中.
	/// </summary>
	public bool isPlaying {
		get { return m_Playing; }
	}

	/// <summary>
	/// 読み込み.
	/// </summary>
	public IEnumerator Load( string path ) {
		ResourceRequest req = Resources.LoadAsync( path );
		while( !req.isDone ) {
			yield return null;
		}
		m_Movie = req.asset;
	}

	/// <summary>
	/// 再生.
	/// </summary>
	public void Play() {
		m_Waiting = true;
		m_Playing = true;
	}

	/// <summary>
	/// 停止.
	/// </summary>
	public void Stop() {
		m_Waiting = false;
		m_Playing = false;
	}

	/// <summary>
	/// 破棄.
	/// </summary>
	public void Unload() {
		this.Stop();
		m_Movie = null;
	}

	void Update() {
		if( m_Waiting ) {
			// 再生開始
			m_Waiting = false;
			return;
		}
		if( m_Playing && !loop ) {
			// 再生終了
			m_Playing = false;
		}
	}
}

}

using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// ムービー表示. 再生は movie(cMbGenericMoviePlayer)が行う。
/// </summary>
public class cPrefabControllerGenericMovie : aPrefabController {

	private cMbGenericMoviePlayer m_Movie;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericMovie( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// ムービー再生.
	/// </summary>
	public cMbGenericMoviePlayer movie {
		get { return m_Movie; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Movie = this.Object.GetComponent<cMbGenericMoviePlayer>();
		if( m_Movie == null ) {
			m_Movie = this.Object.AddComponent<cMbGenericMoviePlayer>();
		}

		this.ShowInit();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Start() {
		this.InitializeEnd();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update() {
		if( this.IsInitialize == false ) {
			return;
		}
		if( this.IsPlaying == true ) {
			return;
		}
	}
}

}

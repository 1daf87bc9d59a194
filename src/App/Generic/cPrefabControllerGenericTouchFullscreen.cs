using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// 全画面タップ. 画面のどこかがタップされると Press が立ち、PressClear まで残る。
/// </summary>
public class cPrefabControllerGenericTouchFullscreen : aPrefabController {

	private cMbUIControlButton m_Button;
	private bool m_Press = false;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericTouchFullscreen( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// タップされたか.
	/// </summary>
	public bool Press {
		get { return m_Press; }
	}

	/// <summary>
	/// タップをなかったことにする.
	/// </summary>
	public void PressClear() {
		m_Press = false;
		if( m_Button != null ) {
			m_Button.Reset();
		}
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Button = this.Object.GetComponent<cMbUIControlButton>();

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

		if( m_Button != null && m_Button.SafeCheckTap() ) {
			m_Press = true;
		}
	}
}

}

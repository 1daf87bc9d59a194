using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// 画面フェード.
/// Show がフェードアウト(from→to の色へ)、Hide がフェードイン(to→from)。
/// 色の変化は prefab の cMbUIInOutAnimationColor が行い、IsPlaying はその再生中を返す。
/// </summary>
public class cPrefabControllerGenericFade : aPrefabController {

	/// <summary>
	/// フェード色アニメ.
	/// </summary>
	private cMbUIInOutAnimationColor m_FadeColor;

	/// <summary>
	/// 予約表示までの待ち時間(負なら予約なし).
	/// </summary>
	private float m_ReserveWait = -1.0f;

	/// <summary>
	/// 予約表示のディレイ.
	/// </summary>
	private float m_ReserveDelay = 0.0f;

	/// <summary>
	/// 予約表示の再生中.
	/// </summary>
	private bool m_ReservePlaying = false;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericFade( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_FadeColor = this.Object.GetComponent<cMbUIInOutAnimationColor>();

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

		// 予約表示(フラッシュ): 待ち時間が過ぎたら表示し、再生し終わったら消す
		if( m_ReserveWait >= 0.0f ) {
			m_ReserveWait -= UnityEngine.Time.unscaledDeltaTime;
			if( m_ReserveWait < 0.0f ) {
				this.Show( m_ReserveDelay );
				m_ReservePlaying = true;
			}
			return;
		}

		if( this.IsPlaying == true ) {
			return;
		}

		if( m_ReservePlaying ) {
			m_ReservePlaying = false;
			m_Hide = true;
			this.SetSafeActive( false );
		}
	}

	/// <summary>
	/// フェードの色と時間を設定.
	/// </summary>
	public void SetFadeProperty( Color fromColor, Color toColor, float duration ) {
		if( m_FadeColor != null ) {
			m_FadeColor.SetProperty( fromColor, toColor, duration );
		}
	}

	/// <summary>
	/// フェード時間を設定.
	/// </summary>
	public void SetFadeDuration( float duration ) {
		if( m_FadeColor != null ) {
			m_FadeColor.SetDuration( duration );
		}
	}

	/// <summary>
	/// フェードの設定を prefab の初期値に戻す.
	/// </summary>
	public void SetFadeDefautlProperty() {
		if( m_FadeColor != null ) {
			m_FadeColor.SetDefaultProperty();
		}
	}

	/// <summary>
	/// wait 秒後に表示する(表示し終わったら消える).
	/// </summary>
	public void ReserveShow( float wait, float delay ) {
		m_ReserveWait = wait;
		m_ReserveDelay = delay;
		m_ReservePlaying = false;
	}
}

}

/*
 * Animates a progress bar and percent label toward a target fraction between 0 and 1.
 * setProgressBarWidth sets the target and drops the shown value at once if the target is lower,
 * and setProgressBarWidthDirectRiseOnly jumps the shown value up. Update raises the shown value at
 * IncreaseSpeedRate per unscaled second. UpdateBar copies the shown value to the sprite fill and
 * the label after each change, and Update hides the panel once the value reaches 1.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// ダウンロード進捗表示.
/// ゲージは目標値(TargetRate)に向かって IncreaseSpeedRate の速さで伸び、
/// 目標が今より小さいときはすぐ戻る。満タンになると自分で閉じる。
/// </summary>
public class cPrefabControllerGenericDownload : aPrefabController {

	private cMbUIControlIndexer m_Indexer;
	private UISprite m_Bar;
	private UILabel m_Percent;

	private float m_IncreaseSpeedRate = 1.0f;
	private float m_TargetRate = 0.0f;
	/// <summary>
	/// The shown value never passes m_TargetRate, because each setter and Update keep it at or
	/// below the target.
	/// </summary>
	private float m_Rate = 0.0f;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericDownload( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// ゲージの伸びる速さ(1秒あたりの割合).
	/// </summary>
	public float IncreaseSpeedRate {
		get { return m_IncreaseSpeedRate; }
		set { m_IncreaseSpeedRate = value; }
	}

	/// <summary>
	/// 目標値.
	/// </summary>
	public float TargetRate {
		get { return m_TargetRate; }
	}

	/// <summary>
	/// 今の表示値.
	/// </summary>
	public float Rate {
		get { return m_Rate; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Bar = m_Indexer.getComponent<UISprite>( "Bar" );
		m_Percent = m_Indexer.getComponent<UILabel>( "Percent" );

		this.ShowInit();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Start() {
		this.InitializeEnd();
		this.UpdateBar();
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
		if( this.IsHide ) {
			return;
		}

		if( m_Rate < m_TargetRate ) {
			// Example: with rate 0.2, target 0.8, speed 1 and a 0.016 s frame, the rate becomes
			// 0.216; Mathf.Min stops the last step from overshooting the target.
			m_Rate = Mathf.Min( m_TargetRate, m_Rate + m_IncreaseSpeedRate * UnityEngine.Time.unscaledDeltaTime );
			this.UpdateBar();
		}

		// 満タンで閉じる
		if( m_Rate >= 1.0f ) {
			this.Hide( 0.0f );
		}
	}

	/// <summary>
	/// 目標値を設定(今より小さければ表示もすぐその値にする).
	/// </summary>
	public void setProgressBarWidth( float rate ) {
		m_TargetRate = Mathf.Clamp01( rate );
		if( m_TargetRate < m_Rate ) {
			m_Rate = m_TargetRate;
			this.UpdateBar();
		}
	}

	/// <summary>
	/// 表示をすぐその値にする(上がるときだけ).
	/// </summary>
	public void setProgressBarWidthDirectRiseOnly( float rate ) {
		rate = Mathf.Clamp01( rate );
		if( rate > m_Rate ) {
			m_Rate = rate;
			if( m_TargetRate < rate ) {
				m_TargetRate = rate;
			}
			this.UpdateBar();
		}
	}

	/// <summary>
	/// 表示を初期状態に戻す.
	/// </summary>
	public void ResetAppearance() {
		m_TargetRate = 0.0f;
		m_Rate = 0.0f;
		this.UpdateBar();
		m_Hide = true;
		this.SetSafeActive( false );
	}

	private void UpdateBar() {
		if( m_Bar != null ) {
			m_Bar.fillAmount = m_Rate;
		}
		if( m_Percent != null ) {
			// The value is floored, so 0.999 shows as 99% and 100% appears only at exactly 1.
			m_Percent.text = Mathf.FloorToInt( m_Rate * 100.0f ).ToString() + "%";
		}
	}
}

}

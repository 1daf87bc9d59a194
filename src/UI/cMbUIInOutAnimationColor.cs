/*
 * Fades a UIWidget's color between two colors with an NGUI TweenColor that this component adds to
 * its own object. Awake creates the tween disabled, saves the inspector settings so
 * SetDefaultProperty can restore them, and parks the object at z -10000 until the first show.
 * StartShowAnim and StartHideAnim set the tween's endpoints and a start delay. Update counts that
 * delay in unscaled time and then enables the tween, whose finish event runs TweenCallback.
 */
using UnityEngine;
using System.Xml.Serialization;

using Samurai.App;
using Samurai.Sound;

namespace Samurai.UI {
  [AddComponentMenu("Samurai/InOutAnimation/Color")]
  public class cMbUIInOutAnimationColor : aMbUIInOutAnimation {

    private TweenColor m_TweenColor = null;

    private UIWidget m_Widget = null;

    /// <summary>
    /// 現在までに来たディレイ時間の合計
    /// </summary>
    private float m_delayTotal = 0f;

    /// <summary>
    /// 時間をカウントしています。
    /// </summary>
    private float m_delaycount = 0f;

    /// <summary>
    /// アニメーションの時間
    /// </summary>
    public float m_duration = 0f;

    /// <summary>
    /// ディレイの時間
    /// </summary>
    public float m_delay = 0f;

    /// <summary>
    /// どっち方向に動いているのか
    /// </summary>
    private bool m_bShow = false;

    /// <summary>
    /// 初期スクリプトの時間(スタートでなく引数からきた場合の復帰用)
    /// </summary>
    private float m_defaultDuration = 0f;
    
    /// <summary>
    /// 初期スクリプトのディレイの時間(スタートでなく引数からきた場合の復帰用)
    /// </summary>
    private float m_defaultDelay = 0f;

    /// <summary>
    /// 初期スクリプトの初期色(スタートでなく引数からきた場合の復帰用)
    /// </summary>
    private Color m_defaultFromColor = new Color();
    
    /// <summary>
    /// 初期スクリプトの終了色(スタートでなく引数からきた場合の復帰用)
    /// </summary>
    private Color m_defaultToColor = new Color();

    /// <summary>
    /// 初回の表示が行われたかどうか
    /// </summary>
    private bool m_FirstShow = false;

    /// <summary>
    /// フェードの初期色
    /// </summary>
    public Color m_fromColor = new Color( 1f, 1f, 1f, 0f );

    /// <summary>
    /// フェードの終了色
    /// </summary>
    public Color m_toColor = new Color( 1f, 1f, 1f, 1f );

    /// <summary>
    /// Awake
    /// </summary>
    public override void Awake()
    {
      base.Awake();

      // Colorコンポーネントを強制生成、登録しておく。
      m_TweenColor = gameObject.AddComponent<TweenColor>();
      // In the shown code, the finish event is the only path that clears m_play and calls
      // FinishAnim.
      m_TweenColor.AddOnFinished(this.TweenCallback);
      m_TweenColor.duration = 0.15f;
      // Kept disabled so it does not run on its own; Update enables it once the start delay has
      // passed.
      m_TweenColor.enabled = false;
      
      // 動かす対象を取得しておく。
      m_Widget = gameObject.GetComponent<UIWidget>();

      // 初期値の保存
      m_defaultDuration = m_duration;
      // These copies of the inspector values are what SetDefaultProperty puts back after
      // SetProperty or SetDuration changed them.
      m_defaultDelay = m_delay;
      m_defaultFromColor = m_fromColor;
      m_defaultToColor = m_toColor;

      m_backupPosition = this.transform.localPosition;
      m_FirstShow = false;
      // The object is pushed to z -10000 while its original position stays in m_backupPosition;
      // the first StartShowAnim puts the saved z back.
      this.transform.localPosition = new Vector3(
        m_backupPosition.x,
        m_backupPosition.y,
        -10000f
      );
      m_initialize = true;
    }

    /// <summary>
    /// プロパティを設定します
    /// </summary>
    /// <param name="fromColor">色の初期値</param>
    /// <param name="toColor">色の終了値</param>
    /// <param name="duration">アニメーション時間</param>
    public void SetProperty (Color fromColor, Color toColor, float duration)
    {
      m_fromColor = fromColor;
      m_toColor = toColor;
      m_duration = duration;
    }

    /// <summary>
    /// どれだけの時間で動くかの設定です
    /// </summary>
    /// <param name="duration"></param>
    public void SetDuration (float duration)
    {
      m_duration = duration;
    }

    /// <summary>
    /// スクリプトの初期設定に戻します
    /// </summary>
    public void SetDefaultProperty ()
    {
      this.m_duration = m_defaultDuration;
      this.m_delay = m_defaultDelay;
      this.m_fromColor = m_defaultFromColor;
      this.m_toColor = m_defaultToColor;
    }

    /// <summary>
    /// アニメーション終了後の呼び出しコールバック
    /// </summary>
    protected override void TweenCallback ()
    {
      // Runs when the TweenColor finishes, for a show and for a hide alike.
      m_play = false;

      // 表示アニメーションだった場合
      if ( m_bShow )
      {
        // 表示完了
        m_bShow = false;
      }

      this.FinishAnim();
    }

    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
      if ( !m_TweenColor ) {
        return;
      }

      // いま動作中か
      if ( m_play )
      {
        // まだディレイ中の場合
        if ( !m_TweenColor.enabled )
        {
          // 時間を数えます
          m_delaycount += Time.unscaledDeltaTime;

          // Example: StartShowAnim(0.2f) with m_delay 0.1 gives m_delayTotal 0.3, so the fade
          // starts on the first frame where the summed unscaled frame times reach 0.3, even while
          // Time.timeScale is 0.
          if ( m_delaycount >= m_delayTotal )
          {
            m_TweenColor.enabled = true;
            // Rewinding makes the color run from the 'from' value set by the Start method, not
            // from where an earlier run stopped.
            m_TweenColor.ResetToBeginning();
          }
        }
      }
    }

    /// <summary>
    /// 表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartShowAnim(float delay = 0f)
    {
      if (!AwakeEnd) {
        return;
      }
      if ( !m_TweenColor ) {
        return;
      }
      
      // 初期値
      m_TweenColor.from = m_fromColor;
      m_TweenColor.to = m_toColor;
      m_TweenColor.duration = m_duration;

      // ディレイ時間を設定します
      m_delaycount = 0f;
      // The caller's delay is added on top of the inspector delay.
      m_delayTotal = delay + m_delay;

      m_play = true;
      m_bShow = true;
      // The widget takes the start color at once, so it does not show a stale color while the
      // delay runs.
      m_Widget.color = m_fromColor;

      // Only the first show restores the z saved in Awake; later shows leave the position alone.
      if(!m_FirstShow) {
        m_FirstShow = true;
        CSTransform.SetLocalZ(this.transform, m_backupPosition.z);
      }
    }

    /// <summary>
    /// 非表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartHideAnim(float delay = 0f)
    {
      if (!AwakeEnd) {
        return;
      }
      if ( !m_TweenColor ) {
        return;
      }
      
      // 初期値
      m_TweenColor.to = m_fromColor;
      // A hide runs the same pair of colors in reverse, from m_toColor back to m_fromColor, and
      // the widget jumps to m_toColor first.
      m_TweenColor.from = m_toColor;
      m_TweenColor.duration = m_duration;

      // ディレイ時間を設定します
      m_delaycount = 0f;
      m_delayTotal = delay + m_delay;

      m_play = true;
      m_bShow = false;
      m_Widget.color = m_toColor;
    }

    
  }
}

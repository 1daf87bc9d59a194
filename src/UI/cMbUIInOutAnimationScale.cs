using UnityEngine;
using System.Xml.Serialization;

using Samurai.App;
using Samurai.Sound;


namespace Samurai.UI {
  /// <summary>
  /// Scale pop in/out driven by hand from Update with a cubic curve. No NGUI tween is used. The
  /// finish callback is empty, so completion is never reported through FinishAnim.
  /// </summary>
  [AddComponentMenu("Samurai/InOutAnimation/Scale")]
  public class cMbUIInOutAnimationScale : aMbUIInOutAnimation
  {
#region 内部変数
    /// <summary>
    /// スケールの限界値
    /// </summary>
    private const float ScaleStopper = 0.01f;

    /// <summary>
    /// どのぐらいの速さで変形を行うか
    /// </summary>
    public float m_duration = 0.15f;

    /// <summary>
    /// 現在までに来たディレイ時間の合計
    /// </summary>
    private float m_delayTotal = 0f;

    /// <summary>
    /// 時間をカウントしています。
    /// </summary>
    private float m_delaycount = 0f;

    /// <summary>
    /// ディレイの時間
    /// </summary>
    public float m_delay = 0f;

    /// <summary>
    /// どっち方向に動いているのか
    /// </summary>
    private bool m_bShow = false;

    /// <summary>
    /// 現在のスケールの値
    /// </summary>
    private float m_Scale = ScaleStopper;

    /// <summary>
    /// 初期スクリプトの時間(スタートでなく引数からきた場合の復帰用)
    /// </summary>
    private float m_defaultDuration = 0f;
    
    /// <summary>
    /// 初期スクリプトのディレイの時間(スタートでなく引数からきた場合の復帰用)
    /// </summary>
    private float m_defaultDelay = 0f;

    /// <summary>
    /// 初期化されているかされていないか
    /// </summary>
    private bool m_FirstShow = false;

    /// <summary>
    /// Updateの最後に行う変形処理の有無	
    /// </summary>
    private bool m_UpdateScale = false;
    #endregion
    
    /// <summary>
    /// Awake
    /// </summary>
    public override void Awake()
    {
      base.Awake();

      // 初期値の保存
      m_defaultDuration = m_duration;
      m_defaultDelay = m_delay;

      m_backupPosition = this.transform.localPosition;
      m_FirstShow = false;
      // The same hidden-until-first-show trick as the colour animation: z = -10000 until the first
      // StartShowAnim.
      this.transform.localPosition = new Vector3(
        m_backupPosition.x,
        m_backupPosition.y,
        -10000f
        );

      m_initialize = true;
    }

    /// <summary>
    /// Start
    /// </summary>
    public void Start()
    {
      this.StartAnchor();
    }
    
    /// <summary>
    /// アニメーション終了後の呼び出しコールバック
    /// </summary>
    protected override void TweenCallback ()
    {
    }

    /// <summary>
    /// どれだけの時間で動くかの設定です
    /// </summary>
    /// <param name="duration">変形時間</param>
    public void SetDuration(float duration) 
    {
      m_duration = duration;
    }

    /// <summary>
    /// プロパティを設定します
    /// </summary>
    /// <param name="duration">変形時間</param>
    public void SetProperty ( float duration )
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
    }
    
    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
      // いま動作中か
      if ( m_play && m_duration > 0f )
      {
        // The delay and progress come from scaled deltaTime. When that is 0, a fixed 0.05 per
        // frame is used instead, so the animation still ends.
        float dt = Time.deltaTime;
        // すべてのUIのアニメーションのタイムスケールが１以下の値になると
        // 内部的にΔTが0になる可能性がある
        m_delaycount += ( dt > 0f ? dt : 0.05f );

        if ( m_delaycount >= m_delayTotal )
        {
          // (現在の時間−このアニメーションが始まるまでの時間) / 変形時間
          // = 0 〜 1の０％から100％の進度になる
          float Per = (m_delaycount - m_delayTotal) / m_duration;

          // 100％を超えたら数字は必要ないので
          // 100％に固定して、終了する処理を入れます
          if ( Per >= 1f )
          {
              Per = 1f;
              // Play stops in the same frame that the final scale 1 (show) or floor (hide) is
              // computed.
              m_play = false;
          }

          // 表示ならスケールを大きくしていき、
          // 非表示なら小さくしていくようにする
          m_Scale = m_bShow ? (Per * Per * Per) : (1f - ( Per * Per * Per ));

          // 最低値に達してしまうと、
          // 笑える顔になるので
          // 最低値以下にしないようにする
          if ( m_Scale < ScaleStopper )
          {
            // Hide never reaches 0. The object is left at 0.01, not at zero scale.
            m_Scale = ScaleStopper;
          }

          // The scale is only computed here. It is applied in OnGUI through this flag.
          m_UpdateScale = true;
        }
      }
    }

    /// <summary>
    /// OnGUI
    /// </summary>
    public void OnGUI()
    {
      // 大きさを直す必要があるか
      if ( m_UpdateScale )
      {
        // 一時中断
        m_UpdateScale = false;
        
        // 大きさを直す
        this.transform.localScale = new Vector3( m_Scale, m_Scale, 1f );
      }
    }
    
    /// <summary>
    /// 表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartShowAnim(float delay = 0f)
    {
      // A zero or negative duration makes both starts do nothing. Update also needs a positive
      // duration to divide by.
      if ( m_duration <= 0f ) {
        return;
      }

      // 再生時間を設定します
      m_delaycount = 0f;
      m_delayTotal = delay + m_delay;

      m_play = true;
      m_bShow = true;

      if(!m_FirstShow)
      {
        m_FirstShow = true;
        // アニメーション前のスケールサイズを決定する
        CSTransform.SetLocalZ(this.transform, m_backupPosition.z);
        // On the first show the object is shrunk to the current m_Scale (0.01 at first) before the
        // delay starts, so it does not appear at full size.
        this.transform.localScale = new Vector3( m_Scale, m_Scale, 1f );
      }
    }

    /// <summary>
    /// 非表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartHideAnim(float delay = 0f)
    {
      if ( m_duration <= 0f ) {
        return;
      }

      // 再生時間を設定します
      m_delaycount = 0f;
      m_delayTotal = delay + m_delay;

      m_play = true;
      m_bShow = false;
    }
  }
}

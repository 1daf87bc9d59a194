/*
 * Slides a widget into or out of m_backupPosition while fading its alpha, using an NGUI
 * TweenPosition and TweenAlpha that Awake adds to the object. StartShowAnim and StartHideAnim work
 * out an offset from m_origin and a stagger step from m_delayType, load both tweens and arm two
 * start delays. Update counts scaled frame time and enables each tween once its own delay has
 * passed. Only the position tween reports completion, so TweenCallback follows the slide and plays
 * the entry sound after a show.
 */
using System;

using UnityEngine;
using System.Xml.Serialization;

using Samurai.App;
using Samurai.Sound;

namespace Samurai.UI {
  [AddComponentMenu("Samurai/InOutAnimation/InOutGeneralMove")]
  public class cMbUIInOutAnimationGeneralMove : aMbUIInOutAnimation {
    
    /// <summary>
    /// アニメーション移動量基本X
    /// </summary>
    private const float BASE_MOVEX = 50;
    
    /// <summary>
    /// アニメーション移動量基本Y
    /// </summary>
    private const float BASE_MOVEY = 50;
    
    /// <summary>
    /// アニメーション移動量インターバル　X
    /// </summary>
    private const float INTERVAL_X = 40;
    
    /// <summary>
    /// アニメーション移動量インターバル Y
    /// </summary>
    private const float INTERVAL_Y = 40;
    
    /// <summary>
    /// アニメーションディレイ基本時間
    /// </summary>
    private const float BASE_TIME = 0;
    
    /// <summary>
    /// アニメーションディレイインターバル時間
    /// </summary>
    private const float INTERVAL_TIME = 0.02f;
    
    /// <summary>
    /// 動作時間
    /// </summary>
    private const float DURATION = 0.2f;

    /// <summary>
    /// 移動アニメーション用
    /// </summary>
    private TweenPosition m_TweenPosition = null;
    
    /// <summary>
    /// 透過表示設定用
    /// </summary>
    private TweenAlpha m_TweenAlpha = null;

    /// <summary>
    /// 現在までに来たディレイ時間の合計
    /// </summary>
    private float m_delayTotal = 0f;

    /// <summary>
    /// 現在までに来たディレイ時間の合計 アルファ用
    /// </summary>
    private float m_delayAlpha = 0f;

    /// <summary>
    /// 時間をカウントしています。
    /// </summary>
    private float m_delaycount = 0f;

    /// <summary>
    /// どっちから動いてくるか
    /// </summary>
    public eUIInOutGeneralMoveOrigin m_origin = eUIInOutGeneralMoveOrigin.Top;

    /// <summary>
    /// ディレイのタイプ
    /// </summary>
    public eUIInOutGeneralMoveDelay m_delayType = eUIInOutGeneralMoveDelay.Single;

    /// <summary>
    /// 入場するときのSE
    /// </summary>
    public ePermanentlySE m_inSE = ePermanentlySE.SE_NONE;

    /// <summary>
    /// 退場するときのSE
    /// </summary>
    public ePermanentlySE m_outSE = ePermanentlySE.SE_NONE;

    /// <summary>
    /// ディレイの時間
    /// </summary>
    private float m_delay = 0f;

    /// <summary>
    /// どっち方向に動いているのか
    /// </summary>
    private bool m_bShow = false;

    /// <summary>
    /// 表示中かどうか
    /// </summary>
    private bool m_ShowFlg = false;
    
    #region Property

    /// <summary>
    /// 表示中かどうか
    /// </summary>
    public bool ShowFlg {
      // Set true by StartShowAnim and false by StartHideAnim as soon as each is called, not when
      // the motion ends.
      get { return m_ShowFlg; }
    }

    #endregion
    
    /// <summary>
    /// Awake
    /// </summary>
    public override void Awake()
    {
      base.Awake();

      // Postionコンポーネントを強制生成、登録しておく。
      m_TweenPosition = gameObject.AddComponent<TweenPosition>();
      // Only the position tween gets the finish callback; the alpha tween runs alongside it
      // without reporting.
      m_TweenPosition.AddOnFinished(this.TweenCallback);
      m_TweenPosition.duration = 0.15f;
      // Both tweens start disabled; Update enables each one after its own delay.
      m_TweenPosition.enabled = false;
      
      // Alphaコンポーネントを強制生成、登録しておく。
      m_TweenAlpha = gameObject.AddComponent<TweenAlpha>();
      m_TweenAlpha.duration = 0.15f;
      m_TweenAlpha.enabled = false;
      
      // When AwakeAnchor reports failure, only this component is destroyed; the two tweens just
      // added stay on the object.
      if (!this.AwakeAnchor()) {
        Destroy(this);
      }
    }

    public void Start()
    {
      this.StartAnchor();
    }
    
    /// <summary>
    /// アニメーション終了後の呼び出しコールバック
    /// </summary>
    protected override void TweenCallback ()
    {
      // Runs when the position tween finishes. For a show it plays m_inSE, so the entry sound
      // comes at the end of the slide, while the exit sound plays at the start of a hide.
      m_play = false;

      // 表示アニメーションだった場合
      if ( m_bShow )
      {
        // 登場SEを再生します
        cSoundManager.GetInstance().PlaySE(m_inSE);

        // 表示完了になったから、非表示までの時間を元に戻しておく。
        m_TweenPosition.duration = 0.15f;
        // Both durations return to 0.15 seconds until the next Start call sets them to DURATION.
        m_TweenAlpha.duration = 0.15f;

        // 表示完了
        m_bShow = false;
      }
    }

    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
      // ディレイ時間を数えていない場合数える
      if ( m_delaycount < m_delayTotal || m_delaycount < m_delayAlpha ) {
        // Uses scaled Time.deltaTime, so the delay stalls while Time.timeScale is 0; counting
        // stops once both delays are reached.
        m_delaycount += Time.deltaTime;
      }

      // いま動作中か
      if ( m_TweenPosition && m_play )
      {
        // まだディレイ中の場合
        if ( !m_TweenPosition.enabled ) {
          // The position tween was already rewound by the Start method, so enabling it is enough
          // to start it.
          if ( m_delaycount >= m_delayTotal ) {
            m_TweenPosition.enabled = true;
          }
        }
      }
      
      if ( m_TweenAlpha && m_play )
      {
        // まだディレイ中の場合
        if ( !m_TweenAlpha.enabled ) {
          // The alpha delay has no stagger step, so the fade can begin before the slide.
          if ( m_delaycount >= m_delayAlpha ) {
            m_TweenAlpha.enabled = true;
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
      float moveX = 0;
      float moveY = 0;
      Vector3 targetPos = m_backupPosition;

      // delayTypeによって時間を変える
      int n = 0;
      // Single and Order1 both give step 0; Order2 to Order6 give steps 1 to 5, and any other
      // value keeps 0.
      switch (m_delayType) {
        case eUIInOutGeneralMoveDelay.Single:   n = 0; break;
        case eUIInOutGeneralMoveDelay.Order1:   n = 0; break;
        case eUIInOutGeneralMoveDelay.Order2:   n = 1; break;
        case eUIInOutGeneralMoveDelay.Order3:   n = 2; break;
        case eUIInOutGeneralMoveDelay.Order4:   n = 3; break;
        case eUIInOutGeneralMoveDelay.Order5:   n = 4; break;
        case eUIInOutGeneralMoveDelay.Order6:   n = 5; break;
      }
      // Each step adds 40 units of travel and 0.02 seconds of delay. Example: Order3 gives n 2, so
      // the travel is 50 + 80 = 130 on each axis and the stagger is 0.04 seconds.
      float targetMoveX = BASE_MOVEX + (INTERVAL_X * n);
      float targetMoveY = BASE_MOVEY + (INTERVAL_Y * n);
      float targetTime = BASE_TIME + (INTERVAL_TIME * n);

      // Straight origins move along one axis by the full travel, and diagonal ones scale both axes
      // by 0.7. Example: Order3 with TopLeft starts at x - 91, y + 91. Top adds to y and Bottom
      // subtracts.
      switch ( m_origin )
      {
         case eUIInOutGeneralMoveOrigin.Top:
            moveX = 0;
            moveY = targetMoveY;
            break;
         case eUIInOutGeneralMoveOrigin.Left:
            moveX = - targetMoveX;
            moveY = 0;
            break;
         case eUIInOutGeneralMoveOrigin.Right:
            moveX = targetMoveX;
            moveY = 0;
            break;
         case eUIInOutGeneralMoveOrigin.Bottom:
            moveX = 0;
            moveY = - targetMoveY;
            break;
         case eUIInOutGeneralMoveOrigin.TopLeft:
            moveX = - targetMoveX * 0.7f;
            moveY = targetMoveY * 0.7f;
            break;
         case eUIInOutGeneralMoveOrigin.TopRight:
            moveX = targetMoveX * 0.7f ;
            moveY = targetMoveY * 0.7f ;
            break;
         case eUIInOutGeneralMoveOrigin.BottomLeft:
            moveX = - targetMoveX * 0.7f;
            moveY = - targetMoveY * 0.7f;
            break;
         case eUIInOutGeneralMoveOrigin.BottomRight:
            moveX = targetMoveX * 0.7f;
            moveY = - targetMoveY * 0.7f;
            break;
      }

      // This is an ease-out curve: at half the duration the slide has covered 75 percent of the
      // distance, and at three quarters it has covered 87.5 percent.
      m_TweenPosition.animationCurve = new AnimationCurve( new Keyframe[]{
        new Keyframe( 0, 0 ),
        new Keyframe( 0.5f, 0.75f ),
        new Keyframe( 0.75f, 0.875f ),
        new Keyframe( 0.875f, 0.9375f ),
        new Keyframe( 1, 1 )
      });

      // 透明度表示
      m_TweenAlpha.from = 0.00001f;
      m_TweenAlpha.to = 1.0f;
      m_TweenAlpha.duration = DURATION;
      // Rewinds the fade so the next enable plays it from the near-zero alpha.
      m_TweenAlpha.ResetToBeginning();

      // ディレイ設定
      m_TweenPosition.from.Set(
        targetPos.x + moveX,
        targetPos.y + moveY,
        targetPos.z
        );
      // The slide always ends at m_backupPosition and starts offset from it by the origin vector.
      m_TweenPosition.to = targetPos;
      m_TweenPosition.duration = DURATION;
      m_TweenPosition.ResetToBeginning();

      // ディレイ時間を設定します
      m_delaycount = 0;
      // Example: delay 0.1 with Order4 (n 3) gives 0.16 seconds for the slide and 0.1 for the
      // fade; m_delay is added to both.
      m_delayTotal = delay + targetTime + m_delay;
      m_delayAlpha = delay + m_delay;

      m_play = true;
      m_bShow = true;
      m_ShowFlg = true;
    }
    
    /// <summary>
    /// 非表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartHideAnim(float delay = 0f)
    {
      float moveX = 0;
      float moveY = 0;
      Vector3 targetPos = m_backupPosition;

      // delayTypeによって時間を変える
      int n = 0;
      switch (m_delayType) {
        case eUIInOutGeneralMoveDelay.Single:   n = 0; break;
        case eUIInOutGeneralMoveDelay.Order1:   n = 0; break;
        case eUIInOutGeneralMoveDelay.Order2:   n = 1; break;
        case eUIInOutGeneralMoveDelay.Order3:   n = 2; break;
        case eUIInOutGeneralMoveDelay.Order4:   n = 3; break;
        case eUIInOutGeneralMoveDelay.Order5:   n = 4; break;
        case eUIInOutGeneralMoveDelay.Order6:   n = 5; break;
      }
      // On hide the x travel shrinks by 5 per step instead of growing: Order3 gives 40 on x but
      // still 130 on y.
      float targetMoveX = BASE_MOVEX - (5 * n);
      float targetMoveY = BASE_MOVEY + (INTERVAL_Y * n);
      float targetTime = BASE_TIME + (INTERVAL_TIME * n);

      switch ( m_origin )
      {
         case eUIInOutGeneralMoveOrigin.Top:
            moveX = 0;
            moveY = targetMoveY;
            break;
         case eUIInOutGeneralMoveOrigin.Left:
            moveX = - targetMoveX;
            moveY = 0;
            break;
         case eUIInOutGeneralMoveOrigin.Right:
            moveX = targetMoveX;
            moveY = 0;
            break;
         case eUIInOutGeneralMoveOrigin.Bottom:
            moveX = 0;
            moveY = - targetMoveY;
            break;
         case eUIInOutGeneralMoveOrigin.TopLeft:
            moveX = - targetMoveX * 0.7f;
            moveY = targetMoveY * 0.7f;
            break;
         case eUIInOutGeneralMoveOrigin.TopRight:
            moveX = targetMoveX * 0.7f;
            moveY = targetMoveY * 0.7f;
            break;
         case eUIInOutGeneralMoveOrigin.BottomLeft:
            moveX = - targetMoveX * 0.7f;
            moveY = - targetMoveY * 0.7f;
            break;
         case eUIInOutGeneralMoveOrigin.BottomRight:
            moveX = targetMoveX * 0.7f;
            moveY = - targetMoveY * 0.7f;
            break;
      }

      // The curve uses the same keyframes as the show curve, listed from last to first.
      m_TweenPosition.animationCurve = new AnimationCurve( new Keyframe[]{
        new Keyframe( 1, 1 ),
        new Keyframe( 0.875f, 0.9375f ),
        new Keyframe( 0.75f, 0.875f ),
        new Keyframe( 0.5f, 0.75f ),
        new Keyframe( 0, 0 ),
      });

      // 透明度表示
      m_TweenAlpha.from = 1.0f;
      m_TweenAlpha.to = 0.00001f;
      m_TweenAlpha.duration = DURATION;
      m_TweenAlpha.ResetToBeginning();

      // ディレイ設定
      m_TweenPosition.from = targetPos;
      // A hide mirrors a show. The slide starts at m_backupPosition and ends at the offset point,
      // while alpha fades from 1 toward almost zero.
      m_TweenPosition.to.Set(
        targetPos.x + moveX,
        targetPos.y + moveY,
        targetPos.z
        );
      m_TweenPosition.duration = DURATION;
      m_TweenPosition.ResetToBeginning();

      // ディレイ時間を設定します
      m_delaycount = 0;
      m_delayTotal = delay + targetTime + m_delay;
      m_delayAlpha = delay + m_delay;

      m_play = true;
      // Clearing m_bShow keeps TweenCallback from playing the entry sound when this slide ends.
      m_bShow = false;
      m_ShowFlg = false;

      // 退場するときのSEを鳴らそう
      cSoundManager.GetInstance().PlaySE(m_outSE);
    }
  }
}

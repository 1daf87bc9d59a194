/*
 * Slides a widget a full screen width or height into or out of m_backupPosition with an NGUI
 * TweenPosition that Awake adds to the object. StartShowAnim and StartHideAnim set the tween's
 * endpoints from m_inType or m_outType and arm a delay. Update counts scaled frame time and then
 * enables and rewinds the tween. The tween's finish event runs TweenCallback, which clears m_play,
 * plays the entry sound after a show and calls FinishAnim.
 */
using UnityEngine;
using System.Xml.Serialization;

using Samurai.App;
using Samurai.Sound;

namespace Samurai.UI {
  [AddComponentMenu("Samurai/InOutAnimation/Simple")]
  public class cMbUIInOutAnimationSimple : aMbUIInOutAnimation {

    TweenPosition m_TweenPosition = null;

    /// <summary>
    /// 現在までに来たディレイ時間の合計
    /// </summary>
    private float m_delayTotal = 0f;

    /// <summary>
    /// 時間をカウントしています。
    /// </summary>
    private float m_delaycount = 0f;

    /// <summary>
    /// 表示するときのアニメーションのタイプ
    /// </summary>
    public eUIInOutAnimType m_inType = eUIInOutAnimType.Up;

    /// <summary>
    /// 終了するときのアニメーションのタイプ
    /// </summary>
    public eUIInOutAnimType m_outType = eUIInOutAnimType.Up;

    /// <summary>
    /// ディレイの時間
    /// </summary>
    public float m_delay = 0f;

    /// <summary>
    /// 表示するときの鳴らすSE
    /// </summary>
    public ePermanentlySE m_inSE = ePermanentlySE.SE_NONE;

    /// <summary>
    /// 非表示するときの鳴らすSE
    /// </summary>
    public ePermanentlySE m_outSE = ePermanentlySE.SE_NONE;

    /// <summary>
    /// どっち方向に動いているのか
    /// </summary>
    private bool m_bShow = false;

    /// <summary>
    /// Awake
    /// </summary>
    public override void Awake()
    {
      base.Awake();

      // Postionコンポーネントを強制生成、登録しておく。
      m_TweenPosition = gameObject.AddComponent<TweenPosition>();
      m_TweenPosition.AddOnFinished(this.TweenCallback);
      m_TweenPosition.duration = 0.15f;
      m_TweenPosition.enabled = false;

      // If AwakeAnchor reports failure, only this component is destroyed; the added TweenPosition
      // stays on the object.
      if (!this.AwakeAnchor()) {
        Destroy(this);
      }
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
      // A duration set through the time property lasts only until a show finishes, because this
      // callback puts it back to 0.15 seconds.
      m_play = false;

      // 表示アニメーションだった場合
      if ( m_bShow )
      {
        // 登場SEを再生します
        cSoundManager.GetInstance().PlaySE(m_inSE);

        // 表示完了になったから、非表示までの時間を元に戻しておく。
        m_TweenPosition.duration = 0.15f;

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
      if ( !m_TweenPosition ) {
        return;
      }
      
      // いま動作中か
      if ( m_play )
      {
        // まだディレイ中の場合
        if ( !m_TweenPosition.enabled )
        {
          // 時間を数えます
          m_delaycount += Time.deltaTime;

          // Example: StartShowAnim(0.3f) with m_delay 0.2 starts the slide on the first frame
          // where the summed Time.deltaTime reaches 0.5; while timeScale is 0 it keeps waiting.
          if ( m_delaycount >= m_delayTotal )
          {
            m_TweenPosition.enabled = true;
            // Rewinding makes the tween run from the 'from' point just set, not from where it last
            // stopped.
            m_TweenPosition.ResetToBeginning();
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
      // Offsets are the raw screen size in pixels, added to the widget's local position.
      float width = Screen.width * 1.0f;
      float height = Screen.height * 1.0f;
      Vector3 targetPos = m_backupPosition;

      // A type outside these four cases leaves the tween's previous endpoints in place.
      switch (m_inType)
      {
         // The type names the direction of motion. Left starts one screen width to the right and
         // moves left onto the target; on a 1280-wide screen, from is x + 1280.
         case eUIInOutAnimType.Left:
            m_TweenPosition.from.Set(
              targetPos.x + width,
              targetPos.y,
              targetPos.z
              );
            m_TweenPosition.to = targetPos;
            break;
         case eUIInOutAnimType.Right:
            m_TweenPosition.from.Set(
              targetPos.x - width,
              targetPos.y,
              targetPos.z
              );
            m_TweenPosition.to = targetPos;
            break;
         case eUIInOutAnimType.Up:
            m_TweenPosition.from.Set(
              targetPos.x,
              targetPos.y + height,
              targetPos.z
              );
            m_TweenPosition.to = targetPos;
            break;
         case eUIInOutAnimType.Down:
            m_TweenPosition.from.Set(
              targetPos.x,
              targetPos.y - height,
              targetPos.z
              );
            m_TweenPosition.to = targetPos;
            break;
      }

      // ディレイ時間を設定します
      m_delaycount = 0;
      m_delayTotal = delay + m_delay;

      m_play = true;
      m_bShow = true;
    }

    /// <summary>
    /// 非表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartHideAnim(float delay = 0f)
    {
      float width = Screen.width * 1.0f;
      float height = Screen.height * 1.0f;
      Vector3 targetPos = m_backupPosition;

      switch (m_outType)
      {
         // On hide the same type moves away from the target. Left ends one screen width to the
         // right, which reverses the path of the Left show.
         case eUIInOutAnimType.Left:
            m_TweenPosition.from = targetPos;
            m_TweenPosition.to.Set(
              targetPos.x + width,
              targetPos.y,
              targetPos.z
              );
            break;
         case eUIInOutAnimType.Right:
            m_TweenPosition.from = targetPos;
            m_TweenPosition.to.Set(
              targetPos.x - width,
              targetPos.y,
              targetPos.z
              );
            break;
         case eUIInOutAnimType.Up:
            m_TweenPosition.from = targetPos;
            m_TweenPosition.to.Set(
              targetPos.x,
              targetPos.y + height,
              targetPos.z
              );
            break;
         case eUIInOutAnimType.Down:
            m_TweenPosition.from = targetPos;
            m_TweenPosition.to.Set(
              targetPos.x,
              targetPos.y - height,
              targetPos.z
              );
            break;
      }

      // ディレイ時間を設定します
      m_delaycount = 0;
      m_delayTotal = delay + m_delay;

      m_play = true;
      // Clearing m_bShow keeps TweenCallback from playing the entry sound. The exit sound plays
      // now, before any delay has passed.
      m_bShow = false;

      // 退場するときのSEを鳴らそう
      cSoundManager.GetInstance().PlaySE(m_outSE);
    }

    /// <summary>
    /// Propaty
    /// </summary>
    public float time {
      // Reads and writes the tween directly, so Awake must have run first; a value set here is
      // replaced by 0.15 when a show finishes.
      get { return m_TweenPosition.duration; }
      set { m_TweenPosition.duration = value; }
    }
  }
}

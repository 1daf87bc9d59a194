using UnityEngine;
using System.Xml.Serialization;


namespace Samurai.UI
{
  /// <summary>
  /// 再帰的に持っている全UITweenのフィニッシュイベントを監視します。
  /// 全UITweenのフィニッシュが検知された場合に、
  /// 本アニメーション終了フラグを立てます。
  /// </summary>
  [AddComponentMenu("Samurai/InOutAnimation/Tween Finished Monitor")]
  public class cMbUIInOutAnimationTweenFinishedMonitor : aMbUIInOutAnimation
  {
    /// <summary>
    /// 終了の検知が補足できた場合に
    /// 本コンポーネントをもったゲームオブジェクトを破棄する場合はtrue
    /// </summary>
    [SerializeField]
    public bool m_AutoKill;

    private int m_TweenCounter = 0;

    public override void Awake()
    {
      base.Awake();

      // Monitoring starts in Awake, so only tweens enabled at that point are counted.
      this.Play();
    }

    public void Play()
    {
      m_TweenCounter = 0;

      cUtility.GameObjectRecursiveProcessFromParent(
      gameObject,
      delegate(GameObject o)
      {
        UITweener[] components = o.GetComponents<UITweener>();
        foreach (UITweener com in components)
        {
          if (com != null)
          {
            // Only this monitor's own callback is removed; other onFinished delegates are kept.
            EventDelegate.Remove(com.onFinished, this.TweenCallback);
            if (com.enabled)
            { // アクティブがついているもののみを対象にします。
              com.AddOnFinished(this.TweenCallback);
              m_TweenCounter++;
            }
          }
        }
      });
      m_play = true;
      if (m_TweenCounter <= 0)
      {
        this.TweenCallback();
      }
    }
    protected override void TweenCallback()
    {
      m_TweenCounter--;

      // With zero counted tweens Play calls this directly, so FinishAnim still runs.
      if (m_TweenCounter <= 0)
      {
        m_play = false;
        this.FinishAnim();
        if (m_AutoKill)
        {
          // This destroys the whole GameObject, not only the component.
          Destroy(this.gameObject);
        }
      }
    }

    /// <summary>
    /// 表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartShowAnim(float delay = 0f)
    {
    }

    /// <summary>
    /// 非表示アニメーションをスタートします
    /// </summary>
    /// <param name="delay">Startしてから実際にアニメーションされる時間</param>
    public override void StartHideAnim(float delay = 0f)
    {
    }
  }
}

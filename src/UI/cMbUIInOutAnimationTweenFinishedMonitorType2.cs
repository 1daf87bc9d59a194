using UnityEngine;
using System.Xml.Serialization;


namespace Samurai.UI
{
  /// <summary>
  /// cMbUIInOutAnimationTweenFinishedMonitorと同じ動作をするコンポーネントです。
  /// </summary>
  [AddComponentMenu("Samurai/InOutAnimation/Tween Finished Monitor (Type2)")]
  public class cMbUIInOutAnimationTweenFinishedMonitorType2
    : cMbUIInOutAnimationTweenFinishedMonitor
  {
  }
}

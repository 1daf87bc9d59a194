/*
 * Writes the step position of the NGUI progress bar that is currently raising its change event
 * onto this label, as a whole number.
 */
using UnityEngine;
using System.Xml.Serialization;


namespace Samurai.UI
{
  /// <summary>
  /// NGUIのUILabelを拡張するコンポーネントです
  /// </summary>
  [AddComponentMenu("Samurai/UI/Label(NGUI advanced)")]
  public class cMbUILabel : UILabel
  {
    /// <summary>
    /// UIProgressBarが紐付いている場合、そのプログレスバーの現在の値をラベルにセットします。
    /// int型にして、値を丸めます。
    /// </summary>
    public void SetCurrentValueInt()
    {
      // With no current bar this does nothing. Example: numberOfSteps 10 and value 0.43 give 4.3,
      // which is shown as 4.
      if ( UIProgressBar.current != null ) {
        int val = Mathf.RoundToInt((
          UIProgressBar.current.numberOfSteps
          * UIProgressBar.current.value
        ));
        this.text = string.Empty + val;
      }
    }

  }
}

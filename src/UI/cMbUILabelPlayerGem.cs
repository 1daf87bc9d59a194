using UnityEngine;
using System.Xml.Serialization;

namespace Samurai.UI
{
  /// <summary>
  /// プレイヤーのジェム
  /// </summary>
  [AddComponentMenu("Samurai/UI/LabelPlayerGem")]
  public class cMbUILabelPlayerGem : aMb {
    
    /// <summary>
    /// ラベル
    /// </summary>
    private UILabel m_Label;

    /// <summary>
    /// ゲームパラメータマネージャー
    /// </summary>
    private App.cGameParamManager m_GameParamManager;

    /// <summary>
    /// スタートメソッド
    /// </summary>
    private void Start () {
      // コンポーネント取得
      m_Label = this.gameObject.GetComponent<UILabel>();

      // ゲームパラメタマネージャー取得
      m_GameParamManager = App.cGameManager.GetInstance().ParamManager;
    }

    /// <summary>
    /// 更新関数
    /// </summary>
    private void Update () {
      // 取得できてないとき何もしない
      if (m_Label == null) {
        // Only the label is checked. Start fetches the param manager without a null check.
        return;
      }

      // ジェム設定
      m_Label.text = m_GameParamManager.Player.Gem.ToString();
    }
  }
}

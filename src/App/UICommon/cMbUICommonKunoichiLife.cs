/*
 * Shows one kunoichi's life as a mark, a gauge, a percent label and a dying-frame colour, and
 * keeps them current. Setting Kunoichi, or calling setKunoichi, swaps in the kunoichi's mark atlas
 * when it has one and redraws at once. After that, Update redraws only when Life differs from the
 * last drawn value, so frames where life is unchanged cost one comparison.
 */
using UnityEngine;

namespace Samurai.App.UICommon {
	/// <summary>
	/// くノ一の生命力表示: マーク (マークアトラス), 生命力ゲージ, 数値と瀕死の枠.
	/// Kunoichi に入れたくノ一を毎フレーム追う.
	/// </summary>
	[AddComponentMenu("Samurai/UI/UIKunoichiLife")]
	public class cMbUICommonKunoichiLife : MonoBehaviour {
		[SerializeField]
		private UISprite m_Mark = null;
		[SerializeField]
		private UIProgressBar m_Gauge = null;
		[SerializeField]
		private UILabel m_Value = null;
		[SerializeField]
		private UISprite m_DyingFrame = null;

		private Common.cKunoichi m_Kunoichi;
		private int m_ShowLife = -1;

		/// <summary>
		/// 表示するくノ一 (null で表示を止める).
		/// </summary>
		public Common.cKunoichi Kunoichi {
			get { return m_Kunoichi; }
			set {
				m_Kunoichi = value;
				m_ShowLife = -1;
				if( m_Kunoichi != null && m_Mark != null ) {
					UIAtlas atlas = m_Kunoichi.getMarkAtlas();
					if( atlas != null ) {
						m_Mark.atlas = atlas;
					}
				}
				Apply();
			}
		}

		public void setKunoichi( Common.cKunoichi kunoichi ) {
			Kunoichi = kunoichi;
		}

		void Update() {
			if( m_Kunoichi != null && m_Kunoichi.Life != m_ShowLife ) {
				Apply();
			}
		}

		private void Apply() {
			// With a null kunoichi, Apply returns early and the old gauge, label and frame stay on
			// screen.
			if( m_Kunoichi == null ) {
				return;
			}
			m_ShowLife = m_Kunoichi.Life;
			if( m_Gauge != null ) {
				m_Gauge.value = m_Kunoichi.LifeRate;
			}
			if( m_Value != null ) {
				m_Value.text = m_Kunoichi.LifePercent.ToString() + "%";
			}
			if( m_DyingFrame != null ) {
				m_DyingFrame.color = m_Kunoichi.ColorDyingFrame;
			}
		}
	}
}

/*
 * Drives a fragment button on the unit growth detail screen. Apply disables the button when the
 * parent's remaining fragment count is zero and shows the rank-up effect when a rank-up is
 * possible. Update turns the button's release state into a Press flag that lasts one frame.
 * GrowthParent must be set before Apply is called; otherwise the whole object is hidden.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cMbHomeGrowthDetailFragButton : aMb {

		[SerializeField]
		private cMbUIControlButton	m_Button;
		[SerializeField]
		private UILabel m_Possession;		// 所持数
		[SerializeField]
		private GameObject m_Effect;

		private bool m_Press;

		//-----------------------
		// c.f.
		//-----------------------
		cSceneControllerHomeUnitGrowthDetail m_GrowthParent;

		public bool Press{
			get{ return m_Press; }
		}

		public cSceneControllerHomeUnitGrowthDetail GrowthParent{
			set {
				m_GrowthParent = value;
			}
		}

		public void Apply(  ){
			if( m_GrowthParent == null ){
				CSTransform.SetSafeActive( gameObject, false );
				return;
			}
			bool noFrag = ( 0 == m_GrowthParent.SynthUtil.FragRemain );
			bool canRankup = m_GrowthParent.SynthUtil.CanRankup;
			m_Button.Mode = ( noFrag ? eBtnInputMode.Disable : eBtnInputMode.Normal );

			if( null != m_Effect ){
				CSTransform.SetSafeActive( m_Effect, canRankup );
			}
		}

		// Unity methods.

		public void Update(){
			// Press is cleared every frame. It is true only in the frame when the button reports
			// Release while the object is active.
			m_Press = false;
			if( gameObject.activeInHierarchy ){
				m_Press = ( m_Button.State == eBtnState.Release );
			}
		}

		public void resetButton(){
			m_Button.Reset();
		}

		public void SetRankupEffectEnable( bool enable ){
			if( null != m_Effect ){
				CSTransform.SetSafeActive( m_Effect, enable );
			}
		}
	}
}

/*
 * Shows one tower floor entry. Initialize picks the locked or unlocked visual and labels it
 * "B{index}F", so index 3 gives "B3F". A click centres the stored UICenterOnChild on this entry
 * and plays a button sound.
 */
namespace Samurai.App.Tower {
	using UnityEngine;

	public class cMbTowerFloorInfo : UnityEngine.MonoBehaviour {
		[SerializeField]
		private GameObject	m_Unlock;
		[SerializeField]
		private GameObject	m_Lock;
		[SerializeField]
		private UILabel		m_Label;
		private UICenterOnChild	m_CenterOnChild;

		public void Initialize( bool isLock, int index, UICenterOnChild coc ) {
			CSTransform.SetSafeActive( m_Unlock, !isLock );
			CSTransform.SetSafeActive( m_Lock, isLock );
			m_Label.text = string.Format( "B{0}F", index );
			m_CenterOnChild = coc;
		}

		public void OnClick() {
			// Initialize must run first, because it stores m_CenterOnChild.
			m_CenterOnChild.CenterOn( this.transform );
			Samurai.Sound.cSoundManager.GetInstance().PlaySE( ePermanentlySE.se001_DefaultButton, false );
		}
	}
}

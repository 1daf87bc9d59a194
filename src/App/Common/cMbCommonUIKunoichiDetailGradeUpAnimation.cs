/*
 * Plays the grade-up sequence each time the component is enabled. Enabling resets the timer and
 * stops the voice; Update then lights the accessory slots one by one through the slot callback.
 * After the last slot it clears IsPlaying and calls openGradeUp once. Initialize must run before
 * enabling, otherwise the callbacks are still null and are skipped.
 */
using System;
using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// くノ一の進化演出. 出す(有効にする)と再生を始め、声を止め、アクセサリの枠を順に光らせ、
/// 最後に進化後の表示を開く。再生中は IsPlaying。
/// </summary>
public class cMbCommonUIKunoichiDetailGradeUpAnimation : MonoBehaviour {

	/// <summary>
	/// 枠1つを光らせる間隔(秒).
	/// </summary>
	public float m_SlotInterval = 0.2f;

	private cKunoichi m_Kunoichi;
	private Action m_OpenGradeUp;
	private Action<int> m_UpdateAccessorySlot;
	private Action m_StopVoice;

	private bool m_Playing = false;
	private float m_Time = 0.0f;
	private int m_Slot = 0;

	public bool IsPlaying {
		get { return m_Playing; }
	}

	public void Initialize( cKunoichi kuno, Action openGradeUp, Action<int> updateAccessorySlot, Action stopVoice ) {
		m_Kunoichi = kuno;
		m_OpenGradeUp = openGradeUp;
		m_UpdateAccessorySlot = updateAccessorySlot;
		m_StopVoice = stopVoice;
	}

	void OnEnable() {
		m_Playing = true;
		m_Time = 0.0f;
		m_Slot = 0;
		if( m_StopVoice != null ) {
			m_StopVoice();
		}
	}

	void OnDisable() {
		m_Playing = false;
	}

	void Update() {
		if( !m_Playing ) {
			return;
		}
		m_Time += UnityEngine.Time.deltaTime;
		// Slot k fires once elapsed time reaches the interval times k+1. At 0.2 s the six slots
		// fire at 0.2, 0.4 … 1.2 s, and the loop lets one long frame fire several slots at once.
		while( m_Slot < cMbCommonUIKunoichiDetailAccessory.SlotMax && m_Time >= m_SlotInterval * ( m_Slot + 1 ) ) {
			if( m_UpdateAccessorySlot != null ) {
				m_UpdateAccessorySlot( m_Slot );
			}
			m_Slot++;
		}
		if( m_Slot >= cMbCommonUIKunoichiDetailAccessory.SlotMax ) {
			m_Playing = false;
			if( m_OpenGradeUp != null ) {
				m_OpenGradeUp();
			}
		}
	}
}

}

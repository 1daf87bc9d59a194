using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Watches one NGUI tween of an in/out tween animation: plays it and tells when it finished.
/// </summary>
public class cInOutTweenMonitor
{
	private GameObject m_gameObject;
	private UITweener m_tween;
	private bool m_finished = true;

	public cInOutTweenMonitor( GameObject obj )
	{
		m_gameObject = obj;
	}

	public GameObject gameObject { get { return m_gameObject; } }

	/// <summary>
	/// Watches the tween.
	/// </summary>
	public void attach( UITweener tween )
	{
		m_tween = tween;
		if( m_tween != null ) {
			m_tween.AddOnFinished( OnFinished );
		}
	}

	/// <summary>
	/// Puts the tween at rest (not playing).
	/// </summary>
	public void setEnd()
	{
		if( m_tween != null ) {
			m_tween.enabled = false;
		}
		m_finished = true;
	}

	/// <summary>
	/// Plays the tween forward, from its beginning when reset.
	/// </summary>
	public void play( bool reset )
	{
		if( m_tween == null ) {
			m_finished = true;
			return;
		}
		m_finished = false;
		if( reset ) {
			m_tween.ResetToBeginning();
		}
		m_tween.enabled = true;
		m_tween.PlayForward();
	}

	public bool isFinished()
	{
		return m_finished || m_tween == null || !m_tween.enabled;
	}

	public void stop()
	{
		if( m_tween != null ) {
			m_tween.enabled = false;
		}
		m_finished = true;
	}

	private void OnFinished()
	{
		m_finished = true;
	}
}

}

using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Fades the widget (or panel) of this object in on Show and out on Hide; the object is
/// deactivated once faded out. The Force versions act at once.
/// </summary>
[AddComponentMenu("Samurai/UI/Simple Fade")]
public class cMbUISimpleFade : MonoBehaviour
{
	/// <summary>
	/// Seconds of a fade.
	/// </summary>
	public float m_Duration = 0.2f;

	/// <summary>
	/// Alpha when shown.
	/// </summary>
	public float m_ShowAlpha = 1.0f;

	private float m_alpha = 0.0f;
	private float m_target = 0.0f;
	private bool m_playing = false;

	public bool IsPlaying { get { return m_playing; } }

	public bool IsShow { get { return m_target > 0.0f; } }

	public void Show()
	{
		CSTransform.SetSafeActive( gameObject, true );
		m_target = m_ShowAlpha;
		m_playing = true;
	}

	public void Hide()
	{
		m_target = 0.0f;
		m_playing = true;
		if( !gameObject.activeInHierarchy ) {
			HideForce();
		}
	}

	public void ShowForce()
	{
		CSTransform.SetSafeActive( gameObject, true );
		m_target = m_ShowAlpha;
		SetAlpha( m_target );
		m_playing = false;
	}

	public void HideForce()
	{
		m_target = 0.0f;
		SetAlpha( 0.0f );
		m_playing = false;
		CSTransform.SetSafeActive( gameObject, false );
	}

	void Update()
	{
		if( !m_playing ) {
			return;
		}
		float step = ( m_Duration > 0.0f ) ? UnityEngine.Time.unscaledDeltaTime / m_Duration : 1.0f;
		float a = Mathf.MoveTowards( m_alpha, m_target, step * Mathf.Max( m_ShowAlpha, 0.0001f ) );
		SetAlpha( a );
		if( a == m_target ) {
			m_playing = false;
			if( m_target <= 0.0f ) {
				CSTransform.SetSafeActive( gameObject, false );
			}
		}
	}

	private void SetAlpha( float a )
	{
		m_alpha = a;
		UIWidget w = GetComponent<UIWidget>();
		if( w != null ) {
			w.alpha = a;
			return;
		}
		UIPanel p = GetComponent<UIPanel>();
		if( p != null ) {
			p.alpha = a;
		}
	}
}

}

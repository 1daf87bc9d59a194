using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Button control. NGUI's OnPress/OnClick messages drive State:
/// Press (the frame it goes down), Hold (while held), HoldOn (the frame a hold is recognised),
/// Release (a tap ended) or HoldRelease (a hold ended), then None.
/// An event is taken over in the control's own Update, and a Release/HoldRelease stays for one
/// frame, so every poller sees it exactly once a tap. Mode decides which input is accepted.
/// </summary>
[AddComponentMenu("Samurai/UI/Control Button")]
public class cMbUIControlButton : aMbUIControl
{
	/// <summary>
	/// Seconds a press takes to become a hold.
	/// </summary>
	public float m_HoldTime = 0.5f;

	private eBtnState		m_State = eBtnState.None;
	private eBtnInputMode	m_Mode = eBtnInputMode.Enable;
	private UIButton		m_Button;

	// events received since the last Update
	private bool	m_EventDown;
	private bool	m_EventUp;
	private bool	m_EventClick;

	private bool	m_IsDown;
	private bool	m_HoldOn;
	private float	m_PressTime;

	//----------------------------------------------------------------------------
	public eBtnState State {
		get { return m_State; }
	}

	/// <summary>
	/// A tap was completed (State is Release).
	/// </summary>
	public bool Pressed {
		get { return m_State == eBtnState.Release; }
	}

	/// <summary>
	/// Which input is accepted.
	/// </summary>
	public eBtnInputMode Mode {
		get { return m_Mode; }
		set {
			m_Mode = value;
			if( !IsInputEnabled ) {
				StateClear();
			}
			UIButton b = button;
			if( b != null ) {
				b.isEnabled = ( value != eBtnInputMode.Disable && value != eBtnInputMode.Grayout );
			}
		}
	}

	/// <summary>
	/// The NGUI button on the same object.
	/// </summary>
	public UIButton button {
		get {
			if( m_Button == null ) {
				m_Button = GetComponent<UIButton>();
			}
			return m_Button;
		}
	}

	private bool IsInputEnabled {
		get {
			switch( m_Mode ) {
				case eBtnInputMode.None:
				case eBtnInputMode.Enable:
				case eBtnInputMode.HoldOnly:
				case eBtnInputMode.ButtonScaleOff:
					return true;
				default:
					return false;
			}
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// Clears the state (a tap already seen is forgotten).
	/// </summary>
	public override void Reset()
	{
		StateClear();
	}

	/// <summary>
	/// Clears the state and any pending input.
	/// </summary>
	public void StateClear()
	{
		m_State = eBtnState.None;
		m_EventDown = false;
		m_EventUp = false;
		m_EventClick = false;
		m_IsDown = false;
		m_HoldOn = false;
	}

	/// <summary>
	/// Whether a tap was completed; the tap is consumed.
	/// </summary>
	public bool SafeCheckTap()
	{
		if( m_State == eBtnState.Release && gameObject.activeInHierarchy ) {
			Reset();
			return true;
		}
		return false;
	}

	//----------------------------------------------------------------------------
	// NGUI messages

	public virtual void OnPress( bool isDown )
	{
		if( !IsInputEnabled ) {
			return;
		}
		if( isDown ) {
			m_EventDown = true;
			m_EventUp = false;
		} else {
			m_EventUp = true;
		}
	}

	public void OnClick()
	{
		if( !IsInputEnabled ) {
			return;
		}
		m_EventClick = true;
	}

	//----------------------------------------------------------------------------
	protected virtual void Update()
	{
		// A Release or HoldRelease lasts one frame.
		if( m_State == eBtnState.Release || m_State == eBtnState.HoldRelease ) {
			m_State = eBtnState.None;
		} else if( m_State == eBtnState.Press || m_State == eBtnState.HoldOn ) {
			m_State = eBtnState.Hold;
		}

		if( m_EventDown ) {
			m_EventDown = false;
			m_IsDown = true;
			m_HoldOn = false;
			m_PressTime = 0.0f;
			m_State = eBtnState.Press;
			if( !m_EventUp ) {
				return;
			}
		}

		if( m_IsDown && !m_EventUp ) {
			m_PressTime += UnityEngine.Time.unscaledDeltaTime;
			if( !m_HoldOn && m_PressTime >= m_HoldTime ) {
				m_HoldOn = true;
				m_State = eBtnState.HoldOn;
			}
		}

		if( m_EventUp || ( m_EventClick && !m_IsDown ) ) {
			bool wasHold = m_HoldOn;
			m_EventUp = false;
			m_EventClick = false;
			m_IsDown = false;
			m_HoldOn = false;
			if( wasHold ) {
				m_State = eBtnState.HoldRelease;
			} else if( m_Mode == eBtnInputMode.HoldOnly ) {
				m_State = eBtnState.None;
			} else {
				m_State = eBtnState.Release;
			}
		}
		m_EventClick = false;
	}

	protected virtual void OnDisable()
	{
		StateClear();
	}
}

}

/*
 * Turns touches, step buttons and arrow keys into one frame's movement flags. Update clears every
 * flag, then, while enabled, sets them from three sources: the drag distance since the control
 * area was pressed, the release of the step buttons, and held arrow keys. Touch and keyboard can
 * therefore both be active in the same frame. Setting Enable to false also clears the flags at
 * once.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドの移動入力. 画面のタッチ領域 (Touch) を押している間は前進、左右のステップボタンで
	/// 横移動. 向きの変更と後退はタッチ領域のフリック (左右と下) で、キーボードの矢印キーも同じ.
	/// </summary>
	public class cFieldUIController
	{
		/// <summary>
		/// Drag distance, in screen pixels, beyond which a hold counts as a flick;
		/// Input.mousePosition is measured in pixels.
		/// </summary>
		private const float FlickLength = 40.0f;

		private cMbUIControlButton	m_Control;
		private cMbUIControlButton	m_StepL;
		private cMbUIControlButton	m_StepR;
		private bool				m_Enable;
		private bool				m_Up;
		private bool				m_Down;
		private bool				m_Left;
		private bool				m_Right;
		private bool				m_LeftStep;
		private bool				m_RightStep;
		private bool				m_Touch;
		private Vector3				m_TouchStart;

		public cFieldUIController( cMbUIControlButton control, cMbUIControlButton stepL, cMbUIControlButton stepR )
		{
			m_Control	= control;
			m_StepL		= stepL;
			m_StepR		= stepR;
		}

		/// <summary>
		/// 入力を初期状態に戻す.
		/// </summary>
		public void init()
		{
			m_Up = m_Down = m_Left = m_Right = m_LeftStep = m_RightStep = false;
			m_Touch = false;
		}

		public void Update()
		{
			// The flags describe only the current frame, so they are reset before being worked out
			// again.
			init();
			if ( !m_Enable ) return;

			if ( m_Control != null ) {
				eBtnState state = m_Control.State;
				if ( state == eBtnState.Press ) {
					m_Touch = true;
					// The press frame records the start point, so that frame's delta is zero and
					// it reads as forward.
					m_TouchStart = Input.mousePosition;
				}
				if ( state == eBtnState.Press || state == eBtnState.Hold || state == eBtnState.HoldOn ) {
					Vector3 delta = Input.mousePosition - m_TouchStart;
					// Horizontal wins over vertical: a drag of (-50, -60) sets Left, not Down.
					// Upward drags and short ones give Up.
					if ( delta.x <= -FlickLength )		m_Left = true;
					else if ( delta.x >= FlickLength )	m_Right = true;
					else if ( delta.y <= -FlickLength )	m_Down = true;
					else								m_Up = true;
				}
			}
			// Step buttons act on release, so each tap gives one step rather than repeating while
			// held.
			m_LeftStep	= ( m_StepL != null && m_StepL.State == eBtnState.Release );
			m_RightStep	= ( m_StepR != null && m_StepR.State == eBtnState.Release );

			if ( Input.GetKey( KeyCode.UpArrow ) )		m_Up = true;
			if ( Input.GetKey( KeyCode.DownArrow ) )	m_Down = true;
			if ( Input.GetKey( KeyCode.LeftArrow ) )	m_Left = true;
			if ( Input.GetKey( KeyCode.RightArrow ) )	m_Right = true;
		}

		/// <summary>
		/// 横移動できる方向のボタンだけを出す.
		/// </summary>
		public void SetSideStepButton( bool left, bool right )
		{
			if ( m_StepL != null ) m_StepL.gameObject.SetActive( left );
			if ( m_StepR != null ) m_StepR.gameObject.SetActive( right );
		}

		public bool Enable {
			get { return m_Enable; }
			set {
				m_Enable = value;
				if ( !value ) init();
			}
		}

		public bool Up { get { return m_Up; } }
		public bool Down { get { return m_Down; } }
		public bool Left { get { return m_Left; } }
		public bool Right { get { return m_Right; } }
		public bool LeftStep { get { return m_LeftStep; } }
		public bool RightStep { get { return m_RightStep; } }
		/// <summary>
		/// True only when no movement flag is set this frame.
		/// </summary>
		public bool Neutral { get { return !m_Up && !m_Down && !m_Left && !m_Right && !m_LeftStep && !m_RightStep; } }
	}
}

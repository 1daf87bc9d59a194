/*
 * Update turns the bar's 0..1 value into a step and compares it with the last step, e.g. 0.73 with
 * Resolution 10 rounds to 7. It then raises the callbacks from that frame's button state. Awake
 * records each child widget's depth relative to the lowest one, so setDepth can shift the whole
 * group while keeping its order.
 */
using System;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// 共通スライダー(音量など). 値は 0〜Resolution の整数。
/// つまみを押した時 OnPress、押している間 OnUpdatePressed、離した時 OnRelease、値が変わると OnChangeValue を呼ぶ。
/// setMoveCheck(false) にすると、押している間の値の変化は通知せず、離した時にまとめて通知する。
/// </summary>
public class cPrefabControllerCommonSlider : aPrefabController {

	private cMbUIControlIndexer m_Indexer;
	private UIProgressBar m_Bar;
	private cMbUIControlButton m_Button;
	private UIWidget[] m_Widgets = new UIWidget[ 0 ];
	private int[] m_WidgetDepth = new int[ 0 ];

	private int m_Resolution = 10;
	private int m_Value = 0;
	private bool m_MoveCheck = true;
	private bool m_Pressed = false;

	public Action<int> OnChangeValue;
	public Action<int> OnPress;
	public Action<int> OnUpdatePressed;
	public Action<int> OnRelease;

	public cPrefabControllerCommonSlider( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 段階の数(値の最大).
	/// </summary>
	public int Resolution {
		get { return m_Resolution; }
		set {
			// Resolution is at least 1, which keeps setValue from dividing by zero. The bar gets
			// one more step than Resolution, so both 0 and the maximum can be reached.
			m_Resolution = Mathf.Max( 1, value );
			if( m_Bar != null ) {
				m_Bar.numberOfSteps = m_Resolution + 1;
			}
		}
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Bar = m_Indexer.getComponent<UIProgressBar>( "Slider" );
		m_Button = m_Indexer.getComponent<cMbUIControlButton>( "Slider" );

		m_Widgets = this.Object.GetComponentsInChildren<UIWidget>( true );
		m_WidgetDepth = new int[ m_Widgets.Length ];
		int min = int.MaxValue;
		for( int i = 0; i < m_Widgets.Length; i++ ) {
			min = Mathf.Min( min, m_Widgets[ i ].depth );
		}
		for( int i = 0; i < m_Widgets.Length; i++ ) {
			m_WidgetDepth[ i ] = m_Widgets[ i ].depth - min;
		}
		// Reapplies the resolution now that the bar is found, since a set before Awake had no bar
		// to update.
		Resolution = m_Resolution;

		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		if( this.IsInitialize == false ) {
			return;
		}
		if( this.IsPlaying == true ) {
			return;
		}

		eBtnState state = ( m_Button != null ) ? m_Button.State : eBtnState.None;
		int value = ( m_Bar != null ) ? Mathf.RoundToInt( m_Bar.value * m_Resolution ) : m_Value;
		bool changed = ( value != m_Value );
		m_Value = value;

		if( state == eBtnState.Press ) {
			m_Pressed = true;
			if( OnPress != null ) OnPress( m_Value );
		}
		// With move checking off, changes during a press are held back and reported once in the
		// release branch below.
		if( changed && ( m_MoveCheck || !m_Pressed ) ) {
			if( OnChangeValue != null ) OnChangeValue( m_Value );
		}
		if( m_Pressed ) {
			if( state == eBtnState.Press || state == eBtnState.Hold || state == eBtnState.HoldOn ) {
				if( OnUpdatePressed != null ) OnUpdatePressed( m_Value );
			}else {
				m_Pressed = false;
				// On release, OnChangeValue (when move checking is off) is called before
				// OnRelease, and it is called even when the value ended where it started.
				if( !m_MoveCheck && OnChangeValue != null ) OnChangeValue( m_Value );
				if( OnRelease != null ) OnRelease( m_Value );
			}
		}
	}

	/// <summary>
	/// 値を設定(通知はしない).
	/// </summary>
	public void setValue( int value ) {
		// This also sets m_Value, so the next Update sees no change and raises nothing.
		m_Value = Mathf.Clamp( value, 0, m_Resolution );
		if( m_Bar != null ) {
			m_Bar.value = (float)m_Value / m_Resolution;
		}
	}

	/// <summary>
	/// 押している間の値の変化を通知するか.
	/// </summary>
	public void setMoveCheck( bool flag ) {
		m_MoveCheck = flag;
	}

	/// <summary>
	/// 描画の深度(一番手前でないものからの差は保つ).
	/// </summary>
	public void setDepth( int depth ) {
		for( int i = 0; i < m_Widgets.Length; i++ ) {
			if( m_Widgets[ i ] != null ) {
				m_Widgets[ i ].depth = depth + m_WidgetDepth[ i ];
			}
		}
	}
}

}

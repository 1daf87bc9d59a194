/*
 * Status is the single state, and both its setter and Awake call UpdateView, so the On and Off
 * children follow it. Update flips Status on a tap and then calls OnChangeValue. Setting Status
 * from code changes the view without calling the callback. Awake stores each widget's depth
 * relative to the lowest one, so setDepth can move the group and keep its layering.
 */
using System;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// 共通の ON/OFF スイッチ. 押すと Status が切り替わり OnChangeValue が呼ばれる。
/// SetButtonActive(false) で押せなくなる。
/// </summary>
public class cPrefabControllerCommonToggleSwitch : aPrefabController {

	private cMbUIControlIndexer m_Indexer;
	private cMbUIControlButton m_Button;
	private GameObject m_On;
	private GameObject m_Off;
	private UILabel m_LabelOn;
	private UILabel m_LabelOff;
	private UIWidget[] m_Widgets = new UIWidget[ 0 ];
	private int[] m_WidgetDepth = new int[ 0 ];

	private bool m_Status = false;

	public Action<bool> OnChangeValue;

	public cPrefabControllerCommonToggleSwitch( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// ON か.
	/// </summary>
	public bool Status {
		get { return m_Status; }
		set {
			m_Status = value;
			UpdateView();
		}
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Button = m_Indexer.getComponent<cMbUIControlButton>( "Button" );
		m_On = m_Indexer.getGameObject( "On" );
		m_Off = m_Indexer.getGameObject( "Off" );
		m_LabelOn = m_Indexer.getComponent<UILabel>( "LabelOn" );
		m_LabelOff = m_Indexer.getComponent<UILabel>( "LabelOff" );

		m_Widgets = this.Object.GetComponentsInChildren<UIWidget>( true );
		m_WidgetDepth = new int[ m_Widgets.Length ];
		int min = int.MaxValue;
		for( int i = 0; i < m_Widgets.Length; i++ ) {
			min = Mathf.Min( min, m_Widgets[ i ].depth );
		}
		for( int i = 0; i < m_Widgets.Length; i++ ) {
			m_WidgetDepth[ i ] = m_Widgets[ i ].depth - min;
		}
		UpdateView();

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
		// SafeCheckTap decides what counts as a tap, and taps are ignored until initialization and
		// while a show or hide is playing.
		if( m_Button != null && m_Button.SafeCheckTap() ) {
			this.Status = !m_Status;
			if( OnChangeValue != null ) {
				OnChangeValue( m_Status );
			}
		}
	}

	/// <summary>
	/// 押せるか.
	/// </summary>
	public void SetButtonActive( bool flag ) {
		if( m_Button != null ) {
			// A switch that cannot be pressed is shown greyed out rather than hidden.
			m_Button.Mode = flag ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
		}
	}

	/// <summary>
	/// ON と OFF の文言.
	/// </summary>
	public void setLabel( string on, string off ) {
		if( m_LabelOn != null ) m_LabelOn.text = on;
		if( m_LabelOff != null ) m_LabelOff.text = off;
	}

	/// <summary>
	/// 描画の深度.
	/// </summary>
	public void setDepth( int depth ) {
		for( int i = 0; i < m_Widgets.Length; i++ ) {
			if( m_Widgets[ i ] != null ) {
				// Each widget keeps its offset from the lowest original depth, e.g. depths 5 and 7
				// set to 20 become 20 and 22.
				m_Widgets[ i ].depth = depth + m_WidgetDepth[ i ];
			}
		}
	}

	private void UpdateView() {
		CSTransform.SetSafeActive( m_On, m_Status );
		CSTransform.SetSafeActive( m_Off, !m_Status );
	}
}

}

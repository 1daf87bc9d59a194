/*
 * Kunoichi profile dialog. Awake binds the name and profile labels and the close button. Set
 * copies the kunoichi's name and flavor text into the labels, and Update raises ClosePress only on
 * the frame the close button is tapped while the dialog is visible and idle.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {

/// <summary>
/// くノ一詳細のプロフィールダイアログ(名前と紹介文). 閉じるボタンが押されたフレームに ClosePress が立つ。
/// </summary>
public class cPrefabControllerHomeUIKunoichiDetailDialog : aPrefabController {

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Name;
	private UILabel m_Profile;
	private cMbUIControlButton m_CloseButton;
	/// <summary>
	/// Holds for a single frame; false while uninitialized, animating or hidden.
	/// </summary>
	private bool m_ClosePress = false;

	public cPrefabControllerHomeUIKunoichiDetailDialog( aSceneController parentScene ) : base( parentScene ) {}

	public bool ClosePress {
		get { return m_ClosePress; }
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Name = m_Indexer.getComponent<UILabel>( "Name" );
		m_Profile = m_Indexer.getComponent<UILabel>( "Profile" );
		m_CloseButton = m_Indexer.getComponent<cMbUIControlButton>( "CloseButton" );
		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		// Cleared first so the early returns leave it false.
		m_ClosePress = false;
		if( this.IsInitialize == false ) return;
		if( this.IsPlaying == true ) return;
		if( this.IsHide ) return;
		m_ClosePress = ( m_CloseButton != null && m_CloseButton.SafeCheckTap() );
	}

	/// <summary>
	/// くノ一のプロフィールを出す.
	/// </summary>
	public void Set( cKunoichi kuno ) {
		// A null kunoichi or null data leaves the labels unchanged, and a missing label is
		// skipped.
		if( kuno == null || kuno.Data == null ) return;
		if( m_Name != null ) m_Name.text = kuno.Data.Name;
		if( m_Profile != null ) m_Profile.text = kuno.Data.Flavor;
	}
}

}

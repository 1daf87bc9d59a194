/*
 * Loads the shared return and menu button prefab for the kunoichi detail screen. It exposes one
 * flag per button that is true only on the frame the button is tapped. Update clears both flags
 * first and sets them only when the prefab is initialized, not animating and not hidden.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home {

/// <summary>
/// くノ一詳細の共通部分(戻るボタンとメニューボタン). "UI/Common/UIKunoichiDetailCommon"。
/// 押されたフレームに PressReturn / PressMenu が立つ。
/// </summary>
public class cPrefabControllerHomeUIKunoichiDetailCommon : aPrefabController {

	private const string PrefabPath = "UI/Common/UIKunoichiDetailCommon";

	private cMbUIControlIndexer m_Indexer;
	private cMbUIControlButton m_ReturnButton;
	private cMbUIControlButton m_MenuButton;
	/// <summary>
	/// Both flags are recomputed every frame, so a caller has to read them on the frame of the tap.
	/// </summary>
	private bool m_PressReturn = false;
	private bool m_PressMenu = false;

	public cPrefabControllerHomeUIKunoichiDetailCommon( aSceneController parentScene ) : base( parentScene ) {}

	public bool PressReturn {
		get { return m_PressReturn; }
	}

	public bool PressMenu {
		get { return m_PressMenu; }
	}

	public IEnumerator Create() {
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
		ab.Unload( false );
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_ReturnButton = m_Indexer.getComponent<cMbUIControlButton>( "ReturnButton" );
		m_MenuButton = m_Indexer.getComponent<cMbUIControlButton>( "MenuButton" );
		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		// Cleared before the early returns so no stale true survives while the prefab is hidden or
		// animating.
		m_PressReturn = false;
		m_PressMenu = false;
		if( this.IsInitialize == false ) return;
		if( this.IsPlaying == true ) return;
		if( this.IsHide ) return;
		// A missing button leaves its flag false instead of failing.
		m_PressReturn = ( m_ReturnButton != null && m_ReturnButton.SafeCheckTap() );
		m_PressMenu = ( m_MenuButton != null && m_MenuButton.SafeCheckTap() );
	}
}

}

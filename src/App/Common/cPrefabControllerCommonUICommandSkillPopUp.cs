/*
 * Shows a popup with the name and description of a samurai's command or skill at a given spot. set
 * and setSkill look up the data through the game's parameter manager, fill the labels and move the
 * window. Missing data gives empty text. Update reports a close tap in Cancel for that frame only.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// 侍のコマンド・スキルの説明の吹き出し. "UI/Common/UICommandSkillPopUp"。
/// set(コマンド)/ setSkill(スキル)で中身と位置を入れる。閉じるボタンが押されたフレームに Cancel が立つ。
/// </summary>
public class cPrefabControllerCommonUICommandSkillPopUp : aPrefabController {

	private const string PrefabPath = "UI/Common/UICommandSkillPopUp";

	private cMbUIControlIndexer m_Indexer;
	private GameObject m_Window;
	private UILabel m_Name;
	private UILabel m_Flavor;
	private UILabel m_Level;
	private cMbUIControlButton m_CancelButton;
	private bool m_Cancel = false;

	public cPrefabControllerCommonUICommandSkillPopUp( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 閉じるが押された.
	/// </summary>
	public bool Cancel {
		get { return m_Cancel; }
	}

	public IEnumerator create( eLayer layer = eLayer.UI ) {
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, layer );
		ab.Unload( false );
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Window = m_Indexer.getGameObject( "Window" );
		m_Name = m_Indexer.getComponent<UILabel>( "Name" );
		m_Flavor = m_Indexer.getComponent<UILabel>( "Flavor" );
		m_Level = m_Indexer.getComponent<UILabel>( "Level" );
		m_CancelButton = m_Indexer.getComponent<cMbUIControlButton>( "CancelButton" );
		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		// Cleared every frame, so Cancel is true only in the frame of the tap. It is never set
		// while initializing, animating or hidden.
		m_Cancel = false;
		if( this.IsInitialize == false ) return;
		if( this.IsPlaying == true ) return;
		if( this.IsHide ) return;
		m_Cancel = ( m_CancelButton != null && m_CancelButton.SafeCheckTap() );
	}

	/// <summary>
	/// 侍の commandIndex 番のコマンドの説明(showLevel ならレベルも).
	/// </summary>
	public void set( cSamurai samurai, int commandIndex, Vector2 offset, bool showLevel ) {
		cGameParamManager pm = cGameManager.GetInstance().ParamManager;
		cCommandActionData data = pm.getCommandActionData( samurai.getCommandAction( commandIndex, true ) );
		SetText( data != null ? data.Name : string.Empty, data != null ? data.Flavor : string.Empty );
		if( m_Level != null ) {
			// The level text is filled even when hidden; showLevel only decides whether it is
			// seen.
			CSTransform.SetSafeActive( m_Level.gameObject, showLevel );
			cSamuraiCommand command = samurai.getCommand( commandIndex );
			// Empty when getCommand gives null.
			m_Level.text = ( command != null ) ? command.Level.ToString() : string.Empty;
		}
		SetPos( offset );
	}

	/// <summary>
	/// 侍の index 番のスキルの説明.
	/// </summary>
	public void setSkill( cSamurai samurai, int index, Vector2 offset ) {
		cSamuraiSkillData data = cGameManager.GetInstance().ParamManager.getSamuraiSkillData( samurai.getSamuraiSkill( index ) );
		SetText( data != null ? data.Name : string.Empty, data != null ? data.Flavor : string.Empty );
		if( m_Level != null ) {
			// Skills have no level here, so the label is always hidden.
			CSTransform.SetSafeActive( m_Level.gameObject, false );
		}
		SetPos( offset );
	}

	private void SetText( string name, string flavor ) {
		if( m_Name != null ) m_Name.text = name;
		if( m_Flavor != null ) m_Flavor.text = flavor;
	}

	private void SetPos( Vector2 offset ) {
		// Moves the "Window" child if the prefab has one, otherwise the whole object.
		GameObject target = ( m_Window != null ) ? m_Window : this.Object;
		if( target != null ) {
			// Only x and y change, so offset (120, -40) with z 5 gives (120, -40, 5).
			target.transform.localPosition = new Vector3( offset.x, offset.y, target.transform.localPosition.z );
		}
	}
}

}

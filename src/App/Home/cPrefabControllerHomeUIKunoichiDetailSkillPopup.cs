/*
 * Popup explaining a kunoichi command or skill. Create loads the prefab onto the layer given. The
 * position setters move the "Window" child, or the root when there is none. SetUpCmd and
 * SetUpSkills look up the entry in ParamManager, fill in its name and flavor, and show the popup.
 * When the lookup returns nothing they leave the popup as it was, and SetInitSelf hides it,
 * empties the text and moves it back to the origin.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {

/// <summary>
/// くノ一詳細でコマンド・スキルを押した時の説明の吹き出し. "UI/Common/UIKunoichiDetailSkillPopup"。
/// SetCmdSkillPopPos / SetSkillsPopPos で位置を決め、SetUpCmd / SetUpSkills で中身を入れて出す。
/// SetInitSelf で閉じて最初の状態に戻す。
/// </summary>
public class cPrefabControllerHomeUIKunoichiDetailSkillPopup : aPrefabController {

	private const string PrefabPath = "UI/Common/UIKunoichiDetailSkillPopup";

	private cMbUIControlIndexer m_Indexer;
	/// <summary>
	/// Optional; when it is missing, SetPos moves the whole prefab instead.
	/// </summary>
	private GameObject m_Window;
	private UILabel m_Name;
	private UILabel m_Flavor;

	public cPrefabControllerHomeUIKunoichiDetailSkillPopup( aSceneController parentScene ) : base( parentScene ) {}

	public IEnumerator Create( eLayer layer ) {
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
		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		if( this.IsInitialize == false ) return;
		if( this.IsPlaying == true ) return;
	}

	/// <summary>
	/// コマンドの説明の位置.
	/// </summary>
	public void SetCmdSkillPopPos( Vector3 pos, eLayer layer ) {
		SetPos( pos );
	}

	/// <summary>
	/// スキルの説明の位置.
	/// </summary>
	public void SetSkillsPopPos( eSkillType type, Vector3 pos, eLayer layer ) {
		SetPos( pos );
	}

	/// <summary>
	/// コマンドの説明を出す.
	/// </summary>
	public void SetUpCmd( cKunoichi kuno, int index ) {
		// The command ID comes from the kunoichi's data, while SetUpSkills takes the skill ID from
		// the kunoichi itself.
		cKunoichiCommandData data = cGameManager.GetInstance().ParamManager.getKunoichiCommandData( kuno.Data.getCommand( index ) );
		// Without data, the text and visibility stay as they were, so an earlier popup may still
		// be showing.
		if( data == null ) return;
		SetText( data.Name, data.Flavor );
		this.Show( 0.0f );
	}

	/// <summary>
	/// スキルの説明を出す.
	/// </summary>
	public void SetUpSkills( cKunoichi kuno, int index ) {
		cKunoichiSkillData data = cGameManager.GetInstance().ParamManager.getKunoichiSkillData( kuno.getSkill( index ) );
		if( data == null ) return;
		SetText( data.Name, data.Flavor );
		this.Show( 0.0f );
	}

	/// <summary>
	/// 閉じて最初の状態に戻す.
	/// </summary>
	public void SetInitSelf() {
		// The popup is hidden first, then the text and position are reset, so the next SetUp
		// starts empty and at the origin.
		this.Hide( 0.0f );
		SetText( string.Empty, string.Empty );
		SetPos( Vector3.zero );
	}

	private void SetPos( Vector3 pos ) {
		GameObject target = ( m_Window != null ) ? m_Window : this.Object;
		if( target != null ) {
			// A local position, so pos is measured from the target's parent.
			target.transform.localPosition = pos;
		}
	}

	private void SetText( string name, string flavor ) {
		if( m_Name != null ) m_Name.text = name;
		if( m_Flavor != null ) m_Flavor.text = flavor;
	}
}

}

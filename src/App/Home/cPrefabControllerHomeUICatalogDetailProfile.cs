/*
 * One profile panel serves both enemies and weapons. Each Create overload runs the shared Load
 * coroutine, which loads the prefab, waits for it and instantiates it on UI_Over, and then fills
 * the labels. Both setters go through SetText, which writes the name and profile labels and skips
 * any label the prefab lacks.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {

/// <summary>
/// 図鑑詳細のプロフィール(武器または敵の名前と説明). "UI/Home/UICatalogDetailProfile"。
/// </summary>
public class cPrefabControllerHomeUICatalogDetailProfile : aPrefabController {

	private const string PrefabPath = "UI/Home/UICatalogDetailProfile";

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Name;
	private UILabel m_Profile;

	public cPrefabControllerHomeUICatalogDetailProfile( aSceneController parentScene ) : base( parentScene ) {}

	public IEnumerator Create( cEnemy enemy ) {
		yield return cGameManager.StartCoroutine( Load() );
		SetEnemy( enemy );
	}

	public IEnumerator Create( cWeapon weapon ) {
		yield return cGameManager.StartCoroutine( Load() );
		SetWeapon( weapon );
	}

	private IEnumerator Load() {
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
		ab.Unload( false );
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Name = m_Indexer.getComponent<UILabel>( "Name" );
		m_Profile = m_Indexer.getComponent<UILabel>( "Profile" );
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
	/// 敵のプロフィール.
	/// </summary>
	public void SetEnemy( cEnemy enemy ) {
		if( enemy == null ) return;
		// Enemies get no profile text here. The profile label is set to empty rather than keeping
		// any text it held before.
		SetText( enemy.Name, string.Empty );
	}

	/// <summary>
	/// 武器のプロフィール.
	/// </summary>
	public void SetWeapon( cWeapon weapon ) {
		// A weapon without Data leaves both labels unchanged, unlike an enemy, which always clears
		// the profile.
		if( weapon == null || weapon.Data == null ) return;
		SetText( weapon.Data.Name, weapon.Data.Flavor );
	}

	private void SetText( string name, string profile ) {
		if( m_Name != null ) m_Name.text = name;
		if( m_Profile != null ) m_Profile.text = profile;
	}
}

}

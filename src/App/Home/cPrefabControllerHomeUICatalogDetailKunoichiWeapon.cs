/*
 * Loads the kunoichi weapon detail prefab, waits until it is loaded and instantiates it on the
 * UI_Over layer. It then fills the name, level and attack labels from the given weapon. SetWeapon
 * relies on the labels that Awake looks up, and it skips any label the prefab lacks.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {

/// <summary>
/// 図鑑詳細のくノ一武器(名前、レベル、攻撃). "UI/Home/UICatalogDetailKunoichiWeapon"。
/// </summary>
public class cPrefabControllerHomeUICatalogDetailKunoichiWeapon : aPrefabController {

	private const string PrefabPath = "UI/Home/UICatalogDetailKunoichiWeapon";

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Name;
	private UILabel m_Level;
	private UILabel m_Atk;

	public cPrefabControllerHomeUICatalogDetailKunoichiWeapon( aSceneController parentScene ) : base( parentScene ) {}

	public IEnumerator Create( cWeapon weapon ) {
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
		ab.Unload( false );
		SetWeapon( weapon );
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Name = m_Indexer.getComponent<UILabel>( "Name" );
		m_Level = m_Indexer.getComponent<UILabel>( "Level" );
		m_Atk = m_Indexer.getComponent<UILabel>( "Atk" );
		this.ShowInit();
	}

	public override void Start() {
		this.InitializeEnd();
	}

	public override void Update() {
		if( this.IsInitialize == false ) return;
		if( this.IsPlaying == true ) return;
	}

	public void SetWeapon( cWeapon weapon ) {
		// A null weapon leaves all labels as they are. When only Data is null, the name is kept,
		// but the level and attack are still written.
		if( weapon == null ) return;
		if( m_Name != null && weapon.Data != null ) m_Name.text = weapon.Data.Name;
		if( m_Level != null ) m_Level.text = weapon.Level.ToString();
		if( m_Atk != null ) m_Atk.text = weapon.Atk.ToString();
	}
}

}

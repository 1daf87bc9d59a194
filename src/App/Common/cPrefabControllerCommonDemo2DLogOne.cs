/*
 * Builds one log row. Create loads the prefab bundle, instantiates it, unloads the bundle and then
 * fills the name and text labels that Awake looked up. Entry later moves the row under the log's
 * grid and hooks it to the scroll view.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// 2D 会話のログ1行(話者と台詞). "UI/Common/Demo2DLogOne"。
/// Create で作り、ログ(cPrefabControllerCommonDemo2DLog.Entry)に渡すと、そのスクロールの並びに入る。
/// </summary>
public class cPrefabControllerCommonDemo2DLogOne : aPrefabController {

	private const string PrefabPath = "UI/Common/Demo2DLogOne";

	private cMbUIControlIndexer m_Indexer;
	private UILabel m_Name;
	private UILabel m_Text;

	public cPrefabControllerCommonDemo2DLogOne( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 生成.
	/// </summary>
	public IEnumerator Create( string name, string text, eLayer layer = eLayer.UI ) {
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, layer );
		ab.Unload( false );
		// The labels are set only after instantiation because Awake looks them up; a label that
		// was not found is skipped.
		if( m_Name != null ) m_Name.text = name;
		if( m_Text != null ) m_Text.text = text;
	}

	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_Name = m_Indexer.getComponent<UILabel>( "Name" );
		m_Text = m_Indexer.getComponent<UILabel>( "Text" );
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
	/// ログの並び(grid)に入り、スクロール(view)で動くようにする. (viewArea はログの表示範囲)。
	/// </summary>
	public void Entry( UIScrollView view, UIGrid grid, Collider viewArea ) {
		if( this.Object == null || grid == null ) {
			return;
		}
		CSTransform.SetParentNoChangeLocalTransform( this.Object, grid.gameObject, true );
		// Scale is forced to one after reparenting, so the row matches the other grid children in
		// size.
		this.Object.transform.localScale = Vector3.one;
		UIDragScrollView drag = this.Object.GetComponent<UIDragScrollView>();
		// Adds a drag component if the prefab lacks one, so dragging on the row scrolls the view.
		if( drag == null ) {
			drag = this.Object.AddComponent<UIDragScrollView>();
		}
		drag.scrollView = view;
		// Reposition lays the grid out again, so the new row takes its place in the order.
		grid.Reposition();
	}
}

}

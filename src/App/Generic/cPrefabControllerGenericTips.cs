using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic {

/// <summary>
/// Tips 表示(読み込み中に出す豆知識).
/// </summary>
public class cPrefabControllerGenericTips : aPrefabController {

	private cMbUIControlIndexer m_Indexer;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public cPrefabControllerGenericTips( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 生成.
	/// </summary>
	public override void Awake() {
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

		this.ShowInit();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Start() {
		this.InitializeEnd();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update() {
		if( this.IsInitialize == false ) {
			return;
		}
		if( this.IsPlaying == true ) {
			return;
		}
	}

	/// <summary>
	/// 表示を初期状態に戻す.
	/// </summary>
	public void ResetAppearance() {
		m_Hide = true;
		this.SetSafeActive( false );
	}
}

}

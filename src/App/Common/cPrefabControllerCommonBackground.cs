/*
 * Wraps the shared background prefab. create loads the asset bundle, instantiates it on the UI
 * layer and then unloads the bundle, after which Awake and Start run the show and initialize
 * steps. The Null instance is built once with no parent scene and marked initialized at once, so
 * its create returns immediately.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {

/// <summary>
/// 共通背景("UI/Common/Background"). create で作り、Show/Hide で出し入れする。
/// Null は背景を出さない場面用の何もしない背景(create しても何も作らず、初期化済み)。
/// </summary>
public class cPrefabControllerCommonBackground : aPrefabController, IBackground {

	private const string PrefabPath = "UI/Common/Background";

	private static cPrefabControllerCommonBackground g_Null = null;

	private bool m_IsNull = false;

	public cPrefabControllerCommonBackground( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 何もしない背景.
	/// </summary>
	public static cPrefabControllerCommonBackground Null {
		get {
			if( g_Null == null ) {
				g_Null = new cPrefabControllerCommonBackground( null );
				g_Null.m_IsNull = true;
				g_Null.InitializeEnd();
			}
			return g_Null;
		}
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public IEnumerator create() {
		// The Null instance has no parent scene, so it must leave here before ParentScene is read.
		if( m_IsNull ) {
			yield break;
		}
		cResourceManager rm = this.ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load( PrefabPath, false );
		while( ab.IsLoading ) {
			yield return null;
		}
		rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
		ab.Unload( false );
	}

	public override void Awake() {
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
	}
}

}

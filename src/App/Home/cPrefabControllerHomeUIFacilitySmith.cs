/*
 * Loads the smith workshop background prefab from its asset bundle and instantiates it on the UI
 * layer. Create yields each frame until the bundle has loaded, then unloads the bundle with false
 * once the prefab is instantiated. Awake and Start run the shared show and initialize steps.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// 鍛冶屋の背景 (工房の画面全体). 各画面はこの上に重なる.
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmith : aPrefabController
	{
		public cPrefabControllerHomeUIFacilitySmith( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmith", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		public override void Awake() {
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}

/*
 * Loads the multiplayer background prefab onto the UI layer and shows it, without reading any
 * input. create loads the asset bundle, instantiates the prefab with this controller and then
 * unloads the bundle.
 */
using UnityEngine;
using System.Collections;

namespace Samurai
{
	namespace App
	{
		namespace Home
		{
			public class cPrefabControllerHomeUIMultiPlayBG:aPrefabController
			{
				public cPrefabControllerHomeUIMultiPlayBG(
					aSceneController	parentScene
				) : base( parentScene )
				{
				}
				public IEnumerator create()
				{
					var resMan = ParentScene.ResourceManager;

					var ab = resMan.Load( "UI/Home/UIMultiPlayBG", false );
					while( ab.IsLoading == true ) yield return null;


					resMan.InstantiatePrefabUI(
										    ab.Object,
										    this,
										    eLayer.UI,
										    string.Empty
					);
					ab.Unload( false );
				}
				public override void Awake ()
				{
					ShowInit();
				}
				public override void Start()
				{
					InitializeEnd();
				}
				public override void Update()
				{
					if( IsInitialize == false )
					{
						return;
					}

					if( IsPlaying == true )
					{
						return;
					}
					
				}
				/// <summary>
				/// Overridden with an empty body, so the base class's OnDestroy does not run for
				/// this controller.
				/// </summary>
				public override void OnDestroy()
				{

				}
			}
		}
	}
}

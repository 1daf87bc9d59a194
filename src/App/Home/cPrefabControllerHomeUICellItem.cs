/*
 * Adds a serial number and a sold flag to the common samurai thumb for home list cells.
 * createCellItemArray fills an array with these cells, all instantiated from one inactive copy of
 * the shared thumb prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Home {
	public class cPrefabControllerHomeUICellItem:cPrefabControllerCommonSamuraiThumb {
		private int m_Serial;
		private bool m_Selled;
		
		public cPrefabControllerHomeUICellItem( aSceneController parentScene ):base( parentScene ){
		}
		
		public int Serial {
			get { return m_Serial; }
			// Also renames the GameObject to the number, so 42 gives "42"; Object must already
			// exist when this is set.
			set { 
				m_Serial = value;
				this.Object.name = value.ToString();
			}
		}
		
		public bool Selled {
			get { return m_Selled; }
			// The setter stores the assigned value.
			set { m_Selled = value; }
		}

		/// <summary>
		/// Only forwards the sort type to the base thumb's SortType.
		/// </summary>
		public void setMode( eSamuraiSort sort_type ) {
			this.SortType = sort_type;
		}

		//-----------------------
		// スタティックメソッド
		//-----------------------
		
		public static IEnumerator createCellItemArray(aSceneController parentScene,iPrefabControllerCommonThumb[] array,eLayer layer = eLayer.UI,float scale_xy=1.0f) {
			// A null or empty array returns before any bundle is loaded.
			if(array == null) {
				yield break;
			}
			
			int arraynum = array.Length;
			
			if(arraynum == 0) {
				yield break;
			}
			
			cResourceManager resourceManager = parentScene.ResourceManager;
			
			cAssetBundle assetBundle = resourceManager.Load( "UI/Common/SamuraiThumb", false );
			while( assetBundle.IsLoading ) {
				yield return null;
			}

			// Each cell is cloned from this single inactive copy instead of the bundle object; the
			// copy is destroyed after the loop.
			GameObject srcObject = (GameObject)GameObject.Instantiate( assetBundle.Object );
			CSTransform.SetSafeActive( srcObject, false );
			yield return null;

			for(int i = 0; i < arraynum; i++) {
				array[ i ] = new cPrefabControllerHomeUICellItem( parentScene );

			resourceManager.InstantiatePrefabUI(
					srcObject,
					array[ i ],
					layer,
					string.Empty
				);
				// The same scale is applied to every cell right after instantiation.
				array[ i ].setThumbScale( scale_xy );
			}

			assetBundle.Unload( false );
			GameObject.Destroy( srcObject );
		}
		
	}
}

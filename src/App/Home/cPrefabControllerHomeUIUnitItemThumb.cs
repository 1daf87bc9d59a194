/*
 * A weapon thumbnail that extends the common item thumbnail. It adds a list serial that also
 * becomes the object name, and a lookup of which samurai has the weapon equipped. The static
 * createItemArray builds a whole array from one bundle load.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home {
	/// <summary>
	/// 装備選択の武器サムネイル: 一覧の番号 (Serial, オブジェクト名にもなる) と, その武器を装備している
	/// サムライのシリアル (OwnerSerial, 誰も装備していなければ 0).
	/// </summary>
	public class cPrefabControllerHomeUIUnitItemThumb : cPrefabControllerCommonItemThumb {
		private int m_Serial;

		public cPrefabControllerHomeUIUnitItemThumb( aSceneController parentScene ) : base( parentScene ) {
		}

		public int Serial {
			get { return m_Serial; }
			set {
				m_Serial = value;
				// The setter renames the object, so it can only be used after the thumbnail has
				// been instantiated.
				this.Object.name = value.ToString();
			}
		}

		/// <summary>この武器を装備しているサムライのシリアル (無ければ 0)</summary>
		public uint OwnerSerial {
			get {
				cWeapon weapon = this.Weapon;
				if( weapon == null ) {
					return 0;
				}
				// Each read scans the player's samurai list and returns the first samurai whose
				// equipped weapon is this same weapon object.
				foreach( cSamurai samurai in cGameManager.GetInstance().ParamManager.Player.SamuraiList ) {
					if( samurai.getWeapon() == weapon ) {
						return samurai.Serial;
					}
				}
				return 0;
			}
		}

		/// <summary>表示モード (並び替えの項目を出す)</summary>
		public void setMode( eWeaponSort sort_type ) {
			this.SortType = sort_type;
		}

		//-----------------------
		// スタティックメソッド
		//-----------------------

		/// <summary>一回のロードで array のサムネイルを全部作る</summary>
		public static IEnumerator createItemArray( aSceneController parentScene, iPrefabControllerCommonThumb[] array, eLayer layer = eLayer.UI, float scale_xy = 1.0f ) {
			// A null or empty array loads nothing.
			if( array == null || array.Length == 0 ) {
				yield break;
			}
			cResourceManager resourceManager = parentScene.ResourceManager;
			cAssetBundle assetBundle = resourceManager.Load( "UI/Common/ItemThumb", false );
			while( assetBundle.IsLoading ) {
				yield return null;
			}
			// The copy is kept inactive so the thumbnails cloned from it start inactive.
			GameObject srcObject = (GameObject)GameObject.Instantiate( assetBundle.Object );
			CSTransform.SetSafeActive( srcObject, false );
			for( int i = 0; i < array.Length; i++ ) {
				array[ i ] = new cPrefabControllerHomeUIUnitItemThumb( parentScene );
				// Each thumbnail is cloned from the inactive copy rather than from the bundle
				// prefab.
				resourceManager.InstantiatePrefabUI( srcObject, array[ i ], layer, string.Empty );
				array[ i ].setThumbScale( scale_xy );
			}
			assetBundle.Unload( false );
			// The copy is destroyed once every clone exists.
			GameObject.Destroy( srcObject );
		}
	}
}

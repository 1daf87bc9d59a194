/*
 * Builds the catalog thumbnail grid. It first creates one kind of thumb prefab for the whole list,
 * chosen by the list type. Then, for each index up to the shorter of the thumb array and the list,
 * it fills the thumb with that entry's content and marks unopened entries unknown. The grid is
 * repositioned once at the end. ReleaseThumbList is the matching teardown and frees each live
 * thumb's atlas one after another.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home.Catalog {
	/// <summary>
	/// 図鑑のサムネイル一覧: 一覧の種類ごとのサムネイル (サムライ, 武器・アイテム, 敵) を作り,
	/// 開いている項目は中身を, 開いていない項目は「？」を出してグリッドに並べる.
	/// </summary>
	public static class cThumbItem {
		private const float ThumbScale = 0.9f;

		/// <summary>list の項目ぶん thumbs を作ってグリッドに並べる</summary>
		public static IEnumerator CreateThumbList( aSceneController parent, UIGrid grid, iPrefabControllerCommonThumb[] thumbs, cCatalogList list ) {
			// The prefab kind chosen here must match the casts in the loop below. Samurai and
			// CharaQuest get samurai thumbs, Enemy gets enemy thumbs, and every other type,
			// weapons included, gets item thumbs.
			switch( list.Type ) {
			case eCatalogType.Samurai:
			case eCatalogType.CharaQuest:
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonSamuraiThumb.createArray( parent, thumbs, eLayer.UI, ThumbScale ) );
				break;
			case eCatalogType.Enemy:
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonEnemyThumb.createArray( parent, thumbs, eLayer.UI, ThumbScale ) );
				break;
			default:
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( parent, thumbs, eLayer.UI, ThumbScale ) );
				break;
			}
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			for( int i = 0; i < thumbs.Length && i < list.CountMaxList; i++ ) {
				iPrefabControllerCommonThumb thumb = thumbs[ i ];
				// Zero-padded index names keep the names in index order when compared as text; for
				// example, 7 becomes 0007.
				thumb.Object.name = i.ToString( "0000" );
				grid.AddChild( thumb.Object.transform );
				bool open = list.IsOpen( i );
				switch( list.Type ) {
				case eCatalogType.Samurai: {
					cSamuraiThumb( thumb ).setSamurai( new cSamurai( list.get<cSamuraiData>( i, true ), 0 ), eSamuraiThumbType.Simple );
					cSamuraiThumb( thumb ).setCatalog( true );
					break;
				}
				case eCatalogType.CharaQuest: {
					cQuestInfomation quest = list.get<cQuestInfomation>( i, true );
					// A character quest shows the samurai named by its TermSamurai, not quest
					// data.
					cSamuraiThumb( thumb ).setSamurai( new cSamurai( pm.getSamuraiData( quest.TermSamurai ), 0 ), eSamuraiThumbType.Simple );
					break;
				}
				case eCatalogType.Weapon:
				case eCatalogType.KunoichiWeapon: {
					cWeaponData data = list.get<cWeaponData>( i, true );
					( (cPrefabControllerCommonItemThumb)thumb ).setWeapon( new cWeapon( data.ID, 0 ), true, eItemThumbType.Simple );
					break;
				}
				case eCatalogType.Enemy: {
					( (cPrefabControllerCommonEnemyThumb)thumb ).setEnemyDetail( new cEnemy( list.get<cEnemyData>( i, true ), 1, 1f ) );
					break;
				}
				default:
					( (cPrefabControllerCommonItemThumb)thumb ).setItem( list.get<cItem>( i, true ), eItemThumbType.Simple );
					break;
				}
				// Content is filled even for unopened entries; setUnknown then covers it with the
				// unknown look.
				thumb.setUnknown( !open );
			}
			grid.Reposition();
		}

		private static cPrefabControllerCommonSamuraiThumb cSamuraiThumb( iPrefabControllerCommonThumb thumb ) {
			return (cPrefabControllerCommonSamuraiThumb)thumb;
		}

		/// <summary>thumbs のアトラスを放す</summary>
		public static IEnumerator ReleaseThumbList( iPrefabControllerCommonThumb[] thumbs ) {
			if( thumbs == null ) {
				yield break;
			}
			foreach( iPrefabControllerCommonThumb thumb in thumbs ) {
				// Thumbs that are null or whose checkState is false have no atlas to free and are
				// skipped.
				if( thumb != null && thumb.checkState() ) {
					yield return cGameManager.StartCoroutine( thumb.releaseAtlas() );
				}
			}
		}
	}
}

using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// セット商品 (アイテムパック) の中身の一行: 中身のサムネイルと名前・個数.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private UILabel m_Name;

		public cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>一回のロードで array の行を全部作る</summary>
		public static IEnumerator createArray( aSceneController parentScene, cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem[] array ) {
			// A null or empty array loads nothing and leaves the array as is.
			if( array == null || array.Length == 0 ) {
				yield break;
			}
			cResourceManager rm = parentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityMedalSetBuyDialogItem", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			// One bundle load serves every row. It is unloaded only after all rows are
			// instantiated.
			for( int i = 0; i < array.Length; ++i ) {
				array[ i ] = new cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem( parentScene );
				rm.InstantiatePrefabUI( ab.Object, array[ i ] );
			}
			ab.Unload( false );
		}

		/// <summary>thumb をこの行に入れ, name を出す</summary>
		public void Create( cPrefabControllerCommonItemThumb thumb, string name ) {
			if( thumb != null ) {
				// The thumb becomes a child controller of this row.
				AddChildPrefabController( thumb );
				GameObject pos = m_Indexer.getGameObject( "Thumbnail" );
				// Falls back to the row root when there is no "Thumbnail" anchor. Position and
				// scale are reset to sit at the anchor.
				thumb.Object.transform.parent = ( pos != null ) ? pos.transform : this.Object.transform;
				thumb.Object.transform.localPosition = Vector3.zero;
				thumb.Object.transform.localScale = Vector3.one;
				thumb.Show( 0.0f );
			}
			if( m_Name != null ) {
				m_Name.text = name;
			}
		}

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Name = m_Indexer.getComponent<UILabel>( "Name" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}

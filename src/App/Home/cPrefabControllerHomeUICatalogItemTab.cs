/*
 * Tab bar for the catalog item lists, with cCatalogUtil.ItemListMax tabs found as Tab0, Tab1… and
 * highlight objects Selected0, Selected1…. Each Update resets TapFilter to -1. The first tab that
 * reports Release then becomes both the tapped and the current tab, and only its highlight is
 * shown.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Home.Catalog;

namespace Samurai.App.Home
{
	/// <summary>
	/// 図鑑のアイテムのタブ (携行品, 素材, 装備品, 侍パーツ, 強化・武器素材): 押されたタブの番号を
	/// TapFilter (無ければ -1) に, 選ばれているタブを CurrentFilter に出す.
	/// </summary>
	public class cPrefabControllerHomeUICatalogItemTab : aPrefabController
	{
		private cMbUIControlButton[] m_Tab = new cMbUIControlButton[ cCatalogUtil.ItemListMax ];
		private GameObject[] m_Selected = new GameObject[ cCatalogUtil.ItemListMax ];
		/// <summary>
		/// Starts at tab 0, so the first highlight is shown from Awake onward.
		/// </summary>
		private int m_Current = 0;
		private int m_Tap = -1;

		public cPrefabControllerHomeUICatalogItemTab( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>このフレームに押されたタブ (無ければ -1)</summary>
		public int TapFilter {
			get { return m_Tap; }
		}

		/// <summary>選ばれているタブ</summary>
		public int CurrentFilter {
			get { return m_Current; }
		}

		private void UpdateSelected() {
			for( int i = 0; i < m_Selected.Length; i++ ) {
				CSTransform.SetSafeActive( m_Selected[ i ], i == m_Current );
			}
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			for( int i = 0; i < m_Tab.Length; i++ ) {
				m_Tab[ i ] = indexer.getUIController<cMbUIControlButton>( "Tab" + i.ToString() );
				m_Selected[ i ] = indexer.getGameObject( "Selected" + i.ToString() );
			}
			UpdateSelected();
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// Cleared before the guard, so TapFilter is -1 in any frame where the bar is hidden,
			// playing or not yet initialized. A tap is reported for one frame only.
			m_Tap = -1;
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			for( int i = 0; i < m_Tab.Length; i++ ) {
				if( m_Tab[ i ] != null && m_Tab[ i ].State == eBtnState.Release ) {
					m_Tap = i;
					m_Current = i;
					UpdateSelected();
					break;
				}
			}
		}
	}
}

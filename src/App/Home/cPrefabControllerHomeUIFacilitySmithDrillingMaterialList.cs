/*
 * Lets the player pick up to ten materials for drilling from a scrolling grid of owned items.
 * CreateItem builds params for every material with a count above zero and creates enough
 * thumbnails for the grid. Update then toggles the tapped item in m_MaterialList and samples the
 * decide button. UpdateShow rewrites the selection count and the order number on each thumbnail,
 * and ClearCellItem drops both the list and the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	/// <summary>
	/// 鍛冶屋の採掘素材選択: 所持する素材アイテムを仮想グリッドで並べ, タップで選ぶ・外す
	/// (SELECT_MAX まで). 決定 (PressDecide) で選んだ素材を GetMaterialList に残す.
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithDrillingMaterialList : aPrefabController
	{
		/// <summary>
		/// Cap on the selection; a tap on an unselected item is ignored once this many are chosen.
		/// </summary>
		private const int SELECT_MAX = 10;
		private const float THUMB_SCALE = 0.9f;

		private cMbUIControlIndexer m_Indexer = null;
		private cMbUIControlButton m_DecideButton = null;
		private bool m_PressDecide = false;
		private cThumbAtlasManager m_ThumbManager = null;
		private cPrefabControllerCommonItemThumb[] m_ThumbList = null;
		/// <summary>
		/// Params in owned-item order; each one holds its own index as SortKey.
		/// </summary>
		private ArrayList m_ThumbListParam = new ArrayList();
		/// <summary>
		/// Selected items in the order they were tapped; that order drives the numbers shown on the
		/// thumbnails.
		/// </summary>
		private List<cItem> m_MaterialList = new List<cItem>();
		private cMbUICommonScrollViewController m_ScrollController = null;
		private cMbUIVirtualGrid m_VGrid = null;

		public cPrefabControllerHomeUIFacilitySmithDrillingMaterialList( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>選んだ素材</summary>
		public List<cItem> GetMaterialList { get { return m_MaterialList; } }

		public bool PressDecide { get { return m_PressDecide; } }

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithDrillingMaterialList", false );
			while( ab.IsLoading ) { yield return null; }
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		/// <summary>所持する素材の一覧を作る</summary>
		public IEnumerator CreateItem()
		{
			// Starts over, which also discards the previous selection.
			ClearCellItem();
			foreach( cItem item in GameManager.ParamManager.Player.ItemList.getCategoryList( eItemCategory.Material ) )
			{
				// Materials with a count of zero or less are left out.
				if( item.Count <= 0 ) continue;
				var param = new cItemThumbGridItemParam( item );
				// SortKey records the position in owned order; e.g. the third material kept gets
				// 2.
				param.SortKey = m_ThumbListParam.Count;
				m_ThumbListParam.Add( param );
			}
			// e.g. 7 materials with a grid max of 20 create 7 thumbnails, while 50 materials
			// create 20.
			int thumbCreateNum = System.Math.Min( m_VGrid.GridItemMax, m_ThumbListParam.Count );
			m_ThumbList = new cPrefabControllerCommonItemThumb[ thumbCreateNum ];
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( ParentScene, m_ThumbList, eLayer.UI, THUMB_SCALE ) );
			for( int i = 0; i < m_ThumbList.Length; ++i )
			{
				AddChildPrefabController( m_ThumbList[i] );
				m_VGrid.AddItem( cMbUICommonItemThumbGridItem.AddComponentToItemThumb( m_ThumbList[i] ) );
			}
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add( m_ThumbList, null );
			m_VGrid.SetParam( m_ThumbListParam );
		}

		/// <summary>一覧と選択を消す</summary>
		public void ClearCellItem()
		{
			if( m_ThumbList != null )
			{
				foreach( var thumb in m_ThumbList )
				{
					if( thumb == null ) continue;
					if( m_ThumbManager != null ) m_ThumbManager.remove( thumb );
					RemoveChildPrefabController( thumb );
					m_VGrid.RemoveItem( thumb.Object );
					thumb.Destroy();
				}
			}
			m_ThumbManager = null;
			m_ThumbList = null;
			m_ThumbListParam.Clear();
			// The selection goes with the list, so GetMaterialList is empty after a clear.
			m_MaterialList.Clear();
			// Guarded because m_VGrid is only set in Awake.
			if( m_VGrid != null ) m_VGrid.Clear();
		}

		/// <summary>所持数の見出し</summary>
		public void SetUp()
		{
			// Shows the no-materials notice only when CreateItem found nothing, so call it after
			// CreateItem.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "ListNothing" ), m_ThumbListParam.Count == 0 );
		}

		/// <summary>選択数と各サムネイルの選択の印</summary>
		public void UpdateShow()
		{
			m_Indexer.searchIndexAndSetupComponent<UILabel>( "SelectCount", ( label ) =>
			{
				label.text = string.Format( Text.Get( "CommonNumerator" ), m_MaterialList.Count );
			} );
			m_Indexer.searchIndexAndSetupComponent<UILabel>( "SelectCountMax", ( label ) =>
			{
				label.text = string.Format( Text.Get( "CommonDenominator" ), SELECT_MAX );
			} );
			// The counts are updated even before a list exists; the thumbnail marks need one.
			if( m_ThumbList == null ) return;
			foreach( var thumb in m_ThumbList )
			{
				cMbUIVirtualGridItem gridItem = thumb.Object.GetComponent<cMbUIVirtualGridItem>();
				// Skips thumbnails that have no grid item or whose index is outside the params.
				if( gridItem == null || gridItem.ParamIndex < 0 || gridItem.ParamIndex >= m_ThumbListParam.Count ) continue;
				cItem item = ( (cItemThumbGridItemParam)m_ThumbListParam[ gridItem.ParamIndex ] ).Item;
				// Passes the 1-based selection order, or 0 when the item is not selected: IndexOf
				// returns -1 for an unselected item, so -1 + 1 gives 0, and the second tapped item
				// gives 2.
				thumb.check( m_MaterialList.IndexOf( item ) + 1 );
			}
		}

		public void RepositionItem()
		{
			// Unlike the weapon list, no sort is applied here and the scroll always returns to the
			// top.
			m_VGrid.Clear();
			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();
			m_ScrollController.ResetScroll( true );
			// Marks are redrawn last, after the grid update.
			UpdateShow();
		}

		public void ResetButtons()
		{
			// Clears both the button state and the flag, so a decide press that was already
			// handled is not read again.
			m_DecideButton.Reset();
			m_PressDecide = false;
		}

		public void StartThumbManager()
		{
			if( m_ThumbManager != null ) cGameManager.StartCoroutine( m_ThumbManager.execute() );
		}

		public IEnumerator FinishThumbManager()
		{
			if( m_ThumbManager != null ) yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
		}

		/// <summary>長押しされた素材 (無ければ null)</summary>
		public cItem HoldItem()
		{
			// The first held thumbnail wins and its hold is reset, so one long press is returned
			// once.
			if( m_ThumbList == null ) return null;
			foreach( var thumb in m_ThumbList )
			{
				if( thumb != null && thumb.Hold )
				{
					thumb.ResetHold();
					return thumb.Item;
				}
			}
			return null;
		}

		/// <summary>
		/// Toggles at most one item per frame. A selected item is removed, and an unselected one is
		/// added only while fewer than SELECT_MAX are chosen; e.g. with 10 chosen, an eleventh tap
		/// changes nothing but still refreshes the display.
		/// </summary>
		private void TapItem()
		{
			if( m_ThumbList == null ) return;
			foreach( var thumb in m_ThumbList )
			{
				if( thumb == null || !thumb.Press ) continue;
				cMbUIVirtualGridItem gridItem = thumb.Object.GetComponent<cMbUIVirtualGridItem>();
				if( gridItem == null ) continue;
				// The thumbnail is mapped through ParamIndex because it may be showing any row of
				// the params.
				cItem item = ( (cItemThumbGridItemParam)m_ThumbListParam[ gridItem.ParamIndex ] ).Item;
				if( m_MaterialList.Contains( item ) )
				{
					m_MaterialList.Remove( item );
				}
				else if( m_MaterialList.Count < SELECT_MAX )
				{
					m_MaterialList.Add( item );
				}
				UpdateShow();
				break;
			}
		}

		public override void Awake()
		{
			m_childHideOff = true;
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_DecideButton = m_Indexer.getUIController<cMbUIControlButton>( "DecideButton" );
			m_ScrollController = m_Indexer.getComponent<cMbUICommonScrollViewController>( "ScrollView" );
			m_VGrid = m_Indexer.getComponent<cMbUIVirtualGrid>( "Grid" );
			ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize || IsPlaying ) return;
			// Taps are handled before the decide button is sampled, so a tap in the same frame is
			// already in the selection.
			TapItem();
			m_PressDecide = m_DecideButton.State == eBtnState.Release;
		}
	}
}

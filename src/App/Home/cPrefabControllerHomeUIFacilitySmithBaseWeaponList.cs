/*
 * Builds and drives the list of base weapons the player can pick at the smith. CreateItem filters
 * the player's weapons into grid params, creates only as many thumbnails as the virtual grid
 * needs, and creates the sort dialog once. RepositionItem then sorts the params and refreshes the
 * grid. Taps are mapped back to weapons by reading m_ThumbListParam at each thumbnail's
 * ParamIndex. OnDestroy releases the sort dialog.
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
	/// 鍛冶屋の素体 (強化・進化する武器) 選択: 所持するサムライ用の武器を仮想グリッドで並べる.
	/// 強化なら全部, 進化なら進化先のある武器を出す. タップした武器を TapItem, 長押しを HoldItem で返す.
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithBaseWeaponList : aPrefabController
	{
		/// <summary>
		/// Scale passed to createArray for every thumbnail in the list.
		/// </summary>
		private const float THUMB_SCALE = 0.9f;

		private cMbUIControlIndexer m_Indexer = null;
		private cMbUIControlButton m_SortButton = null;
		/// <summary>
		/// Set each Update from the sort button's release state; ChangeSort clears it when it opens
		/// the dialog.
		/// </summary>
		private bool m_PressSort = false;
		private cThumbAtlasManager m_ThumbManager = null;
		/// <summary>
		/// Holds at most GridItemMax thumbnails, or fewer when there are fewer weapons; it is null
		/// until CreateItem builds them, which isCreatedListItem checks.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_ThumbList = null;
		/// <summary>
		/// One param per listed weapon, in display order once sorted; a grid item's ParamIndex
		/// points into this list.
		/// </summary>
		private ArrayList m_ThumbListParam = new ArrayList();
		private cWeaponSortManager m_SortManager = null;
		private cPrefabControllerCommonUISortDialog m_SortDialog = null;
		private cMbUICommonScrollViewController m_ScrollController = null;
		private cMbUIVirtualGrid m_VGrid = null;
		private cPlayer m_Player = null;

		public cPrefabControllerHomeUIFacilitySmithBaseWeaponList( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// The sort dialog is created by this controller in CreateItem, so it is destroyed here
		/// along with it.
		/// </summary>
		public override void OnDestroy()
		{
			if( m_SortDialog != null )
			{
				m_SortDialog.Destroy( true );
				m_SortDialog = null;
			}
		}

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithBaseWeaponList", false );
			while( ab.IsLoading ) { yield return null; }
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		/// <summary>一覧ができている</summary>
		public bool isCreatedListItem()
		{
			return m_ThumbList != null;
		}

		/// <summary>phase (強化か進化) の素体の一覧を作る</summary>
		public IEnumerator CreateItem( eHomeSmithPhase phase )
		{
			// Clears thumbnails and params first, so calling CreateItem again for another phase
			// does not append to the previous list.
			ClearCellItem();
			// Both evolution phases list only weapons that have an evolution target; any other
			// phase lists every weapon.
			bool evolution = ( phase == eHomeSmithPhase.EvolutionBaseSelect || phase == eHomeSmithPhase.EvolutionBaseChange );
			// Only weapons whose data character type is No002 are candidates.
			List<cWeapon> list = m_Player.WeaponList.Where( x => x.Data.CharacterType == eCharacterType.No002 ).ToList();
			foreach( cWeapon wp in list )
			{
				if( evolution && wp.Data.ProgressWeapon == eWeapon.None )
				{
					continue;
				}
				m_ThumbListParam.Add( new cWeaponThumbGridItemParam( wp ) );
			}

			// Caps the thumbnail count at the grid's item max; e.g. 40 weapons and a max of 24
			// create 24 thumbnails, while 5 weapons create 5.
			int thumbCreateNum = m_VGrid.GridItemMax;
			if( m_ThumbListParam.Count < thumbCreateNum )
			{
				thumbCreateNum = m_ThumbListParam.Count;
			}
			m_ThumbList = new cPrefabControllerCommonItemThumb[ thumbCreateNum ];
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( ParentScene, m_ThumbList, eLayer.UI, THUMB_SCALE ) );
			for( int i = 0; i < m_ThumbList.Length; ++i )
			{
				var thumb = m_ThumbList[i];
				thumb.setNew( true, true );
				AddChildPrefabController( thumb );
				// Each thumbnail is registered both as a child controller and as a grid item;
				// ClearCellItem undoes both.
				var item = cMbUICommonWeaponThumbGridItem.AddComponentToItemThumb( thumb );
				m_VGrid.AddItem( item );
			}

			// A fresh atlas manager for the new thumbnails; StartThumbManager and
			// FinishThumbManager run it.
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add( m_ThumbList, null );

			// The sort manager and dialog are made on the first CreateItem only, so the chosen
			// sort survives rebuilding the list.
			if( m_SortManager == null )
			{
				m_SortManager = new cWeaponSortManager( true );
				m_SortDialog = new cPrefabControllerCommonUISortDialog( ParentScene );
				yield return cGameManager.StartCoroutine( m_SortDialog.Create( m_SortManager, m_SortManager.SortType, eLayer.UI ) );
				// Waits until the dialog reports it is initialized, so ChangeSort can show it
				// right away.
				while( !m_SortDialog.IsInitialize ) { yield return null; }
			}

			m_VGrid.SetParam( m_ThumbListParam );
			// Shows the empty-list notice when no weapon passed the filter.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "ListNothing" ), m_ThumbListParam.Count == 0 );
		}

		/// <summary>
		/// Undoes CreateItem: each thumbnail leaves the atlas manager, the child list and the grid
		/// before it is destroyed, and then the params are emptied.
		/// </summary>
		private void ClearCellItem()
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
			m_VGrid.Clear();
		}

		/// <summary>並べ直す (resetScroll なら先頭へ)</summary>
		public void RepositionItem( bool resetScroll = false )
		{
			// Sorting happens between Clear and Refresh, so the refreshed grid reads the params in
			// their new order.
			m_VGrid.Clear();
			applySort();
			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();
			// resetScroll jumps back to the top; otherwise the scroll view only updates to the new
			// content.
			if( resetScroll )
			{
				m_ScrollController.ResetScroll( true );
			}
			else
			{
				m_ScrollController.UpdateScroll();
			}
		}

		private void applySort()
		{
			// Does nothing until CreateItem has built both the sort manager and the thumbnails.
			if( m_SortManager == null || m_ThumbList == null ) return;
			m_Indexer.searchIndexAndSetupComponent<UILabel>( "SortText", ( label ) =>
			{
				label.text = m_SortManager.SortText;
			} );
			for( int i = 0; i < m_ThumbList.Length; ++i )
			{
				// Each thumbnail is given the sort type, and the params themselves are reordered
				// below.
				m_ThumbList[i].SortType = m_SortManager.SortType;
			}
			// Sorts the param list in place with a comparer built from the sort manager's current
			// settings.
			m_ThumbListParam.Sort( new cWeaponThumbGridItemParam.cComparer( m_SortManager ) );
		}

		/// <summary>並び替えダイアログ</summary>
		public IEnumerator ChangeSort()
		{
			// Clears the pending sort press before the dialog opens.
			m_SortButton.Reset();
			m_PressSort = false;
			m_SortDialog.UpdateFocus( m_SortManager.SortType );
			m_SortDialog.Show( 0.0f );
			// Waits at least one frame, then polls until the dialog's close is pressed; the loop
			// has no other exit.
			while( true )
			{
				yield return null;
				if( m_SortDialog.ClosePress )
				{
					break;
				}
			}
			// The choice is applied to the sort manager only; the list is reordered when the
			// caller next runs RepositionItem.
			m_SortManager.ChangeSort( m_SortDialog.SortWeaponType );
			m_SortDialog.Hide( 0.0f );
		}

		public bool PressSort
		{
			get { return m_PressSort; }
		}

		/// <summary>タップされた武器 (無ければ null)</summary>
		public cWeapon TapItem()
		{
			// No tap is reported before initialization, during playback, or before the list
			// exists.
			if( m_ThumbList == null || !IsInitialize || IsPlaying ) return null;
			for( int i = 0; i < m_ThumbList.Length; ++i )
			{
				if( m_ThumbList[i] == null || !m_ThumbList[i].Press ) continue;
				cMbUIVirtualGridItem gridItem = m_ThumbList[i].Object.GetComponent<cMbUIVirtualGridItem>();
				if( gridItem == null ) continue;
				// Maps the pressed thumbnail back to its weapon through the grid item's
				// ParamIndex, because there can be fewer thumbnails than params.
				return ( (cWeaponThumbGridItemParam)m_ThumbListParam[ gridItem.ParamIndex ] ).Weapon;
			}
			return null;
		}

		/// <summary>長押しされた武器 (無ければ null)</summary>
		public cWeapon HoldItem()
		{
			// Returns the first held thumbnail's weapon and clears its hold, so each long press is
			// reported once.
			if( m_ThumbList == null ) return null;
			for( int i = 0; i < m_ThumbList.Length; ++i )
			{
				if( m_ThumbList[i] == null ) continue;
				if( m_ThumbList[i].Hold )
				{
					m_ThumbList[i].ResetHold();
					return m_ThumbList[i].Weapon;
				}
			}
			return null;
		}

		public void StartThumbManager()
		{
			if( m_ThumbManager != null )
			{
				cGameManager.StartCoroutine( m_ThumbManager.execute() );
			}
		}

		public IEnumerator FinishThumbManager()
		{
			if( m_ThumbManager != null )
			{
				yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
			}
		}

		public override void Awake()
		{
			m_childHideOff = true;
			m_Player = GameManager.ParamManager.Player;
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_SortButton = m_Indexer.getUIController<cMbUIControlButton>( "SortButton" );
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
			// Recomputed each frame while initialized and not playing; otherwise the last value is
			// kept.
			m_PressSort = m_SortButton.State == eBtnState.Release;
		}
	}
}

/*
 * Drives one cell of a virtual thumbnail grid. The grid calls back into this item when the cell is
 * bound to a new entry, refreshed in place, or emptied, and the item turns those callbacks into
 * request flags. Update then acts on the flags once per frame. It checks the thumbnail
 * controller's state bits and atlas, so a load is requested only when no init or load is pending,
 * and an atlas still held by a cleared cell is released before loading again. SetThumbController
 * must be called before the callbacks fire, because setParam and onClear use the list item root it
 * finds.
 */
using System;
using System.Collections;

using UnityEngine;

using Samurai.App;
using Samurai.App.Home;
using Samurai.UI;

namespace Samurai.App.Common
{
	//==========================================================================
	// aMbUICommonThumbGridItem.
	//--------------------------------------------------------------------------
	
	public abstract class aMbUICommonThumbGridItem : cMbUIVirtualGridItem
	{
		//======================================================================
		// Constructor.
		//----------------------------------------------------------------------
		public aMbUICommonThumbGridItem()
			: base()
		{
			// The base grid's callback slots are filled at construction, so the item responds from
			// the very first bind.
			initialize();
		}
		
		//======================================================================
		// Thumb member.
		//----------------------------------------------------------------------
		protected iPrefabControllerCommonThumb m_ThumbController;
		
		//======================================================================
		// Grid item member.
		//----------------------------------------------------------------------
		protected object m_GridItemParam;

		
		//======================================================================
		// Event controller member.
		//----------------------------------------------------------------------
		protected cMbUIListItemRoot m_ListItemRoot;
		
		//======================================================================
		// Request state.
		//----------------------------------------------------------------------
		private bool m_RqThumbUpdate;
		
		/// <summary>
		/// Set by onClear and consumed by the next Update that finds the controller outside
		/// thumb_ini; in that frame it takes priority over a plain update request.
		/// </summary>
		private bool m_RqThumbClear;
		
		//======================================================================
		// method.
		//----------------------------------------------------------------------
		public abstract void applyListItemParam();
		
		//======================================================================
		// MonoBehaviour method.
		//----------------------------------------------------------------------
		public void SetThumbController( iPrefabControllerCommonThumb thumb ){
			m_ThumbController = thumb;
			// リストの保存してあるのでリスト入れておく.
			if( thumb != null ){
				// The root component is disabled, yet this class still uses it to toggle the list
				// item object and to supply its scroll control widget as this item's Widget.
				m_ListItemRoot = thumb.Object.GetComponent< cMbUIListItemRoot >();
				if( m_ListItemRoot != null ){
					m_ListItemRoot.enabled = false;
					Widget = m_ListItemRoot.GetScrollControlWidget();
				}
			}
		}
		
		public void Awake(){
		}
		
		/// <summary>
		/// A changed parameter reference always forces the deferred path, so thumbUpdate false
		/// applies the parameter at once only when the same object is rebound. Example: onRefresh
		/// with the same entry object at that index reapplies immediately; a different object at
		/// that index sets m_RqThumbUpdate, and Update reloads the thumbnail.
		/// </summary>
		public void setParam( object GridItemParam, bool thumbUpdate ){
			// Any bind undoes a previous park, so the next onClear moves the item off again.
			m_hidePosition = false;
			
			if( m_GridItemParam != GridItemParam ){
				thumbUpdate = true;
			}
			
			if( thumbUpdate ){
				m_GridItemParam = GridItemParam;
				m_RqThumbUpdate = true;
			}else{
				// Immediate path: the current thumbnail is kept and only the list item fields are
				// reapplied.
				CSTransform.SetSafeActive( m_ListItemRoot.GetListItemObject(), true );
				applyListItemParam();
			}
		}
		
		private bool m_hidePosition = false;
		/// <summary>
		/// Parks the item at local x = -3000, keeping its z. The flag makes repeated clears skip
		/// the move until setParam resets it.
		/// </summary>
		private void setHidePosition(){
			if( !m_hidePosition ){
				
				var pos = transform;
				pos.localPosition = new Vector3(
					- 3000
					, 0
					, pos.localPosition.z
				);
				
				m_hidePosition = true;
			}
		}
		
		//======================================================================
		// Event method.
		//----------------------------------------------------------------------
		private void onChangeParam( ArrayList array, int index ){
			// Any index outside 0..Count-1, such as -1 or Count, empties the cell instead of
			// binding it.
			if( 0 <= index && index < array.Count ) {
				// 新規にサムネイルを作らないといけない.
				setParam( array[index] as object, true );
			} else {
				onClear();
			}
		}
		
		/// <summary>
		/// Cancels any pending update and hands teardown to Update through the clear flag. The
		/// figure is hidden and button input disabled immediately rather than waiting for that
		/// frame.
		/// </summary>
		private void onClear(){
			setHidePosition();
			if( m_ThumbController != null ){
				m_ThumbController.hideFigure();
				m_ThumbController.setButtonMode( eBtnInputMode.Disable );
				m_RqThumbClear 	= true;
				m_RqThumbUpdate	= false;
			}
			
			CSTransform.SetSafeActive( m_ListItemRoot.GetListItemObject(), false );
		}

		/// <summary>
		/// Passes thumbUpdate false, so an unchanged entry is reapplied without reloading its
		/// thumbnail.
		/// </summary>
		private void onRefresh( ArrayList array, int index ){
			if( 0 <= index && index < array.Count ) {
				// 差し変えだけ.
				setParam( array[index] as object, false );
			} else {
				onClear(); 
			}
		}

		
		//======================================================================
		// member method.
		//----------------------------------------------------------------------
		private void initialize()
		{
			OnChangeParam	= onChangeParam;
			OnClear			= onClear;
			OnRefresh		= onRefresh;
		}
		
		//======================================================================
		// MonoBehaviour method.
		//----------------------------------------------------------------------
		private void Update()
		{
			iPrefabControllerCommonThumb controller = m_ThumbController;
			
			if( controller == null ){
				return;
			}
			
			bool isAtlas	= controller.Atlas != null;
			bool isInit		= controller.checkState( iPrefabControllerCommonThumb.eTState.thumb_ini );
			bool isDone		= controller.checkState( iPrefabControllerCommonThumb.eTState.thumb_init_done );
			bool isWait		= controller.checkState( iPrefabControllerCommonThumb.eTState.thumb_ini_req|iPrefabControllerCommonThumb.eTState.thumb_load_req );
			
			// While the controller is initialising, both request flags are left untouched for a
			// later frame.
			if( isInit ){
				return;
			}
			
			//-------------------------------------
			// 消去要求.
			//.....................................
			if( m_RqThumbClear ){
				
				//-------------------------------------
				// Thumbを問い合わせた.
				//.....................................
				if( isDone ){
					// Clears the done bit so that the next init and load cycle is tracked from
					// scratch.
					controller.offState( iPrefabControllerCommonThumb.eTState.thumb_init_done );
				}
				// リソースがあれば破棄する.
				if( isAtlas ){
					// With an atlas still held, only the release is requested this frame.
					// m_RqThumbUpdate survives, so the else branch below starts the load on a
					// later frame once no request is pending.
					controller.requestForceRelease();
				}else{
					// 新規にサムネイルを作らないといけない、
					// ならば、パラメータを確定してテクスチャをロード。
					if( m_RqThumbUpdate ){
						CSTransform.SetSafeActive( m_ListItemRoot.GetListItemObject(), true );
						applyListItemParam();
						// The flag stays set when requestLoad returns false, so the load is
						// retried next frame.
						if( controller.requestLoad() ){
							m_RqThumbUpdate = false;
						}
					}
				}
				
				// The clear request is consumed whichever branch ran above.
				m_RqThumbClear = false;
				
			//-------------------------------------
			// 新規.
			//.....................................
			}else{
				// Waits while checkState reports the thumb_ini_req or thumb_load_req bits on the
				// controller.
				if( m_RqThumbUpdate && !isWait ){
					CSTransform.SetSafeActive( m_ListItemRoot.GetListItemObject(), true );
					applyListItemParam();
					
					// When an atlas is already present, the request is logged and dropped rather
					// than loading a second one over it.
					if( isAtlas ){
						Debug.Log( "err." );
						m_RqThumbUpdate = false;
					}else{
						if( controller.requestLoad() ){
							m_RqThumbUpdate = false;
						}
					}
				}
			}
		}
	}
	
} // namespace Samurai.App.Common.

/*
 * Displays one present entry in a virtual grid. The grid calls OnChangeParam, OnRefresh or OnClear
 * with an index into its data list; these either fill in the title, comment, date and received
 * filter or hide the item. Thumbnails are handled in two steps: those calls only set request
 * flags, and Update later turns the flags into release or load calls on the thumbnail controller,
 * depending on its state. SetThumbController must be called before any thumbnail appears, because
 * without a controller the flags are never acted on.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cMbHomeUIGiftItem : aMb
	{
		// Enums
		// c.f.
		public class cParam{
			public bool Selectable;
		}

		// Fields.
		// Custom Inspector
		[SerializeField] private GameObject m_ThumbParent;
		[SerializeField] private cMbUIVirtualGridItem m_GridItem;
		[SerializeField] private cMbUIControlButton m_Button;
		[SerializeField] private GameObject m_LoadingFilter;
		[SerializeField] private GameObject m_ReceivedFilter;
		[SerializeField] private UILabel m_Title;
		[SerializeField] private UILabel m_MainText;
		[SerializeField] private UILabel m_Day;
		[SerializeField] private UILabel m_Time;

		// c.f.
		private cPrefabControllerCommonItemThumb m_ThumbController;
		private cPresentItem m_Present;
		private bool m_RqThumbUpdate;
		private bool m_RqThumbClear;

		// Property.
		public cMbUIControlButton Button{
			get{ return m_Button; }
		}

		public cMbUIVirtualGridItem GridItem{
			get{ return m_GridItem; }
		}
		public int ParamIndex{
			get{ return m_GridItem.ParamIndex; }
		}

		// Unity methods
		public override void Awake()
		{
			initialize();
		}

		// Methods

		public void SetThumbController( cPrefabControllerCommonItemThumb item ){
			m_ThumbController = item;
			// The thumbnail is reparented under m_ThumbParent and reset to zero position and unit
			// scale so it fits the slot. It stays hidden until it is loaded.
			CSTransform.SetParent(m_ThumbController.Object, m_ThumbParent, true);
			m_ThumbController.Object.transform.localPosition = Vector3.zero;
			m_ThumbController.Object.transform.localScale = Vector3.one;
			m_ThumbController.Hide();
		}

		public void SetParam(cPresentItem gift)
		{
			m_Present = gift;
			string title = Utility.getItemNameWithCounterSuffix( gift.Category, gift.Name, gift.ID, gift.Count );
			setText( title, gift.Comment );
			setTime( gift.Time );
			CSTransform.SetSafeActive( m_ReceivedFilter, gift.Got );
			// This only marks that a thumbnail load is needed; Update performs the load.
			m_RqThumbUpdate = true;
		}

		public void OnChangeParam( ArrayList array, int index ){
			// An index outside 0..Count-1 means the grid slot has no data, so the item is cleared
			// and hidden.
			if( 0 <= index && index < array.Count ){
				cPresentItem param = (cPresentItem)array[index];
				CSTransform.SetSafeActive( gameObject, true );
				SetParam( param );
			}
			else{
				OnClear();
			}
		}

		public void OnClear(){
			// Without a thumbnail controller no clear request is recorded, and the item is only
			// hidden.
			if( m_ThumbController != null ){
				m_ThumbController.hideFigure();
				m_RqThumbClear = true;
				m_RqThumbUpdate = false;
			}
			CSTransform.SetSafeActive( gameObject, false );
		}

		public void OnRefresh( ArrayList array, int index ){
			if( 0 <= index && index < array.Count ){
				cPresentItem param = (cPresentItem)array[index];
				SetParam( param );
			}
			else{
				OnClear();
			}
		}

		// Private methods

		private void initialize(){
			// Items.
			m_GridItem.OnChangeParam = OnChangeParam;
			m_GridItem.OnClear = OnClear;
			m_GridItem.OnRefresh = OnRefresh;
		}

		public void Update(  ){
			if( m_ThumbController != null ){
				bool hasAtlas = m_ThumbController.Atlas != null;
				bool loading = m_ThumbController.checkState(cPrefabControllerCommonItemThumb.eState.LoadAtlasState);
				bool loaded = m_ThumbController.checkState(cPrefabControllerCommonItemThumb.eState.LoadedState);
				bool working = m_ThumbController.checkState(cPrefabControllerCommonItemThumb.eState.PauseState|cPrefabControllerCommonItemThumb.eState.ReleaseWaitState);
				if( false == loading ){	// コルーチン再開待ちの場合が考えられるので排除。
					// A clear request takes priority. It drops the loaded state, then either
					// releases an atlas the controller still holds or, if no atlas is held and an
					// update is pending, starts a load. After a release, the pending update flag
					// survives and is handled in a later frame by the branch below.
					if( m_RqThumbClear ){
						if( loaded ){
							m_ThumbController.offState(cPrefabControllerCommonItemThumb.eState.LoadedState);
						}
						if( hasAtlas ){
							m_ThumbController.requestForceRelease();
						}
						else if( m_RqThumbUpdate ){
							m_ThumbController.setItem( m_Present, eItemThumbType.Simple );
							if( m_ThumbController.requestLoad(true) ){
								m_RqThumbUpdate = false;
							}
						}
						m_RqThumbClear = false;
					}
					else if( m_RqThumbUpdate && false == working ){
						if( hasAtlas ){
							Debug.Log( "err.");
						}
						m_ThumbController.setItem( m_Present, eItemThumbType.Simple );
						m_ThumbController.requestLoad(false);
						// The update flag is cleared only when this call returns true, so a
						// refused request is retried in the next frame.
						if( m_ThumbController.requestLoad(true) ){
							m_RqThumbUpdate = false;
						}
					}
				}
			}
		}

		public void setText( string title,  string reward ){
			m_Title.text = title;
			m_MainText.text = reward;
		}

		public void setTime( cTime t ){
			// The two localized format strings take month and day, and hour and minute,
			// respectively.
			m_Day.text = string.Format( Text.Get( "HomeGiftDay" ), t.Month, t.Day );
			m_Time.text = string.Format( Text.Get( "HomeGiftTime" ), t.Hour, t.Minute );
		}
	}
}

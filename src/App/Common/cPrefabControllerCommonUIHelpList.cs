/*
 * Runs the help menu list. Rows are added with AddItem. Execute shows the enabled rows and waits
 * until one is pressed or the shared header ends the loop, then hides everything. ID holds the
 * chosen row's ID, or -1 when the header stopped the loop, which Cancel reports. The scroll bar
 * position is saved on exit and restored on the next Execute, so reopening the list returns to the
 * same place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Common{
    /// <summary>
    /// ヘルプリスト.
    /// </summary>
    public class cPrefabControllerCommonUIHelpList : aPrefabController {
		
    	private UIScrollView	m_ScrollView;
    	private UIGrid			m_Grid;
		private UIScrollBar		m_ScrollBar;
    	private int				m_ID;
    	private float			m_ScrollValue;
    	
    	/// <summary>
    	/// Holds cPrefabControllerCommonUIHelpItem objects, which this list destroys in OnDestroy.
    	/// </summary>
    	ArrayList m_ItemList;
    	
		public cPrefabControllerCommonUIHelpList(aSceneController parentScene) : base(parentScene) { 
			m_ItemList = new ArrayList();
			m_ScrollValue = 0.0f;
		}
		
		public int ID {
			get { return m_ID; }
		}
		
		public bool Cancel {
			get { return m_ID < 0; }
		}

		public int Count {
			get { return m_ItemList.Count; }
		}
		
    	/// <summary>
    	/// 使用します.
    	/// </summary>
    	public IEnumerator Execute(cPrefabControllerCommonUIHelp CommonMenu) {
    		while ( !IsInitialize ) {
	    		yield return null;
	    	}
	    	m_ID = -1;

	    	foreach( cPrefabControllerCommonUIHelpItem item in m_ItemList ) {
	    		if( item.Enable )
		    		item.Show(0.0f);
    		}
    		Show(0.0f);
    		yield return null;
			// Restored one frame after Show from the value saved at the end of the last Execute,
			// which is 0 the first time.
			m_ScrollBar.value = m_ScrollValue;
    		while( m_ID < 0 ) {
    			yield return null;
    			// Reset on each pass so a stale ID never ends the loop; a row whose ID is negative
    			// cannot end it either.
    			m_ID = -1;
    			
				if( !CommonMenu.Execute() ) {
					break;
				}
				
				// Rows are ignored while the generic menu is open, and only the first pressed row
				// in list order counts.
				if ( !GenericUI.IsGenericMenuShow ) {
		    		foreach( cPrefabControllerCommonUIHelpItem item in m_ItemList ) {
		    			if( item.Press ) {
		    				m_ID = item.ID;
		    				break;
		    			}
		    		}
		    	}
    		}
    		
    		m_ScrollValue = m_ScrollBar.value;
			Hide(0.0f);
			
    		while( IsPlaying ) {
    			yield return null;
    		}
			foreach( cPrefabControllerCommonUIHelpItem item in m_ItemList ) {
				if( item.Enable )
					item.Hide(0.0f);
			}
    	}

    	/// <summary>
    	/// 初期化します.
    	/// </summary>
    	public override void Awake() {
    		
    		cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

    		m_ScrollView = indexer.getGameObject("Panel_ScrollView").GetComponent<UIScrollView>();
    		m_ScrollBar = indexer.getGameObject("scroll_bar").GetComponent<UIScrollBar>();
    		m_Grid = indexer.getGameObject("Grid").GetComponent<UIGrid>();
    		
    		ShowInit();
    	}

    	/// <summary>
    	/// 初期化します.
    	/// </summary>
    	public override void Start() {
    		InitializeEnd();
    	}

    	/// <summary>
    	/// 更新.
    	/// </summary>
    	public override void Update() {
    		if( !IsInitialize ) {
    			return;
    		}
    		if( IsPlaying ) {
    			return;
    		}
    	}
    	
    	public void AddItem(cPrefabControllerCommonUIHelpItem item) {
    		item.Entry(m_ScrollView,m_Grid);
    		m_ItemList.Add(item);
    	}
    	
    	public cPrefabControllerCommonUIHelpItem GetItem(int index) {
    		// An index out of range returns null instead of throwing.
    		if( index >= 0 && index < m_ItemList.Count ) {
    			return m_ItemList[index] as cPrefabControllerCommonUIHelpItem;
    		}
    		return null;
    	}
    	
    	public void Reset(bool scrollReset = false) {
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			m_ScrollView.InitScrollBounds(false,true);
			// The bar is zeroed here, but the saved position survives unless scrollReset is true,
			// so the next Execute still restores it.
			m_ScrollBar.value = 0.0f;
			if( scrollReset ) {
				m_ScrollValue = 0.0f;
				m_ScrollBar.value = 0.0f;
			}
    	}
    	
		public override void OnDestroy() {
			foreach( cPrefabControllerCommonUIHelpItem item in m_ItemList ) {
				// Each row is torn down through the base controller's Destroy(true), and null
				// entries are skipped.
				if( item != null ) 
					item.Destroy(true);
			}
			m_ItemList.Clear();
		}
    }
}

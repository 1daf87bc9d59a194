/*
 * Controls one row of the help list: a button and a label, plus an ID and an Enable flag that the
 * list reads. Update stores in Press whether the button was released, and the list polls Press to
 * learn which ID was chosen.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common{
    /// <summary>
    /// ヘルプリストの項目.
    /// </summary>
    public class cPrefabControllerCommonUIHelpItem : aPrefabController {
		private cMbUIControlButton	m_Button;
		private UILabel				m_Label;
		private	bool				m_Press;
		private int					m_ID;
		private bool				m_Enable;
		
		public cPrefabControllerCommonUIHelpItem(aSceneController parentScene) : base(parentScene) {
			// Rows start enabled; the list shows and hides only enabled rows.
			m_Enable = true;
		}
		
		public bool Press {
			get { return m_Press; }
		}

		public bool Enable {
			get { return m_Enable; }
			set { m_Enable = value; }
		}

		public int ID {
			get { return m_ID; }
			set { m_ID = value; }
		}
		
		public void SetLabel(string text) {
			m_Label.text = text;
		}

    	/// <summary>
    	/// 初期化します.
    	/// </summary>
    	public override void Awake() {
    		cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
    		m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
    		m_Label = indexer.getGameObject("Label").GetComponent<UILabel>();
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
			m_Press = m_Button.State == eBtnState.Release;
    	}
    	
    	public void Entry(UIScrollView view,UIGrid grid) {
    		grid.AddChild(Object.transform);
    		// Hands the button's drags to the scroll view so that dragging a row scrolls the list;
    		// this needs a UIDragScrollView on the button.
    		m_Button.gameObject.GetComponent<UIDragScrollView>().scrollView = view;
    	}
    }
}

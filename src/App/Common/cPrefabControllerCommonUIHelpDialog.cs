/*
 * Shows a scrolling help dialog whose content is downloaded as text and built into labels and
 * images at run time. create loads and instantiates the dialog prefab. Execute waits for
 * initialization, downloads the text, parses it into m_Item, clones the text or image template for
 * each entry and stacks the clones down the scroll view before showing the dialog. It keeps
 * running until the shared header's Execute returns false or the back or background button is
 * released, then hides the dialog and destroys the clones. m_DownLoading is true while a text or
 * image request is in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Common{
    /// <summary>
    /// ヘルプダイアログ.
    /// </summary>
    public class cPrefabControllerCommonUIHelpDialog : aPrefabController {
		
    	/// <summary>
    	/// One parsed help entry. Image chooses the image template, Text holds either the label
    	/// text or the image name to download, and Object is the clone made for it. Fields are
    	/// written through m_Item[i], so the array element itself changes.
    	/// </summary>
    	protected struct sItem {
    		
    		public GameObject	Object;
    		public cMbUIControlButton	Button;
    		public bool			Image;
    		public string		Text;
    		public NGUIText.Alignment Align;
    		public int 			Size;
    	}
    	
		private bool			m_DownLoading;
    	
    	private UILabel			m_TitleLabel;
		private UIScrollView	m_ScrollView;
    	private GameObject		m_ItemText;
    	private GameObject		m_ItemImage;

    	private cMbUIControlButton 	m_BgBtn;
    	private cMbUIControlButton 	m_BackBtn;
		
		private sItem[]			m_Item;
		private bool			m_Break;

		public cPrefabControllerCommonUIHelpDialog(aSceneController parentScene) : base(parentScene) { }

	    /// <summary>
	    /// ダウンロード中か.
	    /// </summary>
	    public bool IsDownLoading {
	    	get { return m_DownLoading; }
	    }

        /// <summary>
        /// このプレハブを生成する
        /// </summary>
        public IEnumerator create() {
            cResourceManager rm = ParentScene.ResourceManager;
            // Waits for the bundle to finish loading, then instantiates its object as a UI prefab
            // bound to this controller.
            cAssetBundle ab = rm.Load("UI/Common/UIHelpDialog", false);
            while (ab.IsLoading) yield return null;

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
        }
    	
    	public IEnumerator Execute(cPrefabControllerCommonUIHelp CommonMenu,string urlname) {
    		while ( !IsInitialize ) {
	    		yield return null;
	    	}

    		yield return cGameManager.StartCoroutine(downLoadWebText(urlname));
    		// If the text download failed, m_Item may still be null here and instantiateItem builds
    		// no items.
    		yield return cGameManager.StartCoroutine(instantiateItem(true));
    		Show(0.0f);
    		m_ScrollView.ResetPosition();
    		m_ScrollView.InitScrollBounds(false,true);
    		
    		// Waits for the show to finish before any button is read.
    		while( IsPlaying ) {
    			yield return null;
    		}
    		// The yield comes first, so a frame passes before each check.
    		while( true ) {
    			yield return null;
    			if( !CommonMenu.Execute() ) {
					break;
				}
    			if( m_BackBtn.State == eBtnState.Release || m_BgBtn.State == eBtnState.Release ) {
					break;
				}
			}
			Hide(0.0f);
			
    		while( IsPlaying ) {
    			yield return null;
    		}
    		// Clones are destroyed only after the hide has finished playing.
    		releaseItem();
    	}

    	public void SetTitle(string text) {
    		m_TitleLabel.text = text;
    	}
    	
    	private void setText(string text) {

			string[] sep = { "&&" };
			// The text is a flat list split on && and read four fields per entry: kind, font size,
			// alignment and text. Length / 4 drops any leftover fields. For example,
			// Text&&24&&Left&&Hello&&Image&&0&&x&&a.png gives 8 fields and 2 entries: a
			// left-aligned size 24 label and an image named a.png.
			string[] data = text.Split(sep, System.StringSplitOptions.None);
			int itemMax = data.Length / 4;

			m_Item = new sItem[itemMax];
			int i = 0;
			for(int ii = 0; ii < m_Item.Length; ii++ ) {
				// Any kind other than Image is a text entry, and image entries ignore the size and
				// alignment fields.
				if( data[i] == "Image" ) {
					m_Item[ii].Image = true;
				}
				else {
					// int.Parse throws on a size that is not an integer.
					m_Item[ii].Size = int.Parse(data[i+1]);
					if( data[i+2] == "Center" ) {
						m_Item[ii].Align = NGUIText.Alignment.Center;
					}
					else if( data[i+2] == "Left" ) {
						m_Item[ii].Align = NGUIText.Alignment.Left;
					}
					else {
						// Any alignment other than Center or Left becomes Right.
						m_Item[ii].Align = NGUIText.Alignment.Right;
					}
				}
				m_Item[ii].Text = data[i+3];
				i+=4;
			}
    	}
    	
    	
    	private IEnumerator instantiateItem(bool enable) {
    		
			// The templates are activated so that their clones start active, and they are
			// deactivated again at the end.
			CSTransform.SetSafeActive(m_ItemImage,true);
			CSTransform.SetSafeActive(m_ItemText,true);
    		
			UIPanel p = m_ScrollView.gameObject.GetComponent<UIPanel>();
			// y starts at half the panel height minus 4 and moves down for each entry.
			float y = (p.height / 2) - 4;
			Transform parent = m_ScrollView.gameObject.transform;
			
			for(int i = 0; m_Item != null && i < m_Item.Length; i++ ) {
				float height;
				if( m_Item[i].Image ) {
					m_Item[i].Object = UnityEngine.Object.Instantiate(m_ItemImage) as GameObject;
					UI2DSprite sprite = m_Item[i].Object.GetComponent<UI2DSprite>();
		    		// Images are downloaded one after another. The height is read after the
		    		// download, so a failed download keeps the template's size.
		    		yield return cGameManager.StartCoroutine(downLoadWebImage(sprite,m_Item[i].Text));
					height = sprite.height * 0.5f;
				}
				else {
					m_Item[i].Object = UnityEngine.Object.Instantiate(m_ItemText) as GameObject;
					UILabel label = m_Item[i].Object.GetComponent<UILabel>();
					label.alignment = m_Item[i].Align;
					label.fontSize = m_Item[i].Size;
					label.SetStandardizationTextJP(m_Item[i].Text);
					height = label.height * 0.5f;
				}
				m_Item[i].Object.transform.parent = parent;
				// Each clone is centred on its half height, and a 10 unit gap follows it. For
				// example, y = 196 with a label 40 high places the label at 176 and leaves y at
				// 146.
				y -= height;
				m_Item[i].Object.transform.localPosition = new Vector3(0.0f,y,0.0f);
				m_Item[i].Object.transform.localScale = Vector3.one;
				y -= height + 10;
			}
			
			CSTransform.SetSafeActive(m_ItemImage,false);
			CSTransform.SetSafeActive(m_ItemText,false);
    	}
    	
    	/// <summary>
    	/// 初期化します.
    	/// </summary>
    	public override void Awake() {
    		
    		cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

    		m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
    		m_ItemImage = indexer.getGameObject("ItemImage");
    		m_ItemText = indexer.getGameObject("ItemText");
    		m_TitleLabel = indexer.getGameObject("Label_Title").GetComponent<UILabel>();
    		m_BgBtn = indexer.getGameObject("BgBtn").GetComponent<cMbUIControlButton>();
    		m_BackBtn = indexer.getGameObject("BackBtn").GetComponent<cMbUIControlButton>();
    		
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
    	
    	private void releaseItem() {
    		// A null m_Item makes this do nothing, so the second call, from OnDestroy after
    		// Execute, has no effect.
    		if( m_Item != null ) {
    			for(int i = 0; i < m_Item.Length; i++ ) {
    				if( m_Item[i].Object != null ) {
    					UnityEngine.Object.Destroy(m_Item[i].Object);
    					m_Item[i].Object = null;
    				}
    			}
    			m_Item = null;
    		}
    	}
    	
	    /// <summary>
	    /// Webから取得したイメージを表示する.
	    /// </summary>
	    private IEnumerator downLoadWebImage(UI2DSprite sprite,string name) {
	    	
			m_DownLoading = true;
	
		    // Webからイメージをロード.
		    cWebImage webimg = ParentScene.ResourceManager.LoadWebImage(name);
		    
		    while (webimg.IsLoading) {
		        yield return null;
		    }
		    
		    // On failure the sprite keeps what it had; the request is released either way.
		    if( webimg.Success ) {
		        sprite.sprite2D = webimg.sprite;
		        sprite.MakePixelPerfect();
		    }
		    webimg.Release();
		    m_DownLoading = false;
	    }
    	
	    /// <summary>
	    /// Webから取得したテキストを表示する.
	    /// </summary>
	    private IEnumerator downLoadWebText(string urlname) {
			m_DownLoading = true;
	    
		    // Webからテキストをロード.
		    cWebText webtxt = ParentScene.ResourceManager.LoadWebText(urlname);
		    
		    while (webtxt.IsLoading) {
		        yield return null;
		    }
		    
		    // On failure m_Item is left as it was and no entries are parsed.
		    if( webtxt.Success ) {
		        // テキストを取得完了.
		        setText(webtxt.text);
		    }
		    webtxt.Release();
		    m_DownLoading = false;
	    }

		public override void OnDestroy() {
			releaseItem();
		}
    }
}

/*
 * Provides the common controller for an item icon. It finds its child sprites, labels and button
 * by name, shows an item's thumbnail from that item's atlas, and reports button presses. Awake
 * finds the children, hides the optional overlays and turns off button mode. Update publishes a
 * one-frame press flag and performs a one-time automatic Show. loadThumbAtlas and
 * releaseThumbAtlas pair an atlas reference with the item held in m_itemData, so the item that is
 * shown is also the one whose atlas will be released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai;

namespace Samurai.App.Common
{
	/// <summary>
	/// 全てのアイテムのUI表現の元になるクラス
	/// </summary>
	public abstract class aPrefabControllerCommonUIItemIcon : aPrefabController
	{
		/// <summary>
		/// True only on the frame in which the button reported a release; Update clears it at the
		/// start of every frame.
		/// </summary>
		private bool			m_Press;
		/// <summary>
		/// アイテム背景
		/// </summary>
		protected UISprite		m_background;
		/// <summary>
		/// 背景のボタン
		/// </summary>
		protected UIButton		m_backgroundButton;
		protected cMbUIControlButton		m_controlButton;
		protected UISprite		m_dim;
		/// <summary>
		/// クロス画像
		/// </summary>
		protected UISprite		m_cross;
		/// <summary>
		/// サムネイル画像
		/// </summary>
		protected UISprite		m_thumbnail;
		/// <summary>
		/// 錬成OK表記
		/// </summary>
		protected UILabel		m_labelGenerateOK;
		/// <summary>
		/// 装備OK表記
		/// </summary>
		protected UILabel		m_labelEquipOK;
		/// <summary>
		/// 選択中表記
		/// </summary>
		protected UISprite		m_selected;
		private bool			m_AutoShow;
		
		/// <summary>
		/// アイテムデータを表示できる
		/// </summary>
		protected iItemData		m_itemData;
		/// <summary>
		/// Serializes loadThumbAtlas calls so that two loads cannot both change m_itemData and the
		/// thumbnail.
		/// </summary>
		private bool	m_loadNow = false;

		
		public aPrefabControllerCommonUIItemIcon(aSceneController parentScene) : base(parentScene)
		{
		}
		
		/// <summary>
		/// プッシュされたかどうか
		/// </summary>
		public bool Press { get { return m_Press; } }
		/// <summary>
		/// プッシュされたかどうかのリセット
		/// (buttonから取得してリセットしてください)
		/// </summary>
		public void ClearPress()
		{
			m_Press = false;
		}
		
		/// <summary>
		/// サムネイル画像用アトラスをロードして、スプライトをセット
		/// </summary>
		/// <param name='data'>
		/// iItemData
		/// </param>
		protected IEnumerator loadThumbAtlas(iItemData data)
		{
			while (m_loadNow) {
				yield return null;
			}
			m_loadNow = true;
			
			// Showing the same item again changes nothing; a different item first gives up the
			// atlas reference held for the previous one.
			if (m_itemData != null) {
				if (m_itemData == data) {
					m_loadNow = false;
					yield break;
				}
				releaseThumbAtlas();
			}
			if (data != null) {
				// The item's atlas is either loaded now, waiting for the load to finish, or
				// referenced again if it is already loaded; both ways are undone later by
				// releaseThumbAtlas.
				if (data.getThumbAtlas() == null) {
					yield return cGameManager.StartCoroutine(data.loadThumbAtlas(false));
				} else {
					data.AddReferenceThumbAtlas();
				}
				// The thumbnail takes the size of the sprite named "thumbnail" in the item's
				// atlas, truncated to whole pixels.
				Vector2 size = data.getThumbAtlasSize("thumbnail");
				m_thumbnail.atlas = data.getThumbAtlas();
				m_thumbnail.spriteName = "thumbnail";
				m_thumbnail.width = (int)size.x;
				m_thumbnail.height = (int)size.y;
				m_itemData = data;
			}
			// Passing null only releases the previous item's atlas and leaves the thumbnail widget
			// as it was.
			yield return null;
			m_loadNow = false;
		}
		
		/// <summary>
		/// サムネイル画像用アトラスをリリースする
		/// </summary>
		protected void releaseThumbAtlas()
		{
			if (m_itemData != null) {
				m_itemData.releaseThumbAtlas();
				m_itemData = null;
			}
		}

		/// <summary>
		/// 自動で表示するかどうか
		/// </summary>
		public bool AutoShow
		{
		    set
		    {
		        this.m_AutoShow = value;
		    }
		    get
		    {
		        return this.m_AutoShow;
		    }
		}
		
		public int width
		{
			get {
				return m_background.width;
			}
		}
		
		public int height
		{
			get {
				return m_background.height;
			}
		}
		
		/// <summary>
		/// ベース時に、scaleを修正する
		/// </summary>
		/// <param name='baseWidget'>
		/// 基準のウィジェット
		/// </param>
		public void SetScale(UIWidget baseWidget)
		{
			float sx, sy;
			// Scales the icon so its background matches the base widget: for a 200×100 base and a
			// 100×100 background the scale becomes 2 by 1.
			sx = baseWidget.localSize.x / m_background.localSize.x;
			sy = baseWidget.localSize.y / m_background.localSize.y;
			this.Object.transform.localScale = new Vector3(sx, sy);
		}
		
		public void SetButtonMode(bool enable)
		{
			m_controlButton.enabled = enable;
		}
		
		public void SetEnableButton(bool enable)
		{
			m_backgroundButton.isEnabled = enable;
		}

		public override void Awake()
		{
			// The background object supplies the sprite, the custom control button and the
			// UIButton; the other parts are found by their child names.
			m_background = this.SearchComponent<UISprite>("Background");
			m_controlButton = this.SearchComponent<cMbUIControlButton>("Background");
			m_backgroundButton = this.SearchComponent<UIButton>("Background");
			m_cross = this.SearchComponent<UISprite>("Cross");
			m_thumbnail = this.SearchComponent<UISprite>("Thumbnail");
			m_labelGenerateOK = this.SearchComponent<UILabel>("LabelGenerateOK");
			m_labelEquipOK = this.SearchComponent<UILabel>("LabelEquipOK");
			m_dim = this.SearchComponent<UISprite>("Dim");
			m_selected = this.SearchComponent<UISprite>("Selected");
			
			CSTransform.SetSafeActive(m_cross.gameObject, false);
			CSTransform.SetSafeActive(m_labelGenerateOK.gameObject, false);
			CSTransform.SetSafeActive(m_labelEquipOK.gameObject, false);
			CSTransform.SetSafeActive(m_dim.gameObject, false);
			CSTransform.SetSafeActive(m_selected.gameObject, false);
			
			// Button mode starts off, so Press stays false until SetButtonMode(true) is called.
			SetButtonMode(false);
		}
		
		/// <summary>
		/// 選択中表記（パズルとかで使用）
		/// </summary>
		/// <param name='selected'>
		/// はい、いいえ
		/// </param>
		public void SetSelected(bool selected)
		{
			CSTransform.SetSafeActive(m_selected.gameObject, selected);
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			// The press flag is cleared before the early returns, so it is never left set from an
			// earlier frame.
			m_Press = false;
			if (IsInitialize == false) {
				return;
			}
			
			// AutoShow makes the icon show itself once after it is initialized, and the flag is
			// then cleared so this happens only one time.
			if (this.AutoShow == true && this.IsShow == false) {
			    this.Show(0.0f);
			    this.AutoShow = false;
			}
            
			if (this.IsPlaying == true) {
				return;
			}
			
			if (m_controlButton.enabled == true) {
				// A press is reported on the frame in which the control button reaches its Release
				// state.
				if (m_controlButton.State == eBtnState.Release) {
					m_Press = true;
				}
			}
		}
		
		/// <summary>
		/// 引数で色を変えます.
		/// </summary>
		/// <param name='color'>
		/// Color.
		/// </param>
		public void SetColor(Color color)
		{
			if (m_background != null) {
				m_background.color = color;
			}
			if (m_thumbnail != null) {
				m_thumbnail.color = color;
			}
		}
	}
}

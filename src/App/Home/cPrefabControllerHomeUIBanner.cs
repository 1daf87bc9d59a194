/*
 * Builds a scrollable list of campaign banners from ManagementData.CampaignInfomation, with one
 * row per entry in service. The caller starts the image downloads once and polls until all of them
 * finish. Update records the first banner whose button reports Release, and InfomationID and
 * NextScene read from that banner until clear is called. Create must run before
 * StartDownloadBanners, because downloads only cover rows already in m_Items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// ホーム UI : キャンペーンバナー。ManagementData.CampaignInfomation の一件ごとに UIBannerItem を
	/// 並べ、画像はバナー用アドレスから落とす。押されたバナーの InfomationID / NextScene を返す。
	/// </summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIBanner : aPrefabController {
		/// <summary>バナー一枚</summary>
		private class cItem {
			public cCampaignInfomation	Info;
			public GameObject			Object;
			public cMbUIControlButton	Button;
			public UI2DSprite			Sprite;
			/// <summary>
			/// True from the start of Download until its image coroutine ends; WaitDownloadBanners
			/// polls it.
			/// </summary>
			public bool					Downloading;
		}

		private cMbUIControlIndexer		m_Indexer		= null;
		private GameObject				m_Grid			= null;
		private UIScrollView			m_ScrollView	= null;
		private List<cItem>				m_Items			= new List<cItem>();
		private cItem					m_Pressed		= null;
		/// <summary>
		/// Guards StartDownloadBanners so that a second call starts no more downloads.
		/// </summary>
		private bool					m_Downloaded	= false;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIBanner(aSceneController parentScene) : base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>生成: ab (UI/Home) の UIBanner と UIBannerItem から作る</summary>
		public IEnumerator	Create(cAssetBundle ab) {
			cResourceManager rm = ParentScene.ResourceManager;
			rm.InstantiatePrefabUI(ab.GetObjectFromName("UIBanner"), this, eLayer.UI_Over, string.Empty);
			// Waits for the prefab's Awake, which looks up m_Grid and m_ScrollView used below.
			while (!this.AwakeEnd) {
				yield return null;
			}
			UnityEngine.Object itemPrefab = ab.GetObjectFromName("UIBannerItem");
			ArrayList list = ParamManager.ManagementData.CampaignInfomation;
			if (list != null) {
				int idx = 0;
				foreach (cCampaignInfomation info in list) {
					// Entries not in service are skipped and use up no index, so row names run 0,
					// 1, 2… over the shown banners only.
					if (!info.InService) {
						continue;
					}
					cItem item = new cItem();
					item.Info = info;
					item.Object = (GameObject)UnityEngine.Object.Instantiate(itemPrefab);
					item.Object.name = idx.ToString();
					CSTransform.SetParentAndResetTransform(item.Object, m_Grid, true);
					item.Button = item.Object.GetComponent<cMbUIControlButton>();
					cMbUIControlIndexer indexer = item.Object.GetComponent<cMbUIControlIndexer>();
					// Sprite stays null when the row has no indexer.
					item.Sprite = (indexer != null) ? indexer.getComponent<UI2DSprite>("Banner") : null;
					UIDragScrollView drag = item.Object.GetComponent<UIDragScrollView>();
					if (drag != null) {
						// Makes dragging a banner scroll the list as well as press it.
						drag.scrollView = m_ScrollView;
					}
					m_Items.Add(item);
					idx++;
				}
			}
			// Lays out the rows once, after all of them are added.
			UIGrid grid = m_Grid.GetComponent<UIGrid>();
			if (grid != null) {
				grid.Reposition();
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>バナー画像のダウンロードを始める (一度だけ)</summary>
		public void	StartDownloadBanners() {
			if (m_Downloaded) {
				return;
			}
			// Set before the loop, so a later call returns at once even while downloads are still
			// running.
			m_Downloaded = true;
			foreach (cItem item in m_Items) {
				// Each banner downloads in its own coroutine, so they run side by side.
				// WaitDownloadBanners stays true until the last one ends.
				cGameManager.StartCoroutine(Download(item));
			}
		}
		private IEnumerator	Download(cItem item) {
			item.Downloading = true;
			yield return cGameManager.StartCoroutine(cOfficialInfomation.DownLoadWebImage(item.Sprite, item.Info.Banner));
			item.Downloading = false;
		}
		/// <summary>ダウンロード中のバナーがあれば true</summary>
		public bool	WaitDownloadBanners() {
			foreach (cItem item in m_Items) {
				if (item.Downloading) {
					return true;
				}
			}
			return false;
		}
		/// <summary>押されたバナーを忘れる</summary>
		public void	clear() {
			m_Pressed = null;
		}
		public int	BannersCount {
			get { return m_Items.Count; }
		}
		public bool	Press {
			get { return m_Pressed != null; }
		}
		/// <summary>押されたバナーのお知らせ ID (お知らせでなければ -1)</summary>
		public int	InfomationID {
			// Also -1 when no banner has been pressed.
			get { return (m_Pressed != null) ? m_Pressed.Info.InfomationID : -1; }
		}
		/// <summary>押されたバナーのリンク先シーン (無ければ空)</summary>
		public string	NextScene {
			get { return (m_Pressed != null) ? m_Pressed.Info.Scene : string.Empty; }
		}
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid			= m_Indexer.getGameObject("Grid");
			m_ScrollView	= m_Indexer.getComponent<UIScrollView>("ScrollView");
			this.ShowInit();
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>開始時</summary>
		public override void	Start() {
			this.InitializeEnd();
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>継続処理</summary>
		public override void	Update() {
			// Presses are ignored until the banner list is initialized, while an animation plays,
			// and while it is hidden.
			if (!this.IsInitialize || this.IsPlaying || !this.IsShow) {
				return;
			}
			foreach (cItem item in m_Items) {
				// An earlier row wins when several report Release in the same frame. m_Pressed
				// stays set across frames until clear, and a later press overwrites it.
				if (item.Button != null && item.Button.State == eBtnState.Release) {
					m_Pressed = item;
					break;
				}
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>破棄</summary>
		public override void	OnDestroy() {
			foreach (cItem item in m_Items) {
				if (item.Sprite != null) {
					// Drops the references to downloaded sprites before the rows are forgotten.
					item.Sprite.sprite2D = null;
				}
			}
			m_Items.Clear();
		}
	}
}

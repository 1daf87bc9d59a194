/*
 * One banner in a gacha carousel. Create instantiates the banner from an asset bundle supplied by
 * the caller, names its object after the list index, waits for Awake and then downloads the banner
 * image into the sprite, and IsLoading reports true until that finishes. setScrollView puts the
 * banner under a grid and links its drag to the scroll view. Update turns the button's Release
 * state into a ReleaseBtn flag that lasts one frame. The static Total is shared by all instances.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>ガチャ UI : バナー一枚 (カルーセルの一項目)</summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIGachaBannerItem : aPrefabController {
		/// <summary>カルーセルに並ぶバナーの総数 (全項目で共有)</summary>
		public static int	Total	= 0;

		private cMbUIControlIndexer		m_Indexer		= null;
		private cMbUIControlButton		m_Button		= null;
		private UI2DSprite				m_Sprite		= null;
		private bool					m_ReleaseBtn	= false;
		/// <summary>
		/// True from the start of Create until the download ends; a null or empty banner address
		/// skips the download, so it is cleared straight after Awake.
		/// </summary>
		private bool					m_Loading		= false;
		/// <summary>
		/// Only stored here for the caller; nothing in this class reads it.
		/// </summary>
		private cTime					m_EndTime		= null;
		private int						m_Index			= 0;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。</summary>
		public cPrefabControllerHomeUIGachaBannerItem(aSceneController parentScene) : base(parentScene) {
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 生成: ab の UIGachaBannerItem を出し、名前をリストの番号にして (OnCenter が番号で読む)
		/// バナー画像をダウンロードする。
		/// </summary>
		public IEnumerator	Create(string banner, cAssetBundle ab, int idx) {
			m_Index = idx;
			// Set before instantiating so a caller polling IsLoading sees true from the first
			// frame on.
			m_Loading = true;
			ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			this.Object.name = idx.ToString();
			// Create has to wait for AwakeEnd because m_Sprite, which receives the image, is
			// assigned in Awake.
			while (!this.AwakeEnd) {
				yield return null;
			}
			if (!string.IsNullOrEmpty(banner)) {
				yield return cGameManager.StartCoroutine(cOfficialInfomation.DownLoadWebImage(m_Sprite, banner));
			}
			m_Loading = false;
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>スクロールビューのグリッドに入れ、ドラッグをビューに渡す</summary>
		public void	setScrollView(GameObject view, GameObject grid) {
			// The grid is repositioned after reparenting so that the new banner takes its place in
			// the layout.
			CSTransform.SetParentAndResetTransform(this.Object, grid, true);
			UIDragScrollView drag = this.Object.GetComponent<UIDragScrollView>();
			// The drag is linked only when the prefab has a UIDragScrollView and a view was
			// passed; otherwise dragging the banner does not scroll.
			if (drag != null && view != null) {
				drag.scrollView = view.GetComponent<UIScrollView>();
			}
			UIGrid g = grid.GetComponent<UIGrid>();
			if (g != null) {
				g.Reposition();
			}
		}
		public bool	ReleaseBtn {
			get { return m_ReleaseBtn; }
		}
		public bool	IsLoading {
			get { return m_Loading; }
		}
		public int	Index {
			get { return m_Index; }
		}
		/// <summary>終了日時</summary>
		public cTime	EndTime {
			get { return m_EndTime; }
			set { m_EndTime = value; }
		}
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button	= this.Object.GetComponent<cMbUIControlButton>();
			if (m_Indexer != null) {
				m_Sprite	= m_Indexer.getComponent<UI2DSprite>("Banner");
			}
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
			// Cleared before any check, so the flag holds for one frame only and stays false until
			// initialization ends.
			m_ReleaseBtn = false;
			if (!this.IsInitialize) {
				return;
			}
			if (m_Button != null && m_Button.State == eBtnState.Release) {
				m_ReleaseBtn = true;
			}
		}
	}
}

/*
 * Shows the player's owned kunoichi as a grid of thumbnails and reports which one was pressed,
 * which one's detail button was pressed, or that the user backed out. CreateAll_ForGenericMenu
 * runs the setup in order: load the prefab, wait for initialization, build thumbnails through Set,
 * wait for isLoaded, step InAnim each frame until InAnimEnd, then reposition the grid and turn on
 * the arrows and UI. Execute then polls the press methods each frame, and a press is latched in
 * m_PressKunoichi or m_NextScene. When a kunoichi other than the current one is picked, HideList
 * sets m_OutAnim. Update then steps the selected and unselected out animations until
 * IsPlayingOutSelectAnim reports that they have stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	///////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// クノイチ一覧 UI : 連れて行くクノイチを選ぶ。所持クノイチを UIKunoichiListThumbnail で並べ、
	/// 選ばれたクノイチ (PressKunoichi)、詳細 (PressKunoichiDetail → NextScene)、戻る (PressReturn) を返す。
	/// </summary>
	///////////////////////////////////////////////////////////////////////////////////
	public class	cPrefabControllerHomeUIKunoichiList : aPrefabController {
		/// <summary>
		/// Looked up by name in Awake; PressReturn and AdjustmentList null-check the button and
		/// grid before using them, and the other objects go through SetSafeActive.
		/// </summary>
		private cMbUIControlIndexer		m_Indexer			= null;
		private cMbUIControlButton		m_ReturnButton		= null;
		private GameObject				m_Grid				= null;
		private GameObject				m_ArrowLeft			= null;
		private GameObject				m_ArrowRight		= null;
		private GameObject				m_UI				= null;
		/// <summary>
		/// Passed inverted to each thumbnail's constructor in CreateThumbs, so a read-only list
		/// builds thumbnails with that flag false.
		/// </summary>
		private bool					m_ReadOnly			= false;

		/// <summary>
		/// Parallel lists: m_Thumbs[i] shows m_Kunoichi[i]. Both are appended together in
		/// CreateThumbs, and the press methods map a thumb index back to its kunoichi through that
		/// shared index.
		/// </summary>
		private List<cPrefabControllerHomeUIKunoichiListThumbnail>	m_Thumbs	= new List<cPrefabControllerHomeUIKunoichiListThumbnail>();
		private List<cKunoichi>			m_Kunoichi			= new List<cKunoichi>();

		/// <summary>
		/// Latched choice: once PressKunoichi sets it, later calls return it without rechecking
		/// buttons until Execute clears it.
		/// </summary>
		private cKunoichi				m_PressKunoichi		= null;
		private int						m_PressDetail		= -1;
		/// <summary>
		/// Index of the thumb treated as selected: the current kunoichi after CreateThumbs, or the
		/// pressed one after PressKunoichi. If it stays -1, every thumb plays the not-selected out
		/// animation.
		/// </summary>
		private int						m_SelectIndex		= -1;
		private string					m_NextScene			= string.Empty;
		/// <summary>
		/// Set by HideList; it gates both Update's out-animation stepping and
		/// IsPlayingOutSelectAnim.
		/// </summary>
		private bool					m_OutAnim			= false;
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>コンストラクタ。readOnly: 一覧を見るだけ (サムネイルを押せない)</summary>
		public cPrefabControllerHomeUIKunoichiList(aSceneController parentScene, bool readOnly) : base(parentScene) {
			m_ReadOnly = readOnly;
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>生成</summary>
		public IEnumerator	Create(bool uiOver) {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIKunoichiList", false);
			// Polls once per frame until the bundle is loaded; uiOver chooses the UI_Over layer
			// instead of UI for the instance.
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, uiOver ? eLayer.UI_Over : eLayer.UI, string.Empty);
			ab.Unload(false);
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>グローバルメニュー用: 生成から一覧の入り演出まで済ませる</summary>
		public IEnumerator	CreateAll_ForGenericMenu() {
			// The wait on IsInitialize, which becomes true through InitializeEnd in Start, keeps
			// Set from running before the grid and other objects have been looked up.
			yield return cGameManager.StartCoroutine(Create(true));
			while (!this.IsInitialize) {
				yield return null;
			}
			this.Show(0.0f);
			// Set only starts CreateThumbs as its own coroutine and returns at once, so the
			// isLoaded loop below is what waits for the thumbnails.
			Set(ParamManager.Player.Kunoichi.ID);
			while (!isLoaded()) {
				yield return null;
			}
			ShowList();
			// InAnim is called once per frame until every thumb's fade-in reports done; with no
			// thumbs, InAnimEnd is already true and InAnim is never called.
			while (!InAnimEnd()) {
				InAnim();
				yield return null;
			}
			// The grid is laid out after the fade-in, and the arrows and UI are turned on one
			// frame later.
			AdjustmentList();
			yield return null;
			InOutPossibleArrow(true);
			InOutPossibleUI(true);
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>グローバルメニュー用: 選ぶか戻るまで待ち、閉じる演出を始める</summary>
		public IEnumerator	Execute() {
			// Clears the latched results so a second Execute does not return the previous choice
			// on its first frame.
			m_PressKunoichi = null;
			m_NextScene = string.Empty;
			// Return is checked first by the loop condition, then a detail press, then a
			// selection; the thumbnail displays are refreshed each frame before the checks.
			while (!PressReturn()) {
				UpdateLifeFire();
				UpdateShow();
				if (PressKunoichiDetail() >= 0) {
					break;
				}
				if (PressKunoichi() != null) {
					break;
				}
				yield return null;
			}
			InOutPossibleArrow(false);
			yield return null;
			// The out animation plays only when a kunoichi other than the player's current one was
			// picked. On return, on a detail press, or when the current one is picked again, the
			// list goes straight to Hide.
			if (m_PressKunoichi != null && m_PressKunoichi.ID != ParamManager.Player.Kunoichi.ID) {
				HideList();
				while (IsPlayingOutSelectAnim) {
					yield return null;
				}
			}
			this.Hide(0.0f);
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>所持クノイチのサムネイルを作り、current を選択中にする</summary>
		public void	Set(eKunoichi current) {
			// Runs asynchronously; callers poll isLoaded to learn when all thumbnails exist and
			// have loaded.
			cGameManager.StartCoroutine(CreateThumbs(current));
		}
		private IEnumerator	CreateThumbs(eKunoichi current) {
			// Null entries are skipped, so thumb indices can differ from list positions; for
			// example, [A, null, B] gives thumb 0 for A and thumb 1 for B.
			foreach (cKunoichi kunoichi in ParamManager.Player.KunoichiList) {
				if (kunoichi == null) {
					continue;
				}
				cPrefabControllerHomeUIKunoichiListThumbnail thumb = new cPrefabControllerHomeUIKunoichiListThumbnail(ParentScene, !m_ReadOnly);
				// Each thumb is created and its Awake awaited before it is attached and filled in,
				// so the thumbs are built one after another.
				yield return cGameManager.StartCoroutine(thumb.Create(eLayer.UI_Over));
				while (!thumb.AwakeEnd) {
					yield return null;
				}
				this.AddChildPrefabController(thumb);
				CSTransform.SetParentAndResetTransform(thumb.Object, m_Grid, true);
				thumb.SetKunoichi(kunoichi);
				thumb.SetActiveSelect(kunoichi.ID == current);
				// Starts at scale 0, as ShowList also does, so the fade-in begins from nothing.
				thumb.InitScale(0.0f);
				if (kunoichi.ID == current) {
					// m_Thumbs.Count before the Add is this thumb's index.
					m_SelectIndex = m_Thumbs.Count;
				}
				m_Thumbs.Add(thumb);
				m_Kunoichi.Add(kunoichi);
			}
			// Set only after the loop, so isLoaded stays false while thumbs are still being
			// created, even if every existing thumb already reports Loaded.
			m_Created = true;
		}
		private bool	m_Created	= false;
		/// <summary>サムネイルがすべて読み込み済みなら true</summary>
		public bool	isLoaded() {
			if (!m_Created) {
				return false;
			}
			foreach (cPrefabControllerHomeUIKunoichiListThumbnail thumb in m_Thumbs) {
				if (!thumb.Loaded) {
					return false;
				}
			}
			return true;
		}
		/// <summary>一覧を出す (サムネイルは幅 0 から)</summary>
		public void	ShowList() {
			CSTransform.SetSafeActive(m_Grid, true);
			foreach (cPrefabControllerHomeUIKunoichiListThumbnail thumb in m_Thumbs) {
				thumb.Show(0.0f);
				thumb.InitScale(0.0f);
			}
		}
		/// <summary>入り演出を一段進める</summary>
		public void	InAnim() {
			// end starts true and any unfinished thumb clears it; there is no early break, so
			// every thumb is stepped each call.
			bool end = true;
			foreach (cPrefabControllerHomeUIKunoichiListThumbnail thumb in m_Thumbs) {
				if (!thumb.FadeInAnim()) {
					end = false;
				}
			}
			m_InEnd = end;
		}
		private bool	m_InEnd	= false;
		/// <summary>入り演出が終わったら true</summary>
		public bool	InAnimEnd() {
			// The count check lets an empty list count as finished without any InAnim call.
			return m_InEnd || (m_Thumbs.Count == 0);
		}
		/// <summary>グリッドを並べ直す</summary>
		public void	AdjustmentList() {
			UIGrid grid = (m_Grid != null) ? m_Grid.GetComponent<UIGrid>() : null;
			if (grid != null) {
				grid.Reposition();
			}
		}
		public void	InOutPossibleArrow(bool flag) {
			// Arrows show only when flag is true and there are at least two thumbs; a single
			// kunoichi keeps both arrows hidden.
			bool many = flag && (m_Thumbs.Count > 1);
			CSTransform.SetSafeActive(m_ArrowLeft, many);
			CSTransform.SetSafeActive(m_ArrowRight, many);
		}
		public void	InOutPossibleUI(bool flag) {
			CSTransform.SetSafeActive(m_UI, flag);
		}
		public void	UpdateLifeFire() {
			foreach (cPrefabControllerHomeUIKunoichiListThumbnail thumb in m_Thumbs) {
				thumb.UpdateLifeFire();
			}
		}
		/// <summary>温泉の残り時間表示を更新する</summary>
		public void	UpdateShow() {
			foreach (cPrefabControllerHomeUIKunoichiListThumbnail thumb in m_Thumbs) {
				thumb.UpdateSpaTime();
			}
		}
		/// <summary>戻る (戻るボタンか端末の戻る)</summary>
		public bool	PressReturn() {
			// A button in Release state counts as a completed press, and the device back button
			// through BackButton also counts.
			if (m_ReturnButton != null && m_ReturnButton.State == eBtnState.Release) {
				return true;
			}
			return this.BackButton;
		}
		/// <summary>選ばれたクノイチ (無ければ null)</summary>
		public cKunoichi	PressKunoichi() {
			// Returning the latched value first means only the first press after Execute's reset
			// is reported.
			if (m_PressKunoichi != null) {
				return m_PressKunoichi;
			}
			// If several thumbs report a press in the same frame, the lowest index wins.
			for (int i = 0; i < m_Thumbs.Count; i++) {
				if (m_Thumbs[i].Press()) {
					m_PressKunoichi = m_Kunoichi[i];
					m_SelectIndex = i;
					return m_PressKunoichi;
				}
			}
			return null;
		}
		/// <summary>詳細を押されたクノイチの番号 (無ければ -1)。NextScene に詳細シーンを入れる</summary>
		public int	PressKunoichiDetail() {
			// Not latched: buttons are rechecked on each call. The scene string is built as the
			// detail scene name, a '?', the KunoichiID parameter, an '&', and the current scene
			// name as the ReturnSceneName parameter.
			for (int i = 0; i < m_Thumbs.Count; i++) {
				if (m_Thumbs[i].PressDetail()) {
					m_PressDetail = i;
					m_NextScene = "CommonKunoichiDetail?"
						+ cSceneParamaterKey.MakeParamater("KunoichiID", ((int)m_Kunoichi[i].ID).ToString()) + "&"
						+ cSceneParamaterKey.MakeParamater(cSceneParamaterKey.Key.ReturnSceneName, SceneManager.CurrentSceneName);
					return i;
				}
			}
			return -1;
		}
		/// <summary>選ばれたクノイチを大きく、他を縮めて消す</summary>
		public void	HideList() {
			// Only m_SelectIndex is marked as selected; after m_OutAnim is set, Update steps the
			// out animations every frame.
			for (int i = 0; i < m_Thumbs.Count; i++) {
				m_Thumbs[i].SetActiveSelect(i == m_SelectIndex);
			}
			m_OutAnim = true;
		}
		public bool	IsPlayingOutSelectAnim {
			get {
				if (!m_OutAnim) {
					return false;
				}
				for (int i = 0; i < m_Thumbs.Count; i++) {
					// Each thumb is checked with the same animation Update drives for its role, so
					// this stays true while any of them is still moving.
					if (i == m_SelectIndex ? m_Thumbs[i].IsPlayingSelectOutAnim : m_Thumbs[i].IsPlayingNotSelectOutAnim) {
						return true;
					}
				}
				return false;
			}
		}
		public bool	IsPlayingAnim {
			// True while either the select out animation or this controller's own show/hide is
			// playing; IsPlayingHideAnimation returns the same value.
			get { return IsPlayingOutSelectAnim || this.IsPlaying; }
		}
		public bool	IsPlayingHideAnimation {
			get { return IsPlayingAnim; }
		}
		public string	NextScene {
			get { return m_NextScene; }
		}
		// オーバーライド system
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>初期化</summary>
		public override void	Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_ReturnButton	= m_Indexer.getUIController<cMbUIControlButton>("ReturnButton");
			m_Grid			= m_Indexer.getGameObject("Grid");
			m_ArrowLeft		= m_Indexer.getGameObject("ArrowLeft");
			m_ArrowRight	= m_Indexer.getGameObject("ArrowRight");
			m_UI			= m_Indexer.getGameObject("UI");
			this.ShowInit();
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>開始時</summary>
		public override void	Start() {
			this.InitializeEnd();
		}
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>継続処理: 閉じる演出を一段ずつ進める</summary>
		public override void	Update() {
			// Does nothing until HideList has run; after that it steps each thumb's out animation
			// every frame, with no stop condition here.
			if (!m_OutAnim) {
				return;
			}
			for (int i = 0; i < m_Thumbs.Count; i++) {
				if (i == m_SelectIndex) {
					m_Thumbs[i].SelectOutAnim();
				} else {
					m_Thumbs[i].NotSelectOutAnim();
				}
			}
		}
	}
}

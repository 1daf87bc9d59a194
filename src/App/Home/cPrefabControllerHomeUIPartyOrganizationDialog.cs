/*
 * Runs a samurai-picking dialog for party organization in two modes: Samurai, which fills or swaps
 * one chosen deck slot, and SamuraiAll, which edits all four slots at once and can roll back to a
 * clone of the deck. Awake resolves the prefab's named children through the indexer. A caller then
 * runs CreateDialogSamurai or CreateDialogSamuraiAll to load the deck, build pooled thumbnails
 * into the virtual grid and set up sorting, and afterwards runs execute, which polls buttons and
 * thumbnails once per frame until the dialog ends. Each deck change goes through checkGray, which
 * recomputes every list entry's check number and button mode from the deck and the remaining cost
 * headroom, while m_RqDeckUpdate asks execute to reload the four deck thumbnails. Results reach
 * the caller through NextScene, LastSamurai and isDlgOver.
 */
namespace Samurai.App.Home {
	using UnityEngine;
	using Debug = Samurai.Debug;
	using Samurai.App.Common;
	using Samurai.App.UICommon;
	using Samurai.UI;

	using Item				= Samurai.App.Common.cMbUICommonSamuraiThumbGridItem;
	
	// ========================================
	// ● 侍スロット制の数に応じて、処理表示を変更

	/// <summary>侍選択ダイアログプレハブ管理クラス</summary>
	public class cPrefabControllerHomeUIPartyOrganizationDialog : aPrefabController {
		// ========================================
		// ● const
		
		const int MaxSamuraiSrc			= 100;
		/// <summary>
		/// Deck size used by applyItem and checkGray; several other loops in this class use the
		/// literal 4 directly, so changing this value alone does not change how many slots those
		/// loops handle.
		/// </summary>
		const int MaxSamuraiDeck		= 4;

		// ========================================
		// ● enum

		/// <summary>プレハブ動作モード</summary>
		public enum eMode {
			None = 0,
			/// <summary>いわゆる編成</summary>
			Samurai,
			/// <summary>全員</summary>
			SamuraiAll,
			Max,
		}
		
		/// <summary>使用プレハブオブジェクト管理構造体</summary>
		enum eObj {
			/// <summary>
			/// Each value indexes both m_Obj and TBL, so the order here must match the name order
			/// in TBL; values 1 to 4 also match eButton, which lets Awake use one index for m_Obj
			/// and m_Button.
			/// </summary>
			None = 0,
			Sort,
			Ok,
			Clear,
			Remove,
			ItemGrid1,
			ItemGrid2,
			ItemVGrid,
			ScrollView1,
			ScrollView2,
			UITMP_list_set_1,
			UITMP_list_set_2,
			RemoveContainer,
			NumNow,			// 侍の現在個数
			NumMax,			// 侍の最大個数
			/// <summary>
			/// Looked up under the name NumRoot in TBL; initDisp hides it and initDialog shows it
			/// once the count labels are filled.
			/// </summary>
			DeckCount,
			Max,
		}

		/// <summary>使用ボタン</summary>
		public enum eButton {
			/// <summary>
			/// Values 1 to 4 must equal the matching eObj values, because Awake fills m_Button[i]
			/// from m_Obj[i] for every i below eButton.Max.
			/// </summary>
			None = 0,
			Sort,
			Ok,
			Clear,
			Remove,
			
			Max,
		}

		// ========================================
		
		cSamuraiSortManager							m_SortManager			= null;
		cPrefabControllerCommonUISortDialog			m_SortDialog			= null;
		/// <summary>
		/// Set by checkButton when the sort button is released and cleared at the start of every
		/// checkButton call; execute reads it on its next pass to open the sort dialog.
		/// </summary>
		bool										m_PressSort				= false;

		// ========================================
		// ○ ｛編成｝
		// ========================================
		
		cGameParamManager							m_PM					= null;
		cPlayer										m_Player				= null;
		eMode										m_CurrentMode			= eMode.None;
		eButton										m_CurrentButton			= eButton.None;
		/// <summary>
		/// Latched end signal: checkButton sets it, execute reads it to leave its loop, and reading
		/// isDlgOver returns it and clears it.
		/// </summary>
		bool										m_DlgOver				= false;

		/// <summary>
		/// Holds at most GridItemMax thumbnails, fewer when fewer samurai are listed, so it can be
		/// shorter than m_ThumbParam.
		/// </summary>
		cPrefabControllerCommonSamuraiThumb[]		m_Thumb;					// 侍サムネ描画プレハブ参照
		UIScrollView								m_ScrollView;
		cMbUICommonScrollViewController				m_ScrollController;
		GameObject									m_ScrollGrid;
		cMbUIVirtualGrid							m_VGrid;

		/// <summary>
		/// The player's deck object from getDeck, edited in place; m_BackupDeck is the clone taken
		/// in CreateDialogSamuraiAll that ResumeDeck copies back.
		/// </summary>
		cDeck										m_CurrentDeck			= null;
		cDeck										m_BackupDeck			= null;

		int											m_PartySlot				= 0;
		/// <summary>
		/// In Samurai mode, the slot being edited; in SamuraiAll mode, the next free slot from 0 to
		/// 4, where 4 means the deck is full.
		/// </summary>
		int											m_DeckSlot				= 0;
		
		// ========================================
		// ↓コルーチン上変更されて呼び出し元に渡すもの
		
		bool										m_RqDeckUpdate			= false;
		/// <summary>
		/// Set by detail when a thumbnail is held; execute shows its popup through CheckSamurai and
		/// then clears it.
		/// </summary>
		cSamurai									m_DetailSamurai			= null;

		aPrefabController							m_Base					= null;
		bool										m_UseFade				= false;
		
		/// <summary>
		/// True only after Ok was released; when it stays false, execute restores the backup deck
		/// in SamuraiAll mode.
		/// </summary>
		bool										m_Decision				= false;

		/// <summary>
		/// When true, execute keeps the dialog open after a detail popup even if the scene holds a
		/// nonzero nextQuestID.
		/// </summary>
		bool										m_IsPvP					= false;

		// ========================================

		
		System.Collections.ArrayList				m_ThumbParam			= new System.Collections.ArrayList();

		// ========================================

		string[]									TBL						= new string[] {
			null										,
			"Btn_Sort"									,
			"Btn_Ok"									,
			"Btn_Clear"									,
			"Remove"									,
			"ItemGridParent1"							,
			"ItemGridParent2"							,
			"VGrid"										,
			"ScrollView1"								,
			"ScrollView2"								,
			"UITMP_list_set_1"							,
			"UITMP_list_set_2"							,
			"RemoveContainer"							,
			"NumNow"									,
			"NumMax"									,
			"NumRoot"									,
		};

		/// <summary>
		/// Filled in Awake by looking up each TBL name; index 0 and any child that is not found
		/// stay null.
		/// </summary>
		GameObject[]								m_Obj					= new GameObject[(int)eObj.Max];
		
		/// <summary>
		/// Index 0 is never assigned; checkButton and checkGray use only indices 1 to eButton.Max −
		/// 1.
		/// </summary>
		cMbUIControlButton[]						m_Button				= new cMbUIControlButton[(int)eButton.Max];
		
		/// <summary>
		/// CreateDialog resets these to -1 so that, unless a real value is also -1, updateDialog
		/// sees a change and writes its labels on the first call.
		/// </summary>
		int											m_CostMax				= -1;
		int											m_CostSum				= -1;

		int											m_PowerSum				= -1;

		// ========================================
		
		string										m_NextScene				= string.Empty;

		/// <summary>チェックボットン処理ディレゲートプロトタイプ</summary>
		delegate bool	dChkItem(int idx);
		
		/// <summary>ソートキー取得ディレゲートプロトタイプ</summary>
		delegate int	dSortKey(int idx);

		// ========================================
		
		cMbUIControlIndexer							m_indexer				= null;
		public cPrefabControllerHomeUIPartyOrganizationDialog(
			aSceneController							parentScene				) : base(parentScene) {
		}


		/// <summary>
		/// Created anew by each CreateDialog for the current m_Thumb; execute starts its execute
		/// coroutine and ends it with finish.
		/// </summary>
		cThumbAtlasManager							m_ThumbManager			= null;
		
		/// <summary>
		/// Four thumbnails at 0.7 scale that show the deck in SamuraiAll mode; entry ii is placed
		/// under the child named DeckThumb plus ii.
		/// </summary>
		cPrefabControllerCommonSamuraiThumb[]		m_DeckThumb				= null;
		
		cMbUIControlButton							m_MenuButton			= null;
		/// <summary>
		/// Must be set before execute runs, which reads its State on each pass when no detail popup
		/// is pending.
		/// </summary>
		public cMbUIControlButton					MenuButton {
			set {
				m_MenuButton = value;
			}
		}

		cMbUIControlButton							m_BackButton			= null;
		/// <summary>
		/// Must be set before execute runs, because checkButton reads its State whenever no dialog
		/// button was released.
		/// </summary>
		public cMbUIControlButton					BackButtonControl {
			set {
				m_BackButton = value;
			}
		}

		/// <summary>
		/// Stays empty unless execute left its loop because a scene change was requested.
		/// </summary>
		public string								NextScene {
			get {
				return m_NextScene;
			}
		}

		cSamurai									m_LastSamurai			= null;
		/// <summary>
		/// In Samurai mode, the samurai last applied to the slot; in SamuraiAll mode after a
		/// cancel, the restored deck's first member; execute sets it to null when it starts.
		/// </summary>
		public cSamurai								LastSamurai {
			get {
				return m_LastSamurai;
			}
		}

		// ========================================
		
		public override void Awake() {
			//--- 必要なマネージャーを先に取っておく
			m_PM						= cGameManager.GetInstance().ParamManager;
			m_Player					= m_PM.Player;

			//--- プレハブ単位のパネル情報を取得
			m_indexer					= Object.GetComponent<cMbUIControlIndexer>();
			
			//--- Prefab用コンポーネントの初期化
			//0番目はないので飛ばす
			for (int i = 1; i < (int)eObj.Max; ++i) {
				// Starts at 1 because TBL[0] and eObj.None are placeholders with no object.
				m_Obj[i] = m_indexer.getGameObject(this.TBL[i]);
				if (m_Obj[i] != null) {
					// Index i fits m_Button because eButton and eObj share the values 1 to 4 for
					// Sort, Ok, Clear and Remove.
					if (i < (int)eButton.Max) {
						//ボタンは0,1,2,3の用意。よってオフセットが存在している
						m_Button[i]		= CSTransform.GetSafeComponent<cMbUIControlButton>(m_Obj[i]);
					}
				}
			}
			// Defaults to the second list set; setScrollMenu later switches these fields to the
			// set for the chosen mode.
			m_ScrollGrid				= m_Obj[(int)eObj.ItemGrid2];
			m_ScrollView				= CSTransform.GetSafeComponent<UIScrollView>(m_Obj[(int)eObj.ScrollView2]);
			m_ScrollController			= CSTransform.GetSafeComponent<cMbUICommonScrollViewController>(m_Obj[(int)eObj.ScrollView2]);
			m_VGrid						= CSTransform.GetSafeComponent<cMbUIVirtualGrid>(m_Obj[(int)eObj.ItemVGrid]);

			initDisp();

			//--- プレハブインスタンスの初期化
			ShowInit();
		}
		
		/// <summary>
		/// Hides the count root until initDialog fills it and activates both list sets; the
		/// ChangeSort call returns at once here because neither the sort manager nor the thumbnails
		/// exist yet during Awake.
		/// </summary>
		void initDisp() {
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.DeckCount], false);

			//--- スクロールビューを選択
			CSTransform.SetSafeActive(m_Obj[(int)eObj.UITMP_list_set_1], true);

			//--- スクロールするものを表示
			CSTransform.SetSafeActive(m_Obj[(int)eObj.UITMP_list_set_2], true);

			//---
			ChangeSort();
		}

		// ========================================

		public override void Start() {
			this.InitializeEnd();
		}	// Start.
		
		// ========================================

		public override void Update() {
			// No per-frame work happens here; the dialog's logic runs in the execute coroutine
			// instead.
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}
		}	// Update.

		// ========================================

		/// <summary>プレハブ化アセットから、シーン上のゲームオブジェクトを作る</summary>
		public System.Collections.IEnumerator Create() {
			// Loads the bundle, yields until it finishes loading, instantiates the dialog prefab
			// on the UI_Over layer with this controller, then unloads the bundle.
			cResourceManager			rm				= ParentScene.ResourceManager;

			//--- Prefabインスタンスの作成
			cAssetBundle ab = rm.Load(
				"UI/Home/UIPartyOrganizationDialog"			, false);
			while(ab.IsLoading) {
				yield return null;
			}

			//--- Prefabインスタンスの作成
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);

			ab.Unload(false);
		}	// Create().

		/// <summary>部隊編成の個別撃破シーンを生成</summary>
		/// <param name="partyslot">部隊</param>
		/// <param name="slot">編隊スロット番号</param>
		public System.Collections.IEnumerator CreateDialogSamurai(int partyslot, int slot) {
			// Both slots must be stored before CreateDialog runs, since CreateDialog reads
			// m_PartySlot and CreateDlgItem reads m_DeckSlot.
			m_DeckSlot = slot;
			m_PartySlot = partyslot;
			yield return cGameManager.StartCoroutine(CreateDialog(eMode.Samurai));
		}

		/// <summary>部隊編成の全員隊列シーンを作る</summary>
		/// <param name="partyslot">部隊</param>
		/// <param name="isPvP">部隊</param>
		public System.Collections.IEnumerator CreateDialogSamuraiAll(int partyslot, bool isPvP = false) {
			m_IsPvP			= isPvP;
			m_PartySlot		= partyslot;
			
			// The clone is taken after CreateDialog, so it reflects the deck after initDialog's
			// correct call has packed it.
			yield return cGameManager.StartCoroutine(CreateDialog(eMode.SamuraiAll));
			
			// キャンセル、中断時に復元できるようにバックアップを取っておく
			m_BackupDeck = m_CurrentDeck.clone();
		}	// CreateDialog().

		// ========================================

		/// <summary>基底情報を収集中。まだスクロールを生成しない</summary>
		System.Collections.IEnumerator CreateDialog(eMode mode) {
			// Destroys thumbnails left from an earlier run, so the same controller can open the
			// dialog again.
			DestroyDlgItem();
			
			//--- 描画最適化情報のリセットを行う
			this.m_ThumbParam.Clear();

			// ▲スクロール情報を収集中。まだスクロールを生成しない
			
			//--- モードを判定してそれ故の追加処理を行う
			//--- 別にFeed以上に消失モードがあるわけでは無く、単純に別で処理を分けただけ
			m_CurrentMode		= mode;
			//--- モードによって対象になるスクロールアイテムを変更する
			setScrollMenu(mode);
			
			// Read after setScrollMenu and before CreateDlgItem, which needs it to decide on the
			// Remove control and to fill the deck thumbnails.
			m_CurrentDeck		= m_Player.getDeck(m_PartySlot);

			//--- 最大コストを求める
			m_CostMax			= -1;
			//--- 全体の消費コスト算出
			m_CostSum			= -1;

			//--- 戦闘力の計算結果
			m_PowerSum			= -1;

			yield return cGameManager.StartCoroutine(CreateDlgItem());
			// ▲スクロール情報を収集完了。スクロールを描画

			// ▼そこに表示するサムネイルを動的に設定
			{
				// ▼サムネ動的生成コンポーネントの用意.
				m_ThumbManager		= new cThumbAtlasManager();
				
				m_ThumbManager.add(m_Thumb);
				
				// The sort manager and sort dialog are built only once and reused by later
				// CreateDialog calls; the loop below waits frame by frame until the sort dialog
				// reports itself initialized.
				if (m_SortManager == null) {
					m_SortManager = new cSamuraiSortManager(cSamuraiSortComparer.eSortScene.SamuraiList);
					m_SortDialog = new cPrefabControllerCommonUISortDialog(ParentScene);
					yield return cGameManager.StartCoroutine(
						m_SortDialog.Create(m_SortManager, m_SortManager.SortType, eLayer.UI_Over));
					for ( ; ; ) {
						if (m_SortDialog.IsInitialize) {
							break;
						}
						yield return null;
					}
				}
			}
			
			//--- コンフィグは不要、内部で自動で読み込み
			//--- リーベット作成
			ChangeSort();

			// ChangeSort just above has sorted m_ThumbParam, so the grid receives the list already
			// in the current order.
			m_VGrid.Clear();
			m_VGrid.SetParam(this.m_ThumbParam);
		}	// CreateDialog().

		/// <summary>
		/// Runs once per execute pass: takes the first released dialog button, otherwise checks
		/// back input and, in SamuraiAll mode, taps on deck thumbnails; then, unless the dialog is
		/// ending, handles one press or hold on a list thumbnail.
		/// </summary>
		void checkButton() {
			bool dlgOver = false;
			m_PressSort = false;

			//--- 全部調べてどのボタンが押されたか判定(そこまである軽いから胃削っている)
			for (int i = 1; i < (int)eButton.Max; ++i) {
				// Only the lowest-numbered released button is taken, so in the same frame Sort
				// wins over Ok, Clear and Remove.
				if (m_Button[i].State == eBtnState.Release) {
					this.m_CurrentButton = (eButton)i;
					dlgOver = true;
					break;
				}
			}
			//--- 判定優先順位は以下の通り
			//--- 並べ替え -> 終了 -> 追加/削除
			//--- 特にライブラリの「押されているか？」だと同時判定時に片方が弾かれる
			//--- とか、結構怪しかった気がするので先に確実に記載しておく
			if (dlgOver) {
				// Sort and Clear keep the dialog open; Remove ends it after emptying the slot or
				// the deck, and Ok ends it and marks the result as decided.
				switch (this.m_CurrentButton) {
					case eButton.Sort:
						m_PressSort = true;
						dlgOver = false;
						break;
					case eButton.Remove:
						this.remove();
						break;
					case eButton.Clear:
						this.remove();
						dlgOver = false;
						break;
						
					case eButton.Ok:
						m_Decision = true;
						break;
				}
			} else {
				// The back button, or BackButton while the generic menu is hidden, ends the dialog
				// without setting m_Decision, which in SamuraiAll mode makes execute restore the
				// backup.
				if (m_BackButton.State == eBtnState.Release) {
					dlgOver = true;
				} else if (BackButton && !GenericUI.IsGenericMenuShow) {
					dlgOver = true;
				}
				
				if (m_CurrentMode == eMode.SamuraiAll) {
					// Tapping deck thumbnail ii empties that slot, packs the deck and refreshes
					// the grays and the grid.
					for(int ii = 0; ii < m_DeckThumb.Length; ++ii) {
						if (m_DeckThumb[ii].Press) {
							this.removeSamurai(ii);

							//--- 再描画指示する
							m_RqDeckUpdate = true;

							this.checkGray();
							
							m_VGrid.Refresh();
						}
					}
				}
			}

			//--- 個別タッチ判定ループ
			if (dlgOver == false) {
				foreach (cPrefabControllerCommonSamuraiThumb itm in m_Thumb) {
					// ダイアログ表示中に解体されたりしたらThumbやSamuraiを消してしまうので
					if(itm.Samurai == null){
						continue;
					}

					uint serial = itm.Samurai.Serial;

					// A check number above 0 is treated as a 1-based slot, so removeItem gets
					// getCheckNo() − 1; for example 3 removes slot 2, while 0 or less adds the
					// samurai instead.
					if (itm.Press) {
						if (itm.getCheckNo() <= 0) {
							this.applyItem(serial);
						} else {
							this.removeItem(itm.getCheckNo() - 1);
						}
						// In Samurai mode a single pick ends the dialog; in SamuraiAll mode the
						// dialog stays open for more changes.
						m_DlgOver = (m_CurrentMode == eMode.Samurai);
						
						m_VGrid.Refresh();
						break;
					}
					// A hold changes nothing in the deck; it queues the detail popup for the next
					// execute pass.
					if (itm.Hold) {
						this.detail(serial);
						break;
					}
				}
			}

			if (dlgOver) {
				m_DlgOver = true;
			}
		}	// checkButton().

		public override void OnDestroy() {
			DestroySortDialog();
			DestroyDlgItem();
		}	// OnDestroy().

		void DestroySortDialog() {
			if (m_SortDialog == null) {
				return;
			}
			m_SortDialog.Destroy(used:true);
		}	// DestroySortDialog().
		
		/// <summary>
		/// Each thumbnail leaves the atlas manager and the grid before it is destroyed;
		/// m_ThumbManager is assigned right after the first CreateDlgItem, so it exists whenever
		/// m_Thumb is set here, and deck thumbnails are released only in SamuraiAll mode.
		/// </summary>
		void DestroyDlgItem() {
			if (m_Thumb == null) {
				return;
			}
			for (int i = 0; i < m_Thumb.Length; ++i) {
				cPrefabControllerCommonSamuraiThumb it = m_Thumb[i];
				if (it != null) {
					m_ThumbManager.remove(it);
					m_VGrid.RemoveItem(it.Object);
					it.Destroy(used:true);
				}
			}
			m_Thumb = null;
			//	applicationQuitと被った時のためにここも削除を許可する(ItemはgridItem)
			if (m_CurrentMode == eMode.SamuraiAll) {
				if (m_DeckThumb == null) {
					return;
				}
				for (int i = 0; i < m_DeckThumb.Length; ++i) {
					if (m_DeckThumb[i] != null) {
						m_DeckThumb[i].Destroy(used:true);
					}
				}
				m_DeckThumb = null;
			}
		}	// DestroyDlgItem().
		
		/// <summary>
		/// Starts releaseAtlas on each deck thumbnail that holds a samurai, pools the coroutines
		/// and steps them together until cCoroutine.Run returns false.
		/// </summary>
		System.Collections.IEnumerator releaseDeckThumbAtlas() {
			if (m_DeckThumb == null) {
				yield break;
			}
			System.Collections.ArrayList corList = new System.Collections.ArrayList();
			for (int ii = 0; ii < 4; ++ii) {
				if (m_DeckThumb[ii].Samurai != null) {
					//--- コルーチンの登録を行う
					cCoroutine.Pool(m_DeckThumb[ii].releaseAtlas(), corList);
				}
			}
			//--- 登録されたコルーチンの実稼働処理を行う
			while (cCoroutine.Run(corList)) {
				yield return null;
			}	// 稼働検知処理.
		}	// releaseDeckThumbAtlas().

		// ========================================

		/// <summary>セレクトダイアログ中のアイテムを作る</summary>
		public System.Collections.IEnumerator CreateDlgItem() {
			// The Remove control is hidden in SamuraiAll mode; in Samurai mode it shows only for a
			// slot other than 0 that already holds a samurai, so slot 0 cannot be emptied through
			// it.
			bool showRemoveButton		= true;
			if (m_CurrentMode == eMode.SamuraiAll) {
				// 胃msラインナップ、またはpvp編成シーンでは非表示
				showRemoveButton		= false;
			}
			if (m_CurrentMode == eMode.Samurai) {
				cSamurai slot			= m_CurrentDeck.getSamurai(m_DeckSlot);
				showRemoveButton		= m_DeckSlot != 0 && slot != null;
			}
			
			CSTransform.SetSafeActive(m_Obj[(int)eObj.RemoveContainer], showRemoveButton);

			//--- 在庫数に応じてサムネの数を算出、必要分作成
			//--- 侍が４０件以上だとThumb用意してもNullになるので
			//--- しれっと数えて代用
		
			this.m_ThumbParam.Clear();
			// Only samurai with FeedType 0 are listed; each becomes a parameter entry that the
			// grid and checkGray work from.
			for (int ii = 0; ii < m_Player.SamuraiList.Count; ++ii) {
				cSamurai samurai = m_Player.SamuraiList[ii];
	            if(samurai.Data.FeedType != 0){
	            	continue;
	            }
				cSamuraiThumbGridItemParam param = new cSamuraiThumbGridItemParam(samurai);
				this.m_ThumbParam.Add(param);
			}	// 数を取る.

			// The pool size is the smaller of GridItemMax and the entry count; for example 12 grid
			// items with 30 samurai gives 12 thumbnails, and with 5 samurai only 5.
			int thumbCreateNum = m_VGrid.GridItemMax;
			if(this.m_ThumbParam.Count < thumbCreateNum){
				thumbCreateNum = this.m_ThumbParam.Count;
			}
			m_Thumb = new cPrefabControllerCommonSamuraiThumb[thumbCreateNum];

			//--- 作る.
			yield return cGameManager.StartCoroutine(
				cPrefabControllerCommonSamuraiThumb.createArray(
					this.ParentScene		,
					this.m_Thumb			,	// ▲
					eLayer.UI_Over			,
					0.9f					));
			//--- 「全員」ダイアログ上のデッキは表示の為に別途とっておく
			if (m_CurrentMode == eMode.SamuraiAll) {
				// Deck thumbnails are made at 0.7 scale, against 0.9 for the list thumbnails.
				m_DeckThumb = new cPrefabControllerCommonSamuraiThumb[4];
				yield return cGameManager.StartCoroutine(
					cPrefabControllerCommonSamuraiThumb.createArray(
						this.ParentScene		,
						this.m_DeckThumb		,	// ▲
						eLayer.UI_Over			,
						0.7f					));
			}

			//--- 各種初期化
			for (int ii = 0; ii < m_Thumb.Length; ++ii) {
				cPrefabControllerCommonSamuraiThumb it = m_Thumb[ii];
				it.setNew(true, true);
				//--- リソース監視
				//--- チェックはアトラス取得後
				//--- 競合を避けるため最初に取る
				AddChildPrefabController(it);
					
				//--- スクロールビューなど親にするのだから必要
				cListPanelUtility.Initialize(m_ScrollView.gameObject, it.Object);

				Item item = Item.AddComponentToSamuraiThumb(it);

				//--- Virtual-Gridに取り付け
				//--- 作った者からVirtual-Gridに登録
				m_VGrid.AddItem(item);
			}

			//--- ダイアログの上方にあるケージを初期化
			initDialog();
			
			//--- ダイアログ上部隊初期化
			if (m_CurrentMode == eMode.SamuraiAll) {
				// Deck thumbnails are reparented under the children DeckThumb0 to DeckThumb3 and
				// centred there.
				for (int ii = 0; ii < m_DeckThumb.Length; ++ii) {
					m_DeckThumb[ii].Object.transform.parent
							= this.m_indexer.getGameObject("DeckThumb" + ii).transform;
					m_DeckThumb[ii].Object.transform.localPosition = Vector3.zero;
				}
				System.Collections.ArrayList coroutineList = new System.Collections.ArrayList();
				// Empty slots are hidden; filled ones get their samurai, and all their atlas loads
				// run in one pool that finishes before this coroutine returns.
				for (int ee = 0; ee < 4; ++ee) {
					cSamurai		samurai		= m_CurrentDeck.getSamurai(ee);
					if (samurai == null) {
						m_DeckThumb[ee].Hide();
					} else {
						m_DeckThumb[ee].Show();
						m_DeckThumb[ee].setSamurai(samurai, eSamuraiThumbType.Simple);
						cCoroutine.Pool(m_DeckThumb[ee].loadAtlas(), coroutineList);
					}
				}
				while (cCoroutine.Run(coroutineList) == true) {
					yield return null;
				}	//--- 完了待ち.
			}
		}	// CreateDlgItem().

		/// <summary>全員ダイアログ上のデッキの左に表示されている侍を更新</summary>
		System.Collections.IEnumerator updateDeck() {
			// 元の侍の要素が変わっているものに対してReleaseを呼ぶ
			System.Collections.ArrayList corList = new System.Collections.ArrayList();
			// First pass releases the atlas of every slot whose shown samurai differs from the
			// deck and waits; the second pass assigns the new samurai, hides empty slots and loads
			// atlases for the filled ones.
			for (int ii = 0; ii < 4; ++ii) {
				cSamurai		samurai		= m_CurrentDeck.getSamurai(ii);
				if (m_DeckThumb[ii].Samurai != samurai) {
					cCoroutine.Pool(
						m_DeckThumb[ii].releaseAtlas(), corList);
				}
			}
			while (cCoroutine.Run(corList)) {
				yield return null;
			}

			// 変わったものに対してsetAndLoad
			for (int ii = 0; ii < 4; ++ii) {
				cSamurai		samurai		= m_CurrentDeck.getSamurai(ii);
				if (m_DeckThumb[ii].Samurai != samurai) {
					m_DeckThumb[ii].setSamurai(samurai, eSamuraiThumbType.Simple);
					if (samurai == null) {
						m_DeckThumb[ii].Hide();
					} else {
						m_DeckThumb[ii].Show();
						cCoroutine.Pool(m_DeckThumb[ii].loadAtlas(), corList);
					}
				}
			}
			while (cCoroutine.Run(corList)) {
				yield return null;
			}
			yield break;
		}	// updateDeck().

		/// <summary>ボタン押下が判定されたら実行</summary>
		/// <remarks>新規デッキOPEN・並び替え・編成取り消し等</remarks>
		void ChangeSort() {
			// Returns early until both the sort manager and the thumbnails exist, so the Awake
			// call does nothing. Otherwise it applies the sort dialog's type, updates each
			// thumbnail and the label, sorts m_ThumbParam with the manager's comparer, redraws and
			// scrolls back; a missing SortLabel child returns before the list is sorted.
			if (m_SortManager == null) {
				return;
			}
			if (m_Thumb == null) {
				return;
			}
			m_SortManager.ChangeSort(m_SortDialog.SortSamuraiType);
			
			foreach (cPrefabControllerCommonSamuraiThumb it in m_Thumb) {
				it.SortType = m_SortManager.SortType;
			}
			GameObject sortlabel = m_indexer.getGameObject("SortLabel");
			if (sortlabel == null) {
				return;
			}
			UILabel label = sortlabel.GetComponent<UILabel>();
			label.text = m_SortManager.SortText;

			//--- Virtual-Gridの再表示
			m_ThumbParam.Sort(new cSamuraiThumbGridItemParam.cComparer(m_SortManager));

			m_VGrid.ForceUpdate();
			m_ScrollController.ResetScroll();
		}	// ChangeSort().

		/// <summary>侍を１匹外す</summary>
		void remove() {
			//--- デッキから下す
			switch (m_CurrentMode) {
				// In Samurai mode only the edited slot is emptied; in SamuraiAll mode the whole
				// deck is cleared and the free-slot index rewinds to 0.
				case eMode.Samurai:
					m_CurrentDeck.setSamurai(m_DeckSlot, null);
					break;
				case eMode.SamuraiAll:
					m_CurrentDeck.clear();
					m_DeckSlot = 0;
					m_RqDeckUpdate = true;
					break;
			}
			
			//--- コスト表示を更新
			this.checkGray();
			
			//--- 侍一覧のグレイを更新
			m_VGrid.Refresh();
		}	// remove().

		/// <summary>侍を１匹デッキに加える</summary>
		void applyItem(uint serial) {
			bool isUpdateDeck		= false;
			// In Samurai mode a samurai already in another slot swaps with the edited slot, e.g.
			// editing slot 1 holding B and picking A from slot 3 leaves A in 1 and B in 3;
			// otherwise it is written to the edited slot and m_DeckSlot advances.
			switch(m_CurrentMode) {
				case eMode.Samurai: {
					m_LastSamurai = m_Player.findSamurai(serial);
					// ▼すでに他の場所にいるなら交換、いなければ挿入
					int moveSlot = -1;
					for (int ii = 0; ii < MaxSamuraiDeck; ++ii) {
						if (m_CurrentDeck.getSamurai(ii) != null && (
							m_CurrentDeck.getSamurai(ii).Serial == m_LastSamurai.Serial)) {
							moveSlot = ii;
							break;
						}
					}
					if (moveSlot == -1) {
						m_CurrentDeck.setSamurai(m_DeckSlot, m_LastSamurai);
						++m_DeckSlot;
					} else {
						cSamurai beforSamurai = m_CurrentDeck.getSamurai(m_DeckSlot);
						m_CurrentDeck.setSamurai(m_DeckSlot, m_LastSamurai);
						m_CurrentDeck.setSamurai(moveSlot, beforSamurai);
					}
					
					isUpdateDeck		= true;
					break;
				}
				case eMode.SamuraiAll:
					this.addSamurai(serial);

					//--- 再描画指示する
					m_RqDeckUpdate		= true;
					
					isUpdateDeck		= true;
					break;
			}
			if (!isUpdateDeck) {
				return;
			}
			
			//--- コストや編成数を更新
			this.checkGray();
		}	// applyItem().
		/// <summary>侍を１匹デッキから下す</summary>
		void removeItem(int slot) {
			// Does nothing in Samurai mode; in SamuraiAll mode it empties the given slot and
			// refreshes the grays.
			bool	isUpdateDeck		= false;
			switch(m_CurrentMode) {
				case eMode.Samurai:
					break;
				
				case eMode.SamuraiAll:
					this.removeSamurai(slot);

					//--- 再描画指示する
					m_RqDeckUpdate		= true;
					
					isUpdateDeck		= true;
					break;
			}
			
			if (!isUpdateDeck) {
				return;
			}
			
			//--- コストや編成数を更新
			this.checkGray();
		}	// removeItem().
		
		void detail(uint serial) {
			// Only records the samurai; execute shows the popup on its next pass.
			m_DetailSamurai = m_Player.findSamurai(serial);
		}	// detail().

		void addSamurai(uint serial) {
			//--- デッキ連想配列に出撃リストを入れる
			if (m_DeckSlot < 4) {
				m_CurrentDeck.setSamurai(m_DeckSlot, m_Player.findSamurai(serial));
				++m_DeckSlot;
			}
		}	// addSamurai().

		void removeSamurai(int slot) {
			// Empties the slot, steps the free-slot index back by one and calls packSamurai, which
			// correct also uses on the deck.
			m_CurrentDeck.setSamurai(slot, null);
			--m_DeckSlot;
			m_CurrentDeck.packSamurai();
		}	// removeSamurai().

		// ========================================
		
		/// <summary>完了判定</summary>
		public bool isDlgOver {
			get {
				// Reading the property clears the flag, so each end signal is reported once.
				bool dlgOver = m_DlgOver;
				m_DlgOver = false;
				return dlgOver;
			}
		}	// isDlgOver().

		// ========================================

		/// <summary>ダイアログ下方の数値を更新</summary>
		void updateDialog() {
			// Labels change only when the player's cost limit, the deck cost or total power
			// differs from the cached values, and only in SamuraiAll mode; the cost uses the over
			// format when it exceeds the limit, e.g. cost 52 against limit 50.
			if (m_CurrentDeck != null) {
				int cost			= m_CurrentDeck.Cost;
				int totalPower		= cPrefabControllerHomeUIPartyOrganization.calcTotalPower(m_CurrentDeck);
				if(this.m_Player == null){
					return;
				}
				if (this.m_Player.DeckCost != m_CostMax || cost != m_CostSum || totalPower != m_PowerSum) {
					m_CostMax = this.m_Player.DeckCost;
					m_CostSum = cost;
					m_PowerSum = totalPower;

					
					if (m_CurrentMode == eMode.SamuraiAll) {
						//--- 全員ダイアログ上のステータスを算出する
						this.m_indexer.getComponent<UILabel>("PartyEvaluation").text = totalPower.ToString();
						
						//--- コストステータスの選択
						string fmtId		= (m_CostSum <= m_CostMax)
											? "CommonNumerator"		: "CommonNumeratorOver";
	
						//--- ケージ記述
						this.m_indexer.getComponent<UILabel>("Cost").text
								= string.Format(Text.Get(fmtId), m_CostSum);
						this.m_indexer.getComponent<UILabel>("CostMax").text
								= string.Format(Text.Get("CommonDenominator"), m_CostMax);
					}
				}
			}
		}	// updateDialog().

		// ========================================

		/// <summary>ダイアログの初期化</summary>
		void initDialog() {
			//--- 侍リストがすでに受け取っている場合、かならず最初に一つ目は入って入るので
			//--- そこで調査してスロット数を減らす
			correct();
			
			//--- ダイアログフレーム追加調査中
			//--- 劣化ビットフィールドをそのまま出して消えているもモドキを弾く
			int bitNum = m_Player.SamuraiSlotCount;
			// The count compares listed samurai with the player's slot count and switches to the
			// over format once it reaches it, e.g. 30 of 30 already uses the over format.
			int samuraiNum = m_ThumbParam.Count;

			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.DeckCount], true);
			//	左側のラベル群
			UILabel numNow = this.m_Obj[(int)eObj.NumNow].GetComponent<UILabel>();
			UILabel numMax = this.m_Obj[(int)eObj.NumMax].GetComponent<UILabel>();

			//	▼隊の数を表示する
			numNow.text = (samuraiNum >= bitNum)
					? string.Format(Text.Get("CommonNumeratorOver"), samuraiNum)
					: string.Format(Text.Get("CommonNumerator"), samuraiNum);
			// Below this the party label shows m_PartySlot + 1, since party slots are 0-based and
			// slot 0 reads as party 1.
			numMax.text = string.Format(Text.Get("CommonDenominator"), bitNum);
		
			// ▼部隊の表記を、部隊スロットを参照して変更(部隊１～)
			this.m_indexer.getComponent<UILabel>("PartyNum").text =
						string.Format(Text.Get("HomePartyPartyNumberFormat"), m_PartySlot + 1);

			// ★★★DeckSlotはgetSamuraiの結果を見て出してはいけない
			// ボスでは精鋭ラインナップのときはスロットが連動する
			// 手動で決める。
			// デッキ上にいない場合に編成画面に戻ると、DeckSlotを0から数え直して呼び出し
			// 先頭陣に無理やり配置してしまう
			if(m_CurrentMode == eMode.SamuraiAll){
				// The next free slot is the first empty index, or 4 when all are filled, e.g. A,
				// B, empty, empty gives 2; this relies on correct having packed the deck at the
				// start of initDialog.
				m_DeckSlot = 4;
				for(int i = 0; i < 4 ; ++i){
					if(m_CurrentDeck.getSamurai(i) == null){
						m_DeckSlot = i;
						break;
					}
				}
			}

			if (m_CurrentMode == eMode.SamuraiAll) {
				this.m_indexer.getComponent<UISprite>("Title").spriteName = "pt_title03";
			} else {
				this.m_indexer.getComponent<UISprite>("Title").spriteName = "tws_title01";
			}
			
			//--- ダイアログ下
			this.checkGray();
		}	// initDialog().
		
		void correct() {
			// Both defined modes pack the deck; with eMode.None nothing changes.
			if (m_CurrentMode == eMode.Samurai ||
				m_CurrentMode == eMode.SamuraiAll) {
				this.m_CurrentDeck.packSamurai();
			}
		}	// correct().

		/// <summary>選択可否の判定を更新(全件回って一番最初はリソース取る前)</summary>
		void checkGray() {
			//--- 現在のデッキに乗ってる数をとる
			int partySamuraiCount	= 0;

			//--- 現在のデッキとコストの状況をとる
			int currentCost			= 0;
			// In Samurai mode the samurai in the edited slot is about to be replaced, so its cost
			// is given back before the headroom is taken: limit 50, deck cost 45 and a slot
			// costing 10 give inArmyMax 50 − (45 − 10) = 15.
			if (m_CurrentMode == eMode.Samurai) {
				cSamurai oldSamurai		= m_CurrentDeck.getSamurai(m_DeckSlot);
				if (oldSamurai != null) {
					currentCost			= oldSamurai.DeckCost;
				}
			}

			//--- 選択できる部隊のコストの最大値
			int inArmyMax			= m_Player.DeckCost - (m_CurrentDeck.Cost - currentCost);
			//--- 部隊在庫の数を数える
			for(int ii = 0; ii < 4 ; ++ii){
				if(m_CurrentDeck.getSamurai(ii) != null){
					++partySamuraiCount;
				}
			}

			//--- プレハブコントローラに対して再描画を指示する.
			foreach (cSamuraiThumbGridItemParam samuraiThumbParam in m_ThumbParam) {
				uint				serial				= samuraiThumbParam.Samurai.Serial;
				cSamurai			samurai				= m_Player.findSamurai(serial);
				bool				samuraiGray			= false;
				bool				samuraiPress		= false;
				// A match with a deck slot marks the entry pressed; the cost test runs only
				// against filled slots it does not match, so with an empty deck no samurai is
				// grayed for cost.
				for(int ii = 0; ii < 4 ; ++ii){
					cSamurai		currentSamurai		= m_CurrentDeck.getSamurai(ii);
					if(currentSamurai == null){
						continue;
					}
					if(currentSamurai.Serial == samurai.Serial){
						// In SamuraiAll mode a deck member's Check becomes its slot index plus
						// one; in Samurai mode a member of a slot other than the edited one is
						// grayed.
						if (m_CurrentMode == eMode.SamuraiAll) {
							//--- 「全員ダイアログ」に侍が載っているならしるし付き
							samuraiThumbParam.Check	= ii + 1;
						} else if (m_CurrentMode == eMode.Samurai) {
							if (m_DeckSlot != ii) {
								samuraiGray			= true;
								
							}
						}
						samuraiPress	= true;
						break;
					}else{
						if (samurai.DeckCost > inArmyMax) {
							samuraiGray	= true;
						}
					}
				}

				// Entries not found in the deck lose any check number left from earlier calls.
				if(samuraiPress == false){
					samuraiThumbParam.Check	= 0;
				}
				
				//--- 下から調べて最後に通っているものが本命。
				//--- まずチェック。
				if (m_DeckSlot < MaxSamuraiDeck) {
					if(samuraiPress){
						samuraiThumbParam.ButtonMode	= eBtnInputMode.Grayout;
					}else if (samuraiGray) {
						samuraiThumbParam.ButtonMode	= eBtnInputMode.TapDisable;
					} else {
						samuraiThumbParam.ButtonMode	= eBtnInputMode.Enable;
					}
				} else{
					if(samuraiPress){
						samuraiThumbParam.ButtonMode	= eBtnInputMode.Enable;
					} else {
						samuraiThumbParam.ButtonMode	= eBtnInputMode.TapDisable;
					}
				}
				//--- 次に「クリア」「リセット」の選択可否を判定
				if (m_CurrentDeck.getSamurai(0) != null) {
					this.m_Button[(int)eButton.Ok].Mode			= eBtnInputMode.Enable;
					this.m_Button[(int)eButton.Clear].Mode		= eBtnInputMode.Enable;
				} else {
					this.m_Button[(int)eButton.Ok].Mode			= eBtnInputMode.Disable;
					this.m_Button[(int)eButton.Clear].Mode		= eBtnInputMode.Disable;
				}
			}
		}	// checkGray().

		// ========================================
		
		/// <summary>直接出撃メニュー実行コルーチン</summary>
		public System.Collections.IEnumerator execute() {
			//--- 完了をリセット
			m_DlgOver	= false;
			// Both flags are cleared so the end or decision of an earlier run does not carry over.
			m_Decision	= false;
			
			//--- 生成待ち.
			if (!IsInitialize) {
				// Each of these checks yields one frame per object not yet initialized rather than
				// looping until it is.
				yield return null;
			}
			foreach (cPrefabControllerCommonSamuraiThumb itm in m_Thumb) {
				if (!itm.IsInitialize) {
					yield return null;
				}
			}
			if (m_CurrentMode == eMode.SamuraiAll) {
				//--- ダイアログのシンボル的な方にも描画待ち
				foreach (cPrefabControllerCommonSamuraiThumb itm in m_DeckThumb) {
					if (!itm.IsInitialize) {
						yield return null;
					}
				}
			}

			//--- まず表示
			this.Show();
			foreach (cPrefabControllerCommonSamuraiThumb itm in m_Thumb) {
				itm.Show();
				itm.RepositionStar();
			}
			if (m_CurrentMode == eMode.SamuraiAll) {
				foreach (cPrefabControllerCommonSamuraiThumb itm in m_DeckThumb) {
					if (itm.Samurai != null) {
						itm.Show();
					} else {
						itm.Hide();
					}
				}
			}
			//--- あとから追加が行われる事による障害の監視は無いので
			//--- 初期で必要に応じて再描画指示.
			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();
			m_ScrollController.ResetScroll();

			//--- フェードイン（フェード中なら他に任せて特別動作しない）
			m_UseFade = GenericUI.IsFadeShow();
			if (m_UseFade) {
				GenericUI.FadeIn();
			}
			
			//--- サムネの描画
			cGameManager.StartCoroutine(m_ThumbManager.execute());
			
			// The thumbnail manager started just above runs alongside this loop until finish;
			// LastSamurai is cleared so only a pick from this run is reported.
			m_LastSamurai		= null;

			for ( ; ; ) {
				//--- 次を選択しているにも関わらずアニメーションが滞留していた場合はスルー
				m_NextScene = GenericUI.GetNextSceneName();
				// A requested scene change ends the dialog at once; in SamuraiAll mode the deck is
				// first restored from the backup.
				if (m_NextScene != string.Empty) {
					if (m_CurrentMode == eMode.SamuraiAll) {
						ResumeDeck();
					}
					break;
				}
				
				// The sort dialog is polled each frame until closed, then its type is applied and
				// the list re-sorted, and checkButton runs once a frame later.
				if (m_PressSort) {
					//--- 並び替えUIを起動
					m_SortDialog.UpdateFocus(m_SortManager.SortType);
					m_SortDialog.Show();
					//--- 閉じられるかし監視
					for ( ; ; ) {
						yield return null;
						if (m_SortDialog.ClosePress) {
							break;
						}
					}
					m_VGrid.Clear();
					//--- 変更判定
					m_SortManager.ChangeSort(m_SortDialog.SortSamuraiType);
					ChangeSort();
					m_SortDialog.Hide();
					yield return null;
					
					this.checkButton();

					//--- Virtual-Gridの再表示
					m_VGrid.Refresh();
					
				} else {
					if (m_DetailSamurai != null) {
						//--- 詳細描画待ち
						yield return cGameManager.StartCoroutine(this.CheckSamurai());
						
						m_DetailSamurai = null;
						
						// After a detail popup the dialog ends when the scene holds a nonzero
						// nextQuestID outside PvP, leaving without the hide, restore and release
						// steps after the loop.
						if (!m_IsPvP && nextQuestID != 0) {
							//--- ダイアログ終了
							yield break;
						}
					} else {
						if (m_MenuButton.State == eBtnState.Release) {
							GenericUI.ShowGenericMenu();
						} else {
							//--- ボタンの選択判定更新
							this.checkButton();
							
							// When checkButton ended the dialog, a fade started on entry is played
							// out and awaited before leaving.
							if (m_DlgOver) {
								if (m_UseFade) {
									GenericUI.FadeOut();
									while (GenericUI.IsFadePlaying) {
										yield return null;
									}
									m_UseFade = false;
								}
								break;
							}
						}
					}
					//--- デッキの表示更新
					if (m_CurrentMode == eMode.SamuraiAll && m_RqDeckUpdate) {
						m_RqDeckUpdate = false;
						yield return cGameManager.StartCoroutine(this.updateDeck());
					}
					//--- ダイアログ下方の数値更新
					this.updateDialog();

					yield return null;
				}
			}	// 完了まで常駐.
			
			//--- リーソース監視が必要な物の破棄は戻り待ち
			this.Hide();
			foreach (cPrefabControllerCommonSamuraiThumb itm in m_Thumb) {
				itm.Hide();
			}
			//--- 隊列崩れ修正
			this.correct();
			
			//--- 全員ダイアログの場合でかつ戻った場合はバックアップから復元
			if (m_CurrentMode == eMode.SamuraiAll) {
				// Without Ok, a SamuraiAll session rolls back to the backup, and LastSamurai
				// becomes the restored deck's first member.
				if (!m_Decision) {
					ResumeDeck();
					m_LastSamurai = this.m_CurrentDeck.getSamurai(0);
				}
			}

			yield return cGameManager.StartCoroutine(releaseDeckThumbAtlas());

			yield return cGameManager.StartCoroutine(this.m_ThumbManager.finish());

			//--- バックアップの侍をクリア
			if (m_BackupDeck != null) {
				// The backup is emptied once the session ends.
				m_BackupDeck.clear();
			}
		}	// execute().

		private void setNextQuestID(ushort questID, int stageQuestID) {
			// The parent scene must be a cSceneControllerHomePartyOrganization, or this cast
			// throws InvalidCastException.
			cSceneControllerHomePartyOrganization scene =
				(cSceneControllerHomePartyOrganization)this.ParentScene;
			scene.nextQuestID = questID;
			scene.nextStageQuestID = stageQuestID;
		}

		private ushort nextQuestID {
			get {
				// Same cast as in setNextQuestID; execute reads this after each detail popup.
				cSceneControllerHomePartyOrganization scene =
					(cSceneControllerHomePartyOrganization)this.ParentScene;
				return scene.nextQuestID;
			}
		}

		/// <summary>侍タッチ時の詳細ウィンドウ起動コルーチン</summary>
		System.Collections.IEnumerator CheckSamurai() {
			// Viewing a samurai flagged as new clears its flag and resets the new markers on all
			// list thumbnails before the popup runs and is awaited.
			if(m_DetailSamurai.IsNewSerial){
				m_DetailSamurai.IsNewSerial = false;
				foreach(cPrefabControllerCommonSamuraiThumb itm in m_Thumb){
					itm.setNew(true, true);
				}
			}
			yield return cGameManager.StartCoroutine(
				cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(
					m_DetailSamurai, ParentScene, eLayer.UI_Over));
		}	// CheckSamurai().

		// ========================================
		// ● 

		/// <summary>完全表示状態に遷移させる</summary>
		void ShowAll() {
			// m_Base is the optional controller set through setBase.
			Show();
			//--- 親コンポーネントがあったら親コンポーネントもすぐ表示
			if (m_Base != null) {
				m_Base.Show();
			}
		}	// ShowAll().
		
		/// <summary>完全非表示状態に遷移させる</summary>
		void HideAll() {
			Hide();
			//--- 親コンポーネントがあったら親コンポーネントもすぐ非表示
			if (m_Base != null) {
				m_Base.Hide();
			}
		}	// HideAll().
		
		//--- 管轄外データの参照をセット

		/// <summary>親決定決定ダイアログ参照を取る。</summary>
		public void setBase(aPrefabController bas) {
			m_Base = bas;
		}	// setBase().

		/// <summary>現在のモードに合わせたスクロールバーの設定</summary>
		void setScrollMenu(eMode mode) {
			// Samurai mode uses the first list set, SamuraiAll the second, and None hides both
			// while keeping the previous scroll fields; the virtual grid is then moved under the
			// chosen grid and bound to that scroll view's panel.
			GameObject	vActive			= m_Obj[(int)eObj.UITMP_list_set_1];
			GameObject	hActive			= m_Obj[(int)eObj.UITMP_list_set_2];
			
			if (mode == eMode.None) {
				CSTransform.SetSafeActive(vActive, false);
				CSTransform.SetSafeActive(hActive, false);
			} else if (mode == eMode.Samurai) {
				CSTransform.SetSafeActive(vActive, true);
				CSTransform.SetSafeActive(hActive, false);

				m_ScrollView = CSTransform.GetSafeComponent<UIScrollView>(m_Obj[(int)eObj.ScrollView1]);
				m_ScrollController = CSTransform.GetSafeComponent<cMbUICommonScrollViewController>(m_Obj[(int)eObj.ScrollView1]);

				m_ScrollGrid = m_Obj[(int)eObj.ItemGrid1];

			} else {
				CSTransform.SetSafeActive(vActive, false);
				CSTransform.SetSafeActive(hActive, true);
	
				m_ScrollView = CSTransform.GetSafeComponent<UIScrollView>(m_Obj[(int)eObj.ScrollView2]);
				m_ScrollController = CSTransform.GetSafeComponent<cMbUICommonScrollViewController>(m_Obj[(int)eObj.ScrollView2]);
	
				m_ScrollGrid = m_Obj[(int)eObj.ItemGrid2];
			}
			
			CSTransform.SetParentAndResetTransform(m_VGrid.gameObject, m_ScrollGrid);
			m_VGrid.ParentPanel = m_ScrollView.panel;
		}	// setScrollMenu().

		// ========================================
		// ここからデッキ変更の巻き戻し処理
		// ========================================
		
		void ResumeDeck() {
			// Copies the backup into the same deck object instead of replacing it, so any code
			// holding m_CurrentDeck sees the restored members; does nothing when no backup was
			// taken.
			if (m_BackupDeck != null) {
				m_CurrentDeck.clear();
				m_CurrentDeck.copy(m_BackupDeck);

				//--- 再描画指示する
				m_RqDeckUpdate = true;
				Debug.LogWarning(eTTY.Home, "ResumeDeck.");
			}
		}	// ResumeDeck().

		// ========================================

	}	// aPrefabController.
}	// Samurai.App.Home.

/* EOF */

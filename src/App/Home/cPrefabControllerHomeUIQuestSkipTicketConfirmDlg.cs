/*
 * Shows the confirm dialog for spending skip tickets on a quest. One button skips a single run and
 * another skips several, and each shows its ticket and stamina cost. Create builds the stamina
 * gauge, item thumbnail and dialog prefab, and Awake looks up the widgets. SetUp fills them for
 * one quest and difficulty and works out the multi-skip count. Execute shows the dialog, polls the
 * button flags that Update refreshes and stores the chosen count in SkipCount, while hiding runs
 * on its own coroutine that IsHidePlaying tracks.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	/// <summary>
	/// クエストスキップチケット利用確認画面
	/// </summary>
	public class cPrefabControllerHomeUIQuestSkipTicketConfirmDlg : aPrefabController {
		private const int TICKET_COST_ONE_SKIP = 1; // 1周分スキップに必要なチケット数
		private const int SKIP_COUNT_ONE_SKIP = 1; // 1回スキップ
		private const int TICKET_COST_MAX = 10; // 最大スキップに必要なチケット数
		private const int SKIP_COUNT_MAX = 10; // 最大スキップ
		/// <summary>
		/// The multi-skip button is never labelled with fewer than this many runs, even when fewer
		/// can be afforded.
		/// </summary>
		private const int SKIP_COUNT_MULTI_SKIP_MIN = 2; // 複数回スキップ下限

		private cPrefabControllerCommonItemThumb m_ItemThumb = null;
		private cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge = null;
		private GameObject m_StaminaParent = null;
		private cMbUIControlButton m_CloseButton;
		private bool m_PressClose;
		private cMbUIControlButton m_BackFilterButton;
		private bool m_PressBackFilter;
		private UILabel m_ItemName;
		private UILabel m_ItemCount;
		private GameObject m_ThumbRoot;
		private cMbUIControlButton m_ExecOneButton = null;
		private bool m_PressExecOne = false;
		private UILabel m_ExecOneTicketCost = null;
		private UILabel m_ExecOneSkipCount = null;
		private UILabel m_ExecOneStaminaCost = null;
		private Vector3 m_ExecOneObjPos;
		private cMbUIControlButton m_ExecMultiButton = null;
		private bool m_PressExecMulti = false;
		private UILabel m_ExecMultiTicketCost = null;
		private UILabel m_ExecMultiSkipCount = null;
		private UILabel m_ExecMultiStaminaCost = null;
		/// <summary>
		/// True from the start of HideAndReleaseAtlas until the thumbnail atlas is released;
		/// Execute and the owning screen wait on it.
		/// </summary>
		private bool m_IsHidePlaying = false;

		private int m_SkipCount = 0;
		/// <summary>
		/// Count offered by the multi button. SetUp recomputes it whenever the multi row is shown,
		/// and it is copied to m_SkipCount when that button is chosen.
		/// </summary>
		private int m_MultiSkipCount = SKIP_COUNT_MAX;

		public cPrefabControllerHomeUIQuestSkipTicketConfirmDlg( aSceneController parentScene )
		: base( parentScene ) {
		}

		/// <summary>
		/// 閲覧を閉じるボタンを押した
		/// </summary>
		public bool PressClose {
			// Closing, tapping the background filter and the inherited BackButton all count as a
			// cancel.
			get { return( m_PressClose || m_PressBackFilter || BackButton ); }
		}

		/// <summary>
		/// 1周分スキップのボタンを押した
		/// </summary>
		public bool PressExecOne {
			get { return( m_PressExecOne ); }
		}

		/// <summary>
		/// クエストスキップのボタンを押した
		/// </summary>
		public bool PressExecMulti {
			get { return( m_PressExecMulti ); }
		}

		public bool IsHidePlaying {
			get { return( m_IsHidePlaying ); }
		}

		/// <summary>
		/// スキップ回数
		/// </summary>
		public int SkipCount {
			get { return( m_SkipCount ); }
		}

		/// <summary>
		/// 作成
		/// </summary>
		public IEnumerator Create() {
			// スタミナゲージ
			// ボタンで戻るボタンやシステムボタンをロックさせないようにUI_Overのレイヤーで作る
			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge( ParentScene );
    		yield return cGameManager.StartCoroutine( m_UIStaminaGauge.Create( false, false, eLayer.UI_Over ) );

			m_ItemThumb = new cPrefabControllerCommonItemThumb( ParentScene );
			yield return cGameManager.StartCoroutine( m_ItemThumb.create( eLayer.UI_Over, 1f ) );

			cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Home/UIQuestSkipTicketConfirmDlg", false );
            while ( ab.IsLoading ) {
                yield return null;
            }
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );

			AddChildPrefabController( m_UIStaminaGauge );
			// m_StaminaParent and m_ThumbRoot are looked up by Awake from the dialog prefab, so
			// this reparenting has to follow the prefab instantiation above.
			m_UIStaminaGauge.Object.transform.parent = m_StaminaParent.transform;
			m_UIStaminaGauge.Object.transform.localPosition = Vector3.zero;

			m_ItemThumb.setRootObject( m_ThumbRoot, false );
			m_ItemThumb.Object.transform.localPosition = Vector3.zero;
			m_ItemThumb.Object.transform.localScale = Vector3.one;
			AddChildPrefabController( m_ItemThumb );
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public IEnumerator SetUp( cQuestInfomation info, eQuestDifficulty difficulty ) {
			cItem ticket = null;
			cPlayer player = GameManager.ParamManager.Player;
			System.Collections.Generic.List<cItem> ticket_list = player.ItemList.getCategoryList( eItemCategory.SkipTicket );
			// Picks the first owned skip ticket whose ID matches the quest's ticket; the code
			// below reads its name and count, so the player must hold that ticket.
			for ( int i = 0; i < ticket_list.Count; ++i ) {
				if ( ticket_list[i].SkipTicket.ID == info.SkipTicket ) {
					ticket = ticket_list[i];
					break;
				}
			}

			// チケットを設定
			m_ItemThumb.setItem( ticket, eItemThumbType.Simple );
			// The thumbnail only displays the ticket here; it takes no input.
			m_ItemThumb.setButtonMode( eBtnInputMode.NoInput );
			yield return cGameManager.StartCoroutine( m_ItemThumb.loadAtlas() );

			m_ItemName.text = ticket.Name;
			m_ItemCount.text = ticket.Count.ToString();

			int ap_cost = info.getAP( difficulty );
			int entry_max = info.getEntryLimit( difficulty );
			// Runs still allowed for this difficulty; an entry limit of zero means unlimited, as
			// the check further down shows.
			int entry_remain = entry_max - info.getEntryCount( difficulty );

			string num_format = Text.Get( "HomeQuestSkipConfirmDlgNumFormat" );
			string num_format_red = Text.Get( "HomeQuestSkipConfirmDlgNumFormat_Red" );

			m_ExecOneSkipCount.text = string.Format( Text.Get( "HomeQuestSkipConfirmDlgSkipCountFormat" ), SKIP_COUNT_ONE_SKIP );
			m_ExecOneTicketCost.text = string.Format( 
					 num_format, TICKET_COST_ONE_SKIP );
			m_ExecOneStaminaCost.text = string.Format( 
					 num_format, ap_cost);
			if ( entry_remain == 1 ) {	// 挑戦回数が残り1回
				// With one run left, only the single-skip row stays: it is centred horizontally at
				// its stored height, and the multi row's parent is hidden.
				m_ExecOneButton.transform.parent.localPosition = new Vector3( 0f, m_ExecOneObjPos.y );
				CSTransform.SetSafeActive( CSTransform.GetParent( m_ExecMultiButton.gameObject ), false );
			}
			else {						// スキップ可能挑戦回数分実行できる
				// Restores the position captured in Awake, undoing any centring done by an earlier
				// SetUp on this reused dialog.
				m_ExecOneButton.transform.parent.localPosition = m_ExecOneObjPos;
				CSTransform.SetSafeActive( CSTransform.GetParent( m_ExecMultiButton.gameObject ), true );

				// The upper bound is the smallest of 10, the tickets held and, when entries are
				// limited, the runs remaining.
				int skip_count_min = SKIP_COUNT_MAX;
				if ( ticket.Count < skip_count_min ) {
					skip_count_min = ticket.Count;
				}
				if ( entry_max > 0 &&				// ゼロならば無限
					 entry_remain < skip_count_min ) {
					skip_count_min = entry_remain;
				}

				// スキップ可能回数をスタミナで絞り込む
				int temp_skip_count_min = skip_count_min;
				// Takes the largest count whose total stamina the player has. Example: 7 tickets,
				// 4 runs left, 30 AP, cost 10: the bound is 4, 40 > 30 fails, 30 ≥ 30 gives 3. If
				// not even one run is affordable, the count keeps its earlier value and the AP
				// check below catches it.
				for ( int i = temp_skip_count_min; i > 0; --i ) {
					if ( player.Ap >= i * ap_cost ) {
						skip_count_min = i;
						break;
					}
				}
				// A smaller result is raised to 2; the checks below then show the shortfall in red
				// and disable the button.
				if ( skip_count_min < SKIP_COUNT_MULTI_SKIP_MIN ) {
					skip_count_min = SKIP_COUNT_MULTI_SKIP_MIN;
				}
				m_MultiSkipCount = skip_count_min;

				// 足りているかチェック
				bool is_enough_ticket = true;
				bool is_enough_ap = true;
				if ( ticket.Count < m_MultiSkipCount ) {
					is_enough_ticket = false;
				}
				if ( player.Ap < ap_cost * m_MultiSkipCount ) {
					is_enough_ap = false;
				}

				m_ExecMultiSkipCount.text = string.Format( Text.Get( "HomeQuestSkipConfirmDlgSkipCountFormat" ), m_MultiSkipCount );
				// The red format marks whichever cost the player cannot cover.
				string str_format = ( is_enough_ticket == true ) ? num_format : num_format_red;
				m_ExecMultiTicketCost.text = string.Format( 
					str_format, m_MultiSkipCount );
				str_format = ( is_enough_ap == true ) ? num_format : num_format_red;
				m_ExecMultiStaminaCost.text = string.Format( 
					str_format, ap_cost * m_MultiSkipCount );

				// NoInput makes the button unpressable when either tickets or stamina are short.
				m_ExecMultiButton.Mode = ( is_enough_ticket == false || is_enough_ap == false ) ? eBtnInputMode.NoInput : eBtnInputMode.Normal;
			}
			yield return null;
		}

		/// <summary>
		/// ダイアログ実行
		/// </summary>
		public IEnumerator Execute() {
			// Waits for a hide started by the previous Execute to finish before showing the dialog
			// again.
			while ( m_IsHidePlaying ) {
				yield return null;
			}
			Show(0.0f);
			SoundManager.PlaySE( "se009" );
			while( IsPlaying ) {
				yield return null;
			}

			// 確認ダイアログ
			while( true ) {
				if ( PressClose ) {
					// Zero means cancelled; the owner reads SkipCount after this returns.
					m_SkipCount = 0;
					break;
				}
				else if ( PressExecOne ) {
					m_SkipCount = SKIP_COUNT_ONE_SKIP;
					break;
				}
				else if ( PressExecMulti ) {
					m_SkipCount = m_MultiSkipCount;
					break;
				}
				yield return null;
			}

			if ( m_SkipCount > 0 ) {
				SoundManager.PlaySE( "se458" );
			}
			else {
				SoundManager.PlaySE( "se003" );
			}
			// Started without waiting, so Execute returns while the dialog is still hiding;
			// IsHidePlaying reports when it is done.
			cGameManager.StartCoroutine( HideAndReleaseAtlas() );
		}

		public IEnumerator HideAndReleaseAtlas() {
			m_IsHidePlaying = true;

			// 隠す
			Hide(0.0f);
			while( IsPlaying ) {
				yield return null;
			}

			// The atlas loaded in SetUp is released only after the hide animation ends.
			yield return cGameManager.StartCoroutine( m_ItemThumb.releaseAtlas() );
			m_IsHidePlaying = false;
		}

        /// <summary>
        /// 起動時処理
        /// </summary>
        public override void Awake() {
			m_childHideOff = true;

			cMbUIControlIndexer ctrl = Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton = ctrl.getComponent<cMbUIControlButton>( "CloseButton" );
			m_BackFilterButton = ctrl.getComponent<cMbUIControlButton>( "BackFilter" );
			m_ItemName = ctrl.getComponent<UILabel>( "ItemName" );
			m_ItemCount = ctrl.getComponent<UILabel>( "ItemCount" );
			m_ThumbRoot = ctrl.getGameObject( "ThumbRoot" );
			m_ExecOneButton = ctrl.getComponent<cMbUIControlButton>( "ExecOneButton" );
			m_ExecOneTicketCost = ctrl.getComponent<UILabel>( "ExecOneTicketCost" );
			m_ExecOneSkipCount = ctrl.getComponent<UILabel>( "ExecOneSkipCount" );
			m_ExecOneStaminaCost = ctrl.getComponent<UILabel>( "ExecOneStaminaCost" );
			m_ExecMultiButton = ctrl.getComponent<cMbUIControlButton>( "ExecMultiButton" );
			m_ExecMultiTicketCost = ctrl.getComponent<UILabel>( "ExecMultiTicketCost" );
			m_ExecMultiSkipCount = ctrl.getComponent<UILabel>( "ExecMultiSkipCount" );
			m_ExecMultiStaminaCost = ctrl.getComponent<UILabel>( "ExecMultiStaminaCost" );
			// Captured once, before SetUp can move it, so later setups can restore the two-row
			// layout.
			m_ExecOneObjPos = m_ExecOneButton.transform.parent.localPosition;
			m_StaminaParent = ctrl.getGameObject( "StaminaParent" );

			ShowInit();
		}

        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void Start() {
			InitializeEnd();
		}

        /// <summary>
        /// 毎フレーム更新処理
        /// </summary>
        public override void Update() {
			if ( IsInitialize == false ) {return;}

			// Button states are not refreshed before initialization or while a show or hide
			// animation plays, so the flags keep their last values then.
			if ( IsPlaying ) {
				return;
			}

			// Each flag is true only in a frame where its button reports the Release state.
			m_PressClose = ( m_CloseButton.State == eBtnState.Release );
			m_PressBackFilter = ( m_BackFilterButton.State == eBtnState.Release );
			m_PressExecOne = ( m_ExecOneButton.State == eBtnState.Release );
			m_PressExecMulti = ( m_ExecMultiButton.State == eBtnState.Release );
		}
	}
}

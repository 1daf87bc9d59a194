/*
 * Runs the whole skip-ticket flow for one quest and difficulty. Create stores the quest, preloads
 * the related UI bundles and instantiates this screen. Execute asks the confirm dialog for a run
 * count, syncs the clock, checks the quest's time limit and requests the skip from the game
 * server. It then plays the reward and experience screens and applies the returned player values.
 * Server item handling and cue-sheet loading run as side coroutines, which Execute waits on before
 * releasing sounds.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.App.Field;

namespace Samurai.App.Home {
	/// <summary>
	/// スキップチケットクエスト選択画面
	/// </summary>
	public class cPrefabControllerHomeUIQuestSkipTicketMain : aPrefabController {
		private cQuestInfomation	m_QuestInfo;
		private eQuestDifficulty	m_Difficulty;
		private cPreloader 			m_Preloader = new cPreloader();
		private cFieldData			m_FieldData;
		/// <summary>
		/// Created on first use and reused by later Execute calls; OnDestroy destroys it.
		/// </summary>
		private cPrefabControllerHomeUIQuestSkipTicketConfirmDlg	m_UISkipTicketConfirmDlg;
		private const string SoundField = "Field";
		private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";
		private string m_KunoichiVoice;
		private bool m_IsSoundLoading = false;
		private bool m_IsSoundLoaded = false;
		private int m_SkipCount;
		/// <summary>
		/// Filled by the server calls and read by the reward and result screens; the same instance
		/// is reused across runs.
		/// </summary>
		private cSkipTicketResultParam			m_ResultParam = new cSkipTicketResultParam();
		/// <summary>
		/// True while questSkip_AddItem is in flight; Execute waits for it to clear before
		/// finishing.
		/// </summary>
		private bool m_IsConnecting = false;
		/// <summary>
		/// CheckSyncTimeFunc, SyncTimeFunc and CheckTimeLimitFunc are called without a null check,
		/// so they must be set before Execute; the two detail callbacks are optional.
		/// </summary>
		public  System.Func<bool>						CheckSyncTimeFunc {get; set;}
		public  System.Func<IEnumerator>				SyncTimeFunc {get; set;}		// 時刻合わせ
		public  System.Func<cQuestInfomation, bool>		CheckTimeLimitFunc {get; set;}
		public  System.Func<List<aPrefabController>, cSamurai, IEnumerator>		UnitDetailFunc {get; set;}
		public  System.Func<List<aPrefabController>, cWeapon , IEnumerator>		WeaponDetailFunc {get; set;}

		IEnumerator questSkip() {
			cGameServer server = GameManager.ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( 
				server.questSkip( 
					m_QuestInfo.ID, 
					m_Difficulty, 
					m_SkipCount, 
					m_ResultParam 
				)
			);
			// Records which quest the result belongs to once the server call has returned.
			m_ResultParam.ID = m_QuestInfo.ID;
		}

		IEnumerator questSkip_AddItem() {
			m_IsConnecting = true;
			cGameServer server = GameManager.ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( 
				server.questSkip_AddItem( 
					m_ResultParam
				)
			);
			m_IsConnecting = false;
		}

		public int SkipCount {
			get {
				return( m_SkipCount );
			}
		}

		public cPrefabControllerHomeUIQuestSkipTicketMain( aSceneController parentScene )
		: base( parentScene ) {
		}

		public override void Awake() {
			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
		}

		public override void Update() {
			if ( IsInitialize == false ) {return;}

			// メインの実行
			if ( IsPlaying ) {
				return;
			}
		}

		public IEnumerator Create( cQuestInfomation questInfo, eQuestDifficulty difficulty, cFieldData fieldData ) {
			m_QuestInfo = questInfo;
			m_Difficulty = difficulty;
			m_FieldData = fieldData;
			// The preloaded bundles stay loaded until Execute releases them after hiding.
			m_Preloader.StartLoad( ResourceManager );
			while( m_Preloader.IsLoading ) {
				yield return null;
			}

			cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Home/UIQuestSkipTicketMain", false );
            while ( ab.IsLoading ) {
                yield return null;
            }
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		public override void OnDestroy() {
			base.OnDestroy();

			if ( m_UISkipTicketConfirmDlg != null ) {
				m_UISkipTicketConfirmDlg.Destroy( true );
			}
		}

		public IEnumerator Execute() {
			while ( IsInitialize == false ) {
				yield return null;
			}

			Show(0.0f);

			// 確認ダイアログ
			yield return cGameManager.StartCoroutine( executeConfirmDialog() );

			// 時刻を確認して、ずれていれば時刻を同期させる
			if ( CheckSyncTimeFunc() == false ) {
				yield return cGameManager.StartCoroutine( SyncTimeFunc() );
			}

			// 有効期限切れなら、受注を中止する
			if ( CheckTimeLimitFunc( m_QuestInfo ) == true ) {
				GenericUI.ShowCommonDialog( Text.Get("QuestTimeLimitOverTitle") , Text.Get("QuestTimeLimitOverMain") , (int)eGenericUiCommonDialogButton.Ok , false );
				while( GenericUI.IsShowDialog ) {
					yield return null;
				}
				// An expired quest turns the choice into a cancel, so no stamina is spent and no
				// request is sent.
				m_SkipCount = 0;
			}

			if ( m_SkipCount > 0 ) {
				// スタミナ減らす
				ParamManager.Player.setAp( ParamManager.Player.Ap - m_SkipCount * m_QuestInfo.getAP( m_Difficulty ) );

				// スキップを要求する
				yield return cGameManager.StartCoroutine( questSkip() );
				// Not awaited: the reward screens start while the item step runs, and
				// m_IsConnecting is checked before Execute ends.
				cGameManager.StartCoroutine( questSkip_AddItem() );

				// Loads the field and voice cue sheets alongside the reward screen; executeExpGain
				// waits for the load to finish.
				cGameManager.StartCoroutine( loadSound() );
			
				// 報酬演出
				yield return cGameManager.StartCoroutine( executeReward() );
				yield return cGameManager.StartCoroutine( executeExpGain() );

				// Runs after both screens, so the player's AP, money and kunoichi life end with
				// the server's values.
				m_ResultParam.ApplyParam( ParamManager.Player );
			}

			// 隠す
			Hide(0.0f);
			while( IsPlaying ) {
				yield return null;
			}

			// Bundles are released only once the screen is hidden. The dialog's hide, the item
			// request and sound loading must all finish before the cue sheets are released.
			m_Preloader.Release();
			while( m_UISkipTicketConfirmDlg.IsHidePlaying ) {
				yield return null;
			}
			while( m_IsConnecting == true ) {
				yield return null;
			}
			while( m_IsSoundLoading == true ) {
				yield return null;
			}
			releaseSound();
		}

		private IEnumerator executeConfirmDialog() {
			if(m_UISkipTicketConfirmDlg == null) {
				m_UISkipTicketConfirmDlg = new cPrefabControllerHomeUIQuestSkipTicketConfirmDlg( ParentScene );
				yield return cGameManager.StartCoroutine( m_UISkipTicketConfirmDlg.Create() );
				while( m_UISkipTicketConfirmDlg.IsInitialize == false ) {
					yield return null;
				}
			}
			yield return cGameManager.StartCoroutine( m_UISkipTicketConfirmDlg.SetUp( m_QuestInfo, m_Difficulty ) );
			yield return cGameManager.StartCoroutine( m_UISkipTicketConfirmDlg.Execute() );

			// Zero when the player cancelled.
			m_SkipCount = m_UISkipTicketConfirmDlg.SkipCount;
		}

		private IEnumerator executeReward() {
			cPrefabControllerHomeUIQuestSkipResultReward uiReward = new cPrefabControllerHomeUIQuestSkipResultReward( ParentScene );
			uiReward.UnitDetailFunc = ExecuteUnitDetail;
			uiReward.WeaponDetailFunc = ExecuteWeaponDetail;
			yield return cGameManager.StartCoroutine( uiReward.Create() );
			yield return cGameManager.StartCoroutine( uiReward.CreateItem( m_ResultParam ) );
			yield return cGameManager.StartCoroutine( uiReward.Execute() );
			uiReward.Destroy( true );
		}

		private void startPreloadReward() {
		}

		private IEnumerator executeExpGain() {
			cPrefabControllerFieldUIResult uiResult = new cPrefabControllerFieldUIResult( ParentScene, m_FieldData );
			uiResult.SetSkipTicketResult( m_ResultParam );

			cAssetBundle ab = ResourceManager.LoadDirectory( "UI/Home" , false , false );
			while( ab.IsLoading ) {
				yield return null;
			}

			yield return cGameManager.StartCoroutine( uiResult.Create( ab ) );
			while( uiResult.IsInitialize == false ) {
				yield return null;
			}
			// The result screen runs only after loadSound has finished loading its cue sheets.
			while( m_IsSoundLoading ) {
				yield return null;
			}

			yield return cGameManager.StartCoroutine( uiResult.execute( false ) );
			uiResult.Destroy( true );

			// The directory bundle is released only after the result screen is destroyed.
			ab.Release();
		}

		public IEnumerator ExecuteUnitDetail( List<aPrefabController> caller, cSamurai samurai ) {
			// Adds this screen to the caller list before forwarding to the owner's handler, and
			// forwards only when a handler is set.
			caller.Add( this );
			if ( UnitDetailFunc != null ) {
            	yield return cGameManager.StartCoroutine( UnitDetailFunc( caller, samurai )  );
			}
		}
		public IEnumerator ExecuteWeaponDetail( List<aPrefabController> caller, cWeapon weapon ) {
			caller.Add( this );
			if ( WeaponDetailFunc != null ) {
            	yield return cGameManager.StartCoroutine( WeaponDetailFunc( caller, weapon )  );
			}
		}

		private IEnumerator loadSound() {
			m_IsSoundLoading = true;
			System.Collections.ArrayList corList = new System.Collections.ArrayList();

			cKunoichi kunoichi = GameManager.ParamManager.Player.Kunoichi;
			// The voice sheet name pads the kunoichi ID to three digits: ID 7 gives
			// VO_KUNOICHI_007.
			m_KunoichiVoice = string.Format( SoundKunoichi , (int)kunoichi.ID );
			cCoroutine.Pool( SoundManager.LoadCueSheet( SoundField, false ), corList );
			cCoroutine.Pool( SoundManager.LoadCueSheet( m_KunoichiVoice, false ), corList );
			
			// Run is polled each frame until it stops returning true for the pooled loads.
			while( cCoroutine.Run( corList ) ) {
				yield return null;
			}
			m_IsSoundLoading = false;
			m_IsSoundLoaded = true;
		}

		private void releaseSound() {
			// Releases only what loadSound finished loading, so a cancelled skip releases nothing.
			if ( m_IsSoundLoaded ) {
				SoundManager.ReleaseCueSheet( m_KunoichiVoice );
				SoundManager.ReleaseCueSheet( SoundField );
			}
			m_IsSoundLoaded = false;
		}

		// 全部
		private class cPreloader : aAssetBundlePreloader {
			public cPreloader() {}
			public override void StartLoad( cResourceManager rm ) {
				StartLoadBinder( 
					rm, 
					"UI/Home", 
					new string[] {
						"UIQuestSkipTicketMain",
						"UIQuestSkipTicketConfirmDlg",
						"UIQuestSkipTicketResultReward",
						"UIResult_SkipTicket",
						"UIResultSamurai_SkipTicket",
					} 
				);
			}
		}
	}
}

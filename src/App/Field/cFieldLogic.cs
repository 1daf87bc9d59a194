/*
 * Runs one quest's field session as a phase machine that is driven by coroutines. The constructor
 * wires the managers and the viewer settings. create() starts, resumes or re-enters the quest,
 * reads the last battle result and builds or reloads the field controller. execute() then plays
 * the opening steps and waits in its main loop. During that loop, Update() ticks the controller
 * and the time limits, Input() turns buttons into moves or menu phases, and the controller's
 * movement-finished callback picks a phase from what the player stepped on. m_Phase is the state
 * they all share. create() must complete before execute() runs, and execute() ends by handling
 * clear, loss, encounter, jump or result.
 */
namespace Samurai.App.Field
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Samurai.App;
	using Samurai.App.Battle;
	using Samurai.App.Common;
	using Samurai.App.Generic;
	using Samurai.UI;
	using Samurai.Network;
	using Samurai.Sound;
	using Samurai.App.Field;

	/// <summary>
	/// フィールドロジック制御クラス
	/// </summary>
	public class cFieldLogic
	{
		/// <summary>
		/// Chosen by the caller of the constructor. None is normal play. Single and Multi both set
		/// viewer mode and switch off field kunoichi skills, and Multi also forces the multiplayer
		/// path.
		/// </summary>
		public enum eViewer
		{
			None = 0,
			Single,
			Multi,
		}

		/// <summary>
		/// フェーズ
		/// </summary>
		private enum ePhase
		{
			/// <summary>
			/// InGame is the phase in which Input() reads buttons and Update() checks the time
			/// limit. Any other value ends execute()'s inner wait loop so that the new phase can be
			/// dispatched.
			/// </summary>
			InGame,
			Start,
			Goal,
			Clear,
			Lose,
			Escape,
			/// <summary>
			/// Failure is the single-player timeout set in Update(). execute() turns it into a
			/// continue offer, and into Lose only when that offer is not taken or not available.
			/// </summary>
			Failure,
			Option,
			Encount,
			ChakraGet,
			ChakraGetSkill,
			DeckUnit,
			Kunoichi,
			KunoichiMulti,
			Warp,
			Trap,
			GateSwitch,
			PowerSpot,
			Chest,
			Target,
			Result,
			UseItem,
			WalkSkill,
			Continue,	//!< クエスト失敗時にコンティニューを行う
			Map,
			Tutorial,
			Event,
			/// <summary>
			/// JumpCheck shows the stair confirmation inside the loop. Jump makes the loop exit so
			/// that executeJump() runs after it, with the controller kept alive.
			/// </summary>
			JumpCheck,
			Jump,
			Portal,
			Unlock,
		}

		/// <summary>　移動後入力を受け付けなくなる時間の閾値 </summary>
		private const float TurnLimit = 1.0f;
		/// <summary>
		/// Holds a cFieldControllerMultiplay or a cFieldControllerSingleplay built in create(). It
		/// is set back to null only by ReleaseFieldController(), so code that runs between
		/// encounters can still find the previous controller.
		/// </summary>
		private aFieldController	m_FieldController = null;
		/// <summary> フィールドデータ </summary>
		private cFieldData			m_FieldData = null;
		/// <summary>
		/// Quest-table entry for the current field. checkEvent() reads it, and executeJump() swaps
		/// it for the next stage's entry.
		/// </summary>
		private cQuestInfomation	m_QuestInfo = null;
		/// <summary> フィールドスキル制御 </summary>
		private cFieldKunoichiSkill m_KunoichiSkill = null;
		/// <summary> 内部フェーズ </summary>
		private ePhase				m_Phase = ePhase.InGame;
		/// <summary>
		/// Taken from ParamManager.Player in the constructor. It supplies the deck, the kunoichi,
		/// the items and GamePhase for the whole session.
		/// </summary>
		private cPlayer				m_Player = null;
		/// <summary>
		/// Seconds left before another turn is accepted. A turn sets it to TurnLimit, and Input()
		/// counts it down by Time.deltaTime. Any step, or a neutral stick, drops it to zero
		/// straight away.
		/// </summary>
		private float				m_TurnLimit;
		private int					m_BgmNo;							//!< BGM番号
		private bool				m_BgmPlay;							//!< 再生中フラグ
		/// <summary>
		/// Index 0–4 of the deck unit last found pressed by Input(). executeDeckUnit() reads it to
		/// open that unit's status.
		/// </summary>
		private int					m_UnitIndex;
		/// <summary>
		/// Stored as a negative value so that it can be added to the kunoichi's life. For example,
		/// a LifeDecrease of 3 gives -3 on each completed step.
		/// </summary>
		private int					m_LifeCost;							//!< 移動毎の体力下降値
		private bool				m_Jumped;							//!< 階層ジャンプ後に開始演出を行わないためのフラグ
		private bool				m_PortalExit;						//!< ポータル使用による終了フラグ
		/// <summary>
		/// Set to true after each single-player step and copied straight onto the status UI.
		/// </summary>
		private bool				m_AnnouncePermitFlag;
		private bool				m_ForceClear;						//!< 強制クリア
		private sQuestEvent[]		m_EventID = null;					//!< 発生したイベント
		private cMbCriAtomSource	m_TrapD1LoopSE = null;				//!< ループ再生SE
		private	bool				m_SaveRequest = false;				//!< セーブ実行するかのフラグ
		private bool				m_isDebugCleared = false;
		/// <summary> クエスト復帰フラグ </summary>
		private bool				m_resumption = false;
		/// <summary>
		/// Supplies IsOngoing and Process() to create(). It is also handed to the field
		/// controller's create() so the controller can restore its own state.
		/// </summary>
		private readonly cQuestResumptionHandler m_resumptionHandler;
		/// <summary> ビューワーモードかどうか </summary>
		private readonly bool m_isViewerMode = false;

		/// <summary> 親SceneController </summary>
		private readonly aSceneController ParentScene = null;
		/// <summary> ゲームマネージャー </summary>
		private readonly cGameManager GameManager = null;
		/// <summary> ゲームパラメーターマネージャー </summary>
		private readonly cGameParamManager ParamManager = null;
		/// <summary> シーンマネージャー </summary>
		private readonly cSceneManager SceneManager = null;
		/// <summary> サウンドマネージャー </summary>
		private readonly cSoundManager SoundManager = null;
		/// <summary> General から引き継ぎ </summary>
		private readonly cSceneControllerGenericMain GenericUI = null;

		/// <summary>
		/// Stays true until execute() has finished its start handling. Until then Update() does not
		/// drive the controller, although multiplayer time display still runs.
		/// </summary>
		private bool m_Initializing = true;

		/// <summary>DLC更新通知用</summary>
		public bool isDlcUpdate { get; private set; }

		/// <summary> フィールド画面のUI </summary>
		public cPrefabControllerFieldUIMain UI { get; private set; }

		/// <summary> マルチプレイクエストデータを参照しているか </summary>
		public bool isMultiplay { get; private set; }

		/// <summary>
		/// True when the quest genre is Infinity. Such quests go straight to Lose on a timeout
		/// instead of offering a continue.
		/// </summary>
		public bool isInfinity { get; private set; }


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cFieldLogic ( cPrefabControllerFieldUIMain uiMain, cQuestResumptionHandler resumptionHandler, aSceneController parentScene, eViewer viewer )
		{
			// Any exception in the setup below is logged and swallowed. Fields not yet assigned at
			// that point stay at their defaults, and later calls will meet them as null.
			try
			{
				this.UI = uiMain;
				ParentScene = parentScene;
				GameManager = ParentScene.GameManager;
				ParamManager = GameManager.ParamManager;
				SceneManager = GameManager.SceneManager;
				SoundManager = GameManager.SoundManager;

				m_resumptionHandler = resumptionHandler;
				m_resumption = false;

				cGameParamManager param = GameManager.ParamManager;
				m_Player = param.Player;

				GenericUI = parentScene.GenericUI;
				cKunoichi kunoichi = m_Player.Kunoichi;
				m_KunoichiSkill = kunoichi.FieldKunoichiSkill;
				// The skill object is given a back-reference to this instance before it is used
				// elsewhere.
				m_KunoichiSkill.FieldLogic = this;
				// Multiplayer is decided by whether multiplayer field data is present. The Multi
				// viewer case below can force it on.
				isMultiplay = param.MultiplayFieldData != null;
				isInfinity = param.QuestTable.get(param.FieldID).Genre == eQuestGenre.Infinity;

				switch (viewer)
				{
					case eViewer.Single:
						m_isViewerMode = true;
						//フィールド上のクノイチスキルを無効化します
						if (m_KunoichiSkill != null)
						{
							m_KunoichiSkill.SkillOff = true;
						}
						break;

					case eViewer.Multi:
						isMultiplay = true;
						// If no multiplayer data exists, a debug quest matching FieldID is loaded.
						// This is needed because the next statement dereferences
						// MultiplayFieldData.
						if (ParamManager.MultiplayFieldData == null)
						{
							param.setMultiplayQuest(ParamManager.findMultiplayQuestDataIDForDebug(ParamManager.FieldID));
						}

						//強制的にクエストフィールドアドレスを書き換えるフラグを立てる
						param.MultiplayFieldData.addressOverride = true;

						// Viewer modes share the normal field logic but disable skills.
						// isMultiplay, not viewer mode, decides the path taken in create().
						m_isViewerMode = true;
						//フィールド上のクノイチスキルを無効化します
						if (m_KunoichiSkill != null)
						{
							m_KunoichiSkill.SkillOff = true;
						}
						break;

					default:
						m_isViewerMode = false;
						break;
				}
			}
			catch (Exception ex)
			{
				// Failures are only logged, so the caller receives a constructed object whatever
				// happened.
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// クエスト初期化
		/// </summary>
		public IEnumerator create( bool reload = false )
		{
			// Prepares the quest, and is called again when returning from battle. With reload set
			// to true, the existing controller is reloaded instead of being rebuilt.
			cGameParamManager pm = GameManager.ParamManager;

			bool eraseEncountEnemy = true;

			// The start-or-resume block runs only while the player's game phase is None or
			// QuestDemo. It ends by setting the phase to Quest, so later calls (for example, after
			// a battle) skip straight to reading the current FieldData.
			if (m_Player.GamePhase == ePlayerGamePhase.None || m_Player.GamePhase == ePlayerGamePhase.QuestDemo)
			{
				if (pm.FieldData == null)
				{
					Debug.LogException(new UnityException("FieldData no loaded!"));
					yield break;
				}

				// Kunoichi skills are bound to the field data before anything can query them.
				pm.FieldData.initKunoichiSkill(m_Player.Kunoichi);

				cGameServer server = pm.GameServer;

				cFriend friend = pm.Player.QuestFriend;

				//クエスト復帰中であるかをチェック
				m_resumption = m_resumptionHandler.IsOngoing;

				// On a fresh start, the enemy-appearance meter is reset and the server is told the
				// quest has begun. For single play, the start request is sent only from phase
				// None, so QuestDemo skips it. The friend ID is 0 when there is no quest friend.
				if (m_resumption == false)
				{
					pm.FieldData.EnemyAppear = 0.0f;

					if (isMultiplay == true)
					{
						yield return cGameManager.StartCoroutine(server.startMultiplayQuest(pm.FieldData));
					}
					else
					{
						//クエスト開始通信
						if (m_Player.GamePhase == ePlayerGamePhase.None) yield return cGameManager.StartCoroutine(server.startQuest(pm.FieldData, (uint)(friend != null ?friend.ID : 0)));

						// A fresh start passes false and a resumption passes true. This decides
						// how the list of killed enemies is set up.
						pm.FieldData.SetupEnemyKilled(false);
						yield return null;
						this.UI.Deck.updateUnit(true);
					}
				}
				else//クエスト復帰中
				{
					// Only single play is resumed here. A multiplayer resumption falls through to
					// the shared code with no restore step.
					if (!isMultiplay)
					{
						bool _break = false;

						// Process() reports through the callback whether the saved quest could not
						// be restored. In that case a dialog is shown and the game is aborted, so
						// nothing after it runs.
						yield return cGameManager.StartCoroutine(m_resumptionHandler.Process(false, (a) =>
						{
							_break = a;
						}));

						if (_break)
						{
							yield return cGameManager.StartCoroutine(cQuestResumptionHandler.QuestBrokenDialog());

							cGameManager.Abort();
							yield break;
						}

						cQuestInfomation info = pm.QuestTable.get(pm.FieldID);

						// Event quests and the quest flags for this genre are synced before the
						// single-player UI is rebuilt from the restored state.
						yield return cGameManager.StartCoroutine(server.updateEventQuest());
						yield return cGameManager.StartCoroutine(pm.QuestTable.syncQuestFlag(info.Genre));

						pm.FieldData.SetupEnemyKilled(true);

						yield return cGameManager.StartCoroutine(this.UI.createUIByModeForSingleplay());

						yield return null;

						this.UI.Deck.updateUnit(true);
						this.UI.Deck.Show(0.0f);
						this.UI.Status.Show(0.0f);
					}
				}

				// The whole map is opened for multiplayer quests whether the quest was started or
				// resumed.
				if (isMultiplay == true)
				{
					pm.FieldData.OpenMap();
				}

				m_Player.GamePhase = ePlayerGamePhase.Quest;
				// Field power and agility are taken from the deck totals at the moment the quest
				// becomes active.
				pm.FieldData.initPower(m_Player.Deck.TotalPower, m_Player.Deck.TotalAgility);
			}

			// From here on, every path reads the field data and quest info again. This also covers
			// a return from battle, where the start block was skipped.
			m_FieldData = pm.FieldData;
			m_QuestInfo = pm.QuestTable.get(pm.FieldID);

			if ( !isMultiplay )
			{
				// Single play resolves the battle that brought control back here. Win checks for
				// clear or queues EncountAfter events, and Lose tires the kunoichi for a boss.
				// Escape from a symbol enemy keeps that enemy, and any other result is treated as
				// a new start.
				switch ( m_FieldData.BattleResult )
				{
				case eBattleResult.Win:				// 勝利
					// The pending events in m_EventID are played by execute() before the main loop
					// begins.
					if ( checkClear() ) {
						m_Phase = ePhase.Clear;
						} else {
						m_EventID = checkEvent(eQuestEventTerm.EncountAfter, m_FieldData.getEncountEnemyID(), 0);
						m_Phase = ePhase.InGame;
						}
					m_FieldData.clearBattleResult();
					break;

				case eBattleResult.Lose:			// 負け
					// Only a boss loss marks the kunoichi as tired. Every loss still ends in the
					// Lose phase.
					if ( m_FieldData.isBossEnemy() ) {
						m_Player.Kunoichi.Tired = true;
						}
						m_Phase = ePhase.Lose;
					break;

				case eBattleResult.Escape:			// 逃走
					//シンボル敵からの逃走時のみ
					if ( !m_FieldData.isRandomEncountEnemy() ) {
						// The controller can still exist here because an encounter does not always
						// release it (see the end of execute()). eraseEncountEnemy reaches
						// reload() below, so the escaped symbol enemy stays on the map.
						if ( m_FieldController != null ) {
							m_FieldController.setEscapedPlayer();
						}
						eraseEncountEnemy = false;
					}
					m_Phase = ePhase.InGame;
					m_FieldData.clearBattleResult();
					break;

				default:							// その他
					// With no battle result, play begins at Start. A resumed quest is checked for
					// clear again, because the restored data does not record that the quest was
					// already cleared.
					m_Phase = ePhase.Start;
					//クエスト復帰中のみ
					if (m_resumption)
					{
						//ロード段階ではクリアした記憶がないので、再度クリアしたかどうかをチェック
						if (checkClear())
						{
							m_Phase = ePhase.Clear;
						}
					}
					break;
				}
			}

			// Encounter state and the appearance meter are cleared unless resuming, so a resumed
			// quest keeps its saved meter.
			if (m_resumption == false)
			{
				m_FieldData.clearEncount();
				m_FieldData.EnemyAppear = 0.0f;
			}

			//強制クリア
			if (m_ForceClear)
			{
				// A forced clear jumps straight to Result. execute() then skips the main loop and
				// goes to the result screen, and the flag is consumed so it fires only once.
				m_Phase = ePhase.Result;
				m_ForceClear = false;
			}

			// Without reload, any old controller is released before a new one of the matching kind
			// is built. With reload, the existing controller is reused and told whether to erase
			// the encountered enemy.
			if ( !reload ) {
				if ( m_FieldController != null ) {
					yield return cGameManager.StartCoroutine(ReleaseFieldController());
				}
				cFieldAssetCache cache = cFieldAssetCache.get();

				if ( isMultiplay ) {
					m_FieldController = new cFieldControllerMultiplay(ParentScene, m_FieldData, this);
					this.UI.Minimap.ShowEncountGauge(false);

					// Field kunoichi skills are switched off for multiplayer and back on for
					// single play every time a controller is built.
					m_KunoichiSkill.SkillOff = true;
					}
				else {
					// The asset cache load is started but not awaited here. executeJump() later
					// waits on the cache's loadEnd.
					if ( !cache.Cached ) {
						cGameManager.StartCoroutine(cache.load(ParentScene.ResourceManager, m_FieldData));
						}
					m_FieldController = new cFieldControllerSingleplay(ParentScene, m_FieldData);

					m_KunoichiSkill.SkillOff = false;
					}

				//アセットバンドルのロード待ち
				while (this.UI.fieldResourceBinder.IsLoading)
				{
					yield return null;
				}

				// The controller is created only after the field resource binder has finished
				// loading, and the binder is unloaded once creation is complete.
				yield return cGameManager.StartCoroutine(m_FieldController.create(m_resumptionHandler));
				this.UI.fieldResourceBinder.unloadBinder();

				// The callback has to be registered before init(), because it is how completed
				// moves reach this class. Exceptions are logged and create() continues.
				try {
					m_FieldController.setCallback(callback);
					m_FieldController.init();
					m_KunoichiSkill.FieldController = m_FieldController;
					this.UI.Minimap.initLandMark(m_FieldController);
					}
				catch (System.Exception ex) {
					Debug.LogException(ex);
					}
				}
			else {
				m_FieldController.reload(eraseEncountEnemy);
				this.UI.Minimap.initLandMark(m_FieldController);
				Debug.Log("initLandMark");
			}


			{
				// Raises Time.timeScale to 100 for exactly one frame and then restores the
				// previous value. Anything driven by scaled time therefore advances about a
				// hundred times further in that frame.
				float timescale = Time.timeScale;
				Time.timeScale = 100.0f;
				yield return null;
				Time.timeScale = timescale;
			}


			try
			{
				this.UI.Minimap.updateMinimap(m_FieldController);
				this.UI.Minimap.updateMinimapPlayer(m_FieldController);
				UpdateEncountGauge();
				// The life cost per step and the time display are set up before play. The time
				// counter is not reset here (the argument is false).
				initLife();
				initTime(false);
				updateInventory();

				this.UI.Status.EnableButton = false;

				if (isMultiplay)
				{
					// Gives each of the 25 multiplayer name plates the field camera.
					for (int i = 0; i < 25; i++)
					{
						this.UI.MultiPlayerName[i].SetCamera(m_FieldController.Camera);
					}

					// Coming back from the battle scene, only clear or failure is checked. On
					// other entries an ongoing quest is also tested for a controller loss, then a
					// pending encounter (which resets the meter), and otherwise starts normally.
					if (SceneManager.PreviousSceneName == "BattleMain")
					{
						m_Phase = GetQuestClearCheckForMultiplay();
					}
					else
					{
						m_Phase = GetQuestClearCheckForMultiplay();
						if (m_Phase == ePhase.InGame)
						{
							if (m_FieldController.Lose == true)
							{
								m_Phase = ePhase.Lose;
							}
							else
							if (m_FieldController.checkEncount() == true)
							{
								m_Phase = ePhase.Encount;
								m_FieldData.EnemyAppear = 0.0f;
							}
							else
							{
								m_Phase = ePhase.Start;
							}
						}
					}

					this.UI.UnitMulti.SetKunoichi(m_Player.Kunoichi, ParamManager.MultiplayFieldData.hp, m_Player.HPMax, null);
					this.UI.UnitMulti.setKunoichiName(m_Player.Name);
					this.UI.UnitMulti.Shade = false;
					this.UI.UnitMulti.showChakraMulti();
					this.UI.UnitMulti.updateChakraKunoichi();
				}
				else
				{
					// Single play writes a local save at Start or InGame so that the quest can be
					// resumed. Clear, Lose and the other end states are not saved.
					if (m_Phase == ePhase.Start || m_Phase == ePhase.InGame)
					{
						m_FieldData.SaveLocalStrage(m_FieldController.Player.X, m_FieldController.Player.Y, m_FieldController.Player.Dir, true, m_FieldController.enemies, false, null, string.Empty, 0, string.Empty, string.Empty);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}

			// Resets the turn delay so the first turn input is accepted at once.
			m_TurnLimit = 0.0f;

			// An escape item used before this point ends the quest as a clear flagged as a portal
			// exit. execute() then skips the success event and animation.
			if ( m_FieldData.UseEscapeItem ) {
				m_PortalExit = true;
				m_Phase = ePhase.Clear;
			}
		}

		/// <summary>
		/// クエストのメインループ
		/// </summary>
		public IEnumerator execute()
		{
			// The BGM is reloaded and played when nothing is playing or the field data names a
			// different track. It is not restarted when the same track is already playing.
			if ( !m_BgmPlay || m_BgmNo != m_FieldData.Bgm ) {
				yield return cGameManager.StartCoroutine( playBGM( m_FieldData.Bgm ) );
				}

			// At Start, the opening animation runs unless a floor jump has just happened. The jump
			// flag is cleared in either case, so only the first start after a jump is silent.
			if ( m_Phase == ePhase.Start ) {
				if ( !m_Jumped ) {
					yield return cGameManager.StartCoroutine( executeQuestStart() );
					}

				m_Jumped = false;

				// For multiplayer, prints the quest aim. At the start only names and target counts
				// are shown, without progress. This has no effect in single play.
				SetClearInfo( true );
				if ( m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.StartQuest, 0 ) ) {
					yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillQuestStart() );
					}

				if ( m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.MoveField, 0 ) ) {
					yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillMoveField() );
					}

				//復帰クエストはステージ毎のスタートイベントが不必要
				if ( !m_resumption ) {
					// Only Demo2D field-start events are played here, and a resumed quest skips
					// them.
					m_EventID = checkEvent( eQuestEventTerm.FieldStart, 0, 0 );
					if ( m_EventID != null ) {
						foreach ( sQuestEvent e in m_EventID ) {
							if ( e.Type == eQuestEventType.Demo2D && e.ID != 0 ) {
								yield return cGameManager.StartCoroutine( executeEvent( (int)e.ID ) );
								}
							}
						m_EventID = null;
						}
					}

				m_Phase = ePhase.InGame;
				}
			else {
				// On return from battle, multiplayer progress counts are shown and quest-start
				// skills already in effect are re-applied without their animation.
				SetClearInfo( false );

				m_KunoichiSkill.checkActiveKunoichiSkillQuestStart();
				}

			m_Initializing = false;

			// Events queued during create() (for example, after winning a battle) play under the
			// Event phase. The previous phase is then restored so the loop continues from it.
			if ( m_EventID != null ) {
				ePhase rest = m_Phase;
				m_Phase = ePhase.Event;
				foreach ( sQuestEvent e in m_EventID ) {
					if ( ( e.Type == eQuestEventType.Demo2D || e.Type == eQuestEventType.Demo2Db ) &&
							e.ID != 0 ) {
						yield return cGameManager.StartCoroutine( executeEvent( (int)e.ID ) );
						}
					}
				m_EventID = null;
				m_Phase = rest;
				}

			this.UI.Controller.Enable = true;
			updateSideStepButton();

			// Each pass waits for something to change m_Phase, handles that phase and usually sets
			// InGame again to keep looping. Clear, Lose, Escape, Encount, Jump and Result are
			// never reset inside the loop, so they end it.
			while ( m_Phase == ePhase.InGame ) {
				if ( m_resumption ) {
					// A resumption is handled once, on the first pass. It can send the player
					// straight into a warp or a loop trap.
					resume();
					m_resumption = false;
					}
				this.UI.Status.EnableButton = true;

				// Input() runs once per frame after the yield. The movement callback and Update()
				// can also change the phase while this waits.
				while ( m_Phase == ePhase.InGame ) {
					yield return null;
					Input();
					}
				// The status buttons are locked while a phase is being handled. The handler waits
				// until the player has stopped moving so that no phase runs mid-step.
				this.UI.Status.EnableButton = false;

				//移動完了待ち
				while ( !m_FieldController.Player.checkStay() ) {
					yield return null;
					}

				// The map stays open until it is cancelled or the minimap is touched. In
				// multiplayer an incoming encounter closes it and becomes the next phase.
				if ( m_Phase == ePhase.Map ) {
					bool encount = false;
					m_FieldController.playerStop();
					this.UI.Map.show( m_FieldController );
					while ( true ) {
						yield return null;
						if ( isMultiplay && m_FieldController.checkEncount() ) {
							encount = true;
							break;
							}
						if ( this.UI.Map.Cancel || this.UI.Minimap.Touch ) {
							break;
							}
						}
					this.UI.Map.hide();
					while ( this.UI.Map.IsPlaying ) {
						yield return null;
						}

					m_Phase = encount ? ePhase.Encount : ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Failure ) {
					// Saving is disabled while the quest has timed out. executeQuestContinue()
					// enables it again if the player continues.
					m_FieldData.SaveEnabled( false );
					m_FieldController.playerStop();

					if ( !isMultiplay && !isInfinity ) {
						yield return cGameManager.StartCoroutine( executeQuestContinue() );
						// executeQuestContinue() sets Continue only when the continue is accepted.
						// Any other outcome leaves Failure, which becomes Lose here.
						m_Phase = ( m_Phase == ePhase.Continue ) ? ePhase.InGame : ePhase.Lose;
						}
					else {
						m_Phase = ePhase.Lose;
						}
					}
				else if ( m_Phase == ePhase.ChakraGet ) {
					// Chakra from the floor is applied by the callback through chakraGet(). This
					// branch only shows the message and refreshes the unit display. The Skill
					// variant also plays the skill cut-in first.
					yield return cGameManager.StartCoroutine( executeChakraGet( false ) );
					if ( isMultiplay == true ) {
						this.UI.UnitMulti.updateChakraKunoichi();
						}
					else {
						this.UI.Deck.updateUnit( false );
						}
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.ChakraGetSkill ) {
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( executeChakraGet( true ) );
					if ( isMultiplay == true ) {
						this.UI.UnitMulti.updateChakraKunoichi();
						}
					else {
						this.UI.Deck.updateUnit( false );
						}
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Warp ) {
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( executeWarp() );
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.GateSwitch ) {
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( executeGateSwitching() );
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Trap ) {
					m_FieldController.playerStop();
					// A trap may set Jump (the drop trap). That phase is kept so that the loop
					// exits into executeJump().
					yield return cGameManager.StartCoroutine( executeTrap() );
					if ( isMultiplay == true ) {
						this.UI.UnitMulti.UpdateKunoichi();
						}
					else {
						this.UI.Deck.updateUnit( false );
						}
					if ( m_Phase != ePhase.Jump ) {
						m_Phase = ePhase.InGame;
						}
					}
				else if ( m_Phase == ePhase.PowerSpot ) {
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( executePowerSpot() );
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Chest ) {
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( executeChest() );
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Target ) {
					m_FieldController.playerStop();
					// Collecting a target or reaching the goal can satisfy the clear condition, so
					// checkClear() decides whether the loop ends with Clear.
					yield return cGameManager.StartCoroutine( executeTarget() );
					m_Phase = checkClear() ? ePhase.Clear : ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Portal ) {
					m_FieldController.playerStop();
					// Agreeing to the portal dialog ends the quest as a clear flagged as a portal
					// exit. Declining resumes play. The default focus is No.
					bool yes = false;
					GenericUI.ShowYesNoDialog( Text.Get( "FieldPortalTitle" ), Text.Get( "FieldPortalMain" ),
												( bool ok ) =>  { yes = ok; }, cDialogDefaultWindow.eDefaultFocus.No );
					while ( GenericUI.IsShowDialog ) {
						yield return null;
						}

					m_Phase = yes ? ePhase.Clear : ePhase.InGame;
					m_PortalExit = yes;
					}
				else if ( m_Phase == ePhase.Goal ) {
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( executeGoal() );
					m_Phase = checkClear() ? ePhase.Clear : ePhase.InGame;
					}
				else if ( m_Phase == ePhase.JumpCheck ) {
					m_FieldController.playerStop();
					bool yes = false;
					// The stair's target quest is looked up from the current floor tile. The
					// dialog text is built from the stage of the current quest and the stage of
					// the next quest.
					int next_stage = m_FieldData.GetStairQuest( m_FieldController.Player.getCurrentFloor() );
					cQuestInfomation prev = ParamManager.QuestTable.get( m_FieldData.ID );
					cQuestInfomation next = ParamManager.QuestTable.get( next_stage );
					string msg = string.Format( Text.Get( "FieldJumpMain" ), prev.Stage, next.Stage );
					GenericUI.ShowYesNoDialog( Text.Get( "FieldJumpTitle" ), msg,
												( bool ok ) =>  { yes = ok; }, cDialogDefaultWindow.eDefaultFocus.No );
					while ( GenericUI.IsShowDialog ) {
						yield return null;
						}

					m_Phase = yes ? ePhase.Jump : ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Option ) {
					// executeOption() sets m_Phase itself, to Encount, Escape or InGame, so
					// nothing is assigned afterwards.
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( executeOption() );
					}
				else if ( m_Phase == ePhase.DeckUnit ) {
					yield return cGameManager.StartCoroutine( executeDeckUnit() );
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Kunoichi ) {
					yield return cGameManager.StartCoroutine( executeKunoichiStatus() );
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.KunoichiMulti ) {
					yield return cGameManager.StartCoroutine( executeKunoichiMultiStatus() );
					m_Phase = m_FieldController.checkEncount() ? ePhase.Encount : ePhase.InGame;
					}
				else if ( m_Phase == ePhase.UseItem ) {
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( executeUseItem() );
					if ( isMultiplay == true ) {
						this.UI.UnitMulti.UpdateKunoichi();
						m_Phase = m_FieldController.checkEncount() ? ePhase.Encount : ePhase.InGame;
						}
					else {
						this.UI.Deck.updateUnit( false );
						m_Phase = ePhase.InGame;
						}
					// After an item is used, an escape item overrides whatever phase was chosen
					// and ends the quest as a portal-style clear.
					if ( m_FieldData.UseEscapeItem ) {
						m_PortalExit = true;
						m_Phase = ePhase.Clear;
						}
					}
				else if ( m_Phase == ePhase.WalkSkill ) {
					m_FieldController.playerStop();
					yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillMoveField() );
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Unlock ) {
					yield return cGameManager.StartCoroutine( executeUnlock() );
					m_Phase = ePhase.InGame;
					}
				else if ( m_Phase == ePhase.Event && m_EventID != null ) {
					// Runs the Demo2D and Demo2Db events that the movement callback found for this
					// tile. An Event phase with no pending events falls through and ends the loop.
					foreach ( sQuestEvent e in m_EventID ) {
						if ( ( e.Type == eQuestEventType.Demo2D || e.Type == eQuestEventType.Demo2Db ) &&
								e.ID != 0 ) {
							yield return cGameManager.StartCoroutine( executeEvent( (int)e.ID ) );
							}
						}
					m_EventID = null;
					m_Phase = ePhase.InGame;
					}

				// Any save still pending after the phase was handled is written before the next
				// pass.
				if ( m_SaveRequest ) {
					save();
					}
				}

			// The loop has ended. Movement and controls stop, and the UI preloads are released
			// before the ending for the final phase runs.
			m_FieldController.playerStop();
			this.UI.Controller.Enable = false;
			this.UI.UIPreloaderRelease();

			if ( m_Phase == ePhase.Clear ) {
				// A normal clear plays the field-clear events and the success animation. A portal
				// or escape-item exit goes straight to Result.
				if ( !m_PortalExit ) {
					m_EventID = checkEvent( eQuestEventTerm.FieldClear, 0, 0 );
					if ( m_EventID != null ) {
						foreach ( sQuestEvent e in m_EventID ) {
							if ( ( e.Type == eQuestEventType.Demo2D || e.Type == eQuestEventType.Demo2Db ) &&
									e.ID != 0 ) {
								yield return cGameManager.StartCoroutine( executeEvent( (int)e.ID ) );
								}
							}
						m_EventID = null;
						}
					yield return cGameManager.StartCoroutine( executeQuestSuccess() );
					}
				m_Phase = ePhase.Result;
				}
			else if ( m_Phase == ePhase.Lose ) {
				// Escape (retiring from the menu) ends in the same way as Lose below: the server
				// is told the quest was lost and the failure screen is shown.
				yield return cGameManager.StartCoroutine( executeQuestFailure() );
				}
			else if ( m_Phase == ePhase.Encount ) {
				// Before a battle, single play flushes the data cache. Encounter-before events for
				// the enemy are then played ahead of the encounter animation.
				if ( !isMultiplay ) {
					cDataCache.Save();
					}
				m_EventID = checkEvent( eQuestEventTerm.EncountBefore, m_FieldData.getEncountEnemyID(), 0 );
				if ( m_EventID != null ) {
					foreach ( sQuestEvent e in m_EventID ) {
						if ( ( e.Type == eQuestEventType.Demo2D || e.Type == eQuestEventType.Demo2Db ) &&
								e.ID != 0 ) {
							yield return cGameManager.StartCoroutine( executeEvent( (int)e.ID ) );
							}
						}
					m_EventID = null;
					}

				yield return cGameManager.StartCoroutine( executeEncount() );
				}
			else if ( m_Phase == ePhase.Escape ) {
				yield return cGameManager.StartCoroutine( executeQuestFailure() );
				}
			else if ( m_Phase == ePhase.Jump ) {
				yield return cGameManager.StartCoroutine( executeJump() );
				}

			// Result is reached from Clear above, or directly when create() forced a clear.
			if ( m_Phase == ePhase.Result ) {
				yield return cGameManager.StartCoroutine( executeResult() );
				}

			// Fades out only if the fade is not already showing, then stops the BGM and waits for
			// the fade to finish.
			if ( !GenericUI.IsFadeShow() ) {
				GenericUI.FadeOut();
				}

			yield return cGameManager.StartCoroutine( stopBGM() );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			// escape() is called on the controller unless play continues into battle or ends with
			// a result.
			if ( m_Phase != ePhase.Encount && m_Phase != ePhase.Result ) {
				m_FieldController.escape();
				}
			if ( isMultiplay ) {
				yield return cGameManager.StartCoroutine( this.UI.chatManager.ExecFinish() );
				}

			cGlobalAssetBundleBinder bundle = GameManager.GlobalAssetBundleBinder;
			// On devices where HighSpecMode is false, the controller is released even before a
			// battle. Otherwise it is kept, and the next create() can reuse or rebuild it.
			if ( m_Phase == ePhase.Encount && !bundle.HighSpecMode ) {
				yield return cGameManager.StartCoroutine( ReleaseFieldController() );
				}

			// 遭遇戦、階層ジャンプに移行する場合は状態維持
			if ( m_Phase != ePhase.Encount && m_Phase != ePhase.Jump ) {
				yield return cGameManager.StartCoroutine( ReleaseFieldController() );
				m_Player.GamePhase = ePlayerGamePhase.Home;
				}
			}

		/// <summary>
		/// 更新
		/// </summary>
		public void Update()
		{
			// Multiplayer time is displayed even while initialising. Controller updates and limit
			// checks wait until execute() has cleared m_Initializing.
			if ( isMultiplay ) {
				UpdateMultiTimeCount();
				}
			if ( m_Initializing ) {
				return;
				}
			if ( m_FieldController == null ) {
				return;
				}

			m_FieldController.update();

			if ( m_Phase != ePhase.InGame ) {
				return;
				}

			// Multiplayer limits are checked only once the shared quest timer has been
			// initialised. A time of zero or a quest failure reported by the controller ends play
			// as Lose. A negative time skips both checks.
			if ( isMultiplay ) {
				cMultiplayFieldController multi = cMultiplayFieldController.GetInstance();
				if ( multi != null && multi.isInitQuestTime ) {
					int time = multi.questTimeCount;
					if ( time >= 0 ) {
						if ( time == 0 ) {
							m_Phase = ePhase.Lose;
							return;
							}
						if ( ((cFieldControllerMultiplay)m_FieldController).questFailure ) {
							m_Phase = ePhase.Lose;
							return;
							}
						}
					}
				}
			else {
				// In single play, updateTime() returns the remaining time, or a negative value
				// when there is no limit. Reaching zero switches to Failure, which offers a
				// continue instead of losing at once.
				int time = m_FieldData.updateTime();
				if ( time >= 0 ) {
					this.UI.Status.SetTimeCount( time );
					if ( time == 0 ) {
						m_Phase = ePhase.Failure;
						return;
						}
					}
				}
			}

		/// <summary>
		/// マルチプレイの残り時間表示
		/// </summary>
		private void UpdateMultiTimeCount()
		{
			if ( this.UI.Status != null && this.UI.Status.IsInitialize ) {
				cMultiplayFieldController multi = cMultiplayFieldController.GetInstance();
				if ( multi != null ) {
					int time = multi.questTimeCount;
					if ( time >= 0 ) {
						this.UI.Status.SetTimeCount( time );
						}
					}
				}
			}

		/// <summary>
		/// 入力
		/// </summary>
		private void Input()
		{
			// The first matching input wins each frame. Turns come first, then steps, forward
			// moves and locked-gate checks, then menus and unit presses.
			if ( m_Phase != ePhase.InGame ) {
				return;
				}

			// ターン入力
			if ( this.UI.Controller.Left && m_FieldController.Player.checkTurn() && m_TurnLimit <= 0.0f ) {
				// A turn is allowed only while the turn delay has run out. Setting it to TurnLimit
				// blocks a held direction from turning again for about a second.
				m_FieldController.playerTurn( eDir.Left );
				m_TurnLimit = TurnLimit;
				this.UI.Minimap.updateMinimapPlayer( m_FieldController );
				updateSideStepButton();
				}
			else if ( this.UI.Controller.Right && m_FieldController.Player.checkTurn() && m_TurnLimit <= 0.0f ) {
				m_FieldController.playerTurn( eDir.Right );
				m_TurnLimit = TurnLimit;
				this.UI.Minimap.updateMinimapPlayer( m_FieldController );
				updateSideStepButton();
				}
			// 移動入力
			else if ( this.UI.Controller.LeftStep && m_FieldController.Player.checkMove( eDir.Left ) ) {
				// Steps and moves clear the turn delay, so a turn right after moving is accepted
				// at once.
				m_FieldController.playerSideStep( true );
				m_TurnLimit = 0.0f;
				}
			else if ( this.UI.Controller.RightStep && m_FieldController.Player.checkMove( eDir.Right ) ) {
				m_FieldController.playerSideStep( false );
				m_TurnLimit = 0.0f;
				}
			else if ( this.UI.Controller.Down && m_FieldController.Player.checkMove( eDir.Back ) ) {
				m_FieldController.playerBack();
				m_TurnLimit = 0.0f;
				}
			else if ( this.UI.Controller.Up && m_FieldController.Player.checkMove() ) {
				m_FieldController.playerMove();
				m_TurnLimit = 0.0f;
				}
			else if ( this.UI.Controller.Up && m_FieldController.Player.Move == eDir.None && !m_FieldController.Player.checkMove() ) {
				// Pressing forward while standing still against a blocked tile checks whether that
				// tile is a locked gate. If a key type is found, the unlock dialog is opened.
				eMobileItem item = cFieldUtility.getLockedGateKey( m_FieldController.Player.getFrontFloor() );
				if ( item != eMobileItem.None ) {
					m_Phase = ePhase.Unlock;
					}
				}
			// メニュー入力
			else if (this.UI.Minimap.Touch) {
				// A minimap touch, the kunoichi or option buttons (or the back button), and the
				// item button each map to one phase. The back button is treated like Option.
				m_Phase = ePhase.Map;
				}
			else if ( this.UI.Status.Kunoichi ) {
				m_Phase = ePhase.Kunoichi;
				}
			else if ( this.UI.Status.Option || this.UI.BackButton ) {
				m_Phase = ePhase.Option;
				}
			else if ( this.UI.Status.Item ) {
				m_Phase = ePhase.UseItem;
				}
			else if ( isMultiplay == true ) {
				if( this.UI.UnitMulti != null && this.UI.UnitMulti.Press ) {
					m_Phase = ePhase.KunoichiMulti;
					}
				}
			else {
				// Every unit slot is scanned without stopping, so if several are pressed in one
				// frame the highest index wins.
				for ( int i=0; i<5; i++ ) {
					if ( this.UI.Unit[i] != null && this.UI.Unit[i].Press ) {
						m_UnitIndex = i;
						m_Phase = ePhase.DeckUnit;
						}
					}
				}

			// The delay counts down once per InGame frame. For example, after a turn at 60 fps
			// about 60 frames pass before another turn, unless the stick returns to neutral first.
			if ( m_TurnLimit > 0.0f ) {
				m_TurnLimit -= Time.deltaTime;
				if ( this.UI.Controller.Neutral ) {
					m_TurnLimit = 0.0f;
					}
				}
			}

		/// <summary>
		/// サイドステップボタンのセット
		/// </summary>
		private void updateSideStepButton()
		{
			// The side-step buttons are enabled to match the directions open from the player's
			// current position and facing. It is called after turns, moves, gate switches and
			// events.
			bool left = m_FieldController.Player.checkDirection( eDir.Left );
			bool right = m_FieldController.Player.checkDirection( eDir.Right );
			this.UI.Controller.SetSideStepButton( left, right );
		}

		/// <summary>
		/// 遭遇状態？
		/// </summary>
		public bool checkEncount()
		{
			return ( m_Phase == ePhase.Encount );
		}

		/// <summary>
		/// 階層ジャンプ中？
		/// </summary>
		public bool checkJump()
		{
			return ( m_Phase == ePhase.Jump );
		}

		/// <summary>
		/// ループSE再生
		/// </summary>
		private void playTrapD1LoopSE()
		{
			// Starts the loop sound only once. The returned source is kept so that
			// stopTrapD1LoopSE() can stop it later.
			if ( m_TrapD1LoopSE == null ) {
				m_TrapD1LoopSE = SoundManager.PlaySE( "se258" );
				}
			}

		/// <summary>
		/// ループSE停止
		/// </summary>
		private void stopTrapD1LoopSE()
		{
			if ( m_TrapD1LoopSE != null ) {
				// Stops the loop at once and drops the handle, so a later trap can start it again.
				m_TrapD1LoopSE.StopImmediate();
				m_TrapD1LoopSE = null;
				}
			}

		/// <summary>
		/// クエスト復帰
		/// </summary>
		protected void resume()
		{
			// The quest sequence is restored for this field. If the restored position is on a warp
			// or a loop trap, that tile's phase is entered again.
			ParamManager.resumeQuestSequence(m_FieldData.ID, m_FieldData.IsWave);

			if ( m_FieldController.Symbol.checkWarp() ) {
				m_Phase = ePhase.Warp;
				}
			else if ( m_FieldController.Symbol.checkTrapD1() ) {
				m_Phase = ePhase.Trap;
				}
			}

		/// <summary>
		/// 移動終了コールバック
		/// </summary>
		protected void callback( aFieldController FieldController )
		{
			// Each completed step raises the encounter meter by EnemyAppearAdd scaled by the
			// skill's gain rate. For example, an add of 10 and a rate of 0.5 add 5.
			m_FieldData.AddEnemyAppear(cFieldData.EnemyAppearAdd * m_KunoichiSkill.getEnemyAppearGainRate());

			// In multiplayer, a clear or failure reported by the controller takes over at once and
			// skips tile checks, events and saving.
			if ( isMultiplay ) {
				ePhase nextPhase = GetQuestClearCheckForMultiplay();
				if(nextPhase !=ePhase.InGame){
					m_Phase = nextPhase;
					return;
				}
			}
			else {
				// In single play each step requests a save, costs life and allows announcements.
				// The encounter gauge is redrawn to match the new meter.
				m_SaveRequest = true;
				decLife();
				m_AnnouncePermitFlag = true;
				((cPrefabControllerFieldUIStatus)UI.Status).AnnouncePermitFlag = m_AnnouncePermitFlag;
				UpdateEncountGauge();
				}

			// The tile checks form a chain in which the first match wins. For example, a chest on
			// a tile that also triggers an encounter is handled as Chest, because the encounter is
			// checked later.
			if ( FieldController.Symbol.checkChakraGet() ) {
				if ( chakraGet( FieldController ) ) {
					m_Phase = ePhase.ChakraGetSkill;
					}
				else {
					m_Phase = ePhase.ChakraGet;
					}
				}
			else if ( FieldController.Symbol.checkWarp() ) {
				m_Phase = ePhase.Warp;
				}
			else if ( FieldController.Symbol.checkGateSwitch() || FieldController.Symbol.checkBarrierSwitch() ) {
				m_Phase = ePhase.GateSwitch;
				}
			else if ( FieldController.Symbol.checkTrap() ) {
				m_Phase = ePhase.Trap;
				}
			else if ( FieldController.Symbol.checkPowerSpot() ) {
				m_Phase = ePhase.PowerSpot;
				}
			else if ( FieldController.Symbol.checkChest() ) {
				m_Phase = ePhase.Chest;
				}
			else if ( FieldController.Symbol.checkTarget() ) {
				m_Phase = ePhase.Target;
				}
			else if ( FieldController.Symbol.checkStair() ) {
				m_Phase = ePhase.JumpCheck;
				}
			else if ( FieldController.Symbol.checkPortal() ) {
				SoundManager.PlaySE("se508");
				m_Phase = ePhase.Portal;
				}
			else if ( FieldController.Symbol.checkGoal() ) {
				// A goal or an encounter cancels the step's save, so the local save keeps the
				// earlier state.
				m_SaveRequest = false;
				m_Phase = ePhase.Goal;
				}
			else if ( FieldController.checkEncount() ) {
				m_SaveRequest = false;
				m_Phase = ePhase.Encount;
				}
			else if ( m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.MoveField, 0 ) ) {
				m_Phase = ePhase.WalkSkill;
				}

			// Tile events are looked up for the new position and, if found, replace any phase
			// chosen above. When none are found, m_EventID is set back to null.
			m_EventID = checkEvent( eQuestEventTerm.FieldTouch, FieldController.Player.X, FieldController.Player.Y );
			if ( m_EventID != null ) {
				m_Phase = ePhase.Event;
				}

			// The loop sound continues only while the player stays in the Trap phase.
			if ( m_Phase != ePhase.Trap ) {
				stopTrapD1LoopSE();
				}

			this.UI.Minimap.updateMinimap( m_FieldController );
			updateSideStepButton();
			// Walking skills may change the deck. When they report a change, the single-player
			// unit display is refreshed.
			if ( m_KunoichiSkill.updateKunoichiSkillMoveField( isMultiplay ) ) {
				this.UI.Deck.updateUnit( false );
				}

			// The save is written now only when no phase was triggered. Otherwise execute() writes
			// it after handling the phase.
			if ( m_Phase == ePhase.InGame && m_SaveRequest ) {
				save();
				}
			}

		/// <summary>
		/// セーブ
		/// </summary>
		protected void save()
		{
			// Clears the request first, then stores the player's position, facing and the enemy
			// list locally.
			m_SaveRequest = false;
			m_FieldData.SaveLocalStrage( m_FieldController.Player.X, m_FieldController.Player.Y,
											 m_FieldController.Player.Dir, true, m_FieldController.enemies);
			}

		/// <summary>
		/// 点滅
		/// </summary>
		protected IEnumerator flash( float r, float g, float b, float interval )
		{
			// Fades to the given colour and back, then restores the default fade settings. For
			// example, (1,0,0,0.25) gives a red flash.
			GenericUI.SetFadeProperty( new Color(r, g, b, 0.0f), new Color(r, g, b, 1.0f), interval );
			GenericUI.FadeOut( 0.0f );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			yield return null;
			GenericUI.FadeIn( 0.0f );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			GenericUI.SetFadeDefaultProperty();
			}

		/// <summary>
		///　チャクラ取得
		/// </summary>
		protected IEnumerator executeChakraGet( bool skill )
		{
			// With a triggered skill, the skill cut-in plays before the chakra message.
			if ( skill ) {
				yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillCutIn() );
				}

			this.UI.Message.Print( m_FieldController.Symbol.getChakraMessage() );

			SoundManager.PlayVoice( "kunoichi_kyara_0031" );
			// Holds the message for 10 units of Samurai.Time.deltaFrame before the minimap is
			// redrawn.
			float t = 0.0f;
			while ( t < 10.0f ) {
				t += Samurai.Time.deltaFrame;
				yield return null;
				}

			this.UI.Minimap.updateMinimap( m_FieldController );
			}

		/// <summary>
		///　ワープ
		/// </summary>
		protected IEnumerator executeWarp()
		{
			// Uses a white one-second fade. The warp runs while the screen is covered, and the
			// minimap is updated before the fade back in.
			SoundManager.PlaySE( "se260" );
			GenericUI.SetFadeProperty( new Color(1.0f, 1.0f, 1.0f, 0.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f );
			GenericUI.FadeOut( 0.0f );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			m_FieldController.Symbol.warp();
			this.UI.Minimap.updateMinimap( m_FieldController );

			yield return null;
			GenericUI.FadeIn( 0.0f );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			GenericUI.SetFadeDefaultProperty();
			}

		/// <summary>
		/// ゲートのスイッチングを行う
		/// </summary>
		protected IEnumerator executeGateSwitching()
		{
			SoundManager.PlaySE("se261");

			// Both gates and barriers are toggled because the callback sends either kind of switch
			// to this phase.
			m_FieldController.Symbol.switchGate();
			m_FieldController.Symbol.switchBarrier();
			this.UI.Minimap.updateMinimap( m_FieldController );
			updateSideStepButton();

			yield return null;
		}

		/// <summary>
		///　トラップ
		/// </summary>
		protected IEnumerator executeTrap()
		{
			// A trap-avoid skill cancels the trap entirely.
			if ( m_KunoichiSkill.checkAvoidTrap() ) {
				yield break;
				}

			eFieldObject trap = m_FieldController.Player.getCurrentFloor();
			// For trap kinds TrapA1 to TrapE1 (by enum order), a move-into-trap skill replaces the
			// normal effect.
			if ( ( trap >= eFieldObject.TrapA1 && trap <= eFieldObject.TrapE1 ) &&
					m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.MoveIntoTrap, 0 ) ) {

				yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillMoveIntoTrap() );
				yield break;
				}

			switch ( trap ) {

			case eFieldObject.TrapA1:
				SoundManager.PlayVoice( "kunoichi_kyara_0032_R" );
				SoundManager.PlaySE( "se266" );
				// The A1 flash is started without being awaited, so it runs alongside the trap
				// coroutine. A2 and most others wait for the flash before applying their effect.
				cGameManager.StartCoroutine( flash( 1.0f, 0.0f, 0.0f, 0.25f ) );

				yield return cGameManager.StartCoroutine( m_FieldController.Symbol.executeTrapA1() );
				// Traps of kind A change the encounter meter, so the gauge is redrawn after them.
				UpdateEncountGauge();
				break;

			case eFieldObject.TrapA2:
				SoundManager.PlayVoice( "kunoichi_kyara_0032_R" );
				SoundManager.PlaySE( "se267" );
				yield return cGameManager.StartCoroutine( flash( 1.0f, 0.0f, 0.0f, 0.25f ) );

				m_FieldController.Symbol.executeTrapA2();
				UpdateEncountGauge();
				break;

			case eFieldObject.TrapA3:
				SoundManager.PlaySE( "se268" );
				yield return cGameManager.StartCoroutine( flash( 0.0f, 1.0f, 0.0f, 0.25f ) );

				m_FieldController.Symbol.executeTrapA3();
				UpdateEncountGauge();
				break;

			case eFieldObject.TrapB1:
				SoundManager.PlayVoice("kunoichi_kyara_0032_R");

				SoundManager.PlaySE("se269");
				yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));

				m_FieldController.Symbol.executeTrapB1();
				break;

			case eFieldObject.TrapB2:
				SoundManager.PlayVoice( "kunoichi_kyara_0032_R" );

				SoundManager.PlaySE( "se269" );
				yield return cGameManager.StartCoroutine( flash( 1.0f, 0.0f, 0.0f, 0.25f ) );

				m_FieldController.Symbol.executeTrapB2();
				break;

			case eFieldObject.TrapB3:
				SoundManager.PlayVoice( "kunoichi_kyara_0032_R" );

				SoundManager.PlaySE( "se269" );
				yield return cGameManager.StartCoroutine( flash( 1.0f, 0.0f, 0.0f, 0.25f ) );

				m_FieldController.Symbol.executeTrapB3();
				break;

			case eFieldObject.TrapB4:
				SoundManager.PlayVoice( "kunoichi_kyara_0032_R" );

				SoundManager.PlaySE("se269");
				yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));

				m_FieldController.Symbol.executeTrapB4();
				break;

			case eFieldObject.TrapB5:
				SoundManager.PlayVoice( "kunoichi_kyara_0032_R" );

				SoundManager.PlaySE( "se269" );
				yield return cGameManager.StartCoroutine( flash( 1.0f, 0.0f, 0.0f, 0.25f ) );

				m_FieldController.Symbol.executeTrapB5();
				break;

			case eFieldObject.TrapC1:
				SoundManager.PlayVoice( "kunoichi_kyara_0032_R" );

				SoundManager.PlaySE( "se264" );
				yield return cGameManager.StartCoroutine( flash( 1.0f, 0.0f, 0.0f, 0.25f ) );

				m_FieldController.Symbol.executeTrapC1();
				break;

			case eFieldObject.TrapC2:
				SoundManager.PlayVoice( "kunoichi_kyara_0032_R" );

				SoundManager.PlaySE("se265");
				cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
				yield return cGameManager.StartCoroutine( m_FieldController.Symbol.executeTrapC2() );
				break;

			case eFieldObject.TrapD1:
				// D1 starts its loop sound and leaves it running. The sound is stopped by the
				// check below, or by a later step onto another tile.
				playTrapD1LoopSE();
				m_FieldController.Symbol.executeTrapD1();
				this.UI.Minimap.updateMinimap( m_FieldController );
				break;

			case eFieldObject.TrapD2:
				SoundManager.PlaySE( "se259" );
				m_FieldController.Symbol.executeTrapD2();
				this.UI.Minimap.updateMinimapPlayer( m_FieldController );
				break;

			case eFieldObject.TrapE1:
				// E1 shows a dialog, then sets Jump so that execute() performs the floor drop with
				// the player keeping the same position.
				GenericUI.ShowCloseDialog( Text.Get( "FieldShootTitle" ), Text.Get( "FieldShootMain" ) );
				while ( GenericUI.IsShowDialog ) {
					yield return null;
					}

				m_Phase = ePhase.Jump;
				break;
				}

			// Any trap other than D1 stops a loop sound left running by an earlier D1.
			if ( trap != eFieldObject.TrapD1 ) {
				stopTrapD1LoopSE();
				}

			yield return null;
			}

		/// <summary>
		/// パワースポット
		/// </summary>
		protected IEnumerator executePowerSpot()
		{
			eFieldObject obj = m_FieldController.Player.getCurrentFloor();
			// The spot level is the tile's offset from PowerSpot1. For example, PowerSpot1 gives
			// 0. Only levels 0 and 1 can trigger the power-spot skill.
			int power = (int)obj - (int)eFieldObject.PowerSpot1;
			if ( power < 2 && m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.GetPowerSpot, power ) ) {
				yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillPowerSpot( power ) );
				}
			// A power-spot rank skill replaces the level. The result is capped at 2, so CureLife
			// is indexed 0–2.
			if ( m_KunoichiSkill.checkPowerSpotRank() ) {
				power = (int)m_KunoichiSkill.getPowerSpotRank();
				}
			if ( power > 2 ) {
				power = 2;
				}

			int life = cFieldData.CureLife[power];
			m_Player.Deck.effectPowerSpotForKunoichi( life );

			// The message key is built from the level, for example "FieldLifeCure1" for level 1.
			string msg = string.Format( Text.Get( "FieldLifeCure" + power ) );
			this.UI.Message.Print( msg );
			// Adding zero runs the tired check against the kunoichi's current life without
			// changing it.
			addLife( 0 );

			SoundManager.PlayVoice( "kunoichi_kyara_0035" );

			m_FieldController.Symbol.executePowerSpot();
			this.UI.Minimap.updateMinimap( m_FieldController );

			yield return null;
			}

		/// <summary>
		/// 宝箱
		/// </summary>
		protected IEnumerator executeChest()
		{
			// A locked chest needs its key item. Without one, a dialog names the key and the chest
			// stays closed. If the player declines to use the key, the chest also stays closed.
			eMobileItem treasurekey = cFieldUtility.getLockedTreasureKey( m_FieldController.Player.getCurrentFloor() );
			if ( treasurekey != eMobileItem.None ) {
				int slot = m_Player.MobileItemList.getSlot( treasurekey );
				if ( slot >= 0 && m_Player.MobileItemList.getCount( slot ) > 0 ) {
					bool yes = false;
					string msg = string.Format( Text.Get( "FieldLockedTreasureMain" ), ParamManager.getMobileItemData( treasurekey ).Name );
					GenericUI.ShowYesNoDialog( Text.Get( "FieldLockedTreasureTitle" ), msg,
												( bool ok ) =>  { yes = ok; }, cDialogDefaultWindow.eDefaultFocus.No );
					while ( GenericUI.IsShowDialog ) {
						yield return null;
						}

					if ( yes ) {
						cItem item = m_Player.MobileItemList.getItem( slot );
						// The key is used through the controller and then removed from its slot
						// before the chest is opened.
						yield return cGameManager.StartCoroutine( m_FieldController.itemUse( item ) );
						m_Player.MobileItemList.consume( slot );
						}
					else {
						yield break;
						}
					}
				else {
					string msg = string.Format( Text.Get( "FieldLockedTreasureMain2" ), ParamManager.getMobileItemData( treasurekey ).Name );
					GenericUI.ShowCloseDialog( Text.Get( "FieldLockedTreasureTitle" ), msg );
					while ( GenericUI.IsShowDialog ) {
						yield return null;
						}
					yield break;
					}
				}

			// The chest may return null. The minimap and counters are refreshed either way.
			cChest chest = m_FieldController.Symbol.executeChest();
			if ( chest != null ) {
				if ( chest.Category == eItemCategory.Money ) {
					//money
					int money = chest.Count;

					// Bonuses are added as percentage points above 100. For example, 200 money
					// with a skill Param of 150 (+50) and a campaign of 20 gives 70, and
					// 200*70/100 = 140, so 340 in total. Integer division rounds down.
					int addratio = 0;
					if ( m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.GetMoneyBox, 0 ) ) {
						yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillGetMoneyBox() );
						addratio += m_KunoichiSkill.Param - 100;
						}
					if ( ParamManager.BoostItem != eBoostItem.None ) {
						cBoostItemData data = ParamManager.getBoostItemData( ParamManager.BoostItem );
						// The boost item adds its bonus only when its effect is No003.
						if ( data.Effect == eBoostItemEffect.No003 ) {
							addratio += data.Param - 100;
							}
						}
					//キャンペーンによる取得金額の倍率
					if (m_FieldData.MoneyUpCampaign > 0) {
						addratio += m_FieldData.MoneyUpCampaign;
					}
					if ( addratio > 0 ) {
						int addmoney = money * addratio / 100;
						money += addmoney;
						}

					// Only the money counter is increased here.
					m_FieldData.MoneyCount += money;

					string msg = string.Format( Text.Get( "FieldMoneyGet" ), money );
					this.UI.Message.Print( msg );
					SoundManager.PlayVoice( "kunoichi_kyara_0037" );
					}
				else {
					//item
					cItem item = new cItem( chest.Category, chest.ID, chest.Count );
					// For items, a temporary cItem is built just to get the name for the message.
					string msg = string.Format( Text.Get( "FieldItemGet" ), item.Name );
					this.UI.Message.Print( msg );
					SoundManager.PlayVoice( "kunoichi_kyara_0036" );
					}
				}

			this.UI.Minimap.updateMinimap( m_FieldController );
			updateInventory();

			yield return null;
			}

		/// <summary>
		/// ターゲット
		/// </summary>
		protected IEnumerator executeTarget()
		{
			m_FieldController.Symbol.executeTarget();

			yield return null;
			}

		/// <summary>
		/// ゴール
		/// </summary>
		protected IEnumerator executeGoal()
		{
			m_FieldController.Symbol.executeGoal();
			yield return null;
			}

		/// <summary>
		/// 体力値初期化
		/// </summary>
		protected void initLife()
		{
			// Called at setup and after a continue, so a continue restores the normal cost per
			// step.
			m_LifeCost = -m_FieldData.LifeDecrease;
			}

		/// <summary>
		/// 体力値増減
		/// </summary>
		public void addLife( int d )
		{
			// Life is not clamped here. Any value of zero or less marks the kunoichi as tired and
			// turns off the player's boring flag.
			cKunoichi kunoichi = m_Player.Kunoichi;
			kunoichi.Life += d;
			if ( kunoichi.Life <= 0 ) {
				kunoichi.Tired = true;
				m_FieldController.Player.setBoringFlag(false);
				}
			}

		/// <summary>
		/// 体力値マイナス
		/// </summary>
		protected void decLife()
		{
			// The skill reduction is added to the negative cost and the sum is capped at zero, so
			// a skill can never heal. For example, -3 plus 2 gives -1, while -3 plus 5 gives 0.
			int decLife = m_LifeCost + m_KunoichiSkill.getReduceLifeCost();
			if ( decLife > 0 ) {
				decLife = 0;
				}
			addLife( decLife );

			cKunoichi kunoichi = m_Player.Kunoichi;
			// The deck loses SamuraiHPDec HP only when the kunoichi's life equals exactly zero
			// after this step.
			if ( kunoichi.Life == 0 ) {
				m_Player.Deck.decreaseHP( cFieldData.SamuraiHPDec );
				}
			}

		/// <summary>
		/// 時間制限初期化
		/// </summary>
		protected void initTime( bool initTimeCount = false )
		{
			// Multiplayer time is shown by UpdateMultiTimeCount() instead. With initTimeCount true
			// the counter is reset first, as after a continue.
			if (isMultiplay == false)
			{
				if ( initTimeCount ) {
					m_FieldData.initTime();
					}
				// A negative limit means the quest has no time limit, so the counter is hidden.
				int limittime = m_FieldData.LimitTime;
				if ( limittime >= 0 ) {
					this.UI.Status.DisplayTimeCount( true );
					this.UI.Status.SetTimeCount( limittime );
					}
				else {
					this.UI.Status.DisplayTimeCount( false );
					}
			}
		}

		/// <summary>
		/// 戦利品
		/// </summary>
		public void updateInventory()
		{
			// Items from chests are counted together with trophies, and rare items with rare
			// trophies.
			this.UI.Status.setRewardCount( m_FieldData.TrophyCount + m_FieldData.ItemChestCount );
			this.UI.Status.setRareRewardCount( m_FieldData.RareTrophyCount + m_FieldData.RareItemChestCount );
			this.UI.Status.setMoneyCount( m_FieldData.MoneyCount );
		}

		/// <summary>
		/// クエスト開始演出
		/// </summary>
		protected IEnumerator executeQuestStart()
		{
			// The start animation is created, shown, and then hidden and destroyed after it
			// reports finished. The time display is set up again only afterwards.
			cPrefabControllerFieldUIQuestStart ui = new cPrefabControllerFieldUIQuestStart( ParentScene );
			yield return cGameManager.StartCoroutine( ui.create() );
			this.UI.AddChildPrefabController( ui );
			while ( !ui.IsInitialize ) {
				yield return null;
				}

			ui.Show( 0.0f );

			SoundManager.PlaySE( "se206" );
			SoundManager.PlayVoice( "kunoichi_battle_0001" );

			while ( !ui.Finished ) {
				yield return null;
				}

			ui.Hide( 0.0f );
			while ( ui.IsShow ) {
				yield return null;
				}

			ui.Destroy( true );

			initTime();
			}

		/// <summary>
		/// クエスト成功演出
		/// </summary>
		protected IEnumerator executeQuestSuccess()
		{
			// Input is disabled for the whole success animation. The screen is faded out before
			// the UI is hidden.
			this.UI.Controller.Enable = false;

			cPrefabControllerFieldUIQuestSuccess ui = new cPrefabControllerFieldUIQuestSuccess( ParentScene );
			yield return cGameManager.StartCoroutine( ui.create() );
			this.UI.AddChildPrefabController( ui );
			while ( !ui.IsInitialize ) {
				yield return null;
				}

			SoundManager.PlaySE( "JIN_0026" );
			SoundManager.PlayVoice( "kunoichi_battle_0025" );

			ui.Show( 0.0f );
			while ( !ui.Finished ) {
				yield return null;
				}

			GenericUI.FadeOut( 0.0f );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			ui.Hide( 0.0f );
			while ( ui.IsShow ) {
				yield return null;
				}

			ui.Destroy( true );
			}

		/// <summary>
		/// 失敗演出
		/// </summary>
		protected IEnumerator executeQuestFailure()
		{
			this.UI.Controller.Enable = false;

			//quest end
			cGameServer server = GameManager.ParamManager.GameServer;
			// The server is told the quest was lost before the failure screen. Local saves are
			// deleted, so the quest cannot be resumed afterwards.
			if ( isMultiplay ) {
				yield return cGameManager.StartCoroutine( server.endMultiplayQuest( m_FieldData, false,
																					( bool x ) =>  { isDlcUpdate = x; }) );
				((cFieldControllerMultiplay)m_FieldController).SaveFlag = false;

				// In multiplayer the controller's SaveFlag is cleared first, and both the normal
				// and the multiplayer local saves are deleted.
				cFieldData.DeleteLocalStrage( true );
				cFieldData.DeleteLocalStrageForMultiplay();
				}
			else {
				// In single play the kunoichi is also synced, and the continuous-quest save is
				// deleted and dropped from ParamManager.
				yield return cGameManager.StartCoroutine( server.endQuest( m_FieldData, eResultStatus.Lose, 0,
																			( bool x ) =>  { isDlcUpdate = x; } ) );
				yield return cGameManager.StartCoroutine( server.syncKunoichi( m_Player.Kunoichi ) );

				cFieldData.DeleteLocalStrage( true );
				cContinuousFieldData.DeleteLocalStrage();
				ParamManager.ContinuousFieldData = null;
				}

			yield return cGameManager.StartCoroutine( stopBGM() );

			cPrefabControllerFieldUIQuestFailure ui = new cPrefabControllerFieldUIQuestFailure( ParentScene );
			yield return cGameManager.StartCoroutine( ui.create() );
			this.UI.AddChildPrefabController( ui );
			while ( !ui.IsInitialize ) {
				yield return null;
				}

			SoundManager.PlaySE( "JIN_0027" );
			SoundManager.PlayVoice( "kunoichi_battle_0023" );

			ui.Show( 0.0f );
			while ( !ui.Finished ) {
				yield return null;
				}

			GenericUI.FadeOut( 0.0f );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			ui.Hide( 0.0f );
			while ( ui.IsShow ) {
				yield return null;
				}

			ui.Destroy( true );
			}

		/// <summary>
		/// デッキユニットのステータス表示
		/// </summary>
		protected IEnumerator executeDeckUnit()
		{
			// The loading indicator covers UI creation. The status screen runs until the player
			// closes it, and is then destroyed.
			GenericUI.ShowLoading();

			cPrefabControllerFieldUISamuraiStatus ui = new cPrefabControllerFieldUISamuraiStatus( ParentScene );
			yield return cGameManager.StartCoroutine( ui.create( false, true ) );
			while ( !ui.IsInitialize ) {
				yield return null;
				}

			GenericUI.ShowLoading( false );

			yield return cGameManager.StartCoroutine( ui.execute( this.UI.Deck as cPrefabControllerFieldUIDeck, m_UnitIndex ) );

			ui.Destroy( true );
			ui = null;
			}

		/// <summary>
		/// クノイチステータス呼び出し
		/// </summary>
		protected IEnumerator executeKunoichiStatus()
		{
			GenericUI.ShowLoading();

			cPrefabControllerFieldUIKunoichi ui = new cPrefabControllerFieldUIKunoichi( ParentScene );
			yield return cGameManager.StartCoroutine( ui.create() );
			yield return null;
			while ( !ui.IsInitialize ) {
				yield return null;
				}

			GenericUI.ShowLoading( false );
			yield return cGameManager.StartCoroutine( ui.execute() );

			ui.Destroy( true );
			ui = null;
			}


		/// <summary>
		/// マルチプレイのクノイチステータス呼び出し
		/// </summary>
		protected IEnumerator executeKunoichiMultiStatus()
		{
			GenericUI.ShowLoading();

			cPrefabControllerFieldUIKunoichiMulti ui = new cPrefabControllerFieldUIKunoichiMulti( ParentScene );
			yield return cGameManager.StartCoroutine( ui.create() );
			while ( !ui.IsInitialize ) {
				yield return null;
				}

			GenericUI.ShowLoading( false );

			// The multiplayer unit panel is raised to depth 650 while the status screen is open,
			// and its previous depth is restored afterwards.
			int pre_depth = this.UI.UnitMulti.depth;
			this.UI.UnitMulti.setDepth(650);
			this.UI.UnitMulti.SetCursor(false);

			yield return cGameManager.StartCoroutine( ui.execute( m_FieldController, this.UI.UnitMulti ) );
			this.UI.UnitMulti.SetCursor(false);
			this.UI.UnitMulti.setDepth(pre_depth);

			ui.Destroy( true );
			ui = null;
			}

		/// <summary>
		/// クエストメニュー
		/// </summary>
		protected IEnumerator executeOption()
		{
			GenericUI.ShowLoading();

			cPrefabControllerCommonUIQuestMenu ui = new cPrefabControllerCommonUIQuestMenu( ParentScene );
			yield return cGameManager.StartCoroutine( ui.Create() );

			GenericUI.ShowLoading( false );
			while ( !ui.IsInitialize ) {
				yield return null;
				}

			// The menu receives the controller only in multiplayer. An encounter that arrives
			// during the menu takes priority over retiring.
			yield return cGameManager.StartCoroutine( ui.Execute( isMultiplay ? m_FieldController : null ) );
			if (isMultiplay && m_FieldController.checkEncount() == true)
			{
				m_Phase = ePhase.Encount;
			}
			else
			m_Phase = ui.Retire ? ePhase.Escape : ePhase.InGame;

			ui.Destroy( true );
			ui = null ;
			}

		/// <summary>
		/// Read and cleared once by create(), where it sends the quest straight to Result.
		/// </summary>
		public bool ForceClear {
			get { return m_ForceClear; }
			set { m_ForceClear = value; }
		}

		/// <summary>
		/// クリア判定
		/// </summary>
		public bool checkClear()
		{
			// In multiplayer the clear state comes only from the controller, or false before one
			// exists. In single play the quest's own clear condition is evaluated and also stored
			// in GameClear.
			if ( isMultiplay ) {
				if (m_FieldController == null) return false;
				return ((cFieldControllerMultiplay)m_FieldController).questClear;
				}
			else if ( m_FieldData != null ) {
				bool clear = false;
				switch ( m_FieldData.QuestData.Clear ) {
				case eQuestClear.No000:		// ボス撃破
					// Boss defeat clears once the boss count reaches zero or below.
					if ( m_FieldData.BossCount <= 0 ) {
						clear = true;
						}
					break;

				case eQuestClear.No001:		// ゴール到達
					// Before a controller exists (during create()), the field data answers whether
					// the player stands on the goal.
					if ( m_FieldController == null ) {
						clear = m_FieldData.checkGoal();
						}
					else if ( m_FieldController.Player.getCurrentFloor() == eFieldObject.Goal ) {
						clear = true;
						}
					break;

				case eQuestClear.No002:		// アイテム回収
					// Item collection clears once the target count reaches zero or below.
					if ( m_FieldData.TargetCount <= 0 ) {
						clear = true;
						}
					break;
					}

				m_FieldData.GameClear = clear;
				return clear;
				}

			return false;
			}

		/// <summary>
		/// ポータルによる終了か
		/// </summary>
		public bool checkPortalExit()
		{
			return m_PortalExit;
		}

		/// <summary>
		/// 遭遇
		/// </summary>
		public IEnumerator executeEncount()
		{
			// The player's position and facing are stored so that the field can be restored after
			// the battle.
			m_FieldData.setPlayerInfo( m_FieldController.Player.X, m_FieldController.Player.Y,
										  m_FieldController.Player.Dir );

			// A random encounter can trigger random-encounter skills. A symbol encounter can
			// trigger symbol skills, and a first-attack skill gives the player the advantage.
			if ( m_FieldController.isRandomEncount() ) {
				if ( m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.EncountRandomEnemy, 0 ) ) {
					yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillEncountRandomEnemy() );
					}
				}
			else {
				if ( m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.EncountSymbolEnemy, 0 ) ) {
					yield return cGameManager.StartCoroutine( m_KunoichiSkill.executeKunoichiSkillEncountSymbolEnemy() );
					}
				if ( m_KunoichiSkill.checkFirstAttack() ) {
					m_FieldController.Encount.Advantage = cEnemyParty.eAdvantage.Player;
					}
				}

			cPrefabControllerFieldUIEncount ui = new cPrefabControllerFieldUIEncount( ParentScene );
			yield return cGameManager.StartCoroutine( ui.Create() );
			while ( !ui.IsInitialize ) {
				yield return null;
				}

			SoundManager.PlaySE( "se106" );

			ui.Show( 0.0f );
			while ( !ui.Finished ) {
				yield return null;
				}

			// A very short black fade hides the switch to battle, and the default fade settings
			// are restored at the end.
			GenericUI.SetFadeProperty( new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.01f );
			GenericUI.FadeOut( 0.0f );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			ui.Hide( 0.0f );
			ui.Destroy( true );
			ui = null;

			GenericUI.SetFadeDefaultProperty();
			}

		/// <summary>
		/// アイテム使用
		/// </summary>
		protected IEnumerator executeUseItem()
		{
			// The item menu is opened in field mode, with a flag for multiplayer.
			cPrefabControllerCommonUIUseMobileItem UseMobileItem = new cPrefabControllerCommonUIUseMobileItem( ParentScene, isMultiplay );

			UseMobileItem.SetSituationField();

			GenericUI.ShowLoading();

			yield return cGameManager.StartCoroutine( UseMobileItem.Create() );
			while ( !UseMobileItem.IsInitialize ) {
				yield return null;
				}

			// Unit panels are raised to depth 650 above the item menu and lowered again once it
			// closes.
			int pre_depth = 0;
			if(this.UI.UnitMulti != null)
			{
				pre_depth = this.UI.UnitMulti.depth;
				this.UI.UnitMulti.setDepth(650);
			}

			if(this.UI.Deck != null)
			{
				pre_depth = this.UI.Deck.Unit[0].depth;
				for(int i = 0 ; i < this.UI.Deck.Unit.Length ; i++){
					if(this.UI.Deck.Unit[i] != null)
					{
						var unit = this.UI.Deck.Unit[i];
						unit.setDepth(650);
					}
				}
			}


			GenericUI.ShowLoading( false );

			UseMobileItem.Show( 0.0f );

			// The loop runs until the menu ends. In multiplayer an incoming encounter breaks out
			// early.
			while ( !UseMobileItem.IsEnd ) {
				if ( isMultiplay && m_FieldController.checkEncount() ) {
					break;
					}

				// Each selected item that is not yet consumed is handled once. Setting Consumed to
				// true stops it from being used again on the next frame.
				if ( UseMobileItem.Item != null && !UseMobileItem.Consumed ) {

					//エスケープアイテム使用時
					cItem item = UseMobileItem.Item;
					cMobileItemData mobile = item.MobileItem;
					// An escape item needs confirmation. Yes closes the menu and still uses the
					// item, and the escape is then picked up in execute(). No clears the
					// selection.
					if ( mobile != null && mobile.Effect == eMobileItemEffect.Escape ) {

						bool yes = false;
						string msg = string.Format( Text.Get( "FieldEscapeItemUseMain" ), mobile.Name );

						GenericUI.ShowYesNoDialog(Text.Get("FieldEscapeItemUseTitle"), msg, (bool ok) => { yes = ok; }, cDialogDefaultWindow.eDefaultFocus.No);
						while ( GenericUI.IsShowDialog ) {
							yield return null;
							}

						if ( yes ) {
							UseMobileItem.Close();
							}
						else {
							item = null;
							UseMobileItem.Item = null;
							}
						}

					// Each item used is applied through the controller and saved straight away,
					// and UseItem is marked on the field data.
					if ( item != null ) {
						yield return cGameManager.StartCoroutine( m_FieldController.itemUse( item ) );
						save();

						UseMobileItem.Consumed = true;

						yield return null;
						SoundManager.PlaySE( "PermanentlySE", "se032" );
						this.UI.Deck.updateUnit( false );
						m_FieldData.UseItem = true;
						}
					}
				yield return null;
				}

			if(this.UI.Deck != null)
			{
				for(int i = 0 ; i < this.UI.Deck.Unit.Length ; i++)
				{
					if(this.UI.Deck.Unit[i] != null)
					{
						var unit = this.UI.Deck.Unit[i];
						unit.setDepth(pre_depth);
					}
				}
			}
			if(this.UI.UnitMulti != null)
			{
				this.UI.UnitMulti.setDepth(pre_depth);
			}

			UseMobileItem.Hide( 0.0f );
			while ( UseMobileItem.IsShow ) {
				yield return null;
				}

			// The menu's atlas is released before the menu itself is destroyed.
			yield return cGameManager.StartCoroutine( UseMobileItem.releasAtlas() );

			UseMobileItem.Destroy( true );
			UseMobileItem = null;

			yield return null;
		}

		/// <summary>
		/// リザルト
		/// </summary>
		protected IEnumerator executeResult()
		{
			// The field UI is destroyed first, and the quest end is then reported to the server.
			this.UI.DestroyUI();

			cGameServer server = GameManager.ParamManager.GameServer;
			if ( isMultiplay ) {
				yield return cGameManager.StartCoroutine( server.endMultiplayQuest( m_FieldData, true,
					(bool x) => { isDlcUpdate = x; }) );
				((cFieldControllerMultiplay)m_FieldController).SaveFlag = false;

				cFieldData.DeleteLocalStrage(true);
				cFieldData.DeleteLocalStrageForMultiplay();
				}
			else {
				// A portal or escape-item exit is reported as Escape and any other clear as Win.
				// The friend ID is 0 when there is no quest friend.
				eResultStatus result = m_PortalExit ? eResultStatus.Escape : eResultStatus.Win;
				cFriend quest_friend = m_Player.QuestFriend;
				uint friend_id =  ( quest_friend != null ) ? quest_friend.ID : 0;
				yield return cGameManager.StartCoroutine( server.endQuest( m_FieldData, result, friend_id,
					(bool x) => { isDlcUpdate = x; }) );


				// A ContinuousFieldData is created if needed so that the resume flag can be set
				// for this quest and difficulty.
				if ( ParamManager.ContinuousFieldData == null ) {
					ParamManager.ContinuousFieldData = new cContinuousFieldData();
					}
				ParamManager.ContinuousFieldData.setResumeFlag( m_FieldData.ID, m_FieldData.Difficulty );

				cFieldData.DeleteLocalStrage( true );
				cContinuousFieldData.DeleteLocalStrage();
				ParamManager.ContinuousFieldData = null;
				}
			}

		/// <summary>
		/// ゲートのロック解除
		/// </summary>
		protected IEnumerator executeUnlock()
		{
			// The key type comes from the tile in front of the player, which is the same tile
			// Input() checked.
			eMobileItem gateKey = cFieldUtility.getLockedGateKey( m_FieldController.Player.getFrontFloor() );
			if ( gateKey != eMobileItem.None ) {
				int slot = m_Player.MobileItemList.getSlot( gateKey );
				// With the key in stock, agreeing uses and consumes it and opens the gate. Without
				// it, a dialog names the key and nothing changes.
				if ( slot >= 0 && m_Player.MobileItemList.getCount( slot ) > 0 ) {
					bool yes = false;
					string msg = string.Format( Text.Get( "FieldLockedGateMain" ), ParamManager.getMobileItemData( gateKey ).Name );
					GenericUI.ShowYesNoDialog( Text.Get( "FieldLockedGateTitle" ), msg,
												( bool ok ) =>  { yes = ok; }, cDialogDefaultWindow.eDefaultFocus.No );
					while ( GenericUI.IsShowDialog ) {
						yield return null;
						}

					if ( yes ) {
						cItem item = m_Player.MobileItemList.getItem( slot );
						yield return cGameManager.StartCoroutine( m_FieldController.itemUse( item ) );
						m_Player.MobileItemList.consume( slot );

						m_FieldController.Symbol.openLockedGate();
						SoundManager.PlaySE( "se505" );
						}
					}
				else {
					string msg = string.Format( Text.Get( "FieldLockedGateMain2" ), ParamManager.getMobileItemData( gateKey ).Name );
					GenericUI.ShowCloseDialog( Text.Get( "FieldLockedGateTitle" ), msg );
					while ( GenericUI.IsShowDialog ) {
						yield return null;
						}
					}
				}
			}

		/// <summary>
		/// 階層ジャンプ
		/// </summary>
		protected IEnumerator executeJump()
		{
			// Set before anything else, so the next execute() skips the start animation even if
			// the jump returns early.
			m_Jumped = true;

			cQuestInfomation prev_info = ParamManager.QuestTable.get( m_FieldData.ID );
			// Only continuous quests can jump between floors, so any other quest returns at once.
			if ( !prev_info.Continuous ) {
				yield break;
				}

			if ( ParamManager.ContinuousFieldData == null ) {
				ParamManager.ContinuousFieldData = new cContinuousFieldData();
				}
			// The current stage is stored in the continuous data and written locally before the
			// next floor's data is loaded.
			ParamManager.ContinuousFieldData.Save( prev_info.Stage, m_FieldData );

			ParamManager.ContinuousFieldData.SaveLocalStrage();

			cFieldData prev_data = m_FieldData;
			cFieldData next_data = new cFieldData();

			// The next quest is looked up from the floor tile the player stands on: a stair, or
			// TrapE1 for a drop.
			eFieldObject current_floor = m_FieldController.Player.getCurrentFloor();
			int id = m_FieldData.GetStairQuest( current_floor );

			// The next floor starts with no enemies killed and at the same difficulty, and becomes
			// ParamManager's current field data.
			yield return cGameManager.StartCoroutine( ParamManager.loadFieldData( next_data, id ) );

			next_data.SetupEnemyKilled( false );
			next_data.Difficulty = prev_data.Difficulty;
			ParamManager.setFieldData( next_data );
			// A drop through TrapE1 sets missions on the floor being left to be ignored, before
			// the server is told about the jump.
			if ( current_floor == eFieldObject.TrapE1 ) {
				prev_data.ignoreMissionClear();
				}

			cGameServer server = GameManager.ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.jumpQuest( prev_data, next_data,
																		( bool x ) =>  { isDlcUpdate = x; } ) );
			cFieldData.DeleteLocalStrage( false );

			// A drop keeps the same x, y and facing on the new floor. A stair places the player on
			// the matching stair, so Up1 leads to Down1 and the reverse. Any other tile falls back
			// to Start.
			if ( current_floor == eFieldObject.TrapE1 ) {
				next_data.setPlayerInfo( m_FieldController.Player.X, m_FieldController.Player.Y,
										  m_FieldController.Player.Dir );
				}
			else {
				eFieldObject next_floor = eFieldObject.Start;
				switch ( current_floor ) {
				case eFieldObject.Up1:      next_floor = eFieldObject.Down1;    break;
				case eFieldObject.Up2:      next_floor = eFieldObject.Down2;    break;
				case eFieldObject.Up3:      next_floor = eFieldObject.Down3;    break;
				case eFieldObject.Up4:      next_floor = eFieldObject.Down4;    break;
				case eFieldObject.Down1:    next_floor = eFieldObject.Up1;      break;
				case eFieldObject.Down2:    next_floor = eFieldObject.Up2;      break;
				case eFieldObject.Down3:    next_floor = eFieldObject.Up3;      break;
				case eFieldObject.Down4:    next_floor = eFieldObject.Up4;      break;
				}

				next_data.setPlayerInfo( next_floor );
				}

			// Quest info and continuous data are loaded for the new stage, and a local save of the
			// new floor is written.
			prev_info = ParamManager.QuestTable.get( next_data.ID );
			ParamManager.ContinuousFieldData.Load( prev_info.Stage, next_data );
			cFieldCharaInfo np = next_data.getPlayerInfo();
			next_data.SaveLocalStrage( np.X, np.Y, np.Dir, true, null );

			cDataCache.Save();

			// The stage mission result screen is shown only when at least one mission on the old
			// floor succeeded.
			bool ok = false;
			foreach ( bool flag in prev_data.MissionResult ) {
				if ( flag ) {
					ok = true;
					break;
					}
				}
			if ( ok ) {
				GenericUI.ShowLoading();

				cAssetBundle ab = ParentScene.ResourceManager.LoadDirectory( "UI/Field" );
				cPrefabControllerFieldUIResultStageMission ui
						= new cPrefabControllerFieldUIResultStageMission( ParentScene, prev_data );
				yield return cGameManager.StartCoroutine( ui.create( ab ) );
				ab.Unload( false );

				GenericUI.ShowLoading( false );
				yield return cGameManager.StartCoroutine( ui.execute() );
				ui.Destroy( true );
				ui = null;
				}

			if ( current_floor == eFieldObject.TrapE1 ) {
				SoundManager.PlaySE("se507");
				}
			else {
				SoundManager.PlaySE( "se506" );
				}
			GenericUI.FadeOut( 0 );

			GenericUI.ShowLoading();

			cFieldAssetCache cache = cFieldAssetCache.get();

			// Waits for the cache load started in create(). The cache is released when any
			// background layer differs between the floors, and otherwise reloaded for the new
			// floor.
			while ( !cache.loadEnd ) {
				yield return null;
				}

			//背景が異なる場合はキャッシュを破棄
			if ( ( next_data.Fore != prev_data.Fore ) || ( next_data.Back != prev_data.Back )
					|| ( next_data.Sky != prev_data.Sky ) || ( next_data.Plane != prev_data.Plane ) ) {

				cFieldAssetCache.release();
				}
			else {
				cGameManager.StartCoroutine( cache.reload( ParentScene.ResourceManager, next_data ) );
				}

			//done
			m_QuestInfo = prev_info;
			// From here on the new floor becomes the current field, and power is recalculated from
			// the deck.
			m_FieldData = next_data;
			prev_data = null;
			m_FieldData.initPower( m_Player.Deck.TotalPower, m_Player.Deck.TotalAgility );


			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			GenericUI.ShowLoading(false);
			}

		/// <summary>
		/// ミニマップ表示
		/// </summary>
		public void showMiniMap()
		{
			// Sets the Map phase from outside Input(). execute() will handle it once the player
			// has stopped.
			SoundManager.PlaySE("se002");
			SoundManager.PlaySE("se150");
			m_Phase = ePhase.Map;
		}

		/// <summary>
		/// チャクラ取得の結果としてのチャクラ増加
		/// </summary>
		protected bool chakraGet( aFieldController FieldController )
		{
			// Returns whether the chakra skill triggered. Reserved skills add chakra or set
			// elemental ratios before the total is applied. For example, floor chakra 10 and
			// BoostChakra 5 give 15 for both the deck and the kunoichi.
			bool skill = false;
			int chakra = FieldController.Symbol.Chakra;
			if ( m_KunoichiSkill.checkSkill( eKunoichiSkillTiming.GetChakra, 0 ) ) {
				skill = true;
				cKunoichiSkillData skilldata;
				for ( int i=0; i<m_KunoichiSkill.getReservedSkillCount(); i++ ) {
					skilldata = m_KunoichiSkill.getReservedSkill( i );
					switch ( skilldata.Effect ) {
					case eKunoichiSkillEffect.BoostChakra:
						chakra += skilldata.Param;
						break;
					case eKunoichiSkillEffect.ChakraBalanceFire:
						m_Player.Deck.addMpRatio( skilldata.Param, eElement.Fire );
						break;
					case eKunoichiSkillEffect.ChakraBalanceWater:
						m_Player.Deck.addMpRatio( skilldata.Param, eElement.Water );
						break;
					case eKunoichiSkillEffect.ChakraBalanceThunder:
						m_Player.Deck.addMpRatio( skilldata.Param, eElement.Thunder );
						break;
					case eKunoichiSkillEffect.ChakraBalanceWind:
						m_Player.Deck.addMpRatio( skilldata.Param, eElement.Wind );
						break;
					case eKunoichiSkillEffect.ChakraBalanceLight:
						m_Player.Deck.addMpRatio( skilldata.Param, eElement.Light );
						break;
					case eKunoichiSkillEffect.ChakraBalanceDark:
						m_Player.Deck.addMpRatio( skilldata.Param, eElement.Dark );
						break;
						}
					}
				}
			// The total chakra is applied to the deck and to the kunoichi whether or not a skill
			// triggered.
			m_Player.Deck.addMpRatio(chakra);
			m_Player.Deck.addKunoichiMpRatio(chakra);
			return skill;
			}

		/// <summary>
		/// クエストコンティニュー
		/// </summary>
		protected IEnumerator executeQuestContinue()
		{

			bool ok = false;
			cPrefabControllerCommonUIContinue pc = new cPrefabControllerCommonUIContinue( ParentScene, false );

			// If the battle scene is pooled, accepting the continue records the current deck
			// reserve index on it.
			cSceneControllerBattleMain BattleScene = SceneManager.GetPoolSceneController("BattleMain") as cSceneControllerBattleMain;
			if (BattleScene != null)
			{
				pc.continueCallback = () => {
					BattleScene.continueInFieldReserveIndex = m_Player.Deck.reserveIndex;				// 戦闘前の編成を記憶しておく。
				};
			}
			yield return cGameManager.StartCoroutine(pc.create(false));
			while (!pc.IsInitialize)
			{
				yield return null ;
			}

			yield return cGameManager.StartCoroutine( pc.execute() );
			ok = pc.Result ;

			pc.Destroy(true);
			pc = null ;

			// Accepting resets the time counter, applies the continue to the player, restores the
			// life cost and enables saving again. Continue tells execute() to resume play.
			if (ok)
			{
				initTime( true ) ;

				m_Player.Continue();

				initLife();

				this.UI.Deck.updateUnit(false);

				m_FieldData.SaveEnabled(true);

				m_Phase = ePhase.Continue;
			}
		}

		/// <summary>
		/// イベントデモ表示
		/// </summary>
		protected IEnumerator executeEvent( int id )
		{
			// Fades out, stops the BGM and hides the field UI. The demo is loaded and played, and
			// the UI and BGM are then restored.
			GenericUI.FadeOut();
			m_FieldController.Player.setBoringFlag( false );
			SoundManager.StopBGM();

			this.UI.Status.Hide();
			this.UI.Minimap.Hide();
			if (isMultiplay == false)
			{
				this.UI.Deck.Hide(0.0f);
			}
			else
			{
				this.UI.DeckMulti.Hide();
			}

			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}

			cPrefabControllerCommonDemo2D demo2D = new cPrefabControllerCommonDemo2D(ParentScene, true, true);
			yield return cGameManager.StartCoroutine(demo2D.Create());
			while (SoundManager.IsPlayLastBGM) yield return null;
			while (!demo2D.IsInitialize)
			{
				yield return null;
			}

			// The demo is loaded by event ID and executed only after the previous BGM has finished
			// and the demo has initialised.
			yield return cGameManager.StartCoroutine( demo2D.Load( id ) );
			yield return cGameManager.StartCoroutine( demo2D.Execute() );

			demo2D.Destroy( true );
			GenericUI.FadeIn();
			this.UI.Status.Show();
			this.UI.Minimap.Show();
			if (isMultiplay == false)
			{
				this.UI.Deck.Show(0.0f);
			}
			else
			{
				this.UI.DeckMulti.Show();
			}

			// The boring flag comes back on only while the kunoichi still has life above zero.
			m_FieldController.Player.setBoringFlag( m_Player.Kunoichi.Life > 0 );

			// The field BGM is replayed by cue name, for example "BGM_0003" for track 3.
			string bgmName = string.Format( "BGM_{0:0000}", m_BgmNo );
			SoundManager.PlayBGM( bgmName, false );
			while ( GenericUI.IsFadePlaying ) {
				yield return null;
				}
			}

		/// <summary>
		/// BGM番号からキュー名を返す
		/// </summary>
		private string bgmName {
			// Cue names are the track number padded to four digits.
			get { return string.Format( "BGM_{0:0000}", m_BgmNo ); }
			}

		/// <summary>
		/// BGMのロードと再生
		/// </summary>
		public IEnumerator playBGM( int no )
		{
			// A different track stops the current BGM if it is playing, releases the old cue sheet
			// and loads the new one. Whatever the track, playback starts only if not already
			// playing.
			if ( m_BgmNo != no ) {
				if ( m_BgmPlay ) {
					yield return cGameManager.StartCoroutine( stopBGM() );
					}
				releaseBGM();

				m_BgmNo = no;
				yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet( bgmName, false ) );
			}

			if ( m_BgmPlay == false ) {
				SoundManager.PlayBGM( bgmName, false );
				m_BgmPlay = true;
				}
			}

		/// <summary>
		/// BGM停止
		/// </summary>
		public IEnumerator stopBGM()
		{
			// Waits until the sound manager stops reporting the last BGM before marking playback
			// as stopped.
			SoundManager.StopBGM();
			while(SoundManager.IsPlayLastBGM) yield return null;

			m_BgmPlay = false;
			}

		/// <summary>
		/// BGM解放
		/// </summary>
		public void releaseBGM()
		{
			// Track 0 means no cue sheet is loaded, so nothing is released for it.
			if ( m_BgmNo > 0 ) {
				String oldBgmName = bgmName;
				SoundManager.ReleaseCueSheetImmediate( oldBgmName );
				m_BgmNo = 0;
				}
			}

		/// <summary>
		/// マルチプレイ用のクエストへの成否を調べる為の関数
		/// </summary>
		/// <returns></returns>
		private ePhase GetQuestClearCheckForMultiplay()
		{
			// A clear reported by the controller takes priority over a failure. Neither gives
			// InGame.
			ePhase ret = ePhase.InGame;

			ret = ((cFieldControllerMultiplay)m_FieldController).questClear == true
					? ePhase.Clear : (((cFieldControllerMultiplay)m_FieldController).questFailure == true ? ePhase.Lose : ePhase.InGame);

			return ret;
		}

		/// <summary>
		/// 発生するイベントの取得
		/// </summary>
		private sQuestEvent[] checkEvent( eQuestEventTerm term, int x, int y )
		{
			// Field-start events are suppressed for a continuous quest whose stage was already
			// initialised in the continuous data.
			if ( m_QuestInfo.Continuous && term == eQuestEventTerm.FieldStart ) {
				cContinuousFieldData data = ParamManager.ContinuousFieldData;
				if ( data != null && data.checkInitialized( m_QuestInfo.Stage ) ) {
					return null;
					}
				}
			// Returns null unless event demos can run for this quest. Otherwise the quest info
			// supplies the events for the term and position.
			if ( m_QuestInfo.isEventDemoExecutable ) {
				return m_QuestInfo.checkEvent( term, x, y, true );
				}
			return null;
		}

		/// <summary>
		/// エンカウントゲージ更新
		/// </summary>
		public void UpdateEncountGauge()
		{
			if ( this.UI.Minimap == null ) {
				return;
				}
			// The gauge shows the meter as a fraction of EnemyAppearGaugeMax. For example, a meter
			// at half the maximum gives 0.5.
			this.UI.Minimap.SetEncountGauge( m_FieldData.EnemyAppear / cFieldData.EnemyAppearGaugeMax );
		}

		/// <summary>
		/// 敵撃破数などをセットする
		/// </summary>
		private void SetClearInfo(bool isStart)
		{
			string info = null;

			// Does nothing in single play. For multiplayer, a Goal aim prints a fixed message and
			// a Hunt aim prints one line for each target enemy.
			cMultiplayFieldData multi = GameManager.ParamManager.MultiplayFieldData;
			if (multi == null) return;
			cMultiplayQuestData questData = multi.Data;

			if (questData.Aim == eMultiPlayAim.Goal)
			{
				info = SetClearInfoGoal(info);
				if (info == null) return;
				this.UI.Message.Print(info);

			}
			else
			if (questData.Aim == eMultiPlayAim.Hunt)
			{
				var enemy = questData.TargetEnemies;
				info = SetClearInfoEnemy(info, enemy, isStart, multi);
				if (info == null) return;
				this.UI.Message.Print(info);

			}
		}

		private string SetClearInfoGoal(string info)
		{
			info = Text.Get("MultiPlayAimGoal");
			return info;
		}

		private string SetClearInfoEnemy(string info, cMultiplayQuestData.cTargetEnemy[] enemy, bool isStart, cMultiplayFieldData multi)
		{
			// Lines are joined with newlines, and the list stops at the first entry whose ID is
			// None.
			for (int i = 0; i < enemy.Length; i ++)
			{
				if (enemy[i].ID == eEnemy.None) return info;

				cEnemyData data = GameManager.ParamManager.getEnemyData(enemy[i].ID);
				if (i > 0) info += "\n";
				info += string.Format(Text.Get("MultiPlayAimHunt"), data.Name, enemy[i].count);

				// At the start only the name and the count are shown. Later calls add progress
				// from the quest result, for example "(2/5)" with the first number in a colour
				// tag.
				if (isStart == true) continue;

				Dictionary<eEnemy, int> result = multi.getQuestResult();

				int questResult = 0;
				// An enemy not yet in the result dictionary leaves the count at 0.
				result.TryGetValue(data.ID, out questResult);

				info += string.Format("（[fff100]{0}[-]/{1}）", questResult, enemy[i].count);
			}

			return info;
		}

		/// <summary>
		/// 動作中か
		/// </summary>
		/// <returns></returns>
		public bool UpdateCheck()
		{
			// Reports false once the phase is Result, Lose or Escape.
			return ( (m_Phase != ePhase.Result) && (m_Phase != ePhase.Lose) && (m_Phase != ePhase.Escape));
		}

		/// <summary>
		/// フィールドコントローラー解放
		/// </summary>
		public IEnumerator ReleaseFieldController()
		{
			// Asks the controller to destroy itself, waits until it reports destroyed and then
			// drops the reference. It does nothing when there is no controller.
			if (m_FieldController != null)
			{
				m_FieldController.destroy();
				while (m_FieldController.isDestroy == false)
				{
					yield return null;
				}
				m_FieldController = null;
			}
		}


		/// <summary>
		/// クエストを踏破しているか
		/// </summary>
		/// <returns></returns>
		public bool CheckTraversed()
		{
			// For a continuous quest that is not the last stage, completion means this stage is
			// initialised in the continuous data, or false when there is none. Other quests use
			// the quest's clear flag.
			var info = ParamManager.QuestTable.get(m_FieldData.ID);
			if (info.Continuous && !info.isLast)
			{
				cContinuousFieldData data = ParamManager.ContinuousFieldData;
				if ( data == null ) return false;
				else return data.checkInitialized( info.Stage ) ;
			}
			else
			{
				return info.checkQuestClear();
			}
		}
	}
}

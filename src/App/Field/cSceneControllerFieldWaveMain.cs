/*
 * Runs a wave quest with no map. Load fetches the field data, battle resources, the shared field
 * asset cache, the UI root and the sound cue sheets while driving the download bar. Exec starts or
 * resumes the quest on the server, then maps the stored battle result to a phase. It either
 * launches BattleMain for the first wave, or plays the success or failure effect and reports the
 * quest end to the server. Because the phase comes from the stored result, the same path serves
 * the first entry and the return from battle. After sounds and caches are released, it moves to
 * the result scene, the next quest in the sequence, or home.
 */
using System.Collections;
using Samurai.App.Common;
using System.Collections.Generic;
using Samurai.Network;
using UnityEngine;

namespace Samurai.App.Field {
	/// <summary>
	/// Wave quest scene: a quest without a map, fought as consecutive battles (waves). It starts
	/// (or resumes) the quest, sets the first wave's enemy from the field data and goes to
	/// BattleMain in its wave mode, which picks (cFieldWaveMain) and fights the following waves. Coming back from the battle (this
	/// scene is kept additively) a win clears the quest, anything else fails it.
	/// </summary>
	public class cSceneControllerFieldWaveMain : aSceneController {
		/// <summary>
		/// Quest is the value before Exec decides; Battle means a first wave must be fought, and
		/// Clear and Lose choose the ending path.
		/// </summary>
		public enum ePhase {
			Quest,
			Battle,
			Clear,
			Lose,
			Exit
		}

		private const string SoundField = "Field";
		private const string SoundTutorial = "VO_TUTORIAL";
		/// <summary>
		/// Example: kunoichi ID 7 gives "VO_KUNOICHI_007".
		/// </summary>
		private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";
		private ePhase m_CurrentPhase = ePhase.Quest;
		private string m_KunoichiVoice;
		/// <summary>
		/// Set by the server's end-quest callback; when true, Exec shows the DLC version error and
		/// aborts instead of changing scene.
		/// </summary>
		private bool m_isDlcUpdate = false;
		/// <summary>
		/// Tells startQuest whether the quest is new or an interrupted one being resumed.
		/// </summary>
		private cQuestResumptionHandler m_resumptionHandler = new cQuestResumptionHandler();

		public cSceneControllerFieldWaveMain() {
		}

		public override void Awake() {
			base.Awake();
		}

		public override void Update() {

			// Base per-frame processing runs only once the scene is allowed to execute.
			if(!ExecWait) {
				return;
			}

			base.Update();
		}

		public override IEnumerator Load() {
			cTutorialTable tt = GameManager.ParamManager.TutorialTable;
			cGameParamManager pm = GameManager.ParamManager;
			ArrayList corList = new ArrayList();

			GenericUI.ShowTips(true);
			GenericUI.ShowDownload(true, 0.1f, true, 0.99f);

			// Tips and the download bar are turned on before this wait, so they cover the whole
			// load.
			while(!LoadWait) {
				yield return null;
			}

			// Field data is loaded only when the check fails, so data already in memory is reused.
			if( !pm.checkFieldData() ) {
				yield return cGameManager.StartCoroutine( pm.loadFieldData(pm.FieldID) );
			}
			GenericUI.SetDownloadTargetRateDirectRise(0.1f);

			pm.Player.Deck.initializeParam();

			// バトルのリソース
			float tmp = 0.1f;
			cResourceLoader FieldLoder = new cResourceLoader();
			// Each callback with x > 0 raises the bar's target by 0.2/x; with x = 4 it climbs 0.05
			// per call from 0.1, and the target is then set to 0.5 regardless.
			yield return cGameManager.StartCoroutine(FieldLoder.BattleLoad(x=>{
				if(GenericUI.IsDownloadShow() && x > 0) {
					tmp += 0.2f/x;
					GenericUI.SetDownloadTargetRateDirectRise(tmp);
				}
			}));
			GenericUI.SetDownloadTargetRateDirectRise(0.5f);

			// 戦闘のアセット (演出を含む) は FieldMain と同じキャッシュに置く
			cFieldAssetCache cache = cFieldAssetCache.get();
			// Loaded only if not already filled; DestroyOnBackground releases it.
			if(!cache.Cached) {
				yield return cGameManager.StartCoroutine(cache.load(ResourceManager, pm.FieldData));
			}

			// The UI_Over root is created only when missing; the quest effects are instantiated on
			// that layer.
			if(cUtility.GetRoot(eLayer.UI_Over) == null) {
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList);
			}
			cCoroutine.Pool(SoundManager.LoadCueSheet(SoundField), corList);
			m_KunoichiVoice = string.Format(SoundKunoichi, (int)pm.Player.Kunoichi.ID);
			cCoroutine.Pool(SoundManager.LoadCueSheet(m_KunoichiVoice), corList);
			// The tutorial voice sheet is loaded only during the first tutorial, and only if it is
			// not already held.
			if(tt.IsPlayingFirstTutorial && !SoundManager.HasCueSheet(SoundTutorial)) {
				cCoroutine.Pool(SoundManager.LoadCueSheet(SoundTutorial), corList);
			}
			// Waits until cCoroutine.Run reports that the pooled coroutines are done.
			while(cCoroutine.Run(corList)) {
				yield return null;
			}

			while(!GenericUI.IsInitialize) {
				yield return null;
			}
			// The screen is set to black here, so Exec can fade in from it.
			GenericUI.FadeBlackOut();

			GenericUI.ShowTips(false);
			GenericUI.ShowDownload(false, 1.0f, true, 0.99f);

			LoadEnd();
		}

		/// <summary>
		/// Back from the battle (additive): the battle result decides the phase.
		/// </summary>
		public override IEnumerator Reload() {
			// The phase is reset, and Exec derives it again from the battle result.
			m_CurrentPhase = ePhase.Quest;
			while (!GenericUI.IsInitialize) {
				yield return null;
			}
			GenericUI.FadeBlackOut();
			LoadEnd();
		}

		public override IEnumerator Exec() {
			cGameParamManager pm = GameManager.ParamManager;
			cPlayer player = pm.Player;

			while(!ExecWait) {
				yield return null;
			}

			// 開始 (または復帰)
			if(player.GamePhase == ePlayerGamePhase.None || player.GamePhase == ePlayerGamePhase.QuestDemo) {
				// Only phases None and QuestDemo reach startQuest; startQuest sets the phase to
				// Quest, so a return from battle skips it.
				bool broken = false;
				yield return cGameManager.StartCoroutine(startQuest( (a) => { broken = a; } ));
				// A broken resumption shows the dialog and aborts the game instead of continuing.
				if(broken) {
					yield return cGameManager.StartCoroutine(cQuestResumptionHandler.QuestBrokenDialog());
					cGameManager.Abort();
					yield break;
				}
			}

			cFieldData fd = pm.FieldData;
			// Example: a return after losing to a boss marks the kunoichi tired and goes to Lose;
			// with no result stored yet, the first entry goes to Battle.
			switch(fd.BattleResult) {
			case eBattleResult.Win:
				// The battle fights every wave, so a win is the clear.
				m_CurrentPhase = ePhase.Clear;
				// Cleared so that a later pass does not read the same win again.
				fd.clearBattleResult();
				break;
			case eBattleResult.Lose:
			case eBattleResult.Escape:
				if(fd.isBossEnemy()) {
					player.Kunoichi.Tired = true;
				}
				m_CurrentPhase = ePhase.Lose;
				break;
			default:
				m_CurrentPhase = ePhase.Battle;
				break;
			}

			// This class's IsFirstShowWait returns false, so the loop ends at once.
			while(IsFirstShowWait()) {
				yield return null;
			}

			// Fades in over one second from the black set by Load or Reload, then restores the
			// default fade settings.
			GenericUI.SetFadeDuration(1f);
			GenericUI.FadeIn(0f);
			while(GenericUI.IsFadePlaying) {
				yield return null;
			}
			GenericUI.SetFadeDefaultProperty();

			if(m_CurrentPhase == ePhase.Battle) {
				// 最初のWave (残りの敵数はそのまま, 次からは戦闘の cFieldWaveMain が決める)
				bool encount = false;
				// With no wave enemies, or with no party for the chosen index, no battle starts
				// and the quest counts as cleared.
				if(fd.WaveEnemyCount > 0) {
					fd.setEncount(fd.getWaveEnemyIndex());
					encount = fd.getEncountEnemyParty() != null;
				}
				if(encount) {
					yield return cGameManager.StartCoroutine(executeQuestStart());
					// Exec ends here; the parameters select solo play in wave mode.
					SceneManager.NextScene("BattleMain", eSceneMode.Additive, "Mode=SOLO", "Wave=true");
					yield break;
				}
				// 敵がいなければクリア
				m_CurrentPhase = ePhase.Clear;
			}

			// Success reports the win to the server in executeResult, after its effect; failure
			// reports the loss inside executeQuestFailure, before its effect.
			if(m_CurrentPhase == ePhase.Clear) {
				yield return cGameManager.StartCoroutine(executeQuestSuccess());
				yield return cGameManager.StartCoroutine(executeResult());
			} else {
				yield return cGameManager.StartCoroutine(executeQuestFailure());
			}

			// Sounds and caches are released before the DLC check, so they are freed on both
			// exits.
			yield return cGameManager.StartCoroutine(DestroyOnBackground());

			if(m_isDlcUpdate) {
				cApiErrorHandler errorhandler = new cApiErrorHandler(cApiErrorHandler.eErrorCode.DLCVersion);
				yield return cGameManager.StartCoroutine(errorhandler.ErrorDialog());
				cGameManager.Abort();
				yield break;
			}

			if(m_CurrentPhase == ePhase.Clear) {
				// On a clear, FieldResult follows only when changeQuestSequence returns false.
				if(!pm.changeQuestSequence()) {
					SceneManager.NextScene("FieldResult");
				}
			} else {
				// A failure drops any quest sequence and returns to the home scene taken from the
				// quest table.
				pm.clearQuestSequence();
				SceneManager.NextScene(pm.QuestTable.getHomeScene(false));
			}
		}

		/// <summary>
		/// Starts the quest on the server, or resumes an interrupted one.
		/// </summary>
		private IEnumerator startQuest(System.Action<bool> breakCallback) {
			cGameParamManager pm = GameManager.ParamManager;
			cPlayer player = pm.Player;
			cFieldData fd = pm.FieldData;
			cGameServer server = pm.GameServer;

			fd.initKunoichiSkill(player.Kunoichi);
			// Wave のクエスト (サーバーへはマップなしの開始/終了)
			fd.IsWave = true;

			// A new quest calls the server only from phase None; from QuestDemo it only sets the
			// wave count and the enemy state.
			if(!m_resumptionHandler.IsOngoing) {
				cFriend friend = player.QuestFriend;
				fd.EnemyAppear = 0.0f;
				if(player.GamePhase == ePlayerGamePhase.None) {
					yield return cGameManager.StartCoroutine(server.startQuest(fd, friend != null ? friend.ID : 0));
				}
				// Wave の敵数
				fd.WaveEnemyCount = pm.QuestTable.get(fd.ID).getWaveEnemyCount(fd.Difficulty);
				// Called with false for a new quest and with true on resumption.
				fd.SetupEnemyKilled(false);
				fd.clearEncount();
			} else {
				// If the handler reports a break, Exec shows the broken dialog, and none of the
				// setup below runs.
				bool _break = false;
				yield return cGameManager.StartCoroutine(m_resumptionHandler.Process(false, (a) => {
					_break = a;
				}));
				if(_break) {
					breakCallback(true);
					yield break;
				}
				cQuestInfomation info = pm.QuestTable.get(pm.FieldID);
				// Event quests and the genre's quest flags are refreshed before the sequence is
				// resumed.
				yield return cGameManager.StartCoroutine(server.updateEventQuest());
				yield return cGameManager.StartCoroutine(pm.QuestTable.syncQuestFlag(info.Genre));
				fd.SetupEnemyKilled(true);
				pm.resumeQuestSequence(fd.ID, true);
			}

			// Setting Quest here keeps Exec from calling startQuest again when the scene comes
			// back from battle.
			player.GamePhase = ePlayerGamePhase.Quest;
			fd.initPower(player.Deck.TotalPower, player.Deck.TotalAgility);
			// The battle reads the quest's local save back (cFieldData.SaveEncount), so it is written here as the field writes it.
			cFieldCharaInfo pi = fd.getPlayerInfo();
			fd.SaveLocalStrage(pi.X, pi.Y, pi.Dir, true, null);
			// Reports no break, so Exec goes on to read the battle result.
			breakCallback(false);
		}

		/// <summary>
		/// クエスト開始演出
		/// </summary>
		private IEnumerator executeQuestStart() {
			cPrefabControllerFieldUIQuestStart ui = new cPrefabControllerFieldUIQuestStart( this );
			yield return cGameManager.StartCoroutine( ui.create() );
			while ( !ui.IsInitialize ) {
				yield return null;
			}

			ui.Show( 0.0f );

			SoundManager.PlaySE( "se206" );
			SoundManager.PlayVoice( "kunoichi_battle_0001" );

			// Finished is polled, and the hide transition must end before the view is destroyed.
			while ( !ui.Finished ) {
				yield return null;
			}

			ui.Hide( 0.0f );
			while ( ui.IsShow ) {
				yield return null;
			}

			ui.Destroy( true );
		}

		/// <summary>
		/// クエスト成功演出
		/// </summary>
		private IEnumerator executeQuestSuccess() {
			cPrefabControllerFieldUIQuestSuccess ui = new cPrefabControllerFieldUIQuestSuccess( this );
			yield return cGameManager.StartCoroutine( ui.create() );
			while ( !ui.IsInitialize ) {
				yield return null;
			}

			SoundManager.PlaySE( "JIN_0026" );
			SoundManager.PlayVoice( "kunoichi_battle_0025" );

			ui.Show( 0.0f );
			while ( !ui.Finished ) {
				yield return null;
			}

			// The fade to black runs before hiding, so the hide happens under black.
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
		/// クエスト終了通信 (クリア)
		/// </summary>
		private IEnumerator executeResult() {
			cGameParamManager pm = GameManager.ParamManager;
			cFieldData fd = pm.FieldData;
			cGameServer server = pm.GameServer;

			// GameClear is set before fd is passed to endQuest.
			fd.GameClear = true;
			cFriend quest_friend = pm.Player.QuestFriend;
			// The friend ID is 0 when no quest friend is set.
			uint friend_id = ( quest_friend != null ) ? quest_friend.ID : 0;
			yield return cGameManager.StartCoroutine( server.endQuest( fd, eResultStatus.Win, friend_id,
				(bool x) => { m_isDlcUpdate = x; }) );

			if ( pm.ContinuousFieldData == null ) {
				pm.ContinuousFieldData = new cContinuousFieldData();
			}
			// The resume flag is recorded, then both local saves are deleted and the in-memory
			// continuous data is cleared.
			pm.ContinuousFieldData.setResumeFlag( fd.ID, fd.Difficulty );

			cFieldData.DeleteLocalStrage( true );
			cContinuousFieldData.DeleteLocalStrage();
			pm.ContinuousFieldData = null;
		}

		/// <summary>
		/// 失敗演出 (クエスト終了通信)
		/// </summary>
		private IEnumerator executeQuestFailure() {
			cGameParamManager pm = GameManager.ParamManager;
			cGameServer server = pm.GameServer;

			// The loss is reported and the kunoichi synced before the failure effect is shown.
			yield return cGameManager.StartCoroutine( server.endQuest( pm.FieldData, eResultStatus.Lose, 0,
																		( bool x ) =>  { m_isDlcUpdate = x; } ) );
			yield return cGameManager.StartCoroutine( server.syncKunoichi( pm.Player.Kunoichi ) );

			cFieldData.DeleteLocalStrage( true );
			cContinuousFieldData.DeleteLocalStrage();
			pm.ContinuousFieldData = null;

			cPrefabControllerFieldUIQuestFailure ui = new cPrefabControllerFieldUIQuestFailure( this );
			yield return cGameManager.StartCoroutine( ui.create() );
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
		/// Both waits are disabled, so the scene's show and hide steps do not wait.
		/// </summary>
		protected override bool IsFirstShowWait() {
			return false;
		}

		protected override bool IsLastHideWait() {
			return false;
		}

		public override IEnumerator DestroyOnBackground() {
			// The tutorial cue sheet is released on every exit of the quest.
			if(GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial){
				// Released only under the same first-tutorial condition that Load used to load it.
				SoundManager.ReleaseCueSheet(SoundTutorial);
			}
			SoundManager.ReleaseCueSheet(m_KunoichiVoice);
			SoundManager.ReleaseCueSheet(SoundField);
			// Both field asset caches are released, including the one that Load filled.
			cFieldAssetCache.release();
			cFieldAssetCacheFromHome.release();
			yield break;
		}
	}
}

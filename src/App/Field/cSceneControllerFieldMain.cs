/*
 * Drives the field scene. Load gathers battle resources when the player is in a quest phase,
 * builds the field UI controller for the current viewer mode, loads cue sheets and reports
 * download progress. Exec runs a phase loop that shows the field, runs its logic and picks Battle,
 * Jump or Exit from the result. In high spec solo play, the first Exec instead preloads BattleMain
 * and reloads FieldMain additively, leaving the download screen up until then. When the loop ends,
 * the scene either opens BattleMain additively or releases its field resources and chooses the
 * next scene from DLC, event demo, clear and portal state; m_Main must be created by Load before
 * Exec, Reload or isPreload use it.
 */
using System.Collections;
using Samurai.App.Common;
using System.Collections.Generic;
using Samurai.Network;
using UnityEngine;

namespace Samurai.App.Field {
	public class cSceneControllerFieldMain : aSceneController {
		public enum ePhase {
			Continue,
			Viewer,
			Quest,
			MultiViewer,
			MemoryCheckField,		/// <summary> ロード開始前のメモリチェック </summary>
			MemoryCheckLoadCache,	/// <summary> バトルシーンに渡すロード完了後のメモリチェック </summary>
			Result,
			Battle,
			Home,
			Jump,
			EventDemo,
			Exit
		}

		private const string SoundField = "Field";
		private const string SoundTutorial = "VO_TUTORIAL";
		private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";
		private cPrefabControllerFieldUIMain m_Main;
		private bool m_debugMode;
		/// <summary>
		/// Starts at Quest, so a first Load builds a non-viewer field controller; Exec and Reload
		/// change the phase from there.
		/// </summary>
		private ePhase m_CurrentPhase = ePhase.Quest;
		private string m_KunoichiVoice;
		/// <summary>
		/// Set once the battle preload has run, so later Exec passes go to the phase loop instead.
		/// </summary>
		private bool m_preloadEnded;

		/// <summary>
		/// Preloading applies only in high spec solo play. This reads m_Main, so it is valid only
		/// after Load has created it.
		/// </summary>
		private bool isPreload {
			get{
				bool highSpec = cGameManager.GetInstance().HighSpecMode;
				return highSpec && !m_Main.FieldLogic.isMultiplay;
			}
		}

		public cSceneControllerFieldMain() {
		}

		public override void Awake() {
			base.Awake();
		}
		
		public override void Update() {

			// The base update is skipped until the scene is allowed to execute.
			if(!ExecWait) {
				return;
			}

			base.Update();
		}

		public override IEnumerator Load() {
			bool highSpec;
			cTutorialTable tt;
			ArrayList corList;
			cGameParamManager pm;
			float tmp;
			float tmp2;

			highSpec = cGameManager.GetInstance().HighSpecMode;
			tt = GameManager.ParamManager.TutorialTable;

			// Coming back from BattleMain shows the plain loading indicator; any other entry shows
			// tips and the download bar.
			if(SceneManager.PreviousSceneName != "BattleMain")
			{
				GenericUI.ShowTips(true);
				GenericUI.ShowDownload(true, 0.1f, true, 0.99f);
			}
			else
			{
				GenericUI.ShowLoading(true);
			}

			// ロード対象の整理
			while(!LoadWait) {
				yield return null;
			}

			corList = new ArrayList();

			pm = GameManager.ParamManager;

			// Field data and battle resources are loaded only in these game phases or in debug
			// mode. Other phases go straight to building the field controller.
			if( m_debugMode || pm.Player.GamePhase == ePlayerGamePhase.None || pm.Player.GamePhase == ePlayerGamePhase.Quest || pm.Player.GamePhase == ePlayerGamePhase.QuestDemo ) {
				if( !pm.checkFieldData() ) {
					yield return cGameManager.StartCoroutine( pm.loadFieldData(pm.FieldID) );
				}

				GenericUI.SetDownloadTargetRateDirectRise(0.1f);

				pm.Player.Deck.initializeParam();
				if(pm.MultiplayFieldData != null){
					pm.FieldData.overrideMultiplay();
				}

				tmp = 0.1f;
				cResourceLoader FieldLoder = new cResourceLoader();
				// For each rate report x, the callback adds 0.2/x to the bar; a report of 25 adds
				// 0.008. The bar is set to 0.3 once BattleLoad ends.
				yield return cGameManager.StartCoroutine(FieldLoder.BattleLoad(x=>{
					if(GenericUI.IsDownloadShow() ) {
						tmp += 0.2f/x;
	                    GenericUI.SetDownloadTargetRateDirectRise(tmp);
					}
				}));

				GenericUI.SetDownloadTargetRateDirectRise(0.3f);
			}
			// The Battle phase creates no new controller, so the block below runs only if m_Main
			// already holds one.
			switch (m_CurrentPhase) {
			case ePhase.Viewer:
				m_Main = new cPrefabControllerFieldUIMain(this, cFieldLogic.eViewer.Single);
				break;
			case ePhase.MultiViewer:
				m_Main = new cPrefabControllerFieldUIMain(this, cFieldLogic.eViewer.Multi);
				break;
			case ePhase.Battle:
				break;
			default:
				m_Main = new cPrefabControllerFieldUIMain(this, cFieldLogic.eViewer.None);
				break;
			}
			if (m_Main != null) {
				// An exception in these steps is logged and stops further pooling, but coroutines
				// already pooled still run below.
				try {
					m_Main.loadFieldBinder();

					if(cUtility.GetRoot(eLayer.UI_Over) == null) {
						cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList);
					}

					cCoroutine.Pool(SoundManager.LoadCueSheet(SoundField), corList);
					m_KunoichiVoice = string.Format(SoundKunoichi, (int)GameManager.ParamManager.Player.Kunoichi.ID);
					cCoroutine.Pool(SoundManager.LoadCueSheet(m_KunoichiVoice), corList);

					// The tutorial cue sheet is loaded only during the first tutorial, and only if
					// it is not already held.
					if(tt.IsPlayingFirstTutorial && !SoundManager.HasCueSheet(SoundTutorial)) {
						cCoroutine.Pool(SoundManager.LoadCueSheet(SoundTutorial), corList);
					}

				} catch(System.Exception err) {
					Debug.LogException(err);
				}
				while(cCoroutine.Run(corList)) {
					yield return null;
				}

				// 見た目用の画面生成
				while(!GenericUI.IsInitialize) {
					yield return null;
				}
				GenericUI.FadeBlackOut();
				float tmp2Row = 0.3f;
				// Progress is tmp2Row plus 0.69/x on low spec or 0.19/x on high spec, so a report
				// of 1 sets 0.99 or 0.49. The create call receives !isPreload.
				yield return cGameManager.StartCoroutine(m_Main.create(x=>{
					if(GenericUI.IsDownloadShow()) {
						if( !highSpec ){
							tmp2 = tmp2Row + 0.69f/x;
							GenericUI.SetDownloadTargetRateDirectRise(tmp2);
						} else {
							tmp2 = tmp2Row + 0.19f/x;
							GenericUI.SetDownloadTargetRateDirectRise(tmp2);
						}
					 }
				}, !isPreload));

				// In preload mode, Load ends here with the download screen still shown;
				// BattlePreload hides it after BattleMain is preloaded.
				if(isPreload){
					LoadEnd();
					yield break;
				}
			}

			// ゲーム外シーンに飛ばなければダウンロード画面を切る
			if(SceneManager.PreviousSceneName != "BattleMain")
			{
				GenericUI.ShowTips(false);
				GenericUI.ShowDownload(false, 1.0f, true, 0.99f);
			}
			else
			{
				GenericUI.ShowLoading(false);
			}

			LoadEnd();
		}

        public override IEnumerator Reload() {
			// Reload always returns to the Quest phase and rebuilds through m_Main, which must
			// already exist.
			m_CurrentPhase = ePhase.Quest;
            while (!GenericUI.IsInitialize) {
                yield return null;
            }

            // 一旦真っ黒にする。
            GenericUI.FadeBlackOut();

            yield return cGameManager.StartCoroutine(m_Main.reload());

			LoadEnd();
		}
		
		/// <summary>
		/// Waits for the field asset cache and preloads BattleMain in solo mode. It then hides the
		/// loading UI the same way Load does and loads FieldMain additively.
		/// </summary>
		private IEnumerator BattlePreload(){
			cFieldAssetCache cache = cFieldAssetCache.get();
			while(!cache.loadEnd){
				yield return null;
			}

			GenericUI.SetDownloadTargetRateDirectRise(0.89f);

			// バトルのプレロード(読み込み)
			SceneManager.NextScene("BattleMain", eSceneMode.Preload, new string[]{ "Mode=SOLO" } );
			while(SceneManager.Preload){
				yield return null;
			}
			if(SceneManager.PreviousSceneName != "BattleMain")
			{
				GenericUI.ShowTips(false);
				GenericUI.ShowDownload(false, 1.0f, true, 0.99f);
			}
			else
			{
				GenericUI.ShowLoading(false);
			}


			// フィールドのロード
			SceneManager.NextScene("FieldMain", eSceneMode.Additive);
		}

		public override IEnumerator Exec() {
			cGameParamManager pm = GameManager.ParamManager;
			cGlobalAssetBundleBinder gab = GameManager.GlobalAssetBundleBinder;

			while(!ExecWait) {
				yield return null;
			}

			// フィールド画面出力
			while(!m_Main.IsInitialize) {
				yield return null;
			}
			
			
			// The preload path runs only on the first Exec in preload mode; setting m_preloadEnded
			// sends later passes to the phase loop.
			if(isPreload && !m_preloadEnded){
				m_preloadEnded = true;
				yield return cGameManager.StartCoroutine(BattlePreload());
			} else {
				bool Loop = true; 
				while(Loop) {
					switch(m_CurrentPhase) {
						case ePhase.Viewer:
						case ePhase.Quest:
						case ePhase.MultiViewer:
							m_Main.Show();
							while(IsFirstShowWait()) {
								yield return null;
							}

							// Fade-in uses a one-second duration, then fade settings return to
							// their defaults so later fades are unaffected.
							GenericUI.SetFadeDuration(1f);
							GenericUI.FadeIn(0f);
							while(GenericUI.IsFadePlaying) {
								yield return null;
							}
							GenericUI.SetFadeDefaultProperty();

							yield return cGameManager.StartCoroutine(m_Main.FieldLogic.execute());
							// Clear is checked before encounter, so a cleared field exits even if
							// an encounter is also flagged.
							if(m_Main.FieldLogic.checkClear()) {
								m_CurrentPhase = ePhase.Exit;
							}else if(m_Main.FieldLogic.checkEncount()) {
								m_CurrentPhase = ePhase.Battle;
							} else if(m_Main.FieldLogic.checkJump()) {
								m_CurrentPhase = ePhase.Jump;
							} else {
								m_CurrentPhase = ePhase.Exit;
							}
							m_Main.Hide();
							while(IsLastHideWait()) {
								yield return null;
							}
							break;

						case ePhase.Result:
                            // Result sets ForceClear and re-enters the Quest phase on the next
                            // pass.
                            m_Main.FieldLogic.ForceClear = true;
                            m_CurrentPhase = ePhase.Quest;
							break;

						case ePhase.Battle:
							// Battle waits for assets and leaves the loop. The field is destroyed
							// only on low spec, and the scene change after the loop uses additive
							// mode.
							yield return cGameManager.StartCoroutine(WaitAssetCacheLoading(gab));

							Loop = false;
							break;

						case ePhase.Jump:
							// An executable event demo switches the player to QuestDemo and leaves
							// the loop. Otherwise the field logic is rebuilt and the Quest phase
							// is shown again.
							if(checkEventDemo()) {
								m_CurrentPhase = ePhase.EventDemo;
								ParamManager.Player.GamePhase = ePlayerGamePhase.QuestDemo;
								
								yield return cGameManager.StartCoroutine(WaitAssetCacheLoading(gab));

								Loop = false;
							} else {
                                yield return cGameManager.StartCoroutine(m_Main.FieldLogic.create());
                                m_CurrentPhase = ePhase.Quest;
							}
							break;

						default:
							// Exit and any phase not listed destroy the scene, and the loop ends
							// once IsDestroy is true.
							Destroy();
							break;
					}

					// Once Loop is false it stays false; otherwise it follows IsDestroy.
					if(Loop) {
						Loop = !IsDestroy;
					}
					yield return null;
				}

				if(m_CurrentPhase == ePhase.Battle){
					SceneManager.NextScene("BattleMain", eSceneMode.Additive, !m_Main.FieldLogic.isMultiplay ? "Mode=SOLO" : "Mode=MULTI");
					yield break;
				}

				// The field controller, cue sheets and asset caches are released before the next
				// scene is chosen.
				yield return cGameManager.StartCoroutine(DestroyOnBackground());

				// A DLC update takes priority over every other outcome: the error dialog is shown
				// and the game aborts.
				if(m_Main.FieldLogic.isDlcUpdate){
					cApiErrorHandler errorhandler = new cApiErrorHandler(cApiErrorHandler.eErrorCode.DLCVersion);
					yield return cGameManager.StartCoroutine(errorhandler.ErrorDialog());
					cGameManager.Abort();
					yield break;
				}else if(m_CurrentPhase == ePhase.EventDemo) {
					// When changeQuestSequence returns true, no scene is requested here.
					if(!pm.changeQuestSequence()){
						SceneManager.NextScene("HomeMain");
					}
				} else if (m_Main.FieldLogic.checkClear()) {
					if(!pm.changeQuestSequence()) {
						SceneManager.NextScene("FieldResult");
					}
				} else if(m_Main.FieldLogic.checkPortalExit()) {
					pm.clearQuestSequence();
					SceneManager.NextScene("FieldResult");
				} else {
					GameManager.ParamManager.clearQuestSequence();
					if(m_debugMode) {
						SceneManager.NextScene("TestFieldTest");
					} else {
						SceneManager.NextScene( ParamManager.QuestTable.getHomeScene( false ) );
					}
				}
			}
		}

		private IEnumerator WaitAssetCacheLoading(cGlobalAssetBundleBinder gab){
			// Multiplay skips waiting for the field asset cache. After the wait, low spec destroys
			// the scene while high spec keeps it.
			if(!m_Main.FieldLogic.isMultiplay){
				cFieldAssetCache cache = cFieldAssetCache.get();
				while(!cache.loadEnd){
					yield return null;
				}
			}
			if(!gab.HighSpecMode){
				Destroy();
			}
		}

		protected override bool IsFirstShowWait() {
			return m_Main.IsPlaying;
		}

		protected override bool IsLastHideWait() {
			return m_Main.IsPlaying;
		}

		public override IEnumerator DestroyOnBackground() {
			yield return cGameManager.StartCoroutine(m_Main.FieldLogic.ReleaseFieldController());
			// The tutorial cue sheet stays loaded when leaving for battle.
			if(GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial && m_CurrentPhase != ePhase.Battle){
				SoundManager.ReleaseCueSheet(SoundTutorial);
			}
			SoundManager.ReleaseCueSheet(m_KunoichiVoice);
			SoundManager.ReleaseCueSheet(SoundField);
			cFieldAssetCache.release();
			cFieldAssetCacheFromHome.release();
		}
		
		private bool checkEventDemo() {
			// A traversed field never runs an event demo.
			if(m_Main.FieldLogic.CheckTraversed()) {
				return false;
			}

			cFieldData fd = ParamManager.FieldData;
			if(fd == null) {
				return false;
			}
			cQuestInfomation info = ParamManager.QuestTable.@get(fd.ID);
			if(!info.isEventDemoExecutable) {
				return false;
			}
			
			sQuestEvent[] questStartEvents = info.checkEvent(eQuestEventTerm.QuestStart);
			sQuestEvent[] questClearEvents = info.checkEvent(eQuestEventTerm.QuestClear);
			// A quest with neither start nor clear events has no demo.
			if(questStartEvents == null && questClearEvents == null) {
				return false;
			}

			// With only clear events, the quest sequence is still set but false is returned, so
			// Exec rebuilds the field instead of entering the demo.
			bool ret = questStartEvents != null;
			ParamManager.setQuestSequence(fd.ID, false);
			
			return ret;
		}
	}
}

/*
 * Runs the home screen as a scene controller. Load syncs with the server, builds the 3D layer and
 * camera, and starts the home BGM. It then loads the UI prefabs and the three 3D actors. Exec
 * waits for the UI, fades in, and polls input every frame until a button, banner, menu, login
 * bonus or exit dialog picks the next scene. Reload only re-syncs and refreshes, and rebuilds the
 * kunoichi actor when the chosen kunoichi changed. BGM state is static, so it survives from one
 * instance of this scene to the next, and an idle timer picks random demo motions.
 */
using UnityEngine;
using System.Collections;
using System.IO;

using Samurai.Sound;

using Samurai.ThreeD;

using Samurai.Network;

using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.Field;
using Samurai.App.Title;



namespace Samurai.App.Home {
    public class cSceneControllerHomeMain : aSceneController {
        /// <summary>
        /// Motion names the idle timer picks from. UpdateKunoichiMotion casts the picked index to
        /// eKunoichiMotion, so these entries must stay in the same order as the enum's first five
        /// members.
        /// </summary>
        private static readonly string[] CurrentDemo = {
            "Idle",
            "Stretch",
            "Shakebody",
            "Free",
            "Think",
        };

		//無操作時間の最小
		const float IgnoreTimeMin = 6.0f;
		/// <summary>
		/// Returns a fresh random wait on each read, between 6 and 12 seconds, so each idle
		/// interval differs.
		/// </summary>
		private float IgnoreTime{
			get {
				float out_ret = Random.Range(IgnoreTimeMin,IgnoreTimeMax);
				return out_ret;
			}
		}
		//無操作制限の最大
		const float IgnoreTimeMax = 12.0f;

		//カメラのfieldOfViewの値
		private const float ActorCameraFieldOfView   = 45.0f;
		//nearClipPlane
		private const float ActorCameraNearClip      = 0.3f;
		//farClipPlane
		private const float ActorCameraFarClip       = 400.0f;
		//アクターライトの位置
		private static readonly Vector3 ActorLightPosition = new Vector3(0.0f, 1.5f, 0.0f);		


		/// <summary>
		/// Change makes UpdateKunoichiMotion return at once, before any timing work.
		/// </summary>
		public enum eKunoichiMotion
		{
			Idle,
			Stretch,
			Shakebody,
			Free,
			Think,
			Change,
		}

		/// <summary>
		/// Last demo chosen by the idle timer; ResetIgnoreTime puts it back to Idle.
		/// </summary>
		private eKunoichiMotion m_KunoichiMotion = eKunoichiMotion.Idle;
		
		/// <summary>
		/// Seconds left before the next demo motion; it only counts down while m_IgnoreFlag is set.
		/// </summary>
		private float m_IgnoreCount = 0f;
		/// <summary>
		/// Lets the idle countdown run. It is cleared after a demo or tired trigger, so the timer
		/// pauses until the actor is back in Idle or a reset happens.
		/// </summary>
		private bool m_IgnoreFlag = false;

		/// <summary>
		/// Index into the demo name array, chosen when the timer last ran out.
		/// </summary>
		private int randam;

		//差し替えの移動速度0~1
		private const float ReplaceSpeed = 0.025f;


		/// <summary>
		/// Camera of the Detail3D root layer. Load parents it under the home 3D actor's camera, and
		/// SetKomainuPosition uses it to turn viewport points into world positions.
		/// </summary>
		private Camera					  m_ActorDetailCamera = null;

		/// <summary>
		/// Aspect ratio the komainu was last placed for; 0 forces SetKomainuPosition to place it on
		/// its next call.
		/// </summary>
		private float                     m_Aspect = 0.0f;

		private cPrefabControllerHomeUIMain       m_Contents = null;

		private cPrefabControllerHomeUIHome2D     m_Home2D = null;

		private cPrefabControllerHomeMainUIGenericMission m_Mission = null;

		/// <summary>
		/// Scene the Exec loop leaves to. Empty means stay, and after the loop an empty value falls
		/// back to HomeMain.
		/// </summary>
		private string m_NextScene = string.Empty;

		private cFacilitySpaResult m_SpaResult = new cFacilitySpaResult();

		/// <summary>
		/// Answer of the back-to-title dialog, written by getYesNo.
		/// </summary>
		private bool m_YesNo;

		//ゲームパラメータマネージャクラス
	    private cGameParamManager m_PM;

		private Samurai.App.Common.cUIEnvironment	m_Env;
  
		private Samurai.App.Common.cPlayer	m_Player;

		private cMbActorControllerHomeKunoichi m_KunoichiActor;

		private cMbActorControllerHomeHarikoinu m_KomainuActor;

		private cMbActorControllerHomeHomeMain m_HomeMain3DActor;

		/// <summary>
		/// Set by syncServer when a login bonus is pending. Exec consumes it on its first loop pass
		/// and goes to TitleLoginBonus.
		/// </summary>
		private bool m_HaveBonus = false;

		/// <summary>
		/// Kunoichi ID whose actor was last loaded. Reload compares it with the player's current ID
		/// to decide whether to rebuild the actor.
		/// </summary>
		private eKunoichi m_loadKunoichi;

		/// <summary>
		/// True once the tired animation has been triggered, so the Exec loop triggers Tired once
		/// and Idle once on recovery.
		/// </summary>
		private bool m_isPlayTiredMotion = false;

		//BGM
		private static bool m_BgmQ = false;
		/// <summary>
		/// Cue sheet, cue and selector of the loaded home BGM. They are static so a later instance
		/// of this scene can stop or reuse what an earlier one loaded.
		/// </summary>
		private static string g_BGM_CueSheetName = string.Empty;
		private static string g_BGM_CueName = string.Empty;
		private static string g_BGM_Selecter = string.Empty;
		/// <summary>
		/// Source returned by the last successful PlayHomeBgm. ChangeKunoichiBgm needs it to switch
		/// the selector label, and IsBgmPlaying reads it.
		/// </summary>
		private static cMbCriAtomSource m_BgmSource = null;
		/// <summary>
		/// True when the kunoichi was below full life as the home appeared. The loop then waits for
		/// full life and shows the spa result once.
		/// </summary>
		private bool m_isWaitPlayCureVoice = false;

		//kunoichi一覧表示フラグ
		private static bool m_isShowKunoichiList = false;
		/// <summary>
		/// Write-only switch set from outside. Exec reads it once on entry to open the kunoichi
		/// list, then clears it.
		/// </summary>
		public static bool isShowKunoichiList {
			set {m_isShowKunoichiList = value;}
		}

		/// <summary>
		/// Resets the static BGM and list flags without stopping sound or releasing cue sheets.
		/// After this, PlayHomeBgm loads the cue sheets again.
		/// </summary>
		public static void InitializeStaticComponent(){
			m_BgmQ = false;
			g_BGM_CueSheetName = string.Empty;
			g_BGM_CueName = string.Empty;
			g_BGM_Selecter = string.Empty;
			m_isShowKunoichiList = false;
		}
        
	    /// <summary>
	    /// When arriving from FieldMain, tips and the download indicator are shown here and hidden
	    /// again near the end of Load, so they cover the loading time.
	    /// </summary>
	    public override void Awake() {
	        base.Awake();
	        
			if (SceneManager.PreviousSceneName == "FieldMain")
			{	// フィールドから来たときはヒントとディスクを出しておく
				GenericUI.ShowTips(true);
				GenericUI.ShowDownload(true, 1.0f, true, 0.99f);
			}
	    }

	    /// <summary>
	    /// Skips the base update until ExecWait turns true.
	    /// </summary>
	    public override void Update() {
	        if(this.ExecWait == false) {
	            return;
	        }
	        base.Update();
	    }

		/// <summary>
		/// Runs at the end of both Load and Reload. It calls the local notification send, drops
		/// field, multiplay field and PvP cache data, and starts a player-info download without
		/// waiting for it.
		/// </summary>
		private void LoadReloadCommon() {
			// ローカル通知をクリア
			cLocalNotification.sendAll();
			
			// 拠点データをクリア
			cFieldData.DeleteLocalStrage(true);
			cFieldData.DeleteLocalStrageForMultiplay();
			
			// キャッシュデータをクリア
			cPvPResultData.DeleteCache();
			
			// This download runs in the background; Exec aborts it through cDlcDownloader.Get when
			// leaving to the title.
			cDlcDownloader singleDownloader = cDlcDownloader.Start (cDlcDownloader.eType.PlayerInfo);
			cGameManager.StartCoroutine (singleDownloader.doneForPlayerInfo ());
		}
		
		/// <summary>
		/// Each sync step runs only when its check reports it is needed, and the friend request
		/// count is fetched only together with a player sync. A pending login bonus only sets
		/// m_HaveBonus here.
		/// </summary>
		private IEnumerator	syncServer() {
			cGameServer server = GameManager.ParamManager.GameServer;
			if (server.checkSyncTime() == false) {
				yield return cGameManager.StartCoroutine(server.syncTime());
			}
			if (server.checkSyncPlayer() == false) {
				yield return cGameManager.StartCoroutine(server.syncPlayer());
				yield return cGameManager.StartCoroutine(server.getFriendRequestCount());
			}
			if (GameManager.ParamManager.ManagementData.CheckUpdateCampaignInfomation()) {
				yield return cGameManager.StartCoroutine(server.getCampaignInfomation());
			}
			if (cNetworkManager.GetInstance().checkLoginBonus()) {
				m_HaveBonus = true;
			}
			if (server.checkSyncInfo() == false) {
				yield return cGameManager.StartCoroutine(server.syncOfficialInfo());
			}
		}

	    // 読み込み
	    public override IEnumerator Load() {
	        GenericUI.ShowLoading(true);
			
			m_PM 	= cGameManager.GetInstance().ParamManager;
	        
			m_Env = m_PM.UIEnvironmentTable.get (eUIEnvironment.P01_MyPage);
		
			m_Player = GameManager.ParamManager.Player;
           
			// Waits for the base class to allow loading before any network or asset work starts.
			while (LoadWait == false) {
				yield return null;
			}

			yield return cGameManager.StartCoroutine(this.syncServer());

			// InitializeLayer must run before the actors load: it sets m_ActorDetailCamera and the
			// light that LoadKunoichi, Load and SetKomainuPosition rely on.
			yield return cGameManager.StartCoroutine(this.InitializeLayer());

			yield return cGameManager.StartCoroutine(PlayHomeBgm(true));

			cAssetBundleBinder Binder = null;

			// UIMain is loaded from UI/Home only when no time-based skin applies or the skin
			// points to UI/Home; otherwise it is left out of this binder.
			Samurai.App.Common.cSkinData.cUISkinData skin = ParamManager.GetUISkinDataFromTime("UIMain");
            if ( skin == null || skin.DirectoryPath == "UI/Home" )
            {
                Binder = ResourceManager.LoadBinder("UI/Home", new string[] { 
                    "UIMain",
                    "UIHome2D",
    	            "UIBanner",
    	            "UIBannerItem",
                });
            }
            else 
            {
                Binder = ResourceManager.LoadBinder("UI/Home", new string[] { 
                    "UIHome2D",
    	            "UIBanner",
    	            "UIBannerItem",
                });
            }
	        // The binder is released only after the prefab controllers and spa result have been
	        // set up from it.
	        while (Binder.IsLoading) {
	            yield return null;
	        }
            
            yield return cGameManager.StartCoroutine(this.ParamManager.Mission.HourlyUpdateMissionList());
            
	        m_Contents = new cPrefabControllerHomeUIMain(this);
	        yield return cGameManager.StartCoroutine(m_Contents.Create());
            
	        m_Home2D = new cPrefabControllerHomeUIHome2D(this);
	        yield return cGameManager.StartCoroutine(m_Home2D.Create());

			yield return cGameManager.StartCoroutine(m_SpaResult.setupSpaResult(this));
	        
	        Binder.Release();

			// The home 3D actor must exist before the kunoichi and komainu load, since both are
			// parented to its anchor transforms. The detail camera also attaches to its camera
			// transform.
			yield return cGameManager.StartCoroutine(this.LoadHomeMain3D());

			CSTransform.SetParentNoChangeLocalTransform(m_ActorDetailCamera.gameObject , m_HomeMain3DActor.Camera,true);

			yield return cGameManager.StartCoroutine(UpdateKunoichiActor());

			yield return cGameManager.StartCoroutine(LoadHarikoinu());
		
			if (SceneManager.PreviousSceneName == "FieldMain")
			{	// フィールドから来たときはヒントとディスクを消しておく
				GenericUI.ShowTips(false);
				GenericUI.ShowDownload(false, 1.0f, true, 0.99f);
			}

			GenericUI.ShowLoading(false);
	        this.ResetIgnoreTime();
			// Zeroing the stored aspect forces placement. For example, with a current aspect of
			// 1.78 the difference is -1.78, well past the 0.01 limit.
			m_Aspect = 0.0f;
			this.SetKomainuPosition();

			this.LoadReloadCommon();

			// Genericメニューを必ず出す
			if (GenericUI.IsNotExistGenericMenu) {
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}
	        this.LoadEnd();
	    }

	    /// <summary>
	    /// Lighter path than Load for re-entering the home. Prefabs, the 3D scene and the komainu
	    /// are kept and only data is refreshed. The kunoichi actor is rebuilt when the chosen
	    /// kunoichi differs from the loaded one, or when none exists.
	    /// </summary>
	    public override IEnumerator Reload() {
			yield return cGameManager.StartCoroutine(this.syncServer());

			yield return cGameManager.StartCoroutine(this.ParamManager.Mission.HourlyUpdateMissionList());

			m_Contents.reload();
            m_Home2D.reload();

			this.LoadReloadCommon();

			if (m_loadKunoichi != m_Player.Kunoichi.ID || m_KunoichiActor == null) {
				yield return cGameManager.StartCoroutine (UpdateKunoichiActor ());
			}

	        this.LoadEnd();
		}

	    /// <summary>
	    /// Runs in phases. It waits for ExecWait and UI readiness, shows the UI and fades in, then
	    /// runs one-time popups (tutorial, spa result, notices). It then polls input each frame
	    /// until a next scene is chosen, and finally fades out, hides the UI, and switches scene or
	    /// aborts to the title.
	    /// </summary>
	    public override IEnumerator Exec() {
	        // Set only by the back-to-title choice; every other exit keeps the BGM playing.
	        bool releaseBGM = false;
	        bool stopBGM = false;
	        
	        while (this.ExecWait == false) {
	            yield return null;
	        }

			// ゲームスタート時だけ朝５時をまたいでいたらメンテないクノイチ等の更新
			GameManager.ParamManager.Player.cureAllKunoichi();

            while(m_Contents.IsInitialize == false) {
                yield return null;
            }
            while(m_Home2D.IsInitialize == false) {
                yield return null;
            }
            while(IsFirstShowWait()) {
                yield return null;
            }

            m_Contents.Show();
			// The background in/out animation runs alongside without being waited on.
			cGameManager.StartCoroutine(m_Contents.InOutBG(300));
            m_Home2D.Show();

			this.SetKomainuPosition();
			m_KomainuActor.changeAlpha (1.0f, 0.0f);
			m_KomainuActor.Show();
			m_KomainuActor.Anim.Play("Idle");

			GenericUI.SetFadeDefaultProperty();
			GenericUI.FadeIn();
			while(GenericUI.IsFadePlaying) {
				yield return null;
			}
			
			//	チュートリアルへ飛ばすフラグが立っていて、チュートリアルがまだ出てないなら出す
			if(cPrefabControllerCommonUITutorial.checkPartTutorialFlag(ePartTutorial.No001) == false) {
				yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No001));
			}

			if(m_SpaResult.checkNeedSpaResult() == true) {
				yield return cGameManager.StartCoroutine(m_SpaResult.showSpaResult());
			}


			//cureAllKunoichiの前にHPを見て、HP満タンか判定し、変数にいれておく
			if(m_Player.Kunoichi.Life == m_Player.Kunoichi.LifeMax){
				// At full life no later spa result is waited for. Otherwise the loop below waits
				// until life reaches its maximum, then shows the spa result once.
				m_isWaitPlayCureVoice = false;
			}else{
				//cureAllKunoichi後に保存している値と現データの値が違っていたら音声再生
				m_isWaitPlayCureVoice = true;
			}

			m_Home2D.PlayTimeSignalVoice();
            FadeInKunoichiActor();

			ParamManager.ReCheckMissionClear();

			if (GameManager.Notice.Check()) {
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			GenericUI.ShowGenericMenu_HomeMain();

			m_Home2D.enableButton();

			// The list request is copied to a local and the static cleared, so it opens the list
			// once for this Exec and not on later entries.
			bool SelectKunoichiFlag = m_isShowKunoichiList;
			m_isShowKunoichiList = false;

			m_NextScene = string.Empty;
		    // One pass per frame, left by break once a next scene is known. The else-if chain
		    // further down handles at most one request per frame, in its written priority order.
		    while (!this.IsDestroy) {
		        //アクター
                this.SetKomainuPosition();
				this.UpdateKunoichiMotion(CurrentDemo);
		        m_KomainuActor.SetMotionRandom();

				// Checked before any input, so a pending login bonus wins on the first pass.
				if (m_HaveBonus) {
					m_HaveBonus = false;
					m_NextScene = "TitleLoginBonus";
					break;
				}

				// クノイチタッチに反応して、尻尾振って
				if (m_Home2D.PressCurrentKunoichi == true) {
					// Touching the kunoichi triggers Cock and restarts the idle countdown.
					m_KunoichiActor.Anim.SetTrigger("Cock");
					this.ResetIgnoreTime();
				}

				//	ターンが変わったタイミング（５時ごとに）に回復していたらスパリザルトを再生する
				if (m_isWaitPlayCureVoice == true){
					// The spa result is set up again here, so it reflects the state at the moment
					// life reaches its maximum.
					if(m_Player.Kunoichi.Life == m_Player.Kunoichi.LifeMax) {
						m_isWaitPlayCureVoice = false;
                        yield return cGameManager.StartCoroutine(m_SpaResult.setupSpaResult(this));
						yield return cGameManager.StartCoroutine(m_SpaResult.showSpaResult());
					}
				}


				//つかれた
				if (m_Player.Kunoichi.Tired == false && m_Player.Kunoichi.LifeRate >= 0.25f && m_isPlayTiredMotion == true) {
					// Life below 0.25 or the Tired flag starts the tired motion once. Coming back
					// to 0.25 or more with Tired cleared triggers Idle once. For example, LifeRate
					// 0.2 triggers Tired, and 0.25 later triggers Idle.
					m_KunoichiActor.Anim.SetTrigger("Idle");
					m_isPlayTiredMotion = false;
					this.ResetIgnoreTime();
				} 
				else if (m_Player.Kunoichi.Tired == true || m_Player.Kunoichi.LifeRate < 0.25f)
				{
					if (m_isPlayTiredMotion == false)
					{
						m_KunoichiActor.Anim.SetTrigger("Tired");
						m_isPlayTiredMotion = true;
						this.ResetIgnoreTime();
					}
				}

				// Home2D's scene request is checked before the generic menu's, so Home2D wins when
				// both ask in the same frame.
				m_NextScene = m_Home2D.NextScene();
				if(m_NextScene != string.Empty) {
					break;
				}

				m_NextScene = GenericUI.GetNextSceneName();
				if(m_NextScene != string.Empty) {
					break;
				}

		        if (m_Contents.PressInfo) {
		            yield return cGameManager.StartCoroutine(Infomation());
		            m_Contents.Exit = false;
		            if (m_NextScene != string.Empty) {
		                break;
		            }

		        } else if (m_Contents.PressMission) { //ミッションダイアログの表示
					GenericUI.ShowLoading(true);

					// The mission dialog is given a callback that calls m_Home2D.ApplyParam.
					m_Mission = new cPrefabControllerHomeMainUIGenericMission(this, () => { m_Home2D.ApplyParam(); });
					yield return cGameManager.StartCoroutine(m_Mission.create());

					GenericUI.ShowLoading(false);

					yield return cGameManager.StartCoroutine(m_Mission.execute());

					// A non-null NextScene from the mission dialog leaves the home. Either way the
					// dialog is torn down with OnDestroy then Destroy and its reference cleared.
					if (m_Mission.NextScene != null) {
						m_NextScene = m_Mission.NextScene;

						// Missionを殺さないために、GenericUIで管理しているパーツの破棄処理を明示的に呼ぶ
						m_Mission.OnDestroy();
						m_Mission.Destroy(true);
						m_Mission = null;

		                break;
					}

					// Missionを殺さないために、GenericUIで管理しているパーツの破棄処理を明示的に呼ぶ
					m_Mission.OnDestroy();
					m_Mission.Destroy(true);
					m_Mission = null;

					// The mission count is refreshed only when staying on the home.
					m_Contents.UpdateMissionCount();
		        } else if (m_Contents.PressPresent) {
		            m_NextScene = "HomeGiftBox";
					break;
		        } else if (m_Contents.PressShop) {
		            m_NextScene = "HomeMyPageStore";
		            break;
		        } else if (m_Contents.PressDebug) {
		            m_NextScene = "TestDebug";
		            break;
		        } else if (m_Home2D.Banner != null && m_Home2D.Banner.Press == true) {
		            // A banner with a non-negative info ID opens the info view. Otherwise its
		            // scene name goes through Utility.checkSceneOpened before leaving.
		            if( m_Home2D.Banner.InfomationID >= 0 ) {
		                yield return cGameManager.StartCoroutine( Infomation() );
		                m_Home2D.Banner.clear();
		                m_Contents.Exit = false;
		                if (m_NextScene != string.Empty) {
		                    break;
		                }
		            } else
                    if (m_Home2D.Banner.NextScene != string.Empty) {
                        m_NextScene = Utility.checkSceneOpened(m_Home2D.Banner.NextScene);
                        break;
                    }
		        } else if (GenericUI.IsShowGenericMenuKunoichiList || SelectKunoichiFlag) {
					// The one-shot flag from isShowKunoichiList is consumed here, so it opens the
					// list at most once.
					SelectKunoichiFlag = false;
		            yield return cGameManager.StartCoroutine(SelectKunoichiGeneric());
					if (!(string.IsNullOrEmpty(m_NextScene))) {
						break;
					}
					m_Contents.Exit = false;
		        } else if (m_Contents.Exit) {
		            // A back press first closes an open sub menu; only with no sub menu shown does
		            // it ask about returning to the title.
		            if (GenericUI.isSubMenuShow) {
		                GenericUI.HideGenericMenuSubMenu();
		                m_Contents.Exit = false;
		            } else {
						GenericUI.ShowYesNoDialog(Text.Get("HomeBackTitleTitle"), Text.Get("HomeBackTitleMain"), getYesNo, 1);
						// getYesNo stores the answer, and m_YesNo is read only after the dialog
						// has closed.
						while (GenericUI.IsShowDialog) {
				            yield return null;
						}
						if (m_YesNo) {
							//	タイトルに戻る場合はBGMを止めます、フィールドやバトルに遷移する場合は止めない
							releaseBGM = true;
			                stopBGM = true;
							m_NextScene = "TitleMain";
							break;
						}
						m_Contents.Exit = false;
					}
		        }

				m_Contents.UpdateGemCampaignDisp();

		        yield return null;
		    }

		    // Banner downloads are allowed to finish before teardown starts.
		    while (m_Home2D.Banner != null && m_Home2D.Banner.WaitDownloadBanners()) {
		        yield return null;
		    }

			m_Home2D.disableButton();
			m_Home2D.StopVoice();

			// Fades out only if the fade is not already shown.
			if (!(GenericUI.IsFadeShow())) {
				GenericUI.FadeOut();
				while(GenericUI.IsFadePlaying) {
					yield return null;
				}
			}

			// Waits while m_Home2D.IsDestoryVoice reports true before the UI is hidden.
			while(m_Home2D.IsDestoryVoice()){
				yield return null;
			}

			if (m_Home2D.IsShow) {
				m_Home2D.Hide();
			}
			if (m_Contents.IsShow) {
				m_Contents.Hide();
			}
			GenericUI.HideGenericMenu();

			while(this.IsLastHideWait()) {
				yield return null;
			}
	        
			string nextScene = "HomeMain";
	        if (m_NextScene != string.Empty) {
	            nextScene = m_NextScene;
	        }
	        
			// Only the title exit sets stopBGM, and that exit also releases the cue sheets.
			if (stopBGM) {
	            yield return cGameManager.StartCoroutine(StopHomeBgm(releaseBGM));
	        }

			//リザルトを前に見せてアルバムに誘導していたため、クノイチの回復が遅れては困るので疲労回復を移動します
			GameManager.ParamManager.Player.cureAllKunoichi();

	        //タイトルに戻る場合はクノイチマスターJSONデータのダウンロードを止める。
	        if (nextScene == "TitleMain") {
	            // Going to the title aborts the background player-info download started by
	            // LoadReloadCommon. It waits for abortSafety, then calls cGameManager.Abort;
	            // SceneManager.NextScene is not called in this case.
	            cDlcDownloader downloader = cDlcDownloader.Get(cDlcDownloader.eType.PlayerInfo);
	            if (downloader != null) {
	                downloader.abort = true;
	                while (downloader.abortSafety == false) {
	                    yield return null;
	                }
	            }
	            cGameManager.Abort();
	            yield break;
	        }
            
			SceneManager.NextScene(nextScene);
		}

	    /// <summary>
	    /// Showing waits while either UI prefab is still playing.
	    /// </summary>
	    protected override bool IsFirstShowWait() {
	        return m_Contents.IsPlaying || m_Home2D.IsPlaying;
	    }

	    /// <summary>
	    /// Hiding uses the same rule: wait while either UI prefab is still playing.
	    /// </summary>
	    protected override bool IsLastHideWait() {
	        return m_Contents.IsPlaying || m_Home2D.IsPlaying;
	    }

	    /// <summary>
	    /// True once PlayHomeBgm has loaded the cue sheets, until StopHomeBgm releases them or
	    /// InitializeStaticComponent resets the flag.
	    /// </summary>
	    public static bool hasHomeBgm() {
	        return m_BgmQ;
	    }

	    /// <summary>
	    /// Loads the three cue sheets only when m_BgmQ is false; otherwise it goes straight to
	    /// playback. Without a time-based skin, the default BGM names and the KunoichiBGM selector
	    /// are used.
	    /// </summary>
	    public static IEnumerator PlayHomeBgm(bool play = true) {
	        cSoundManager sm = cSoundManager.GetInstance();
	        cGameManager gm = cGameManager.GetInstance();
	    	cGameParamManager pm = gm.ParamManager;
	        if (m_BgmQ == false) {
	            ArrayList corList = new ArrayList();

				Samurai.App.Common.cSkinData.cBGMSkinData skin = pm.GetBGMSkinDataFromTime("Home");
				if (skin == null ) {
                    g_BGM_CueSheetName = "BGM_0002";
                    g_BGM_CueName = "BGM_0002";
                    g_BGM_Selecter = "KunoichiBGM";
				}
				else {
					g_BGM_CueSheetName = skin.CueSheet;
					g_BGM_CueName = skin.CueName;
					g_BGM_Selecter = skin.Selecter;
				}

	            // The three loads are pooled and run together, and m_BgmQ is set only after all of
	            // them finish.
	            cCoroutine.Pool(sm.LoadCueSheet(g_BGM_CueSheetName, false), corList);
	            cCoroutine.Pool(sm.LoadCueSheet("Home", false), corList);
	            cCoroutine.Pool(sm.LoadCueSheet("VO_HOME", false), corList);
	            while(cCoroutine.Run(corList)) {
	                yield return null;
	            }

	            m_BgmQ = true;
	        }

	        if (play) {
	   			int no = (int)cGameManager.GetInstance().ParamManager.Player.Kunoichi.ID;
	            // The selector label follows the current kunoichi ID; for example, ID 3 gives
	            // kunoichi_003. With an empty selector, the label is empty too.
	            string selecter_name = g_BGM_Selecter  == string.Empty ? string.Empty :  string.Format("kunoichi_00{0}", no);
                cMbCriAtomSource source = sm.PlayBGM(g_BGM_CueName, true, g_BGM_Selecter, selecter_name);
                // A null source leaves the previous m_BgmSource in place.
                if (source != null) {
                    m_BgmSource = source;
                }
	        }
	    }

	    /// <summary>
	    /// Does nothing if the cue sheets are not loaded or no sound manager exists. With releaseQ
	    /// false the BGM stops but the cue sheets stay loaded, so the next PlayHomeBgm plays
	    /// without reloading.
	    /// </summary>
	    public static IEnumerator StopHomeBgm(bool releaseQ = true) {
	        cSoundManager sm = cSoundManager.GetInstance();
	        if (m_BgmQ && sm != null) {
	            sm.StopBGM();
	            if (releaseQ) {
	                m_BgmQ = false;
	                // Cue sheets are released only after the last BGM stops playing. The names are
	                // then cleared, so the next PlayHomeBgm picks them again.
	                while(sm.IsPlayLastBGM) {
	                    yield return null;
	                }

	                sm.ReleaseCueSheet(g_BGM_CueSheetName);
	                sm.ReleaseCueSheet("Home");
	                sm.ReleaseCueSheet("VO_HOME");

	                g_BGM_CueSheetName = string.Empty;
	                g_BGM_CueName = string.Empty;
	                g_BGM_Selecter = string.Empty;
	            }
	            m_BgmSource = null;
	        }
	    }

		/// <summary>
		/// Returns at once when no home BGM source exists. Otherwise it sets the KunoichiBGM
		/// selector to the current kunoichi and restarts the player.
		/// </summary>
		public static void ChangeKunoichiBgm() {
			if (m_BgmSource == null) {
				return;
			}
			PlayHomeBgm(true);
			var no = (int)cGameManager.GetInstance().ParamManager.Player.Kunoichi.ID;
			var selecter_name = string.Format("kunoichi_00{0}", no);
			m_BgmSource.source.player.SetSelectorLabel("KunoichiBGM", selecter_name);
			m_BgmSource.source.player.Start();
            
		}

		public static bool IsBgmPlaying {
			get { return m_BgmSource != null; }
		}

		private void getYesNo(bool yes) {
			m_YesNo = yes;
		}

		/// <summary>
		/// Opens the list if needed, disables Home2D buttons, and polls each frame until the list
		/// closes, the player's kunoichi changes, or a detail scene is named. A change stops the
		/// voice, sets the actor alpha to 0, reloads it, and re-decides whether the spa result
		/// waits for full life. Buttons come back only when no next scene was chosen.
		/// </summary>
		private IEnumerator SelectKunoichiGeneric() {
			if (!GenericUI.IsShowGenericMenuKunoichiList) {
				GenericUI.RequestOpenKunoichiListForHomeMain();
			}
			m_Home2D.disableButton();
			
			cKunoichi kunoichi_instance = m_Player.Kunoichi;
			// The list may close in the frame it names the detail scene, so that name is polled too.
			while (GenericUI.IsShowGenericMenuKunoichiList || GenericUI.NextIsKunoichiDetail) {
				// This is a reference comparison: any different cKunoichi instance on the player
				// counts as a change.
				if (kunoichi_instance != m_Player.Kunoichi) {
					m_Home2D.StopVoice();

					m_KunoichiActor.changeAlpha(0.0f, 0.0f);
					yield return cGameManager.StartCoroutine(UpdateKunoichiActor());
					kunoichi_instance = m_Player.Kunoichi;

					while(m_Home2D.IsDestoryVoice()){
						yield return null;
					}

					//サウンドを止めた時にHPを見て、HP満タンか判定し、変数にいれておく
					if(m_Player.Kunoichi.Life == m_Player.Kunoichi.LifeMax){
						m_isWaitPlayCureVoice = false;
					}else{
						//cureAllKunoichi後に保存している値と現データの値が違っていたら音声再生
						m_isWaitPlayCureVoice = true;
					}

					break;
				}
				if (GenericUI.NextIsKunoichiDetail) {
					m_Home2D.StopVoice();
					m_NextScene = GenericUI.GetNextSceneName();
					break;
				}
				yield return null;
			}
			
			if (string.IsNullOrEmpty(m_NextScene))
			{
				m_Home2D.enableButton();
			}
		}

		/// <summary>
		/// Uses the banner's info ID when banners exist, otherwise 0. It hides the banner and
		/// generic menu while the web view runs, and restores them afterwards.
		/// </summary>
		private IEnumerator Infomation() {
		    int id = 0;
		    if (m_Home2D.Banner != null && m_Home2D.Banner.BannersCount > 0) {
		        m_Home2D.Banner.Hide();
		        id = m_Home2D.Banner.InfomationID;
		    }

			GenericUI.HideGenericMenu();

			var prefab = new cPrefabControllerGenericUIWebViewHeadline(this);
			prefab.URL = cNetworkManager.GetInstance().gameURL + Text.Get("GenericWebView_OfficialInfoPath");

			yield return cGameManager.StartCoroutine(prefab.Create(eHeadline.Home, id));
			yield return null;

			prefab.Open();
			// The newest info ID is stored in PlayerPrefs, then zeroed in the parameter manager
			// before the view executes.
			PlayerPrefs.SetInt("OFFICIAL_INFO_NEWEST_ID", ParamManager.InfomationNewestID);
			ParamManager.InfomationNewestID = 0;
			yield return cGameManager.StartCoroutine (prefab.Execute ());

			// m_NextScene is cleared after the view, so callers see an empty scene name when this
			// returns.
			m_NextScene = string.Empty;
			prefab.Destroy(true);
			prefab = null;

		    m_Contents.UpdateInfoCount();
		    if (m_Home2D.Banner != null && m_Home2D.Banner.BannersCount > 0) {
		        m_Home2D.Banner.Show();
		    }

			GenericUI.ShowGenericMenu_HomeMain();

			yield return null;
		}

		/// <summary>
		/// Creates the Detail3D and UI_Over roots when missing and configures the Detail3D camera.
		/// It adds a directional light culled to Detail3D only if the root has no child named
		/// light, so re-entering does not add a second one.
		/// </summary>
		private IEnumerator InitializeLayer() {
			eLayer layerUIOver = eLayer.UI_Over;
			eLayer layer = eLayer.Detail3D;
			if (cUtility.GetRoot(layer) == null) {
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
			}
			GameObject rootDetail3D = cUtility.GetRoot(layer);

			//	UI_Overがない場合ここで作る
			if (cUtility.GetRoot(layerUIOver) == null) {
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layerUIOver));
			}
			Camera cam = cUtility.GetRootCamera(layer);
			m_ActorDetailCamera = cam;
			SetupActorCamera();

			Transform lightTransform = rootDetail3D.transform.Find("light");;
			if(lightTransform == null) {
				//Lightの作成
				GameObject lightObject = new GameObject("light");
				lightObject.AddComponent<Light>();
				lightObject.name = "light";
				CSTransform.SetParentNoChangeLocalTransform(lightObject, rootDetail3D, true);
				Light light = lightObject.GetComponent<Light>();
				light.type = LightType.Directional;
				light.cullingMask = LayerMask.GetMask(new string[]{layer.ToString()});
				light.transform.position = ActorLightPosition;
				m_Env.apply (light);
			}
		}

		/// <summary>
		/// Resets the camera's local pose and sets a 45 degree field of view with clip planes from
		/// 0.3 to 400. The vertical aspect adjuster gets the same base field of view, and it must
		/// exist on the camera object.
		/// </summary>
		private void SetupActorCamera() {
			if(m_ActorDetailCamera != null) {
				Camera camera = m_ActorDetailCamera;
				camera.transform.localPosition = Vector3.zero;
				camera.transform.localRotation = Quaternion.identity;
				camera.fieldOfView = ActorCameraFieldOfView;
				camera.nearClipPlane = ActorCameraNearClip;
				camera.farClipPlane = ActorCameraFarClip;
				cMb3DAdjustVerticalAspect adjuster = camera.gameObject.GetComponent<cMb3DAdjustVerticalAspect>();
				adjuster.BaseFieldOfView = ActorCameraFieldOfView;
			}
		}

	    /// <summary>
	    /// Loads the actor and shadow bundles, and deletes the old actor only once the new bundle
	    /// is ready. The new actor is built invisible, given its shadow plus rim and outline from
	    /// m_Env, parented at the anchor origin, and faded in. m_KunoichiActor is assigned last, so
	    /// UpdateKunoichiMotion sees null and does nothing during the load.
	    /// </summary>
	    public IEnumerator LoadKunoichi(eKunoichi kunoichi) {
			m_loadKunoichi = kunoichi;
			var data = ParamManager.getKunoichiData(kunoichi);
			var ab = ResourceManager.Load(data.ActorPathFromSkin, false);
	        while(ab.IsLoading) {
	            yield return null;
	        }
			DeleteKunoichiActor();

			float scale = 1.0f;
			if (data != null) {
				scale = data.Scale;
			}

	        cAssetBundle shadow_ab = null;
	        shadow_ab = ResourceManager.Load("Actor/Public/shadow/shadow", false);
	        while(shadow_ab.IsLoading) {
	            yield return null;
	        }

	        cMbActorControllerHomeKunoichi actor = (cMbActorControllerHomeKunoichi)ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Home, null, "Home.cMbActorControllerHomeKunoichi", this, eLayer.Detail3D, "Kunoichi", scale);
			// Placed at z 10 while still invisible; moved to the anchor origin after parenting.
			actor.transform.localPosition = new Vector3 (0.0f, 0.0f, 10.0f);
			actor.LoadRelatedResource(eActorCommonSetting.Home);
            while(actor.IsLoading) {
                yield return null;
            }
			
			actor.changeAlpha(0.0f, 100.0f);
	        yield return null;
	        ab.Unload(false);
	        actor.createShadow(shadow_ab);
	        shadow_ab.Unload(false);
			
			actor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
			actor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);
			
			CSTransform.SetParentNoChangeLocalTransform(actor.gameObject, m_HomeMain3DActor.Kunoichi, true);
            actor.transform.localPosition = Vector3.zero;
			actor.Show();
	        yield return null;
			actor.changeAlpha(1.0f, 0.125f);
			
			this.ResetIgnoreTime();
			
			m_KunoichiActor = actor;
	    }

		/// <summary>
		/// Returns at once when no actor exists; otherwise it destroys the actor and unloads unused
		/// assets.
		/// </summary>
		public void DeleteKunoichiActor() {
			if(m_KunoichiActor == null) {
				return;
			}
			GameObject.Destroy(m_KunoichiActor.gameObject);
			m_KunoichiActor = null;

			this.UnloadUnusedMaterials();
		}

		/// <summary>
		/// Uses the time-based komainu skin path, or the komainu_001 default when there is none.
		/// The actor is built at scale 0.75 and parented to the home 3D komainu anchor.
		/// </summary>
		public IEnumerator LoadHarikoinu() {
			this.DeleteHarikoinuActor();

			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;
			Samurai.App.Common.cSkinData.cKomainuSkinData skin = pm.GetKomainuSkinDataFromTime();
			string komainu = skin != null ? skin.ActorPath : string.Format ("Actor/Public/{0}/{0}", "komainu_001");

			cAssetBundle ab = null;
			ab = ResourceManager.Load(komainu, false);
			while(ab.IsLoading) {
				yield return null;
			}


			var actor = (cMbActorControllerHomeHarikoinu)ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Home, null, "Home.cMbActorControllerHomeHarikoinu", this, eLayer.Detail3D, "Komainu", 0.75f);
			actor.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			actor.changeAlpha(1.0f, 0.0f);

			actor.LoadRelatedResource(eActorCommonSetting.Home);
			while (actor.IsLoading)
			{
				yield return null;
			}
			ab.Unload(false);
			actor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
			actor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

			CSTransform.SetParentNoChangeLocalTransform(actor.gameObject, m_HomeMain3DActor.Komainu, true);
			// コマインの影が上にいくと消えるので回避するため、大きい値を設定するようにする
			// 値は適当です。シェーダーが消えないサイズ
			actor.ChangeBoundSizes(new Vector3(20.0f, 20.0f, 20.0f));
			m_KomainuActor = actor;
		}

		private void DeleteHarikoinuActor() {
			if(m_KomainuActor == null) {
				return;
			}
			GameObject.Destroy(m_KomainuActor.gameObject);
			m_KomainuActor = null;
		}

		/// <summary>
		/// Replaces any previous home 3D actor, using the default path unless a time-based skin
		/// supplies one. Its Kunoichi, Komainu and Camera transforms are the anchors the other
		/// loads use.
		/// </summary>
		public IEnumerator LoadHomeMain3D() {

			this.DeleteHomeMain3DActor();
			string HomeMain = "Actor/Public/HomeMain/HomeMain";
			Samurai.App.Common.cSkinData.cHomeMainActorSkinData skin = ParamManager.GetHomeMainActorSkinDataFromTime();
			if (skin != null) {
				HomeMain = skin.ActorPath;
			}

			cAssetBundle ab = null;
			ab = ResourceManager.Load(HomeMain, false);
			while(ab.IsLoading) {
				yield return null;
			}
			var actor = (cMbActorControllerHomeHomeMain)ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Home, null, "Home.cMbActorControllerHomeHomeMain", this, eLayer.Detail3D, "HomeMain3D", 1.0f);
			actor.LoadRelatedResource(eActorCommonSetting.Home);
			while(actor.IsLoading) {
				yield return null;
			}
			ab.Unload(false);
			actor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
			actor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);
			
			m_HomeMain3DActor = actor;
		}


		private void DeleteHomeMain3DActor() {
			if(m_HomeMain3DActor == null) {
				return;
			}
			GameObject.Destroy(m_HomeMain3DActor.gameObject);
			m_HomeMain3DActor = null;
		}

		/// <summary>
		/// Resets the idle timer but clears m_IgnoreFlag, so no demo starts during the load;
		/// LoadKunoichi's own ResetIgnoreTime sets the flag again.
		/// </summary>
		public IEnumerator UpdateKunoichiActor() {
			this.ResetIgnoreTime();
			m_IgnoreFlag = false;
			eKunoichi kunoichi = m_Player.Kunoichi.ID;
			yield return cGameManager.StartCoroutine(LoadKunoichi(kunoichi));
		}

		private void FadeInKunoichiActor() {
			m_KunoichiActor.transform.localPosition = Vector3.zero;
			m_KunoichiActor.changeAlpha(1.0f, 0.0f);
			this.ResetIgnoreTime();
		}
		
		/// <summary>
		/// Draws a new 6 to 12 second wait, sets the motion back to Idle and lets the countdown
		/// run.
		/// </summary>
		private void ResetIgnoreTime() {
			m_IgnoreCount = IgnoreTime;
			m_KunoichiMotion = eKunoichiMotion.Idle;
			m_IgnoreFlag = true;
		}
		
		/// <summary>
		/// Called each frame from Exec. While the base animator layer is not in Idle, the countdown
		/// is refilled, so it only runs down during unbroken Idle. Example: with 8 s drawn at 60
		/// fps it runs out after about 480 Idle frames. It then triggers Tired or a random non-Idle
		/// demo; drawing Idle just records Idle and keeps counting.
		/// </summary>
		public void UpdateKunoichiMotion(string[] str) {
			if (m_KunoichiActor == null || m_KunoichiMotion == eKunoichiMotion.Change)
			{
				return;
			}
			
			AnimatorStateInfo anim = m_KunoichiActor.Anim.GetCurrentAnimatorStateInfo(0);
			
			if(!anim.IsName("Idle"))
			{
				m_IgnoreCount = IgnoreTime;
				return;
			}
			
			// After a demo, being back in Idle re-enables the countdown.
			if (m_KunoichiMotion != eKunoichiMotion.Idle)
			{
				if(m_KunoichiActor.Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle") == true) {
					m_IgnoreFlag = true;
				}
			}
			
			if (m_IgnoreFlag) {
				m_IgnoreCount -= Time.deltaTime;
				if(m_IgnoreCount <= 0.0f)
				{
					m_IgnoreCount = IgnoreTime;
					randam = Random.Range(0, str.Length);

					// A tired state overrides the random pick and leaves the countdown paused
					// until the next reset or return from a demo.
					if (m_Player.Kunoichi.Tired == true || m_Player.Kunoichi.LifeRate < 0.25f)
					{
						m_KunoichiActor.Anim.SetTrigger("Tired");
						m_isPlayTiredMotion = true;
						m_IgnoreFlag = false;
						return;
					}
					else if (str[randam] != "Idle")
					{
						m_KunoichiActor.Anim.SetTrigger(str[randam]);
						m_IgnoreFlag = false;
					}
					
					m_KunoichiMotion = (eKunoichiMotion)randam;
				}
			}
		}

		/// <summary>
		/// Moves the komainu's parent only when the UI_Over camera aspect differs from the stored
		/// one by 0.01 or more. The UI komainu area is projected to viewport space, given depth 2,
		/// and turned back into world space through the detail camera. Example: stored 1.78 and
		/// current 1.78 skip the move.
		/// </summary>
		private void SetKomainuPosition() {

			Camera rootCamera = cUtility.GetRootCamera(eLayer.UI_Over);
			float aspect = m_Aspect - rootCamera.aspect;
			if(aspect >= 0.01f || aspect <= -0.01f) {
				GameObject komainuArea = m_Contents.GetKomainuArea();

				Vector3 posViewport = rootCamera.WorldToViewportPoint(komainuArea.transform.position);
				posViewport.z = 2.0f;
				Vector3 posWorld = m_ActorDetailCamera.ViewportToWorldPoint(posViewport);

				m_KomainuActor.transform.parent.transform.position = posWorld;

				m_Aspect = rootCamera.aspect;
			}
		}

		/// <summary>
		/// Runs after the kunoichi actor is destroyed and delegates to
		/// cGameManager.UnloadUnusedAssets.
		/// </summary>
		void UnloadUnusedMaterials() {
			cGameManager.UnloadUnusedAssets();
		}
	}

}

/*
 * Runs the spa (onsen) home scene. Load brings in the onsen background field, the Action3D camera
 * and light, the spa UI prefabs, the spa result and up to two friend kunoichi actors. Exec then
 * loops on m_mode: Top polls the main and header UI, Spa runs the facility and bathing dialog,
 * Bathing either plays a one-time voice and demo or moves on to Result, and Result shows the
 * recovery before going back to Top. Each mode coroutine returns after it sets the next m_mode or
 * m_isExitScene. On exit, Exec plays a farewell voice, fades out, hides the UI, stops the BGM and
 * calls changeKunoichiAuto before loading m_NextScene. m_SelectedKunoichi and m_ReturnSceneName
 * are static, so their values outlast this instance and reach the next one.
 */
using UnityEngine;
using System.Collections;
using Samurai.Sound;
using Samurai.UI;
using SceneParamKey = cSceneParamaterKey;
using GenericUI = Samurai.UI.GenericUI;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home.MyPageStore;
using Samurai.Network;
namespace Samurai.App.Home
{
	/// <summary>
	/// Scene controller that overrides Load, Exec and Update from aSceneController, and returns
	/// false from both show and hide wait hooks so those waits end at once.
	/// </summary>
	public class cSceneControllerHomeSpa : aSceneController
	{
		public cSceneControllerHomeSpa () {}
		//---------------------------------------------------------------
		#region クラス内定数
		private const string CueSheetName = "VO_KUNOICHI_{0:000}";
		private const string CueName     = "kunoichi_kyara_0010_R";
		#endregion

		/// <summary>
		/// The state that Exec dispatches on. Each mode's coroutine sets the next value before it
		/// returns.
		/// </summary>
		private enum eMode
		{
			Top,				//回復の泉トップ
			Spa,				//入浴施設操作
			Bathing,			//入浴
			Result,				//回復終了
		}

		/// <summary>
		/// Starts at Top, because an enum field defaults to its first, zero-valued member.
		/// </summary>
		private eMode                m_mode;
		private cPrefabControllerHomeUISpaMain			m_MainUI                  = null;
		private cPrefabControllerHomeUISpaSpa			m_SpaUI                   = null;
		private cPrefabControllerHomeUISpaHeader        m_HeaderUI                = null;
		private cPrefabControllerHomeUISpaDialog		m_DialogUI                = null;
		private cPrefabControllerHomeUISpaDialog2		m_Dialog2UI               = null;
		/// <summary>
		/// When set, it ends both the current mode's polling loop and the Exec loop, and Exec then
		/// leaves for m_NextScene.
		/// </summary>
		private bool                                    m_isExitScene             = false;
		/// <summary>
		/// Set by ShowDialogBathing only after the player confirms and the life check passes.
		/// ModeSpaMain reads it and clears it.
		/// </summary>
		private bool							        m_execBathing             = false;
		/// <summary>
		/// Set when the spa enter response is NoFree. It makes ModeSpaMain show the bathing dialog
		/// again with the error flag, and setupStrings also receives it.
		/// </summary>
		private bool									m_Error_Nofree            = false;
		/// <summary>
		/// Set by ShowDialogBathing when the kunoichi already has full life and is not tired.
		/// ModeSpaMain reads it as a back press and returns to Top.
		/// </summary>
		private bool									m_isCancelBath_LifeMax    = false;

		//----
		private cFacilitySpa                            m_Spa                     = null;
		/// <summary>
		/// Built at field initialisation because Load pools its setupSpaResult coroutine together
		/// with the UI creation.
		/// </summary>
		private cFacilitySpaResult                      m_SpaResult               = new cFacilitySpaResult();
		private cMbFieldSettings                        m_Field                   = null;
		private Samurai.App.Common.cUIEnvironment       m_Environment             = null;

		/// <summary>
		/// True while a friend kunoichi actor stands on that side. CreateFriendKunoichiOne skips an
		/// occupied side, and getTimeSignalVoice picks the bathing greeting while either side is
		/// set.
		/// </summary>
		private bool                                    m_InLeft                  = false;
		private bool                                    m_InRight                 = false;
		/// <summary>
		/// Set when a friend is placed and cleared on the first tap, so each placed friend can be
		/// washed once.
		/// </summary>
		private bool                                    m_TapPossible_L           = false;
		private bool                                    m_TapPossible_R           = false;
		/// <summary>
		/// True while CheckFriendKunoichiMotion runs. Exec waits for it to clear before hiding the
		/// UI.
		/// </summary>
		private bool                                    m_isPlayActorMotion       = false;
		private cMbActorControllerOnsenKunoichi         m_ActorKunoichi_L;
		private cMbActorControllerOnsenKunoichi         m_ActorKunoichi_R;
		private cPrefabControllerHomeUISpaFriendName    m_UIFriendName_L;
		private cPrefabControllerHomeUISpaFriendName    m_UIFriendName_R;
		/// <summary>
		/// Parallel lists: entry i of each belongs together. CreateFriendKunoichiOne takes index 0
		/// from both and removes both entries together.
		/// </summary>
		private System.Collections.Generic.List<uint>   m_SpaFriendList              = new System.Collections.Generic.List<uint>();
		private System.Collections.Generic.List<uint>   m_FriendKunoichiList         = new System.Collections.Generic.List<uint>();
		
		/// <summary>
		/// Holds the tapped friend's data so that WashFriendKunoichi can be called with it later.
		/// </summary>
		struct sSpaFriend
		{
			public uint    FriendID;
			public uint    KunoichiID;
			public string  Name;
			public int     Level;
		}
		private sSpaFriend		                        m_SpaFriend_L;
		private sSpaFriend		                        m_SpaFriend_R;
		

		//----
		private string                                  m_NextScene               = string.Empty;
		/// <summary>
		/// Handle for the bathing demo voice. PlayVoice sets AutoDestroy to false while it is held,
		/// and StopVoice or a new PlayVoice hand it back with AutoDestroy set to true.
		/// </summary>
		private cMbCriAtomSource                        m_Voice                   = null;
		private string                                  m_CueSheetName            = null;
		/// <summary>
		/// Static, so a selection made before the demo scene can still be compared by
		/// changeKunoichiAuto in a later instance.
		/// </summary>
		private static eKunoichi                        m_SelectedKunoichi        = eKunoichi.None;
		private static string                           m_ReturnSceneName         = string.Empty;

		/// <summary>
		/// Kept from Load until Exec sees every UI prefab initialised, then released.
		/// </summary>
		private cAssetBundleBinder                      m_binder                  = null;

		public  override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// Used only when InitializeLayer has to create its own directional light.
		/// </summary>
		private static readonly Vector3   ActorLightPosition  = new Vector3(0.5f, 1.5f, 2.0f);

		//
		private Camera                    m_Action3DCamera             = null;

		private Light                     m_Light               = null;

		/// <summary>
		/// Copies the field's "Camera" pose, field of view and clip planes onto the Action3D
		/// camera, so actors drawn by it line up with the background. It reads m_Field, so it must
		/// run after Load has instantiated the field.
		/// </summary>
		private void setupActorCameraLight()
		{
			if (m_Action3DCamera != null)
			{
				//フィールドオリジナルのカメラのパラメータを複製し、LOBBYレイヤ専用として使用する
				var camObject = m_Field.SearchObjectFromName("Camera");
				
				var fieldCam = camObject.GetComponent<Camera>();

				m_Action3DCamera.transform.position = camObject.transform.position;
				m_Action3DCamera.transform.rotation = camObject.transform.rotation;
				
				m_Action3DCamera.fieldOfView = fieldCam.fieldOfView;
				
				m_Action3DCamera.nearClipPlane = fieldCam.nearClipPlane;
				m_Action3DCamera.farClipPlane  = fieldCam.farClipPlane;
			}

			if (m_Light != null)
			{
				m_Environment.apply( m_Light );
			}
		}

		/// <summary>
		/// Base updates are skipped until ExecWait becomes true.
		/// </summary>
		public  override void Update()
		{
			if (!this.ExecWait)
				return;

			base.Update();

		}

		/// <summary>
		/// Loads the scene in order: UI_Over root, background field, environment, Action3D layer,
		/// generic menu, UI prefabs, spa data, bathing sync, then friend actors. The loading screen
		/// stays up throughout, and LoadEnd is called last.
		/// </summary>
		public  override IEnumerator Load()
		{
			//復帰の泉タイトルの表示.
			GenericUI.ShowLoading(true);
            
			//ルートの作成が終わるまで待つ。（aSceneControllerのAwakeで作成命令をキックしている）
			//こちらを待たされる順番はバラバラなので、充分な猶予を持って先に作成命令をだしておく
			while ( !this.LoadWait )
				yield return null;
			
			eLayer layer =  eLayer.UI_Over;	
			if ( cUtility.GetRoot( layer ) == null )
				yield return StartCoroutine( cUtility.CreateRoot( layer ) );

			//---------------------------
			cMbFieldSettings fieldSettings = null;
			
			// Loading is asynchronous, so the bundle is polled each frame before its object is
			// used.
			cAssetBundle ab = ResourceManager.Load("Field/onsen/ui_onsen_bg", false);
			while ( ab.IsLoading )
				yield return null;
			
			// Rotated -90 degrees on X and placed in the Action3D layer. The result becomes
			// m_Field, which later camera and actor placement search by child name.
			fieldSettings = ResourceManager.InstantiateField(ab.Object, Vector3.zero, Quaternion.Euler(-90.0f, 0.0f, 0.0f), eLayer.Action3D, string.Empty);
			
			m_Field      = fieldSettings;
			
			ab.Unload( false );

			// Fetched before InitializeLayer, which applies it to the light and reads it through
			// setupActorCameraLight.
			m_Environment = GameManager.ParamManager.UIEnvironmentTable.get( eUIEnvironment.P21_Healing_Top );
			//UI表示用環境光エフェクト用

			yield return StartCoroutine( this.InitializeLayer() );

			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return StartCoroutine(GenericUI.LoadGenericMenu());
			}

			//common
			m_binder = ResourceManager.LoadBinder("UI/Home", new string[] 
			{
				"UISpaChara",
				"UISpaMain",
				"UISpaItemKunoichi",
				"UISpaHeader",
				"UISpaSpa",
				"UISpaSpaItem",
				"UISpaDialog",
				"UISpaDialog2",
				"UISpaFriendName",
			});
			
			while ( m_binder.IsLoading )
				yield return null;

			// All create coroutines are pooled into one list and stepped together until
			// cCoroutine.Run stops returning true, so the prefabs load side by side instead of one
			// after another.
			var corList = new ArrayList();
			m_MainUI   = new cPrefabControllerHomeUISpaMain   (this); cCoroutine.Pool( m_MainUI.create() , corList );
			m_HeaderUI = new cPrefabControllerHomeUISpaHeader (this); cCoroutine.Pool( m_HeaderUI.create(), corList );
			// The header's isFree value is read at the moment this call is made.
			m_SpaUI    = new cPrefabControllerHomeUISpaSpa    (this); cCoroutine.Pool( m_SpaUI.create(m_HeaderUI.isFree)   , corList );
			m_DialogUI = new cPrefabControllerHomeUISpaDialog (this); cCoroutine.Pool( m_DialogUI.create(), corList );
			m_Dialog2UI = new cPrefabControllerHomeUISpaDialog2(this); cCoroutine.Pool( m_Dialog2UI.create(), corList );
			m_UIFriendName_L = new cPrefabControllerHomeUISpaFriendName(this); cCoroutine.Pool( m_UIFriendName_L.create(), corList );
			m_UIFriendName_R = new cPrefabControllerHomeUISpaFriendName(this); cCoroutine.Pool( m_UIFriendName_R.create(), corList );
			cCoroutine.Pool( m_SpaResult.setupSpaResult(this), corList );

			while( cCoroutine.Run( corList ) ) yield return null;

			// Fills m_SpaFriendList and m_FriendKunoichiList, which CreateFriendKunoichi uses
			// further down in this method.
			m_Spa = GameManager.ParamManager.Spa;
		    yield return StartCoroutine(m_Spa.CreateFriendKunoichiList(m_SpaFriendList, m_FriendKunoichiList));
		    
			//入浴中のくのいち存在チェック
			yield return StartCoroutine(this.SyncBathingKunoichi());
			//フレンドくのいち作成
			yield return StartCoroutine(this.CreateFriendKunoichi());
			
			//エリア遷移roading開放
            GenericUI.ShowLoading(false);
			this.LoadEnd();
		}

		/// <summary>
		/// Chooses the greeting by priority: a free recovery first, then any friend bathing, then
		/// the server hour. For example, hour 11 gives 0001, 12 gives 0004, 19 gives 0007, and 3
		/// gives 0010.
		/// </summary>
		private string getTimeSignalVoice()
		{
			//無料復帰の時
			if (m_HeaderUI.isFree)
			{
				return "npc_onsen_time_0013_R";
			}

			//入浴中ボイス
			if (m_InLeft || m_InRight)
			{
				return "npc_onsen_time_0016_R";
			}

			// Server time is used rather than device time. Any hour outside 7 to 23 falls through
			// to the night voice.
			cGameManager gm		 = cGameManager.GetInstance();
			cGameServer  gameserver = gm.ParamManager.GameServer;
			cTime 			time = gameserver.Time;
			//7時台~11時台	npc_onsen_time_0001_R	じ〜おはようございます！
			if (7 <= time.Hour && time.Hour < 12)
			{
				return "npc_onsen_time_0001_R";
			}
			//12時台~18時台	npc_onsen_time_0004_R	じ〜こんにちは！
			else if (12 <= time.Hour && time.Hour < 19)
			{
				return "npc_onsen_time_0004_R";
			}
			//19時台~23時台	npc_onsen_time_0007_R	じ〜こんばんは！
			else if (19 <= time.Hour && time.Hour < 24)
			{
				return "npc_onsen_time_0007_R";
			}
			//0時台~6時台	npc_onsen_time_0010_R	じー○こんな遅くに私を起こすなんて…おやすみなさい（寝起き顔文字）
			return "npc_onsen_time_0010_R";
		}


		private void PlayTimeSignalVoice()
		{
			string voiceName = getTimeSignalVoice();
			SoundManager.PlayVoice(voiceName, false, string.Empty, string.Empty);
		}

		//
		public  override IEnumerator Exec()
		{
			// After CommonDemoMain, the BGM, greeting and reset of m_SelectedKunoichi are skipped.
			// The static selection from before that scene is therefore kept for
			// changeKunoichiAuto.
			string prev = SceneManager.PreviousSceneName;
			if (prev == "CommonDemoMain") { }
			else
			{
				//来た時のシーンからHOMEの普段のBGMを切り替え
				if (Utility.checkQuestScene(SceneManager.PreviousSceneName))
				{
                    //ロード中のBGMがかわるのをここに集約.
                    yield return StartCoroutine(cSceneControllerHomeMain.PlayHomeBgm(true));
				}

				//Bgm
				yield return StartCoroutine(this.playBGM());
				// The greeting reads the header that Load makes, so it waits for the load to end.
				while ( !this.ExecWait )
					yield return null;
				this.PlayTimeSignalVoice();

				//
				m_SelectedKunoichi = eKunoichi.None;
			}

			// On the CommonDemoMain path this is the first wait. On the other path it returns at
			// once, since the earlier wait has already passed.
			while ( !this.ExecWait )
				yield return null;

			while( !m_MainUI.IsInitialize ) yield return null;
			while( !m_SpaUI.IsInitialize ) yield return null;
			while( !m_HeaderUI.IsInitialize ) yield return null;
			while( !m_DialogUI.IsInitialize ) yield return null;
			while( !m_Dialog2UI.IsInitialize ) yield return null;
			
			// Clears exit state left over from a previous run, because the mode loop below tests
			// it.
			m_NextScene    = string.Empty;
			m_isExitScene  = false;
			
			// Released only after every UI reports IsInitialize, so the prefab sources are no
			// longer needed.
			m_binder.Release();
			m_binder = null;
			
			while (IsFirstShowWait() == true)
				yield return null;
			
			// Runs one mode coroutine per pass. Each returns after changing m_mode or setting
			// m_isExitScene, and a destroyed scene stops the loop.
			while ( !this.IsDestroy && !m_isExitScene )
			{
				switch (m_mode)
				{
				case eMode.Top:    yield return StartCoroutine( this.ModeMainMain()     ); break;
				case eMode.Spa:  SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
					               yield return StartCoroutine( this.ModeSpaMain()      ); break;
				case eMode.Bathing:
					// Recorded so that changeKunoichiAuto can switch the player's kunoichi if this
					// one is the current one and is now in the spa.
					m_SelectedKunoichi = m_MainUI.TargetKunoichi.ID;

					//入浴デモを再生していない場合は
					if (m_MainUI.TargetKunoichi.SpaDemo == false)
					{
						//デモは1度だけ再生する
						m_MainUI.TargetKunoichi.SpaDemo = true;

						//VOをロード
						{
							// For example, a target ID of 12 loads cue sheet "VO_KUNOICHI_012".
							// PlayVoice reads this field, so it must be set first.
							m_CueSheetName = string.Format(CueSheetName, (int)m_MainUI.TargetKunoichi.ID);
							yield return StartCoroutine(SoundManager.LoadCueSheet(m_CueSheetName, false));
						}

						this.PlayVoice();

						GenericUI.FadeOut(0.0f);

						while (GenericUI.IsFadePlaying == true)
							yield return null;

						// If PlayVoice returned no handle, the wait for PlayEnd is skipped.
						if (m_Voice)
						{
							while (m_Voice.source.status != CriAtomSource.Status.PlayEnd)
								yield return null;
						}

						this.StopVoice();

						SoundManager.ReleaseCueSheet(m_CueSheetName);

						// Kept in the static field so the return target computed here survives the
						// demo scene and is used by the Top mode's return button.
						if (string.IsNullOrEmpty(m_ReturnSceneName))
							m_ReturnSceneName = this.GetReturnScene();

						//デモシーンへ移行
						SceneManager.NextDemoScene("Onsen", "Onsen001", "HomeSpa", new string[0]);
						// Ends Exec directly. The farewell voice, the UI hide and
						// changeKunoichiAuto below are not run on this path.
						yield break;
					}
					else
					{
						//リザルトモードへ
						m_mode = eMode.Result;
					}
					// Falls back into the loop with m_mode set to Result, so ModeSpaResult runs on
					// the next pass.
					break;
				case eMode.Result:
					yield return StartCoroutine( this.ModeSpaResult() ); break;
				default:
					break;
				}
			}

			//exec終了時の挨拶ボイス.
			cMbCriAtomSource Voice  = SoundManager.PlayVoice("npc_onsen_taiten_0001_R");
			if( Voice != null )
				Voice.acrossScene( 650 );
			
			//フェードアウト.
			GenericUI.FadeOut(0.0f);
			
			while ( GenericUI.IsFadePlaying == true )
				yield return null;

			//モーション途中で画面ごと抜けてしまいキャラが半透明な状態でシーンを抜けることがあったので、
			//最後のモーションが終わるまで待つ
			while (m_isPlayActorMotion == true)
				yield return null;
			
			//UI消しこみ.
			m_MainUI.Hide( 0.0f );
			m_SpaUI.Hide( 0.0f );
			m_HeaderUI.Hide( 0.0f );
			m_DialogUI.Hide( 0.0f ); 
			m_Dialog2UI.Hide( 0.0f ); 
			GenericUI.HideGenericMenu();

			// IsLastHideWait returns false in this class, so this loop does not wait.
			while (IsLastHideWait() == true)
				yield return null;
			
			yield return StartCoroutine(this.StopBGM()); 
			
			// Called after the hide and BGM stop but before the scene change, so any automatic
			// kunoichi switch is in place for the next scene.
			this.changeKunoichiAuto();
			SceneManager.NextScene( m_NextScene );
		}


		//
		private void changeKunoichiAuto()
		{
			// Switches only when the selected kunoichi is the player's current one and it is in a
			// spa. The selection is always cleared, so each selection can trigger the switch at
			// most once across the calls in Top, Result and exit.
			cKunoichi kunoichi = ParamManager.Player.Kunoichi;
			if (m_SelectedKunoichi == kunoichi.ID && kunoichi.Spa != eSpa.None)
			{
				ParamManager.Player.changeKunoichiAuto();
			}
			m_SelectedKunoichi = eKunoichi.None;
		}
		
		
		
		
		/// <summary>
		/// Returns false so Exec's show-wait loop finishes at once.
		/// </summary>
		protected override bool IsFirstShowWait()
		{
			return              false;
		}


		/// <summary>
		/// Returns false so Exec's hide-wait loop finishes at once.
		/// </summary>
		protected override bool IsLastHideWait()
		{
			return              false;
		}

		//戻り先シーン名の作成.
		private string GetReturnScene()
		{
			// An empty ReturnSceneName returns "HomeMain". Otherwise the name is extended with
			// parameters built by MakeParamater.
			string scene = string.Empty;
			scene = SceneManager.GetValue("ReturnSceneName", false);
			if (scene == string.Empty)
				return "HomeMain";

			// Contains is used, so a stored name that already carries text after the scene name
			// still matches.
			bool isMultiPlay   = scene.Contains("HomeMultiPlay");
			bool isQuestSelect = scene.Contains("HomeQuestSelect");

			if (isMultiPlay == true)
			{
				string questID = SceneManager.GetValue("questID", false);
				if (!string.IsNullOrEmpty(questID))
					scene = scene + "?" + SceneParamKey.MakeParamater("questID", questID);
			}

			if (isQuestSelect == true)
			{
				// Argument always comes first after "?", and the other keys follow with "&". For
				// example, with questID set the result is "HomeQuestSelect?" plus the Argument
				// pair, then "&" plus the questID pair.
				scene = scene + "?" + SceneParamKey.MakeParamater("Argument", SceneManager.Argument.ToString());

				string questID = SceneManager.GetValue("questID", false);
				if (!string.IsNullOrEmpty(questID))
					scene = scene + "&" + SceneParamKey.MakeParamater("questID", questID);

				string stageQuestID = SceneManager.GetValue("stageQuestID", false);
				if (!string.IsNullOrEmpty(stageQuestID))
					scene = scene + "&" + SceneParamKey.MakeParamater("stageQuestID", stageQuestID);

				string stageDifficulty = SceneManager.GetValue("stageDifficulty", false);
				if (!string.IsNullOrEmpty(stageDifficulty))
					scene = scene + "&" + SceneParamKey.MakeParamater("stageDifficulty", stageDifficulty);
			}

			return scene;
		}

		//復帰の泉トップのメイン処理関数.
		private IEnumerator ModeMainMain()
		{
			//UI表示有効化.
			m_MainUI.Show( 0.0f );
			// Shows the top UI, waits one frame, fades in, shows any pending spa result, then runs
			// notices and tutorial No008 before polling input each frame.
			m_HeaderUI.Show( 0.0f );
			m_MainUI.Setup();
			m_MainUI.StopUpdateKunoichiBathing(false);
			
			m_MainUI.RepositionItem();
			m_MainUI.Show( 0.0f );

			// Friend name plates are shown only for sides that can still be tapped, so a friend
			// already washed does not reappear.
			if (m_TapPossible_L == true)
				m_UIFriendName_L.Show(0.0f);
			
			if (m_TapPossible_R == true)
				m_UIFriendName_R.Show(0.0f);
				
			//１フレーム止めて UI All Disable 状態の内に遷移した
			yield return null;
			
			//フェードイン.
			GenericUI.FadeIn(0.0f);
			
			while ( GenericUI.IsFadePlaying == true )
				yield return null;

			//リザルト表示.
			yield return StartCoroutine( m_SpaResult.showSpaResult() );
			
			//リザルト表示いったんここで解除
			this.changeKunoichiAuto();

			//通知開始.
			if( GameManager.Notice.Check() == true )
				yield return StartCoroutine( GameManager.Notice.Execute() );

			//チュートリアルチェック
			yield return StartCoroutine(cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No008));

			//メイン処理.
			while (!this.IsDestroy && !m_isExitScene)
			{
				// Only the first matching branch runs in each frame, in this order: bathing,
				// cancel, complete, return, menu, town, left friend, right friend. Scene requests
				// from the generic menu are checked after the branch.
				if (m_MainUI.checkBathing() == true)
				{
					m_mode = eMode.Spa;
					break;
				}
				else if (m_MainUI.checkCancel() == true)
				{
					yield return StartCoroutine(this.ShowDialogCancel());
				}
				else if (m_MainUI.checkComplete() == true)
				{
					//リザルトモードへ
					m_mode = eMode.Result;
					break;
				}
				else if (m_HeaderUI.PressReturn == true)
				{
					//戻る.
					m_NextScene = !string.IsNullOrEmpty(m_ReturnSceneName) ? m_ReturnSceneName : this.GetReturnScene();
					m_ReturnSceneName = string.Empty;
					m_isExitScene  = true;
					break;
				}
				else if (m_HeaderUI.PressMenu == true)
				{
					GenericUI.ShowGenericMenu();
				}
				else if (m_HeaderUI.PressTown == true )
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
				}
				else if (m_UIFriendName_L.isPress == true && m_TapPossible_L == true)
				{
					// The level is recorded before the wash so a level-up caused by it can be
					// detected below.
					cPlayer player   = GameManager.ParamManager.Player;
					int      OldLevel  = player.Level;
					
					// Cleared before the server call, so more taps during the wait do not start a
					// second wash.
					m_TapPossible_L = false;
					yield return StartCoroutine(m_Spa.WashFriendKunoichi(m_SpaFriend_L.FriendID, m_SpaFriend_L.KunoichiID, m_SpaFriend_L.Level));

                    // State 1 starts the wash motion. CheckFriendKunoichiMotion is started without
                    // waiting, so it runs alongside the dialogs below.
                    m_ActorKunoichi_L.Anim.SetInteger("State", 1);
                    StartCoroutine(CheckFriendKunoichiMotion(true));
			               
				    // A SpaAlreadyWashed response shows a dialog in place of the name animation
				    // and the level-up check.
				    bool already_washed = (m_Spa.ServerResponse       == eApiResponseCode.SpaAlreadyWashed);
			        if (already_washed == true)
			        {
						GenericUI.ShowCommonDialog(Text.Get("HomeSpaConfirmTitle"), Text.Get("SpaAlReadyWashedMes"), 3, false);
						while (GenericUI.IsShowDialog == true)
							yield return null;
			        }
			        else
			        {
						m_UIFriendName_L.PlayAnim();

				        if (OldLevel != player.Level)
				        {
				        	cPrefabControllerFieldUIPlayerLevelUp lvup = new cPrefabControllerFieldUIPlayerLevelUp(this);
				        	yield return StartCoroutine(lvup.create(eLayer.UI_Over));
							yield return StartCoroutine(lvup.execute(player.Name, OldLevel, player.Level));
				            // After a level-up, AP is raised by ApMax. For example, Ap 10 with
				            // ApMax 50 becomes 60.
				            player.setAp(player.Ap + player.ApMax);
							lvup.Destroy();
							lvup = null;
				        }
					}
						
					//通知開始.
					if( GameManager.Notice.Check() == true )
						yield return StartCoroutine( GameManager.Notice.Execute() );
				}
				else if (m_UIFriendName_R.isPress == true && m_TapPossible_R == true)
				{
					cPlayer player   = GameManager.ParamManager.Player;
					int      OldLevel  = player.Level;
					
					m_TapPossible_R = false;
					yield return StartCoroutine(m_Spa.WashFriendKunoichi(m_SpaFriend_R.FriendID, m_SpaFriend_R.KunoichiID, m_SpaFriend_R.Level));

                    m_ActorKunoichi_R.Anim.SetInteger("State", 1);
			        m_UIFriendName_R.PlayAnim();
			        StartCoroutine(CheckFriendKunoichiMotion(false));
			               
			        if (OldLevel != player.Level)
			        {
			        	cPrefabControllerFieldUIPlayerLevelUp lvup = new cPrefabControllerFieldUIPlayerLevelUp(this);
			        	yield return StartCoroutine(lvup.create(eLayer.UI_Over));
						yield return StartCoroutine(lvup.execute(player.Name, OldLevel, player.Level));
			            player.setAp(player.Ap + player.ApMax);
						lvup.Destroy();
						lvup = null;
			        }
						
					//通知開始.
					if( GameManager.Notice.Check() == true )
						yield return StartCoroutine( GameManager.Notice.Execute() );
				}
				
				
				//SceneChange先push.
				string next_scene = GenericUI.GetNextSceneName();
				
				// A non-empty name means the generic menu asked for another scene, so the loop
				// stops and Exec leaves for it.
				if( next_scene != string.Empty )
				{
					m_NextScene    = next_scene;
					m_isExitScene  = true;
					break;
				}

				
				// Waits one frame per poll, so each button state is read once per frame.
				yield return null;
			}

			//キャラクターのインターバル用メッセージ消しこみ.
			m_MainUI.StopUpdateKunoichiBathing(true);
		}


		//復帰の泉の施設側でくのいちを投入する場合のメイン処理関数.
		private IEnumerator ModeSpaMain()
		{
			//キャラクターのインターバル用メッセージ消しこみ.
			m_MainUI.ChangeSpaSelect();

			//施設UI表示有効化.
			m_SpaUI.Show( 0.0f );
			// The target kunoichi is passed before the counts are refreshed, so the facility UI
			// shows that kunoichi's state.
			m_MainUI.RepositionItem();
			m_SpaUI.SetTargetKunoichi(m_MainUI.TargetKunoichi);
			m_SpaUI.updateKunoichiBathing();
			m_SpaUI.updateSpaCount();

			 
			bool exit = false;
			// Cleared on each entry. After a NoFree cancel, Exec calls this method again and so
			// starts without the error flag.
			m_Error_Nofree = false;
			
			m_SpaUI.resetButtonInfoAll();
			
			//メイン処理.
			while (!exit)
			{
				// Set whenever a dialog ran in this pass. It stops a header return press from that
				// same pass being taken as leaving for Top.
				bool seal_backkey = false;
				if( m_SpaUI.checkSpa() == true )
				{
					seal_backkey = true;
					m_execBathing = false;
					
					yield return StartCoroutine(this.ShowDialogBathing());
					
					if (m_execBathing == true)
					{
						m_mode = eMode.Bathing;
						exit = true;
						m_execBathing = false;
						
						cFacilitySpa spa = GameManager.ParamManager.Spa;
						
						//誰か入っている場合は入浴失敗するので戻す
						if (spa.EnterResponseCode == cFacilitySpa.eSpaEnterResponse.NoFree)
						{
							// The pass still continues into the block below, so the dialog is
							// shown again at once with the error flag. exit stays true, so a
							// cancel there ends this call with m_mode set to Spa.
							m_Error_Nofree = true;
							m_mode = eMode.Spa;
						}
					}
					else
					{
						if (m_isExitScene == true)
							exit = true;
					}
				}

				// Shows the NoFree bathing dialog. A successful enter moves to Bathing, and
				// another NoFree keeps the mode at Spa.
				if (m_Error_Nofree == true)
				{	//誰かが入っていた時
					seal_backkey = true;
					m_execBathing = false;
					
					yield return StartCoroutine(this.ShowDialogBathing());
					
					if (m_execBathing == true)
					{
						m_mode = eMode.Bathing;
						exit = true;
						m_execBathing = false;
						
						cFacilitySpa spa = GameManager.ParamManager.Spa;
					
						//誰か入っている場合は入浴失敗するので戻す
						if (spa.EnterResponseCode == cFacilitySpa.eSpaEnterResponse.NoFree)
						{
							m_Error_Nofree = true;
							m_mode = eMode.Spa;
						}
					}
				}
				else if (m_SpaUI.isPressBack == true || (m_HeaderUI.PressReturn == true && seal_backkey == false) || m_isCancelBath_LifeMax == true)
				{
					m_isCancelBath_LifeMax = false;
					m_mode = eMode.Top;
					exit    = true;
				}
				else if (m_HeaderUI.PressMenu == true)
				{
					GenericUI.ShowGenericMenu();
				}
				else if (m_HeaderUI.PressTown == true)
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
				}
								
				
				//SceneChange.
				string next_scene = GenericUI.GetNextSceneName();
				
				if( next_scene != string.Empty)
				{
					m_NextScene    = next_scene;
					m_isExitScene  = true;
					exit = true;
				}
				
				yield return null;
			}
			
			//施設UI非アクティブ化.
			m_SpaUI.Hide( 0.0f );
		}
		
		
		//キャンセルダイアログ表示処理
		private IEnumerator ShowDialogCancel()
		{
			// Polls Yes or No each frame. On Yes, the target kunoichi leaves the spa on the
			// server, and then the item and facility views are refreshed.
			SoundManager.PlaySE("se009", false, string.Empty, string.Empty);

			m_Dialog2UI.Show();

			while (!this.IsDestroy)
			{
				if (m_Dialog2UI.isPressNo == true)
				{
					break;
				}
				if (m_Dialog2UI.isPressYes == true)
				{
					cGameManager gm = cGameManager.GetInstance();
					if (gm != null)
					{
						// If no game manager instance exists, the leave is skipped but the views
						// are still refreshed.
						yield return StartCoroutine(gm.ParamManager.Spa.leave(m_MainUI.TargetKunoichi, true));
					}
					m_MainUI.TargetKunoichiItem.updateKunoichi();
					m_SpaUI.updateKunoichiBathing();
					m_SpaUI.updateSpaCount();
					break;
				}
				
				yield return null;
			}

			m_Dialog2UI.Hide();
		}
		
		
		//弊社施設の入浴ダイアログ表示処理
		private IEnumerator ShowDialogBathing()
		{
			// Loops until Bath or Cancel. The shop buttons hide the dialog, run the shop, refresh
			// money and rebuild the strings before showing the dialog again, so the free or paid
			// text matches the new balance.
			if (m_DialogUI != null)
			{
				m_DialogUI.setupStrings(m_MainUI.TargetKunoichi, m_SpaUI.TargetSpa, m_HeaderUI.isFree, m_Error_Nofree);
				
				SoundManager.PlaySE("se009", false, string.Empty, string.Empty);

				m_DialogUI.Show();
				
				bool decide = false;
				while (true)
				{
					if (m_DialogUI.isPressBath == true)
					{
						decide = true;
						break;
					}
					else if (m_DialogUI.isPressCancel == true)
					{
						decide = false;
						break;
					}
					else if (m_DialogUI.isPressShop == true)
					{
						// Hidden with zero time before the gem shop opens. The dialog's animation
						// is then waited out before it is shown again.
						m_DialogUI.Hide(0);
						
						cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
						yield return StartCoroutine(GemShop.Run());
						
						m_HeaderUI.updateMoney();

						while (m_DialogUI.IsPlaying)
							yield return null;
						
						m_DialogUI.setupStrings(m_MainUI.TargetKunoichi, m_SpaUI.TargetSpa, m_HeaderUI.isFree, m_Error_Nofree);
						m_DialogUI.Show();
					}
					else if (m_DialogUI.isPressMoneyShop == true)
					{
						m_DialogUI.Hide(0);
						
						// The store is synced before it is asked for the money item. If it has
						// none, the purchase dialog is skipped and the bathing dialog simply
						// returns.
						var store_util = new cMyPageStoreUtil();
						yield return StartCoroutine(store_util.Sync());
						
						cShopItemData itemdata = store_util.getMoneyAddItem();
						if (itemdata != null)
						{
							yield return StartCoroutine(cMyPageStoreDialog.Execute(this, itemdata, store_util));
						}
						m_DialogUI.setupStrings(m_MainUI.TargetKunoichi, m_SpaUI.TargetSpa, m_HeaderUI.isFree, m_Error_Nofree);
						m_HeaderUI.updateMoney();
						m_DialogUI.Show();
					}
					yield return null;
				}
				m_DialogUI.Hide();

				if (decide == true)
				{
					// Bathing is refused when life is at its maximum and the kunoichi is not
					// tired. This path sets m_isCancelBath_LifeMax and leaves m_execBathing false.
					if (m_MainUI.TargetKunoichi.Life >= m_MainUI.TargetKunoichi.LifeMax && m_MainUI.TargetKunoichi.Tired == false)
					{
						while (m_DialogUI.IsPlaying == true)
							yield return null;

						GenericUI.ShowCommonDialog(Text.Get("SpaLifeMaxTitle"), Text.Get("SpaLifeMaxMes"), 3, false);
						while (GenericUI.IsShowDialog == true)
							yield return null;
						m_isCancelBath_LifeMax = true;
						decide = false;
						yield break;
					}
				
					// Set before the server enter. The caller reads EnterResponseCode to detect
					// NoFree and then resets the mode.
					m_execBathing = true;
					
					cGameManager gm = cGameManager.GetInstance();
					if (gm != null)
					{
						yield return StartCoroutine(gm.ParamManager.Spa.enter(m_SpaUI.TargetSpa, m_MainUI.TargetKunoichi, m_HeaderUI.isFree));
						
						//キリミ専用デモシーンでは誰を選択しているのかわからないのでグローバル変数に保存しておく
						Samurai.App.Demo.cMbDemoSceneOnsenCutOnsen001.KunoichiId = m_MainUI.TargetKunoichi.ID;
					}
				}
			}
		}


		//リザルトのメイン処理関数.
		private IEnumerator ModeSpaResult()
		{
			// Prepares and shows the result for the target kunoichi only, then changes the
			// kunoichi if needed and refreshes every view that shows life, money or spa counts.
			yield return StartCoroutine(m_SpaResult.setupSpaResultOne(m_MainUI.TargetKunoichi));
			yield return StartCoroutine(m_SpaResult.showSpaResultOne());

			//リザルト表示いったんここで解除
			this.changeKunoichiAuto();
			
			//回復復帰モードへ
			m_mode = eMode.Top;
			
			// Runs after m_mode is set back to Top, so the next Exec pass shows the top with fresh
			// data.
			m_MainUI.TargetKunoichiItem.updateKunoichi();
			m_HeaderUI.updateMoney();
			m_SpaUI.updateKunoichiBathing();
			m_SpaUI.updateSpaCount();
		}
		// くのいちユーザー回復ここまで

		private IEnumerator SyncBathingKunoichi()
		{
			// Collects the player's kunoichi whose Spa state is not None. The server sync is
			// called only when at least one exists, so an empty list sends no request.
			var bathingKunoichiList = new System.Collections.Generic.List<cKunoichi>();
			foreach (var kunoichi in GameManager.ParamManager.Player.KunoichiList)
			{
				if (kunoichi.Spa != eSpa.None)
					bathingKunoichiList.Add(kunoichi);
			}

			if (bathingKunoichiList.Count > 0)
			{
				var server = GameManager.ParamManager.GameServer;

				yield return StartCoroutine(server.syncKunoichiList(bathingKunoichiList));
			}
		}


		//
		private IEnumerator CheckFriendKunoichiMotion(bool left)
		{
		    // The flag is held from the start until the fade ends, so Exec does not hide the scene
		    // while a friend is still visible.
		    m_isPlayActorMotion = true;
		    if (left == true)
		    {
		        while (true)
		        {
		            // Waits until the base layer leaves "Idle", which shows that the State 1
		            // transition has begun.
		            var info = m_ActorKunoichi_L.Anim.GetCurrentAnimatorStateInfo(0);
		            if (info.IsName("Idle") == false)
		                break;
		            yield return null;
		        }
		        
		        // State is reset to 0 right away so the wash motion does not start again. The
		        // actor then plays for 2 seconds.
		        m_ActorKunoichi_L.Anim.SetInteger("State", 0);
		        yield return new WaitForSeconds(2.0f);

		        // Fades to zero alpha at a rate of 1/60. A second 2-second wait gives the fade
		        // time before the actor is deactivated.
		        float alpha_speed = 1.0f / 60.0f;
		        m_ActorKunoichi_L.changeAlpha(0.0f, alpha_speed);

				yield return new WaitForSeconds(2.0f);

				m_UIFriendName_L.Hide(0);
                CSTransform.SetSafeActive(m_ActorKunoichi_L.Object, false);
                // Clearing this lets getTimeSignalVoice stop choosing the bathing greeting for
                // this side.
                m_InLeft = false;
			}
			else
			{
		        while (true)
		        {
		            var info = m_ActorKunoichi_R.Anim.GetCurrentAnimatorStateInfo(0);
		            if (info.IsName("Idle") == false)
		                break;
		            yield return null;
		        }

		        m_ActorKunoichi_R.Anim.SetInteger("State", 0);
		        yield return new WaitForSeconds(2.0f);

		        float alpha_speed = 1.0f / 60.0f;
		        m_ActorKunoichi_R.changeAlpha(0.0f, alpha_speed);
				yield return new WaitForSeconds(2.0f);

				m_UIFriendName_R.Hide(0);
                CSTransform.SetSafeActive(m_ActorKunoichi_R.Object, false);
                m_InRight = false;
			}
		    
		    m_isPlayActorMotion = false;
		}
		
        
        /// <summary>
        /// Does nothing when both sides are already taken. Otherwise it loads one shadow bundle,
        /// shares it between both sides, and unloads it after both are placed.
        /// </summary>
        private IEnumerator CreateFriendKunoichi()
        {
            if (m_InLeft == true && m_InRight == true)
                yield break;
            
            //影をくのいちごとに作るとメモリの無駄なので. くのいちを作る前に一個だけ作っておく
            cAssetBundle shadow_ab = null;
            shadow_ab = ResourceManager.Load("Actor/Public/shadow/shadow", false);
            while (shadow_ab.IsLoading)
                yield return null;
            
            // The left side is created first, so it takes the first list entry and the right side
            // takes the next. For example, friends [A, B] give A on the left and B on the right.
            yield return StartCoroutine(CreateFriendKunoichiOne(true, shadow_ab));
            yield return StartCoroutine(CreateFriendKunoichiOne(false, shadow_ab));
            
            shadow_ab.Unload(false);
        }

        /// <summary>
        /// Fills one side from the head of the friend lists. An occupied side, or an empty list,
        /// leaves it unchanged.
        /// </summary>
        private IEnumerator CreateFriendKunoichiOne(bool left, cAssetBundle shadow_ab)
        {
		    if (left == true)
		    {
		    	if (m_InLeft == true)
		    		yield break;
			}
			else
			{
				if (m_InRight == true)
					yield break;
			}

            //フレンドデータ取得
            if (m_SpaFriendList.Count > 0 && m_FriendKunoichiList.Count > 0)
            {
                // Both lists are read at index 0. If the friend lookup finds nothing, the entries
                // are not removed, and the next side tries the same ID again.
                uint id = m_SpaFriendList[0];
                uint kunoichiid = m_FriendKunoichiList[0];
                cFriend friend      = null;
                
                var list = new System.Collections.Generic.List<cFriend>();
                
                //指定したフレンド情報を取得.
                cGameServer server = this.ParamManager.GameServer;
                yield return StartCoroutine( server.getFriend( id, list ) );
                
                //今回はindex０番目を流用しているので あまり関係ナシ.
                if( list.Count > 0 ) friend = list[ 0 ];
                
                //指定したフレンドが存在する.
                if( friend != null )
                {
                    //-----------
                    yield return StartCoroutine(this.LoadSpaKunoichiActor(shadow_ab, (eKunoichi)kunoichiid, left));
                    
					if (left == true)
					{
	                    m_UIFriendName_L.SetUp(friend.Name, friend.Level);
				        m_SpaFriend_L.FriendID      = id;
				        m_SpaFriend_L.KunoichiID    = kunoichiid;
				        m_SpaFriend_L.Name          = friend.Name;
						m_SpaFriend_L.Level         = friend.Level;
						m_TapPossible_L = true;
						m_InLeft = true;
					}
					else 
					{
						m_UIFriendName_R.SetUp(friend.Name, friend.Level);
				        m_SpaFriend_R.FriendID      = id;
				        m_SpaFriend_R.KunoichiID    = kunoichiid;
				        m_SpaFriend_R.Name          = friend.Name;
						m_SpaFriend_R.Level         = friend.Level;
						m_TapPossible_R = true;
						m_InRight = true;
					}

                    //-----------
					m_SpaFriendList.RemoveAt(0);
					m_FriendKunoichiList.RemoveAt(0);
                }
            }
        }

		/// <summary>
		/// Builds the actor name with a three-digit ID. For example, ID 3 gives
		/// "kunoichi_onsen_003", loaded from Actor/Onsen/kunoichi_onsen_003/kunoichi_onsen_003.
		/// </summary>
		private IEnumerator LoadSpaKunoichiActor(cAssetBundle shadow_ab, eKunoichi ID, bool left) 
		{
			string actorName = string.Format("kunoichi_onsen_{0:D3}", (int)ID);
			float scale = 1.0f;

			//-----------Actorデータ読み込み
			cAssetBundle ab = null;
			ab = ResourceManager.Load("Actor/Onsen/" + actorName + "/" + actorName, false);
			while (ab.IsLoading)
				yield return null;

			cAssetBundle ab2 = null;
			// A separate animator controller bundle is loaded only when the actor bundle has none
			// for the Home scene. Otherwise null is passed to the instantiation.
			bool hasAniCon = ResourceManager.hasAniConInActor(ab.Object, cResourceManager.eActorScene.Home);
			
			if (!hasAniCon)
			{
				ab2 = ResourceManager.Load("AnimatorController/Onsen/" + actorName, false);
				while (ab2.IsLoading)
					yield return null;
			}

			cMbActorControllerOnsenKunoichi actor = ResourceManager.InstantiatePrefabActor(ab.Object, Samurai.App.cResourceManager.eActorScene.Home, (ab2 == null) ? null : ab2.Object, "Home.cMbActorControllerOnsenKunoichi", this, eLayer.Action3D, "Kunoichi", scale) as cMbActorControllerOnsenKunoichi;
			
			// Kept hidden while its related resources load, then shown only after it has been
			// placed at its spawn point.
			actor.Hide();
			actor.LoadRelatedResource(eActorCommonSetting.Home);
			
			while (actor.IsLoading == true)
				yield return null;
				
			//影を作る（キャラクターごとに作るとメモリの無駄なので、別々にもらっています)
			actor.createShadow(shadow_ab);

			//ポジションを
			GameObject worldpos = CSTransform.SearchObjectFromName(m_Field.gameObject, "onsen_L_point01");
			if (left == true)
				worldpos = CSTransform.SearchObjectFromName(m_Field.gameObject, "onsen_L_point01");
			else
				worldpos = CSTransform.SearchObjectFromName(m_Field.gameObject, "onsen_R_point01");
			// Parented to the side's spawn point, onsen_L_point01 or onsen_R_point01, in the
			// field.
			CSTransform.SetParentNoChangeLocalTransform(actor.gameObject, worldpos);
			
			actor.transform.position = worldpos.transform.position;
			actor.transform.rotation = worldpos.transform.rotation;
			
			actor.Show();
			
			// くのいちの位置やアペアの調整はここに書く！
			actor.transform.localPosition = new Vector3(0f, 0f, 0f);
			// These local values are relative to the spawn point. They reset the offset and apply
			// a 90 degree X rotation on top of the point's transform.
			actor.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			actor.AttachAppearanceComponent();
			// Rim and outline come from the same environment entry as the light, so actors match
			// the scene's lighting.
			actor.setRimLightParam(m_Environment.RimColor, m_Environment.RimPower);
			actor.setOutlineParam(m_Environment.OutlineColor, m_Environment.OutlinePower);

			if (left == true)
				m_ActorKunoichi_L = actor;
			else
				m_ActorKunoichi_R = actor;

			// The bundles are unloaded only after the actor has been instantiated from them.
			ab.Unload(false);

			if (ab2 != null)
			{
				ab2.Unload(false);
			}

			cPrefabControllerHomeUISpaFriendName friend_name;
			if (left == true)
				friend_name = m_UIFriendName_L;
			else
				friend_name = m_UIFriendName_R;
			
            // Connects the side's name plate to this scene and to the actor's object.
            friend_name.SceneSpa = this;
            friend_name.Target   = actor.gameObject;
		}
		
		
		
		
		
		
		/// <summary>
		/// Makes sure the Action3D root exists, copies the field camera onto its "Camera" child,
		/// then disables that camera. It adds a directional light only when the root has no child
		/// named "light".
		/// </summary>
		private IEnumerator InitializeLayer()
		{
			eLayer layer = eLayer.Action3D;

            if (cUtility.GetRoot(layer) == null)
                yield return StartCoroutine(cUtility.CreateRoot(layer));

			GameObject         root = cUtility.GetRoot(layer);
			// The root must contain a child named "Camera". Its Camera component is used by
			// setupActorCameraLight and WorldToScreen.
			GameObject         obj  = CSTransform.SearchObjectChildFromName(root, "Camera");
			var                cam  = obj.GetComponent<Camera>();

			m_Action3DCamera                       = cam;
			
			this.setupActorCameraLight();
			
			if ( cam != null )
				cam.enabled = false;

			var lightTransform              = root.transform.Find("light");
			if (lightTransform == null)
			{
				var lightObject                 = new GameObject("light");
				var   light                     = lightObject.AddComponent<Light>();
				lightObject.name = "light";
				CSTransform.SetParentNoChangeLocalTransform(lightObject, root);
				light.type                      = LightType.Directional;
				// The light only affects the Action3D layer, so the UI layers are not lit by it.
				light.cullingMask               = LayerMask.GetMask( new[]{layer.ToString()} );
				light.transform.position        = ActorLightPosition;
				
				//設定を適用
				m_Environment.apply( light );
				
				//差し替え
				m_Light = light;
			}
		}


        /// <summary>
        /// Converts a world point to a position relative to the screen centre on a 1136x640 frame,
        /// with z fixed at -1.
        /// </summary>
        public Vector3 WorldToScreen(Vector3 pos)
        {
			Camera action3Dcam = m_Action3DCamera;
            Vector3 result = action3Dcam.WorldToScreenPoint(pos);
            // For example, on a 1920x1080 screen, pixel (1440, 270) becomes x = 1136 * (0.75 -
            // 0.5) = 284 and y = 640 * (0.25 - 0.5) = -160.
            result.x = 1136.0f * (result.x / Screen.width - 0.5f);
            result.y =  640.0f * (result.y / Screen.height - 0.5f);
            result.z = -1.0f;
            return result;
        }
        
        /// <summary>
        /// Stops any held voice at once and returns it to auto-destroy. It then plays CueName from
        /// m_CueSheetName, which must already be loaded, and keeps the new handle so Exec can poll
        /// it.
        /// </summary>
        public void PlayVoice()
		{
			if (m_Voice != null)
			{
				//音声自動開放.
	            m_Voice.AutoDestroy = true;
				m_Voice.StopImmediate();
				m_Voice = null;
			}
			// AutoDestroy is switched off so the handle stays valid while Exec waits for PlayEnd.
			m_Voice = SoundManager.PlayVoice(m_CueSheetName, CueName, false, string.Empty, string.Empty);
			if (m_Voice != null)
	            m_Voice.AutoDestroy = false;
		}
	        
        /// <summary>
        /// Fades the held voice out and gives its cleanup back to AutoDestroy. Calling it with no
        /// voice does nothing.
        /// </summary>
        public void StopVoice()
		{
			if (m_Voice != null)
			{
				m_Voice.AutoDestroy = true;
				m_Voice.StopFade();
				m_Voice = null;
			}
		}

		//
		private IEnumerator playBGM()
		{
			// The cue sheet is loaded before play, and StopBGM releases the same sheet.
			yield return StartCoroutine(SoundManager.LoadCueSheet("BGM_0005", false));
			SoundManager.PlayBGM("BGM_0005");
		}
		
		private IEnumerator StopBGM()
		{
			// The stop is issued before the cue sheet is released. The coroutine ends in the same
			// frame.
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet("BGM_0005");
			
			yield break;
		}

	}
}

/*
 * Runs the tower scene in two coroutines. Load brings in the tower UI bundle, creates the layer
 * roots and every UI controller, and loads the current character actor in parallel. Exec fetches
 * tower data from the game server, leaves for HomeMain if the tower is closed, waits until each
 * controller in m_PrefabList reports IsInitialize, and hands control to the main tower UI. When
 * that UI returns, Exec picks the next scene, calling TowerStart before a battle, stops sound and
 * releases mark atlases. One render texture is shared between the map's character image and the 3D
 * actor camera in map mode.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Samurai.Network;
using Samurai.UI;
using Samurai.ThreeD;

// 各シーン毎のプロトコルデータ群.
using Samurai.App.Common;
using Samurai.App.Home;

using System;

namespace Samurai.App.Tower
{
	//==========================================================================
	// cSceneControllerTower.
	//--------------------------------------------------------------------------
	public class cSceneControllerTowerMain : aSceneController
	{
		private cPrefabControllerTowerUITowerMain m_Main;
		private cPrefabControllerTowerUITowerMap m_Map;
		private cPrefabControllerTowerUIEntryBg m_EntryBg;
		private cPrefabControllerTowerUISelectSamurai m_SelectSamuraiButton;
		
		private UnityEngine.Object m_FloorInfo;
		private cPrefabControllerHomeUIQuestEntry m_Entry;
		private cPrefabControllerHomeUICommonQuestMenu m_CommonMenu;
		private cPrefabControllerCommonBackground m_Background;
		private cPrefabControllerHomeUIQuestKunoichi m_KunoichiLife;
		private cPrefabControllerHomeUIPartyOrganizationDialog m_SelectSamurai;
		
		private Camera m_ActorDetailCamera;
		private cMbActorControllerHomeKunoichi m_KunoichiActor;
		private cKunoichi m_Kunoichi;
		
		private cUIEnvironment m_Env;
		
		private static readonly string BgmName = "BGM_0072";
		private static readonly Vector3 YH_ActorCameraPosition = new Vector3(0.23f, 1.23f, 6.95f);
		private static readonly Vector3 YH_ActorCameraEulerAngle = new Vector3(0, 180f, 0f);
		private static readonly float YH_ActorCameraFieldOfView = 18;
		private static readonly Vector3 ActorCameraPosition = new Vector3(-0.04f, 1.146f, 6.95f);
		private static readonly Vector3 ActorCameraEulerAngle = new Vector3(0f, 180f, 0f);
		private static readonly float ActorCameraFieldOfView = 15;
		private static readonly Vector3 ActorLightPosition = new Vector3(0, 1.5f, 0);
		
		private static readonly float ActorCameraNearClip = 0.3f;
		private static readonly float ActorCameraFarClip = 400;
		/// <summary>
		/// Static, so it carries over into the next instance of this scene, where Exec reads it
		/// when the fromKunoichiDetail scene value is set.
		/// </summary>
		private static bool m_LastStateIsTop = false;
		
		/// <summary>
		/// Controllers Exec waits on before starting the main UI; the list is filled at the end of
		/// Load.
		/// </summary>
		private List<aPrefabController> m_PrefabList = new List<aPrefabController>();
		
		private RenderTexture m_RenderTexture;

		//----------------------------------------------------------------------
		public cSceneControllerTowerMain()
		{
			// 768x768 with a 16-bit depth buffer. It is given to the map in Load and set as the
			// actor camera's target in map mode.
			m_RenderTexture = new RenderTexture(768, 768, 16, RenderTextureFormat.ARGB32);
		}

		//----------------------------------------------------------------------
		public override void Awake()
		{
			base.Awake();
		}

		//----------------------------------------------------------------------
		public override void Update()
		{
			// base.Update is held back until ExecWait turns true.
			if( !this.ExecWait )
			{
				return;
			}
			
			base.Update();
		}

		//----------------------------------------------------------------------
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading( true );
			
			// デッキをもどす.
			this.GameManager.ParamManager.Player.RecoveryQuestDeck();
			
			while( !this.LoadWait )
			{
				yield return null;
			}
			
			cAssetBundle assetBundle = this.ResourceManager.LoadDirectory( "UI/Tower" );
			while( assetBundle.IsLoading )
			{
				yield return null;
			}
			
			// The floor info asset is loaded with the others but not instantiated here; Exec
			// passes it on as CreateParam.mapItem.
			string[] loadList = new string[] { "UITowerMap", "UITowerMain", "UIFloorInfo", "UIEntryBg", "UISelectSamurai" };
			assetBundle.LoadAssetAsync( loadList );
			while( assetBundle.IsLoadingAssets )
			{
				yield return null;
			}
			
			ArrayList fadePhase = new ArrayList();
			// Roots are created only when missing, and both creations run side by side through the
			// pooled list.
			if( cUtility.GetRoot(eLayer.Detail3D) == null ){
				cCoroutine.Pool( cUtility.CreateRoot(eLayer.Detail3D), fadePhase );
			}
			
			if( cUtility.GetRoot(eLayer.UI_Over) == null ){
				cCoroutine.Pool( cUtility.CreateRoot(eLayer.UI_Over), fadePhase );
			}
			
			while( cCoroutine.Run( fadePhase ) ){
				yield return null;
			}
			
			// UI初期化
			m_Main = new cPrefabControllerTowerUITowerMain( this );
			// The main controller goes on UI_Over; the map, entry background and select-samurai
			// button go on UI.
			this.ResourceManager.InstantiatePrefabUI(
				assetBundle.GetObjectFromName( "UITowerMain" ),
				m_Main,
				eLayer.UI_Over,
				string.Empty
			);
			
			m_Map = new cPrefabControllerTowerUITowerMap( this, m_RenderTexture );
			this.ResourceManager.InstantiatePrefabUI(
				assetBundle.GetObjectFromName( "UITowerMap" ),
				m_Map,
				eLayer.UI,
				string.Empty
			);
			
			m_EntryBg = new cPrefabControllerTowerUIEntryBg( this ); 
			this.ResourceManager.InstantiatePrefabUI(
				assetBundle.GetObjectFromName( "UIEntryBg" ),
				m_EntryBg,
				eLayer.UI,
				string.Empty
			);
			
			m_SelectSamuraiButton = new cPrefabControllerTowerUISelectSamurai( this );
			this.ResourceManager.InstantiatePrefabUI(
				assetBundle.GetObjectFromName( "UISelectSamurai" ),
				m_SelectSamuraiButton,
				eLayer.UI,
				string.Empty
			);
			
			m_FloorInfo = assetBundle.GetObjectFromName( "UIFloorInfo" );
			
			// The floor info object was taken above, before the bundle is unloaded with false.
			assetBundle.Unload(false);
			
			ArrayList coroutineList = new ArrayList();
			
			// メニューとマーカー.
			m_CommonMenu = new cPrefabControllerHomeUICommonQuestMenu( this );
			cCoroutine.Pool( m_CommonMenu.create(), coroutineList );
			
			m_Kunoichi = this.GameManager.ParamManager.Player.Kunoichi;
			if( m_Kunoichi != null)
			{
				// LoadKunoichi writes m_Entry.ActorKunoichi and calls m_Map near its end, so
				// m_Entry, created a few lines down, and m_Map must both exist before this list is
				// run.
				cCoroutine.Pool( LoadKunoichi(m_Kunoichi), coroutineList );
			}
			cCoroutine.Pool( this.GameManager.ParamManager.Player.Kunoichi.loadMarkAtlas(),coroutineList);
			
			m_KunoichiLife = new cPrefabControllerHomeUIQuestKunoichi( this );
			cCoroutine.Pool( m_KunoichiLife.create( eLayer.UI_Over ), coroutineList );
			
			m_Entry = new cPrefabControllerHomeUIQuestEntry( this );
			cCoroutine.Pool( m_Entry.create(), coroutineList );
			
			m_Background = new cPrefabControllerCommonBackground( this );
			cCoroutine.Pool( m_Background.create( ), coroutineList );
			
			m_SelectSamurai = new cPrefabControllerHomeUIPartyOrganizationDialog( this );
			
			// ここで生成してしまう.
			cCoroutine.Pool( m_SelectSamurai.Create( ), coroutineList );
			// These are wired right after the dialog's Create is pooled, before the pooled list
			// runs; GetButton searches the select-samurai button controller's object.
			m_SelectSamurai.setBase( m_SelectSamuraiButton );
			m_SelectSamurai.MenuButton = GetButton( "UITMP_btn_menu" );
			m_SelectSamurai.BackButtonControl = GetButton( "UITMP_btn_back" );
			
			while( cCoroutine.Run( coroutineList ) )
			{
				yield return null;
			}
			
			// エントリーを作る
			m_Entry.Menu = m_CommonMenu;
			m_Entry.Life = m_KunoichiLife;
			m_Entry.CheckChangeKunoichiFunc = this.CheckChangeKunoichi;
			m_Entry.ChangeKunoichiFunc = this.ChangeKunoichi;
			
			m_PrefabList.Add( m_Main );
			m_PrefabList.Add( m_Map );
			m_PrefabList.Add( m_EntryBg );
			m_PrefabList.Add( m_SelectSamuraiButton );
			
			m_PrefabList.Add( m_CommonMenu);
			m_PrefabList.Add( m_KunoichiLife );
			m_PrefabList.Add( m_Entry );
			m_PrefabList.Add( m_Background );
			m_PrefabList.Add( m_SelectSamurai );
			
			this.LoadEnd();
			
			GenericUI.ShowLoading( false );
		}

		//----------------------------------------------------------------------
		public override IEnumerator Exec()
		{
			while( !this.ExecWait )
			{
				yield return null;
			}
			
			// Map mode: the actor camera renders into the shared texture. This does nothing unless
			// InitializeLayer has already cached a camera, which LoadKunoichi does during Load.
			setupActorCamera( true );
			yield return cGameManager.StartCoroutine( this.ParamManager.GameServer.TowerParam( ) );
			yield return cGameManager.StartCoroutine( this.ParamManager.loadOpenedTowerData() );
			cTower tower = this.ParamManager.Tower;
			if( !tower.IsOpened ){
				this.SceneManager.NextScene( "HomeMain" );
				yield break;
			}
			
			// サウンド流す
			yield return cGameManager.StartCoroutine( this.playSound() );
			
			// Polls every frame until every controller in m_PrefabList reports IsInitialize.
			while( true ){
				bool end = true;
				foreach( aPrefabController pre in m_PrefabList ){
					if( !pre.IsInitialize ){
						end = false;
					}
				}
				
				if( end ){
					break;
				}
				yield return null;
			}
			
			m_CommonMenu.setDifficultyDisplay( false );
			m_CommonMenu.SetButtonEnable( false );
			m_CommonMenu.showTitle( false );
			m_CommonMenu.showField( false );
			m_CommonMenu.showKunoichiButtonAndField( false );
			
			m_KunoichiLife.setKunoichi( this.GameManager.ParamManager.Player.Kunoichi );
			
			cPrefabControllerTowerUITowerMain.CreateParam param = new cPrefabControllerTowerUITowerMain.CreateParam();
			param.map					= m_Map;
			param.menu					= m_CommonMenu;
			param.entryBg				= m_EntryBg;
			param.background			= m_Background;
			param.entry					= m_Entry;
			param.selectSamuraiButton	= m_SelectSamuraiButton;
			param.selectSamurai			= m_SelectSamurai;
			param.setCamera				= setupActorCamera;
			param.mapItem				= m_FloorInfo;
			param.checkChangeKunoichiFunc = CheckChangeKunoichi;
			param.changeKunoichiFunc = ChangeKunoichi;
			yield return cGameManager.StartCoroutine( m_Main.Create( param ) );
			
			// 次のシーンをがつくるため初期化しておく.
			string nextSceneName = "HomeMain";
			
			bool startEntry = false;
			// Only whether the value is non-empty matters. On such a return the UI starts in entry
			// unless the previous run ended at the top state.
			string tmp = this.SceneManager.GetValue("fromKunoichiDetail",false);
			if( !string.IsNullOrEmpty( tmp ) )
			{
				startEntry = !m_LastStateIsTop;
			}
			
			// 実行.
			yield return cGameManager.StartCoroutine( m_Main.Execute( startEntry ));
			// Stored in the static field so that the next scene instance can read it.
			m_LastStateIsTop = m_Main.LastStateIsTop;
			
			// デッキをもどす.
			this.ParamManager.Player.RecoveryQuestDeck();
			
			if( !string.IsNullOrEmpty( m_Main.NextScene ) ){
				nextSceneName = m_Main.NextScene;
				// A next scene starting with BattleMain? first requires TowerStart. A non-OK
				// response sends the player to HomeMain instead, so the battle scene is entered
				// only after an OK.
				if( nextSceneName.StartsWith("BattleMain?") == true ){
					// いまからバトルがはじまるのでTowerStart.
					cGameServer gameServer = this.GameManager.ParamManager.GameServer;
					yield return cGameManager.StartCoroutine( gameServer.TowerStart() );
					if( gameServer.ResponseCode == eApiResponseCode.OK ){
						// その後に最終チェック.
						ParamManager.Player.Deck.initializeParam( true );
					}else{
						nextSceneName  = "HomeMain";
					}
				}
			}
			
			// サウンドとめる(next sceneがbattleだったらすべて止める).
			yield return cGameManager.StartCoroutine( stopSound( !( nextSceneName.IndexOf("BattleMain") == -1) ) );
			
			// クノイチマークを解放.
			GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();
			
			// 不正なクエストコードでの攻略中というフラグをリセットしておく.
			ParamManager.Player.Deck.initializeParam( !nextSceneName.StartsWith("BattleMain") );
			
			// ここまでくれば.
			this.SceneManager.NextScene( nextSceneName );
		}
		/// <summary>
		/// The home BGM is started first only when it is not cached. The tower cue sheet is then
		/// loaded once if missing, and the tower BGM is played.
		/// </summary>
		IEnumerator playSound()
		{
			if( cSceneControllerHomeMain.hasHomeBgm() == false ){
				// もし、キャッシュがなければHOMEのBGMを流す.
				yield return cGameManager.StartCoroutine( cSceneControllerHomeMain.PlayHomeBgm( true ));
			}
			
			if( SoundManager.HasCueSheet( BgmName ) == false )
			{
				yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet( BgmName , false));
			}
			SoundManager.PlayBGM( BgmName );
		}
		
		/// <summary>
		/// all is true when the next scene name contains BattleMain. In that case every BGM is
		/// stopped and waited out, and the home BGM is stopped as well; otherwise only the reserved
		/// BGM stops. The tower cue sheet is released in both cases.
		/// </summary>
		IEnumerator stopSound( bool all )
		{
			if( all ){
				SoundManager.StopBGMAll();
				while( SoundManager.IsPlayLastBGM ){
					yield return null;
				}
			}else{
				SoundManager.StopBGMReserved();
			}
			
			SoundManager.ReleaseCueSheet( BgmName );
			
			if( all ){
				yield return cGameManager.StartCoroutine( cSceneControllerHomeMain.StopHomeBgm( true ));
			}
		}
		
		/// <summary>
		/// Caches the Detail3D camera and refreshes m_Env on every call. LoadKunoichi reads m_Env's
		/// rim and outline values, so this must run before them.
		/// </summary>
		private void InitializeLayer()
		{
			eLayer layer = eLayer.Detail3D;
			// レイヤー初期化.
			GameObject root = cUtility.GetRoot( layer );
			Camera wCa = cUtility.GetRootCamera( layer );
			m_ActorDetailCamera = wCa;
			
			// ライト.
			// ライト初期化.
			Transform trans = root.transform.Find( "light" );
			m_Env = this.GameManager.ParamManager.UIEnvironmentTable.get(eUIEnvironment.P00_Common_StoryMode);
			// The light is created only once per root.
			if( trans == null )
			{
				GameObject light = new GameObject("light");
				Light lightCom = light.AddComponent<Light>();
				light.name = "light";
				CSTransform.SetParentNoChangeLocalTransform( light, root );
				lightCom.type = LightType.Directional;
				// The light affects only the layer named by eLayer.Detail3D's ToString.
				lightCom.cullingMask = LayerMask.GetMask( new string[1]{ layer.ToString() } );
				lightCom.transform.position = ActorLightPosition;
				
				m_Env.apply( lightCom );
			}
		}
		
		private void DeleteKunoichiActor(){
			if( m_KunoichiActor != null ){
				GameObject.Destroy( m_KunoichiActor.gameObject );
				m_KunoichiActor = null;
			}
		}
		
		/// <summary>
		/// Rotation is reset to identity before Rotate, so switching modes sets an absolute angle
		/// instead of adding turns. Map mode clears to skybox and draws into the shared texture
		/// with base FOV 18. The other mode clears depth only, draws to the screen and uses 15.
		/// Clip planes are the same in both.
		/// </summary>
		private void setupActorCamera( bool map )
		{
			if( m_ActorDetailCamera != null )
			{
				Camera cam = m_ActorDetailCamera;
				if( map ){
					cam.clearFlags = CameraClearFlags.Skybox;
					cam.transform.position = YH_ActorCameraPosition;
					cam.transform.rotation = Quaternion.identity;
					cam.transform.Rotate( YH_ActorCameraEulerAngle );
					cam.targetTexture = m_RenderTexture;
					
					cam.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = YH_ActorCameraFieldOfView;
				}else{
					cam.clearFlags = CameraClearFlags.Depth;
					cam.transform.position = ActorCameraPosition;
					cam.transform.rotation = Quaternion.identity;
					cam.transform.Rotate( ActorCameraEulerAngle );
					cam.targetTexture = null;
					
					cam.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
				}
				
				cam.nearClipPlane = ActorCameraNearClip;
				cam.farClipPlane = ActorCameraFarClip;
			}
		}
		
		public IEnumerator LoadKunoichi(cKunoichi kunoichi,bool showActor = true)
		{
			InitializeLayer();
			
			// 既に存在しているのならば透明にしておく.
			if( m_KunoichiActor != null )
			{
				m_KunoichiActor.changeAlpha( 0.0f, 0f );
			}
			
			cAssetBundle wAssetBundle
				= ResourceManager.Load( kunoichi.Data.ActorPathFromSkin );
			
			while( wAssetBundle.IsLoading )
			{
				yield return null;
			}
			
			// The previous actor, already made transparent above, is destroyed only once the new
			// bundle has finished loading.
			DeleteKunoichiActor();
			
			cMbActorControllerHomeKunoichi actor
				= (cMbActorControllerHomeKunoichi) ResourceManager.InstantiatePrefabActor(
					wAssetBundle.Object,
					cResourceManager.eActorScene.Home,
					null,
					"Home.cMbActorControllerHomeKunoichi",
					this,
					eLayer.Detail3D,
					"Kunoichi",
					kunoichi.Scale
				);
			// The actor is spawned at z 5 while its resources load at alpha 0, then moved to z 0
			// and turned -13 degrees about Y once ready.
			actor.Object.transform.localPosition = new Vector3(1.0f,0,5);
			actor.LoadRelatedResource(eActorCommonSetting.Home);
			while(actor.IsLoading){
				yield return null;
			}
			
			actor.changeAlpha( 0.0f, 100f );
			yield return null;
			wAssetBundle.Unload(false);
			
			actor.setRimLightParam( m_Env.RimColor, m_Env.RimPower );
			actor.setOutlineParam( m_Env.OutlineColor, m_Env.OutlinePower );
			
			actor.Object.transform.localPosition = new Vector3(1.0f,0,0f);
			actor.Object.transform.localRotation = Quaternion.Euler(0,-13f,0);
			
			m_KunoichiActor = actor;
			// The entry controller receives the same actor, so its later calls act on the newest
			// character.
			m_Entry.ActorKunoichi = m_KunoichiActor;
			actor.Show();
			// The map marker switches to this character's atlas before the actor fades in.
			yield return cGameManager.StartCoroutine( m_Map.UpdateMarkder( kunoichi.ID ));
			actor.changeAlpha( 1.0f, 0.125f );
			
			// With showActor false the actor is fully set up but left hidden.
			if( !showActor ){
				actor.Hide();
			}
		}
		
		
		public bool CheckChangeKunoichi(){
			// Compares the ID loaded here with the player's current one; ChangeKunoichi itself
			// compares object references rather than IDs.
			return m_Kunoichi.ID != ParamManager.Player.Kunoichi.ID;
		}
		
		public IEnumerator ChangeKunoichi(bool showActor = true )
		{
			cKunoichi kunoichi = ParamManager.Player.Kunoichi;
			// Nothing is swapped when no character was loaded in Load, or when the player's
			// character is the same object.
			if( m_Kunoichi == null ){
				yield break;
			}
			if( m_Kunoichi == kunoichi ){
				yield break;
			}
			
			// 入れ替え.
			cKunoichi prevKunoichi = m_Kunoichi;
			m_Kunoichi 				= kunoichi;
			cPlayer player			= ParamManager.Player;
			
			// 並列に処理.
			ArrayList corList = new ArrayList();
			
			// The new actor and its mark atlas load together; the previous character's mark atlas
			// is released only after both finish.
			cCoroutine.Pool( LoadKunoichi(player.Kunoichi,showActor), corList );
			cCoroutine.Pool( player.Kunoichi.loadMarkAtlas(),corList);
			
			while( cCoroutine.Run( corList ) ){
				yield return null;
			}
			
			m_KunoichiLife.setKunoichi( player.Kunoichi );
			
			prevKunoichi.releaseMarkAtlas();
		}
		
		public IEnumerator executeSamurai( aPrefabController caller, cSamurai samurai ){
			// とりいそぎフェード
			
			bool bg_disp = m_Background.IsShow;
			// Visibility is recorded before hiding, so only the parts shown now are shown again
			// afterwards.
			bool ac_disp = m_KunoichiActor.Object.activeSelf;
			bool lf_disp = m_KunoichiLife.IsShow;
			bool cm_disp = m_CommonMenu.IsShow;
			
			GenericUI.FadeOut( 0 );
			while( GenericUI.IsFadePlaying ){
				yield return null;
			}
			
			caller.Hide( 0 );
			if( bg_disp ){
				m_Background.Hide( 0 );
			}
			if( ac_disp ){
				m_KunoichiActor.Hide();
			}
			if( lf_disp ){
				m_KunoichiLife.Hide( 0 );
			}
			if( cm_disp ){
				m_CommonMenu.Hide( 0 );
			}
			
			m_EntryBg.SetSafeActive( false );
			yield return cGameManager.StartCoroutine(
				cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail( samurai, this, null  )
			);
			
			m_EntryBg.SetSafeActive( true );
			
			// Re-caches the Detail3D camera and creates the light if the root no longer has one,
			// before the camera is reset.
			InitializeLayer();
			
			caller.Show( 0 );
			if( bg_disp ){
				m_Background.Show( 0 );
			}
			if( ac_disp ){
				m_KunoichiActor.Show();
			}
			if( lf_disp ){
				m_KunoichiLife.Show( 0 );
			}
			if( cm_disp ){
				m_CommonMenu.Show( 0 );
			}
			
			// The camera ends in non-map mode, drawing to the screen; the fade-in is started
			// without waiting for it.
			setupActorCamera( false );
			GenericUI.FadeIn( 0 );
		}
		
		private cMbUIControlButton GetButton( string name )
		{
			// FindChild looks only at direct children, by name or path. A missing child returns
			// null; otherwise the first button below it is returned, inactive ones included.
			Transform control = m_SelectSamuraiButton.Object.transform.FindChild(name);
			if( control == null )
			{
				return null;
			}
			return control.GetComponentsInChildren<cMbUIControlButton>(true)[0];
		}
	}
} // namespace Samurai.App.Tower.

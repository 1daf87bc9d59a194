/*
 * Persistent supervisor component that keeps one instance alive across scene loads and drives the
 * game manager through Unity's lifecycle callbacks. Awake creates a shared "ExternalPluginMonitor"
 * object once, registers the first supervisor as the singleton, destroys any later duplicate, and
 * constructs cGameManager. Start freezes Time.timeScale, sets the frame-rate and cache limits, and
 * starts the manager's Exec coroutine. Each frame, Update first refreshes a map from layer name to
 * camera, then runs notification, log and manager updates. Pause, resume and quit events are
 * reported through cMetaps with the current scene name.
 */
using Samurai.UI;
using System.Collections.Generic;
using UnityEngine;
using Samurai.ErrorLog;

namespace Samurai.App
{
    /// <summary>
    /// ゲームの起動からゲームの終了までプログラムが生存し続けるコンポーネントを提供するコントローラ。
    /// </summary>
    [AddComponentMenu("Samurai/Common/Supervisor")]
    public class cMbSupervisor : aMbManager
    {
        /// <summary>
        /// Null until the first supervisor runs Awake; GetInstance returns this field.
        /// </summary>
        private static cMbSupervisor g_instance;  //シングルトン
        /// <summary>
        /// g_runtimeAnimatorControllerDummyクラスの初期化オブジェクト
        /// </summary>
        private RuntimeAnimatorController g_runtimeAnimatorControllerDummy = null;
        /// <summary>
        /// g_animatorOverrideControllerDummyクラスの初期化オブジェクト
        /// </summary>
        private AnimatorOverrideController g_animatorOverrideControllerDummy = null;
        /// <summary>
        /// g_physicMaterialDummyクラスの初期化オブジェクト
        /// </summary>
        private PhysicMaterial g_physicMaterialDummy = null;
        /// <summary>
        /// g_meshDummyクラスの初期化オブジェクト
        /// </summary>
        private Mesh g_meshDummy = null;
        /// <summary>
        /// g_avatarDummyクラスの初期化オブジェクト
        /// </summary>
        private Avatar g_avatarDummy = null;
        /// <summary>
        /// g_skinnedMeshRendererクラスの初期化オブジェクト
        /// </summary>
        private SkinnedMeshRenderer g_skinnedMeshRenderer = null;
        /// <summary>
        /// g_trailRendererクラスの初期化オブジェクト
        /// </summary>
        private TrailRenderer g_trailRenderer = null;
        /// <summary>
        /// g_canvasRendererクラスの初期化オブジェクト
        /// </summary>
        private CanvasRenderer g_canvasRenderer = null;
        /// <summary>
        /// g_terrainColliderクラスの初期化オブジェクト
        /// </summary>
        private TerrainCollider g_terrainCollider = null;
        /// <summary>
        /// 他プラグイン監視
        /// </summary>
        static private GameObject g_externalPluginMonitor = null;

        /// <summary>
        /// 各Layerのカメラマネージャー
        /// </summary>
        private Dictionary<string, Camera> m_LayerByCamera = new Dictionary<string, Camera>();

        /// <summary>
        /// 各Layerのカメラを返却する
        /// </summary>
        /// <param name="layer">Layer種別</param>
        /// <param name="activeInHierarchy"> オブジェクト(Layer)の効力が有効かを調べるか true:Layer自身とRootなどの親も調べる(変更されていれば取得出来ない) / false:Layer自身だけを調べる(「Activeを変更した時にLayer自身に反映されなければならない項目」が効かない)</param>
        /// <returns>Dictionary内に登録されていて有効な場合はカメラ、それ以外の場合はnull</returns>
        public Camera GetLayerByCamera(eLayer layer, bool activeInHierarchy = false)
        {
            if (m_LayerByCamera == null)
            {
                return null;
            }
            // Lookup uses the enum name, matching the string keys written by both SetLayerByCamera
            // overloads.
            string key = layer.ToString();
            Camera tempCam = null;
            if (m_LayerByCamera.TryGetValue(key, out tempCam) == true)
            {
                // Unity's overloaded null check also treats a destroyed Camera as null, so a
                // camera destroyed since the last refresh yields null here.
                if (tempCam != null)
                {
                    // With the flag set, a camera whose own object is active but whose parent root
                    // is inactive fails activeInHierarchy and returns null; with the flag clear,
                    // the same camera passes activeSelf and is returned.
                    if (activeInHierarchy == true  && tempCam.gameObject.activeInHierarchy == true)
                    {
                        return tempCam;
                    }
                    else if (activeInHierarchy == false && tempCam.gameObject.activeSelf == true)
                    {
                        return tempCam;
                    }
                   
                }
            }
            return null;
        }

        /// <summary>
        /// 各Layerのカメラを更新する
        /// </summary>
        public void UpdateLayerByCamera()
        {
            // Runs once per eLayer name on every call, and Update calls it each frame, so each
            // key's camera is rebuilt every frame.
            foreach (string name in System.Enum.GetNames(typeof(eLayer)))
            {
				Camera	cam = null;
				// For a layer named X this finds a child "Camera" under an object named "X Root".
				// GameObject.Find only returns active objects, so an inactive camera or root gives
				// null.
				GameObject	objCam = GameObject.Find(name + " Root/Camera");
				if (objCam != null) {
					cam = objCam.GetComponent<Camera>();
				}
                // Null is stored too, which replaces a camera found on an earlier frame once it
                // can no longer be found.
                SetLayerByCamera( cam, name );
            }
        }

        /// <summary>
        /// 各Layerのカメラを更新する
        /// </summary>
        /// <param name="cam"></param>
        /// <param name="layer"></param>
        public void SetLayerByCamera(Camera cam, eLayer layer)
        {
            SetLayerByCamera(cam, layer.ToString());
        }

        /// <summary>
        /// Adds the key the first time and replaces the value afterwards, so each layer name has at
        /// most one entry.
        /// </summary>
        private void SetLayerByCamera(Camera cam, string name)
        {
            if (m_LayerByCamera.ContainsKey(name))
            {
                m_LayerByCamera[name] = cam;
            }
            else
            {
                m_LayerByCamera.Add(name, cam);
            }
        }

        /// <summary>
        /// Uses the monitor object created in Awake, so it needs a supervisor to have run Awake
        /// first. The component is added only when missing, so repeated calls do not stack
        /// cMbGameCenter components.
        /// </summary>
        static public void GenerateGameCenter()
        {
            cMbGameCenter GC = g_externalPluginMonitor.GetComponent<cMbGameCenter>();
            if (GC == null)
            {
                g_externalPluginMonitor.AddComponent<cMbGameCenter>();
            }
        }
        /// <summary>
        /// Awake相当の処理
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            // Runs before the duplicate check, but the static null test means the monitor and its
            // cMbGrowthPush component are created only once per run.
            if (g_externalPluginMonitor == null)
			{
				g_externalPluginMonitor = new GameObject("ExternalPluginMonitor");
				g_externalPluginMonitor.AddComponent<cMbGrowthPush>();
				DontDestroyOnLoad(g_externalPluginMonitor);
			}
			if (g_instance != null)  //既存のインスタンスがあるなら
			{
                // A later supervisor removes its own object and returns before registering itself
                // or creating a second game manager.
                GameObject.Destroy(gameObject);  //削除する
				return;
			}
			g_instance = this;  //インスタンスを登録
			DontDestroyOnLoad(this);

            // The new object is not kept here; the rest of this class reaches it through
            // cGameManager.GetInstance().
            new cGameManager(this);  //ゲームマネージャ生成

            Localization.language = "Japanese";
        }

        private void OnApplicationQuit()
        {
            cGameManager gm = cGameManager.GetInstance();
            if (gm != null)
            {
                // Records the scene that was showing when the application quit, only when a game
                // manager exists.
                cMetaps.TrackEventLastSceneAccess(gm.SceneManager.CurrentSceneName);
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            cGameManager gm = cGameManager.GetInstance();
            // True means the application is going to the background; false means it is coming
            // back, and only that branch resumes the game server.
            if( pauseStatus == true )
            {
                Debug.Log(eTTY.System, "applicationWillResignActive or onPause");
                if (gm != null)
                {
                    cMetaps.TrackEventSuspendSceneAccess(gm.SceneManager.CurrentSceneName);
                }
            }
            else
            {
                Debug.Log(eTTY.System, "applicationDidBecomeActive or onResume");
                if (gm != null)
                {
                    cMetaps.TrackEventResumeSceneAccess(gm.SceneManager.CurrentSceneName);
                }
                cLocalNotification.presentLocalNotificationNow();

                if (gm != null && 
                    gm.ParamManager != null &&
                    gm.ParamManager.GameServer != null)
                {
                    // Each link of the chain is checked first, so a resume before the manager or
                    // server exists only does the tracking and notification steps.
                    gm.ParamManager.GameServer.resume();
                }
            }
        }

        /// <summary>
        /// Start相当の処理
        /// </summary>
        public void Start()
        {
            // Stops time-scaled updates from this point until other code changes Time.timeScale.
            Time.timeScale = 0.0f;
            Application.targetFrameRate = 30;
            // 1024 × 1024 × 1024 = 1073741824 bytes.
            Caching.maximumAvailableDiskSpace = 1073741824; // 1GB

            // The coroutine runs on this component, so it keeps going across scene loads along
            // with the supervisor. It is not null-checked and relies on Awake having created the
            // manager.
            StartCoroutine(cGameManager.GetInstance().Exec());
            cLocalNotification.presentLocalNotificationNow();
        }
        /// <summary>
        /// Update相当の処理
        /// </summary>
        public void Update()
        {
            // Done before gameMgr.Update so code run by the manager this frame sees the current
            // cameras.
            UpdateLayerByCamera();       //カメラマネージャーの更新

            // ローカルプッシュ通知
            if (Time.frame % 60 == 0)
            {
                // Runs on frames where Time.frame is a multiple of 60, for example 0, 60 and 120.
                cLocalNotification.update( null );
            }

            // エラー通信
            cLog.Get().Update();
            
            cGameManager gameMgr = cGameManager.GetInstance();
            if (gameMgr != null)
            {
                gameMgr.Update();
            }
        }
        /// <summary>
        /// FixedUpdate相当の処理
        /// </summary>
        private void FixedUpdate()
        {
            cGameManager gameMgr = cGameManager.GetInstance();
            if (gameMgr != null)
            {
                gameMgr.FixedUpdate();
            }
        }
        /// <summary>
        /// LateUpdate相当の処理
        /// </summary>
        private void LateUpdate()
        {
            cGameManager gameMgr = cGameManager.GetInstance();
            if (gameMgr != null)
            {
                gameMgr.LateUpdate();
            }
        }

        /// <summary>
        /// シングルトンインスタンスを返します。
        /// </summary>
        /// <returns>シングルトンインスタンス</returns>
        public static cMbSupervisor GetInstance()
        {
            // Returns null until the first supervisor's Awake has run.
            return g_instance;
        }
    }
}

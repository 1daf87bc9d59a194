/*
 * Holds the one game-wide manager object and the static access to it. The constructor registers
 * the instance, gathers or creates the resource, scene, parameter, network, sound and notice
 * managers, and starts an initialization coroutine on the host MonoBehaviour. That coroutine waits
 * for the generic UI, runs auth and token requests, repeats the maintenance check behind a retry
 * dialog until it clears, fetches game status, then starts sound and scenes and sets the
 * initialized flag. The host forwards Update, FixedUpdate and LateUpdate, and most managers are
 * ticked only after that flag is set. Abort tears down through Destroy and reloads the boot scene,
 * and static helpers route coroutine starts and memory cleanup through the current instance.
 */
using UnityEngine;          // Unity標準
using System.Collections;   // コルーチン
using System;               // システム系(Envなど)(IDisposableなど)
using System.IO;            // ファイル制御(FileInfoクラスなど)
using System.Threading;     // スレッド
using System.Diagnostics;   // Debug系
using System.Text;          // テキスト系
using System.Globalization; // 国際化・各国言語非依存処理
using System.Runtime.CompilerServices;  // 拡張メソッドのために必要

using System.Collections.Generic;   // List, Dictionary

using UnityEngine.SceneManagement;  // シーンマネージャー
using UnityEngine.Networking;       // ダウンロードハンドラーのために追加

using Samurai.App.Field;
using Samurai.App.Home;
using Samurai.App.Generic;
using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.Network;
using Samurai.Sound;

namespace Samurai{ namespace App
{
    /// <summary>
    ///  ゲーム全体を管理する　サムライはアプリ名で　はい
    /// </summary>
    public class cGameManager
    {
        // インスタンス
        static private cGameManager g_gameManager = null;
        
        // Monobehaviorを継承したもの
        private cMbSupervisor m_mb = null;

        // マネージャー
        private cResourceManager m_resourceManager = null;
        private cSceneManager m_sceneManager = null;
        private cGameParamManager m_ParamManager = null;
        private cNetworkManager m_NetworkManager = null;
        private cGameNotice m_Notice = null;
        /// <summary>
        /// Ticked in Update even before initialization finishes, and set to null in Destroy so
        /// later Update calls skip it.
        /// </summary>
        private Time m_Time = null;
        private cSoundManager m_SoundManager = null;

        // ゲーム側が保有すると共有して使うシーンコントローラー
        private cSceneControllerGenericMain m_GenericMain = null;

        // アボートシーンロード抑制フラグ
        private bool m_AbortDisable = false;

        // コルーチン管理用リスト
        private List<cCoroutine> m_coroutineList = new List<cCoroutine>();

        // 初期化処理に使用
        private bool m_initialize = false;

        // 設定されているデフォルト解像度
        private int m_DefaultWidth = 0;
        /// <summary>
        /// Both defaults stay 0 until initialize reads the screen size, and SetResolution and
        /// GetResolution use them as the 1.0 scale baseline.
        /// </summary>
        private int m_DefaultHeight = 0;

        // フィールドの読み込み (Field.cResourceLoader) で使う敵データとキャラアイコン
        private List<cEnemyData> m_CacheLoadingPool = new List<cEnemyData>();
        /// <summary>
        /// Built by a field initializer, so it exists before the constructor body runs.
        /// </summary>
        private cCharacterIconManager m_CharacterIconManager = new cCharacterIconManager();

        /// <summary>
        /// Created in the constructor and uninitialized in Destroy; its HighSpecMode decides
        /// whether the static memory cleanup helpers do anything.
        /// </summary>
        public cGlobalAssetBundleBinder GlobalAssetBundleBinder { get; private set; }
        public bool HighSpecMode
        {
            get
            {
                return GlobalAssetBundleBinder.HighSpecMode;
            }
        }

        public int DefaultWidth { get { return m_DefaultWidth; } }
        public int DefaultHeight { get { return m_DefaultHeight; } }

        /// <summary>
        /// Set only after a full initializeRegister run completes, so a second call made while the
        /// first is still running is not blocked.
        /// </summary>
        private bool m_isInitializeRegister = false;
        /// <summary>
        /// <para>リゾルバ登録などやって欲しい時に使う(スマートコンソールみたいに)</para>
        /// </summary>
        /// <returns></returns>
        public IEnumerator initializeRegister()
        {
            // Returns at once on repeat calls after a completed run.
            if (m_isInitializeRegister) { yield break; }
            // Runs the resource manager's Initialize through the static StartCoroutine and then
            // polls IsInitialize once per frame, so parameter loading begins only after resources
            // report ready.
            yield return StartCoroutine(m_resourceManager.Initialize());
            while (!m_resourceManager.IsInitialize)
            {
                yield return null;
            }
            // Parameter loading starts here, and IsLoading is polled each frame before the run is
            // marked complete.
            m_ParamManager.initialize();
            while (m_ParamManager.IsLoading)
            {
                yield return null;
            }
            m_isInitializeRegister = true;
        }

        /// <summary>
        /// Resets static state of the home and battle scene controllers and releases both field
        /// asset caches; Destroy calls this so the next boot does not inherit static data from the
        /// previous session.
        /// </summary>
        public void InitializeStaticComponents()
        {
            cSceneControllerHomeMain.InitializeStaticComponent();
            cSceneControllerHomeQuestSelect.InitializeStaticComponent();
            cSceneControllerHomeUnitGrowthDetail.InitializeStaticComponent();
            cSceneControllerHomeSmith.InitializeStaticComponents();

            // @@ 依存関係を省略しすぎたので関数の呼出を直書きします (-_-;)
            cSceneControllerHomeMultiPlay.InitializeStaticComponent();
            cSceneControllerHomeGacha.InitializeStaticComponent();

            cFieldAssetCache.release();
            cFieldAssetCacheFromHome.release();

            cSceneControllerBattleMain.InitializeStaticComponents();
        }

        ///<summary>
        /// <para>mbへのアクセスを公開(なるべく使わないこと)</para>
        ///</summary>
        public cMbSupervisor Mb
        {
            get
            {
                return m_mb;
            }
        }

        /// <summary>
        /// <para>リソースマネージャー取得</para>
        /// </summary>
        /// <returns></returns>
        public cResourceManager ResourceManager
        {
            get
            {
                return m_resourceManager;
            }
        }

        /// <summary>
        /// <para>シーンマネージャー取得</para>
        /// </summary>
        /// <returns></returns>
        public cSceneManager SceneManager
        {
            get
            {
                return m_sceneManager;
            }
        }

        /// <summary>
        /// <para>パラメーターマネージャー取得</para>
        /// </summary>
        /// <returns></returns>
        public cGameParamManager ParamManager
        {
            get
            {
                return m_ParamManager;
            }
        }


        public cSoundManager SoundManager
        {
            get
            {
                return m_SoundManager;
            }
        }

        /// <summary>
        /// <para>汎用UI,シーンを使用したい場合に使用する</para>
        /// </summary>
        /// <returns></returns>
        public cSceneControllerGenericMain GenericUI
        {
            get
            {
                return m_GenericMain;
            }
        }

        /// <summary>
        /// <para>ネットワークマネージャー取得</para>
        /// </summary>
        /// <returns></returns>
        public cNetworkManager NetworkManager
        {
            get
            {
                return m_NetworkManager;
            }
        }

        /// <summary>
        /// <para>各通信領域、その他領域からアクセスされ他機能通知系</para>
        /// </summary>
        /// <returns></returns>
        public cGameNotice Notice
        {
            get
            {
                return m_Notice;
            }
        }
        
        /// <summary>
        /// <para>前もって読み込む敵データ (フィールドの読み込みで貯まる)</para>
        /// </summary>
        public List<cEnemyData> CacheLoadingPool
        {
            get
            {
                return m_CacheLoadingPool;
            }
        }

        /// <summary>
        /// <para>キャラクターのアイコン画像</para>
        /// </summary>
        public cCharacterIconManager CharacterIconManager
        {
            get
            {
                return m_CharacterIconManager;
            }
        }

        /// <summary>
        /// <para>今のフィールドのクエストデータの DLC マニフェスト (無ければ null)</para>
        /// </summary>
        public cDlcManifest DlcManifest
        {
            get
            {
                // Recomputed on every read from the current field data's filename in PrefabName
                // mode, so it needs ParamManager.FieldData to be set.
                return m_resourceManager.getDlcManifest(m_ParamManager.FieldData.getFilename(), eDLCManifestGetMode.PrefabName);
            }
        }

        public bool IsInitialize
        {
            get
            {
                return m_initialize;
            }
        }

        public bool AbortDisable
        {
            get
            {
                return m_AbortDisable;
            }
            set
            {
                m_AbortDisable = value;
            }
        }

        public void removeCoroutine(cCoroutine coroutine)
        {
            // Removes by reference; CheckCoroutineSameGenerateCount only counts a trailing run of
            // this list, so the order of entries matters to it.
            m_coroutineList.Remove(coroutine);
        }

        public List<cCoroutine> coroutineList
        {
            get
            {
                return m_coroutineList;
            }
        }

        // コンストラクタ
        public cGameManager(cMbSupervisor mb)
        {
            // 通信周りの初期化
            cNetworkRequest.InitNoticeCallback();

            // The instance is registered before the managers are built, so GetInstance() inside
            // this constructor already returns this object.
            g_gameManager = this;
            m_mb = mb;
            m_Time = Time.GetInstance();
            m_NetworkManager = new cNetworkManager(mb);
            // Reuses an existing resource manager singleton when one is present, and constructs
            // one only otherwise.
            m_resourceManager = cResourceManager.GetInstance();
            if (m_resourceManager == null)
            {
                m_resourceManager = new cResourceManager(false, null);
            }
            m_sceneManager = cSceneManager.GetInstance();
            m_ParamManager = new cGameParamManager();
            m_SoundManager = new cSoundManager();
            m_Notice = new cGameNotice();
            GlobalAssetBundleBinder = new cGlobalAssetBundleBinder();

            // マルチタッチを無効化
            cInput.MultiTouch = false;

            // 問答無用でうるささ設定を反映
            GetInstance().ParamManager.Option.Apply();

            // Passes the scene names from cDefine to the sound manager.
            m_SoundManager.SetStopBGMReservedScene(cDefine.StopBGMReservedSceneNames);
            
            // Initialization runs asynchronously, so the constructor returns while IsInitialize is
            // still false and Update skips most managers until it becomes true.
            mb.StartCoroutine(initialize(mb));
        }

        /// <summary>
        /// Teardown order: restore full resolution, reset static controller state, stop coroutines,
        /// then delete each singleton, drop local references, and destroy the host GameObject last.
        /// </summary>
        private void Destroy()
        {
            // 解像度を元に戻す
            SetResolution(1.0f);

            InitializeStaticComponents();

            m_GenericMain.ResetAppearance();
            m_GenericMain = null;

            // Stops every coroutine on the host, including initialize if it is still running, then
            // empties the tracked list so the generate-count checks find nothing.
            Mb.StopAllCoroutines();
            m_coroutineList.Clear();
            
            // assetbundle tools
            GlobalAssetBundleBinder.Uninitialize();

            cDlcDownloader.DestroyInstance();
            
            // 時間
            Time.DeleteInstance();

            // リソース
            cResourceManager.DeleteInstance();

            // Sound
            cSoundManager.DeleteInstance();

            // シーンコントローラ関連
            aSceneController.DeleteInstance();

            // プレハブコントローラ関連
            aPrefabController.DeleteInstance();

            // ネットワーク
            cNetworkManager.DeleteInstance();

            // シーン
            cSceneManager.DeleteInstance();
            
            // Local references are cleared after their singletons are deleted, so Update's null
            // checks skip the time, scene and network managers.
            m_Time = null;
            m_resourceManager = null;
            m_sceneManager = null;
            m_ParamManager = null;
            m_NetworkManager = null;

            g_gameManager = null;

            UnloadUnusedAssets();

            // The host GameObject is destroyed only after all coroutines on it have been stopped.
            GameObject.DestroyImmediate(Mb.gameObject);
        }

        // オブジェクトを削除
        static public void Abort()
        {
            // While AbortDisable is set on a live instance, nothing happens, not even the boot
            // scene reload.
            if (null != g_gameManager && g_gameManager.AbortDisable) { return; }

            cUtility.ResetSleep();
            if (null != g_gameManager)
            {
                g_gameManager.Destroy();
            }
            // Cleared even when no instance existed, and the boot scene is loaded in both cases.
            g_gameManager = null;

            UnityEngine.SceneManagement.SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);
        }

        // 初期化
        IEnumerator initialize(aMb mb)
        {
            // The screen size is captured before any SetResolution call and becomes the full-scale
            // size.
            m_DefaultWidth = Screen.width;
            m_DefaultHeight = Screen.height;

            // Reuses an existing generic scene controller if there is one; either way it is woken
            // and waited on until both IsInitialize and ExecWait are true, one frame per poll.
            m_GenericMain = cSceneControllerGenericMain.GetInstance();

            if (m_GenericMain == null)
            {
                m_GenericMain = new cSceneControllerGenericMain();
            }
            m_GenericMain.Awake();
            while (!m_GenericMain.IsInitialize)
            {
                yield return null;
            }
            while (!m_GenericMain.ExecWait)
            {
                yield return null;
            }

            // Notices get the generic UI only after it has finished initializing.
            m_Notice.SetUI(m_GenericMain);

            cMbSupervisor.GenerateGameCenter();

            // auth通信
            yield return mb.StartCoroutine(m_NetworkManager.RequestAuthRegister());
            // auth通信
            yield return mb.StartCoroutine(m_NetworkManager.RequestAccessToken());
            // メンテナンス
            while (true)
            {
                // Requests maintenance info on each pass; if it is null or neither flag is set the
                // loop ends, otherwise a retry dialog shows the info text, a newline and the hard
                // or soft code, and the request repeats after the dialog closes.
                yield return mb.StartCoroutine(m_NetworkManager.GetMaintenanceInfo());
                cMaintenanceInfomation info = m_NetworkManager.Maintenance;
                if (info != null)
                {
                    if (info.IsMaintenance || info.IsHardwareMaintenance)
                    {
                        // Hardware maintenance wins when both flags are set: with IsMaintenance
                        // and IsHardwareMaintenance both true, the hard maintenance code is
                        // chosen.
                        string code = Text.Get((info.IsHardwareMaintenance) ? "HttpErrorCode_HardMaintenanceCode" : "HttpErrorCode_SoftMaintenanceCode");
                        GenericUI.ShowRetryDialog(Text.Get("TitleMaintenanceTitle"), info.Text + "\n" + code);
                        while (GenericUI.IsShowDialog)
                        {
                            yield return null;
                        }
                        continue;
                    }
                }
                break;
            }
            // Game status is awaited, but the apply() call that follows is started without
            // waiting, so sound and scene setup run alongside it.
            yield return mb.StartCoroutine(m_NetworkManager.RequestGameStatusGet());
            // ゲームステータスはマスター取得とまとめることも出来るが、仕様確認したいのでわけておく
            mb.StartCoroutine(m_NetworkManager.apply());

            m_SoundManager.initialize();

            m_sceneManager.Init(mb);

            // Cue sheet loading is queued as a load coroutine on the current scene controller
            // before that controller's Awake.
            SceneManager.CurrentSceneController.AddLoadCoroutine(m_SoundManager.LoadCueSheetProcess);
            SceneManager.CurrentSceneController.Awake();

            // From here on Update, FixedUpdate and LateUpdate tick their managers.
            m_initialize = true;
        }

        //更新
        public void Update()
        {
            // The generic UI and time are ticked every frame even before initialization, which
            // keeps dialogs such as the maintenance retry working during startup.
            if (null != m_GenericMain)
            {
                m_GenericMain.Update();
            }
            if (null != m_Time)
            {
                m_Time.Update();
            }
            if (!m_initialize)
            {
                return;
            }

            if (null != m_SoundManager)
            {
                m_SoundManager.Update();
            }
            if (null != m_sceneManager)
            {
                m_sceneManager.Update();
            }
            if (null != m_NetworkManager)
            {
                m_NetworkManager.Update();
            }
            // Advances once per Update, and only after initialization;
            // CheckCoroutineSameGenerateCount compares cCoroutine.generateCount against values of
            // this counter.
            ++g_coroutineGenerateCount;
        }

        /// <summary>
        ///  固定間隔更新
        /// 頻度は「Edit>Project Settings>Time>Fixed TimeStep」で変更可能。初期値は1/50
        /// </summary>
        public void FixedUpdate()
        {
            // Before initialization finishes, fixed-step updates are skipped entirely.
            if (!m_initialize)
            {
                return;
            }

            if (null != m_SoundManager)
            {
                m_SoundManager.FixedUpdate();
            }
        }

        /// <summary>
        /// 後更新
        /// </summary>
        public void LateUpdate()
        {
            // Scene late updates also wait for initialization.
            if (!m_initialize)
            {
                return;
            }

            if (null != m_sceneManager)
            {
                m_sceneManager.LateUpdate();
            }
        }
        public IEnumerator Exec()
        {
            // Yields a single value and ends.
            yield return 0;
        }

        public void AddDebugScreenText(string str)
        {
        }

        //aplication Quit
        public void Quit()
        {
            Application.Quit();
        }

        //getter
        static public cGameManager GetInstance()
        {
            // Returns null before the constructor runs and after Destroy or Abort.
            return g_gameManager;
        }

        //コルーチンに処理が追加された回数情報カウントを取得するgetter
        static private long g_coroutineGenerateCount = 0;
        static public long coroutineGenerateCount
        {
            get
            {
                return g_coroutineGenerateCount;
            }
        }

        /// <summary>
        /// 指定した回数情報を持つコルーチンの数を取得する(最大実行可能コルーチン数を超えないために使用する）
        /// Update,FixedUpdate,LateUpdateなどのタイミング別実行の区別をつけるために回数情報を使用している）
        /// </summary>
        /// <param name="generateCount"></param>
        /// <returns></returns>
        static public int CheckCoroutineSameGenerateCount(long generateCount)
        {
            // With no instance there is no list to scan, so the result is 0.
            if (g_gameManager == null)
            {
                return 0;
            }
            int count = 0;
            // Walks from the newest end and counts only the trailing run of equal generateCount
            // values, stopping at the first mismatch; for entries 3, 5, 5, asking for 5 gives 2
            // and asking for 3 gives 0.
            for (int i = g_gameManager.m_coroutineList.Count - 1; i >= 0; --i)
            {
                cCoroutine coroutine = g_gameManager.m_coroutineList[i];
                if (generateCount == coroutine.generateCount)
                {
                    ++count;
                }
                else
                {
                    break;
                }
            }
            return count;
        }

        /// <summary>
        /// 現在のUpdate()検知で発行されているコルーチンのonUpdate()呼出回数上位相当を取得
        /// </summary>
        /// <returns></returns>
        static public int NowCoroutineSameGenerateCount()
        {
            // Counts the trailing coroutines tagged with the current Update counter value.
            return CheckCoroutineSameGenerateCount(g_coroutineGenerateCount);
        }

        /// <summary>
        /// Uses the game manager's host while an instance exists, falls back to the entry manager
        /// before construction or after teardown, and returns null if neither is available.
        /// </summary>
        static public Coroutine StartCoroutine(IEnumerator routine){
            if (g_gameManager != null){
                return g_gameManager.Mb.StartCoroutine(routine);
            }else{
                cMbEntryManager entry = cMbEntryManager.GetInstance();
                if (entry != null){
                    return entry.StartCoroutine(routine);
                }
            }
            return null;
        }

        /// <summary>
        /// Collection runs only outside high-spec mode, and the unused-asset unload also requires
        /// withResourceUnloadAsset.
        /// </summary>
        static public void GCCollect(bool withResourceUnloadAsset){
            if (g_gameManager != null){
                cGlobalAssetBundleBinder global_asset_bundle_binder = g_gameManager.GlobalAssetBundleBinder;
                if (!global_asset_bundle_binder.HighSpecMode){
                    cMbMemoryWarningReciever.GCCollect();
                    if (withResourceUnloadAsset){
                        UnloadUnusedAssets();
                    }
                }
            }
        }

        /// <summary>
        /// Outside high-spec mode this delegates to the memory-warning receiver; with no instance
        /// it does nothing.
        /// </summary>
        static public void UnloadUnusedAssets(){
            if (g_gameManager != null){
                cGlobalAssetBundleBinder global_asset_bundle_binder = g_gameManager.GlobalAssetBundleBinder;
                if (!global_asset_bundle_binder.HighSpecMode){
                    cMbMemoryWarningReciever.UnloadUnusedAssets();
                }
            }
        }

        public void SetResolution(float scale)
        {
            // Scales above 1 are clamped down, and smaller scales pass through unchanged.
            if (scale > 1)
            {
                scale = 1;
            }
            // The casts truncate: with defaults 1080x1920 and scale 0.5 the request is 540x960,
            // fullscreen, at 30 Hz.
            int width = (int)(m_DefaultWidth * scale);
            int height = (int)(m_DefaultHeight * scale);
            Screen.SetResolution(width, height, true, 30);
        }

        public float GetResolution()
        {
            // Returns the ratio of the current width to the captured default; after a
            // low-resolution change from a 1080-wide default, 763 / 1080 gives about 0.7065.
            return (float)Screen.width / (float)m_DefaultWidth;
        }

        public void ChangeResolution(bool hi)
        {
            if (true == hi)
            {
                SetResolution(1.0f);
            }
            else
            {
                // Uses the square root of 0.5 on each side so the pixel area halves: 0.7071
                // squared is 0.5, and 1080x1920 becomes 763x1357.
                float scale = Mathf.Sqrt(0.5f);
                SetResolution(scale);
            }
        }

        public void setSmartBeatExtraFootprint(string message, string labelPrefix=""){
        }

        public static void SetSmartBeatExtraFootprint(string message = null, string labelPrefix = "", bool forceStacktrace = false){
        }
    }
}
}

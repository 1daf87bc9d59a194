/*
 * Manages CRIWARE ADX2 audio as a process-wide singleton: it loads cue sheets, reference-counts
 * them, plays cues, and tracks BGM, jingle and volume state. Cue sheets come either from
 * downloaded CPK archives bound through a CriFsBinder or from plain files under the streaming
 * assets folder, and each one is recorded as a cSoundCueSheet in m_CueSheets. Every played cue
 * becomes a GameObject under the "Cri" object carrying a CriAtomSourceExtra and a
 * cMbCriAtomSource, and the cMbCriAtomSource is kept in m_AtomSourceList until DestroyActiveSound
 * is called for it. The expected order is constructor, then initialize (creates the CRIWARE
 * objects, registers the ACF and starts loading PermanentlySE), optionally followed by
 * initializeRegister to re-register the ACF from downloaded data. Nearly every public entry point
 * returns early or returns null when HasUnityProLicense is false.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Samurai.App;
using Samurai.Network;
using CriMw.CriAtomExtension;


namespace Samurai.Sound
{
    /// <summary>
    /// CRIWAREのサウンドを管理するカスタムマネージャ
    /// </summary>
    public class cSoundManager
    {
        /// <summary>
        /// Set by the first constructor call; a second construction logs an exception and leaves
        /// this pointing at the first instance. DeleteInstance clears it so a new instance can
        /// register.
        /// </summary>
        static cSoundManager g_instance;

        // BGM,Jingle,SEのトータルの音量(0～1)
        float m_TotalBGMVolume = 1.0f;
        /// <summary>
        /// Product of m_SEVolume and m_SubSEVolume, recomputed by both setters and passed as the
        /// start volume by every PlaySE overload.
        /// </summary>
        float m_TotalSEVolume = 1.0f;

        /// <summary>
        /// Player-facing volumes; the setters clamp them to 0..1.
        /// </summary>
        float m_BGMVolume = 1.0f;
        float m_SEVolume = 1.0f;
        float m_VoiceVolume = 1.0f;

		/// <summary>
		/// Correction factors, also clamped to 0..1; the BGM and SE ones are multiplied into the
		/// matching total.
		/// </summary>
		float m_SubBGMVolume = 1.0f;
        float m_SubSEVolume = 1.0f;
        float m_SubVoiceVolume = 1.0f;

        // CriAtomのインスタンス管理
        CriAtom m_criAtom;

        // CueSheetの管理
        List<cSoundCueSheet> m_CueSheets;

        // BGMとJingleのリンク処理用
        cMbCriAtomSource m_ActiveBGM;
        /// <summary>
        /// The BGM that was active before the current one. DestroyActiveSound falls back to it when
        /// the active BGM ends, and StopBGMAll cuts it immediately.
        /// </summary>
        cMbCriAtomSource m_beforeActiveBGM;
        /// <summary>
        /// The BGM most recently stopped through StopBGM, StopBGMReserved or StopBGMAll. Only while
        /// its behaviour is PlayBGMNextPlay can a PlayBGM for the same cue revive it instead of
        /// starting a new source.
        /// </summary>
        cMbCriAtomSource m_lastStopBGM;
        /// <summary>
        /// The jingle source. DestroyActiveSound clears it when that source ends, and the BGM
        /// volume setters also apply to it.
        /// </summary>
        cMbCriAtomSource m_ActiveJingle;
        /// <summary>
        /// Copied from the jingle argument. When the jingle ends and this is true,
        /// DestroyActiveSound unmutes the active BGM and resets the flag.
        /// </summary>
        bool m_BGMAutoMuteOff;

        // キュー名からキューシート名の保持用
        Dictionary<string, string> m_NamePoolReverce = new Dictionary<string, string>();

        // BGM管理
        ArrayList m_BGMPool = new ArrayList();

        // 発火した全てのサウンド＋ソースエクストラ管理
        ArrayList m_AtomSourceList = new ArrayList();

        // キューシートロード中かどうか
        int m_QueSheetIsLoadingCounter = 0;
        // プリロード中かどうか
        int m_CueSheetPreloadCounter = 0;

		// DownloadMode中でかつ該当ファイルがあった場合に削除対象に指定するリスト
        List<string> m_AfterDeleteFileList = new List<string>();

        // CRI小物用オブジェクト
        GameObject m_CriObj;
        /// <summary>
        /// GameObject holding the CriAtom component, kept so Destroy can remove it together with
        /// the Cri object.
        /// </summary>
        GameObject m_CRIWARE;

        // BGM運動発火シーン名群
        string[] m_bgmReservedScenes;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cSoundManager()
        {
            // Only the first instance is kept in g_instance; a duplicate still finishes
            // constructing but is not reachable through GetInstance.
            if (cSoundManager.g_instance != null)
            {
                Debug.LogException(new System.Exception("cSoundManager が二重生成されました"));
                return;
            }
            cSoundManager.g_instance = this;
        }

        /// <summary>
        /// Zero-pads the number to three digits: 7 becomes "se007" and 42 becomes "se042".
        /// </summary>
        string GetSeName(int id)
        {
            return string.Format("se{0:000}", id);
        }

		/// <summary>
		/// cueSheetのリスト
		/// </summary>
		public List<cSoundCueSheet> CueSheets
		{
			// Returns the manager's own list, so entries added or removed by loads and releases
			// show up through this reference.
			get
			{
				return m_CueSheets;
			}
		}

		/// <summary>
		/// リソースの削除
		/// </summary>
		void Destroy()
		{
            // Both objects are destroyed immediately and the fields are cleared so nothing keeps a
            // reference to them.
            GameObject.DestroyImmediate(m_CriObj);
            GameObject.DestroyImmediate(m_CRIWARE);
            m_CRIWARE = null;
            m_CriObj = null;
		}

		/// <summary>
		/// Destroy runs only when an instance exists, but the static is cleared in every case.
		/// </summary>
		public static void DeleteInstance()
		{
			if (cSoundManager.g_instance != null) {
				cSoundManager.g_instance.Destroy();
			}

			cSoundManager.g_instance = null;
		}

        /// <summary>
        /// サウンド管理の初期化
        /// </summary>
        public void initialize()
        {
            // Without a Pro license no CriAtom is created and m_CueSheets stays null. The later
            // LoadCueSheetBackground call returns before touching the list because it repeats the
            // license check.
            if (HasUnityProLicense() == true)
            {
                m_CueSheets = new List<cSoundCueSheet>();

                // The instantiated "Cri" prefab survives scene loads and becomes the parent of
                // every sound GameObject that Play creates.
                var prefab = Resources.Load("Cri");

                var cri = UnityEngine.Object.Instantiate(prefab);
                cri.name = "Cri";
                UnityEngine.Object.DontDestroyOnLoad(cri);

                m_CriObj = cri as GameObject;


                // CRIWAREオブジェクトを生成して CriAtom を付ける
                GameObject criware = GameObject.Find("CRIWARE");
                // An existing object named CRIWARE is reused; otherwise a new one is created.
                if (criware == null)
                {
                    criware = new GameObject("CRIWARE");
                }

                // CriWareInitializer は CriWareInitializer.Instance の Awake() が あまりに早く、 
                // InGameSetting.xml のデータ構築が間に合わなかったので、手動で CriAtom を付けます。
                CriAtom atom = criware.GetComponent<CriAtom>();
                // Configuration and ACF registration happen only when the object has no CriAtom
                // yet. An existing component keeps its own settings, and no ACF is registered here
                // in that case.
                if (atom == null)
                {
                    atom = criware.AddComponent<CriAtom>();
                    atom.dontDestroyOnLoad = true;
                    atom.dspBusSetting = "SamuraiDspBusSetting_0";
                    atom.acfFile = string.Empty;
                    // On Android the prefix is empty, so the path stays relative
                    // ("PresetADX2/Samurai.acf"). Elsewhere it starts with
                    // CriWare.streamingAssetsPath followed by a slash.
                    string acfPath = streamingAssetsPathFromStreamingAssets + "PresetADX2/Samurai.acf";
                    // A null binder means the ACF is read from the path alone, not from a bound
                    // CPK.
                    CriAtomEx.RegisterAcf(null, acfPath);
                    
                    UnityEngine.Object.DontDestroyOnLoad(criware);
                    // Same sequence initializeRegister uses: the ACF is registered first, then the
                    // DSP bus setting is attached by name.
                    CriAtom.AttachDspBusSetting("SamuraiDspBusSetting_0");
                }

                m_CRIWARE = criware;

                m_criAtom = atom;
            }

            // Runs even without a license, but LoadCueSheetBackground returns at once in that
            // case.
            LoadCueSheetBackground("PermanentlySE");
        }

        /// <summary>
        /// ACFファイルのリロード
        /// </summary>
        /// <returns></returns>
        public IEnumerator initializeRegister()
        {
            // Error flag shared by every step of the retry loop. It is reset to false before each
            // dialog so the next pass starts clean.
            bool dataBroken = false; 

            if (HasUnityProLicense() == true)
            {
                // Only raises the release counter. The actual release happens in ClearCueSheet
                // below, and PermanentlySE is loaded again at the end.
                ReleaseCueSheet("PermanentlySE");

                // Waits until active sources allow clearing, then releases every cue sheet whose
                // release counter is positive.
                yield return cGameManager.StartCoroutine(ClearCueSheet());

                // Always true, so whenever a manifest entry exists the downloaded ACF path is
                // taken.
                bool downloadUsed = true;
                cResourceManager rmng = cResourceManager.GetInstance();
                string data_name = "ADX2/ACF";
                cDlcManifest crc = rmng.getDlcManifestFromCpkPath(data_name);
                // With no manifest entry for ADX2/ACF, or in editor mode, the ACF registered by
                // initialize stays in place.
                if (crc != null && rmng.editorMode == false)
                {
                    if( downloadUsed == true )
                    {
                        // The loop ends only by break after a successful registration, or by yield
                        // break after the player declines a retry and cGameManager.Abort is
                        // called.
                        while (true) {
                            string url = string.Empty;
                            var ab = rmng.LoadCPK(data_name);
                            while (ab.IsLoading)
                            {
                                yield return null;
                            }

                            // Any exception while reading the url, for example a missing url, is
                            // logged and treated as broken data.
                            try
                            {
                                url = ab.url.Replace("file://", string.Empty);
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                                dataBroken = true;
                            }

                            // The handle is unloaded as soon as the path has been captured; only
                            // the path string is used afterwards.
                            ab.Unload(false);
                            ab = null;

                            // A failure at this stage shows the DataBroken dialog without deleting
                            // anything, and choosing retry starts the loop again with a new
                            // LoadCPK.
                            if (dataBroken == true)
                            {
                                dataBroken = false;
                                var broken = new Samurai.Network.cDlcErrorHandler(cDlcErrorHandler.eDialogMode.DataBroken);
                                yield return cGameManager.StartCoroutine(broken.ErrorDialog());
                                if (broken.isRetrySelected == false)
                                {
                                    cGameManager.Abort();
                                    yield break;
                                }
                            }
                            else
                            {
                                CriFsBinder binder = null;
                                CriFsBindRequest bindRequest = null;

                                try
                                {
                                    binder = new CriFsBinder();
                                    bindRequest = CriFsUtility.BindCpk(binder, url);
                                }
                                catch (Exception e)
                                {
                                    Debug.LogException(e);
                                    dataBroken = true;
                                }

                                if (dataBroken == true)
                                {
                                    // When binder creation or BindCpk throws, data_name is passed
                                    // to cAssetBundle.DeleteDlcContents before the dialog, so a
                                    // retry goes back through LoadCPK.
                                    cAssetBundle.DeleteDlcContents(true, data_name);
                                    dataBroken = false;
                                    var broken = new Samurai.Network.cDlcErrorHandler(cDlcErrorHandler.eDialogMode.DataBroken);
                                    yield return cGameManager.StartCoroutine(broken.ErrorDialog());
                                    if (broken.isRetrySelected == false)
                                    {
                                        cGameManager.Abort();
                                        yield break;
                                    }
                                }
                                else
                                {
                                    // The bind request is awaited through the resource loader
                                    // instead of polling isDone here.
                                    yield return bindRequest.WaitForDone(cResourceManager.GetLoader());

                                    try
                                    {
                                        // 終了状態を取得する
                                        if (bindRequest.error != null)
                                        {
                                            dataBroken = true;
                                        }
                                        else
                                        {
                                            // Path relative to the bound CPK, so the ACF is read
                                            // from inside the archive.
                                            string acfPath = "Samurai.acf";
                                            // Order matters: detach the bus setting, unregister
                                            // the old ACF, register the new one through the
                                            // binder, dispose the request and binder, then attach
                                            // the bus setting again. An exception part way through
                                            // leaves the remaining objects to the cleanup below.
                                            CriAtom.DetachDspBusSetting();
                                            CriAtomEx.UnregisterAcf();
                                            CriAtomEx.RegisterAcf(binder, acfPath);
                                            bindRequest.Dispose();
                                            bindRequest = null;
                                            binder.Dispose();
                                            binder = null;
                                            CriAtom.AttachDspBusSetting("SamuraiDspBusSetting_0");
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Debug.LogException(e);
                                        dataBroken = true;
                                    }

                                    // Success leaves the retry loop, after which PermanentlySE is
                                    // loaded again.
                                    if (dataBroken == false)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        cAssetBundle.DeleteDlcContents(true, data_name);

                                        // On success these were already disposed and set to null;
                                        // on failure they may still be live, so each one is
                                        // disposed only if it is non-null.
                                        if (bindRequest != null) {
                                            bindRequest.Dispose();
                                            bindRequest = null;
                                        }

                                        if (binder != null) {
                                            binder.Dispose();
                                            binder = null;
                                        }

                                        dataBroken = false;
                                        var broken = new Samurai.Network.cDlcErrorHandler(cDlcErrorHandler.eDialogMode.DataBroken);
                                        yield return cGameManager.StartCoroutine(broken.ErrorDialog());
                                        if (broken.isRetrySelected == false)
                                        {
                                            cGameManager.Abort();
                                            yield break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Reloads the sheet released at the start, now under the newly registered ACF.
                LoadCueSheetBackground("PermanentlySE");
            }
        }

        /// <summary>
        /// サウンドフォルダのパス
        /// </summary>
        private string streamingAssetsPath { get { return Application.platform != RuntimePlatform.Android ? (CriWare.streamingAssetsPath + "/") : string.Empty; } }
        /// <summary>
        /// Same value as streamingAssetsPath: empty on Android, otherwise the CriWare streaming
        /// assets path with a trailing slash.
        /// </summary>
        private string streamingAssetsPathFromStreamingAssets { get { return Application.platform != RuntimePlatform.Android ? (CriWare.streamingAssetsPath + "/") : string.Empty; } }

        /// <summary>
        /// Pro ライセンスがあるかどうか
        /// </summary>
        bool HasUnityProLicense()
        {
            // Every license guard in this class goes through this call.
            return Application.HasProLicense();
        }
        
        ///<summary>
        ///ボイスデータ拡張子を見て必要かどうかを返す
        ///</summary>
        public static bool VoiceIgnored(string name)
        {
            // The manifest is looked up under the same "ADX2/" prefix that cue sheet loading uses.
            var resMng = cResourceManager.GetInstance();
            var manifest = resMng.getDlcManifestFromCpkPath("ADX2/" + name);
            var ignored = resMng.voiceEnabled == false;
            // && binds tighter than ||, so the test is voice disabled AND ((manifest exists with
            // Voice category) OR name contains "VO_"). With voice disabled, "VO_Title" is ignored
            // even without a manifest; with voice enabled, nothing is ignored.
            return ignored && ( manifest != null && manifest.ignoreCategory == eIgnoreCategories.Voice || name.IndexOf("VO_") != -1);
        }

        /// <summary>
        /// CueSheetの読み込みプロセス
        /// </summary>
        /// <param name="name">CueSheetの識別名</param>
		/// <param name="DLCDownloadMode">DLCコンテンツのダウンロードだけを行うフラグ。falseの場合は通常のACBロードを行います。</param>
        IEnumerator LoadCueSheetPrivateProcess(string name, bool DLCDownloadMode = false)
        {
            // Every exit below must undo this increment.
            m_QueSheetIsLoadingCounter++;

            // 管理クラスにつめる
            cSoundCueSheet myCueSheet = new cSoundCueSheet();
			// The new sheet starts with one reference and is added to m_CueSheets before the first
			// yield. A LoadCueSheet for the same name issued meanwhile therefore finds it and only
			// adds a reference instead of loading it a second time.
			myCueSheet.AddReference();
            myCueSheet.DetermineName = name;
            m_CueSheets.Add(myCueSheet);

            // ファイルパスと識別名
            string acbPath = name + ".acb";
            // Bare file names at this point. Below they become full streaming-asset paths, stay
            // relative to a bound CPK, or are emptied when absent from the CPK.
            string awbPath = name + ".awb";

            CriFsBinder binder = null;

            string data_name = "ADX2/" + name;
            // Local constant true, so a manifest entry always leads to the CPK binding path below.
            bool downloadUsed = true;
            cResourceManager rmng = cResourceManager.GetInstance();
            CriAtomCueSheet cuesheet = null;
            // A manifest entry for "ADX2/" + name decides between the downloaded CPK and plain
            // files under the streaming assets folder.
            cDlcManifest crc = rmng.getDlcManifestFromCpkPath(data_name);
            // DLCコンテンツに情報があるものは、ダウンロードしたものを優先して展開する
            if (crc != null && rmng.editorMode == false)
            {
                if (downloadUsed)
                {
                    string url = string.Empty;
                    // In download-only mode, a file that is already cached needs nothing further,
                    // so the entry is taken out of m_CueSheets again.
                    if( DLCDownloadMode == true && rmng.IsExistsCPKFromPathCache(data_name) == true )
                    {
                        m_CueSheets.Remove(myCueSheet);
                        m_QueSheetIsLoadingCounter--;
                        yield break;
                    }
					// A cached CPK is used in place: the manifest's cache type picks the Documents
					// or cache directory, and the manifest file name is appended. Otherwise
					// LoadCPK is polled until it finishes and its url provides the path.
					if (rmng.IsExistsCPKFromPathCache(data_name))
					{
						if (crc.cache == eCacheType.Documents)
						{
							url = cAssetBundle.GetDocumentsPath() + crc.fileName;
						}
						else
						{
							url = cAssetBundle.GetCachePath() + crc.fileName;
						}
					}
					else
					{
						var ab = rmng.LoadCPK(data_name);
						while (ab.IsLoading)
						{
							yield return null;
						}

						url = ab.url.Replace("file://", string.Empty);

						// The handle is unloaded right after the path is taken; binding works from
						// the path only.
						ab.Unload(false);
					}

                    // Download-only mode stops once the file is fetched. The sheet is never bound
                    // or added to CriAtom, so it is taken out of m_CueSheets again.
                    if( DLCDownloadMode == true )
                    {
                        m_CueSheets.Remove(myCueSheet);
                        m_QueSheetIsLoadingCounter--;
                        yield break;
                    }


                    CriFsBindRequest bindRequest = null;

                    // This binder is not disposed here. It is stored in myCueSheet.binder because
                    // the cue sheet is added through it.
                    binder = new CriFsBinder();
                    bindRequest = CriFsUtility.BindCpk(binder, url);
                    // Polled once per frame so the main thread is not blocked while the CPK binds.
                    while (!bindRequest.isDone)
                    {
                        yield return null;
                    }

                    // 終了状態を取得する
                    if (bindRequest.error != null)
                    {
                        // The loading counter is decremented on this exit so IsLoadingCueSheat can
                        // return to false.
                        Debug.LogError("sound cue sheet load error! : " + bindRequest.error);
                        m_QueSheetIsLoadingCounter--;
                        yield break;
                    }

                    long acbFileSize = 0;
                    long awbFileSize = 0;
                    // File sizes are queried on a cThread. A negative size is treated as "not in
                    // this CPK" and the path becomes empty, so an archive holding only name.acb
                    // passes an empty awb path to AddCueSheet. The lambda writes the captured path
                    // variables, which are read only after the thread reports Done.
                    cThread thread = cThread.Start(() =>
                    {
                        acbFileSize = binder.GetFileSize(acbPath);
                        awbFileSize = binder.GetFileSize(awbPath);

                        if (acbFileSize < 0)
                        {
                            acbPath = string.Empty;
                        }

                        if (awbFileSize < 0)
                        {
                            awbPath = string.Empty;
                        }

                        myCueSheet.setMemChecker((uint)acbFileSize, data_name);
                    });
                    // Waiting for Done ensures the sizes and the possibly emptied paths are final
                    // before they are logged and used.
                    while (!thread.Done)
                    {
                        yield return null;
                    }

                    Debug.Log(Samurai.eTTY.Sound, "acb file size = " + acbFileSize);
                    Debug.Log(Samurai.eTTY.Sound, "awb file size = " + awbFileSize);

                    // Passing the binder makes AddCueSheet resolve the acb and awb paths inside
                    // the bound CPK.
                    cuesheet = CriAtom.AddCueSheet(name, acbPath, awbPath, binder);
                }
                else {
                    acbPath = streamingAssetsPath + "ADX2/" + name  + "/" + acbPath;
                    awbPath = streamingAssetsPath + "ADX2/" + name  + "/" + awbPath;
                    cuesheet = CriAtom.AddCueSheet(name, acbPath, awbPath, null);
                    yield return null;
                }
            }
            // なければシンプルに読み込んで登録処理
            else 
            {
                // Plain file layout is ADX2/<name>/<name>.acb and .awb under the streaming assets
                // prefix. On Android, where the prefix is empty, "PermanentlySE" resolves to
                // "ADX2/PermanentlySE/PermanentlySE.acb".
                acbPath = streamingAssetsPath + "ADX2/" + name + "/" + acbPath;
                awbPath = streamingAssetsPath + "ADX2/" + name + "/" + awbPath;

                cuesheet = CriAtom.AddCueSheet(name, acbPath, awbPath, null);
                yield return null;
            }

            // Null for sheets loaded from plain files; the CPK binder otherwise.
            myCueSheet.binder = binder;

            // No yield separates this decrement from the preload increment, so IsLoadingCueSheat
            // never sees both counters at zero between the two phases.
            m_QueSheetIsLoadingCounter--;

            ++m_CueSheetPreloadCounter;
            // iOSの場合はアセットバンドルからロードしていると
            // ジャンプしてくる場合があるので、別スレッドで
            {
                // The cue-name preload runs on a cThread, and the coroutine yields each frame
                // until the thread reports Done.
                cThread thread = cThread.Start(() =>
                {
                    myCueSheet.preloadCueNameList(name, cuesheet);
                });
                while (!thread.Done)
                {
                    yield return null;
                }
            }
            // When this reaches zero and no other load is running, LoadCueSheetProcess stops
            // waiting.
            m_CueSheetPreloadCounter--;
        }

        /// <summary>
        /// CueSheetの読み込み
        /// </summary>
		/// <param name="name">CueSheetの識別名</param>
        /// <param name="DLCDownloadMode">DLCコンテンツのダウンロードだけを行うフラグ。falseの場合は通常のACBロードを行います。</param>
        public IEnumerator LoadCueSheet(string name, bool DLCDownloadMode = false)
        {
            // Without a license the coroutine ends at once and nothing is recorded.
            if (this.HasUnityProLicense() == false)
            {
                yield break;
            }

            // 音声ファイルで不要なものを除く
            if (VoiceIgnored(name)) { yield break; }

			// Sheets are matched by DetermineName, the name given to the load.
			var cueSheet = m_CueSheets.Find((cSoundCueSheet s) => s.DetermineName == name);

			// あったら参照カウンタ+1のみ
			if (cueSheet != null)
			{
				// A sheet already in the list only gains a reference. The coroutine ends at once
				// even if that sheet is still loading; LoadCueSheetProcess is the way to wait for
				// it.
				cueSheet.AddReference();
                yield break;
			}

            // The private process runs on the resource loader's coroutine host, and this coroutine
            // finishes only when that load does.
            yield return cResourceManager.GetLoader().StartCoroutine(LoadCueSheetPrivateProcess(name, DLCDownloadMode));
        }

        /// <summary>
        /// CueSheetのバックグラウンド読み込み
        /// 一回読み込まれていれば、そのまま帰ってくる
        /// </summary>
        public void LoadCueSheetBackground(string name)
        {
            if (this.HasUnityProLicense() == false)
            {
                return;
            }

            // 音声ファイルで不要なものを除く
            if (VoiceIgnored(name)) { return; }

            var cueSheet = m_CueSheets.Find((cSoundCueSheet s) => s.DetermineName == name);

            // あったら参照カウンタ+1のみ
            if (cueSheet != null)
            {
                cueSheet.AddReference();
                return;
            }

            // Fire and forget: nothing waits here. Completion is observed through
            // IsLoadingCueSheat or LoadCueSheetProcess.
            cResourceManager.GetLoader().StartCoroutine(LoadCueSheetPrivateProcess(name));
        }

        /// <summary>
        /// CueSheetファイルのリソース破棄
        /// </summary>
        public void ReleaseCueSheet(string name)
        {
            if (this.HasUnityProLicense() == false)
            {
                return;
            }

            var cueSheet = m_CueSheets.Find((cSoundCueSheet s) => s.DetermineName == name);

            if (cueSheet != null)
            {
                // Release is deferred. Only the release counter rises here, and
                // ClearCueSheetNowait later performs one immediate release per count. An unknown
                // name is ignored.
                cueSheet.AddReleaseCounter();
            }
        }

        /// <summary>
        /// CueSheetファイルのリソース破棄
        /// のリファレンスチェックをスルーする
        /// </summary>
        public void ReleaseCueSheetImmediate(string name)
        {
            if (this.HasUnityProLicense() == false)
            {
                return;
            }


            cSoundCueSheet deleteSheet = null;
            var cueSheet = m_CueSheets.Find((cSoundCueSheet s) => s.DetermineName == name);
            if (cueSheet != null)
            {
				// Release returns the remaining reference count. A sheet loaded twice survives its
				// first release with 1 and is removed on the second, when the count reaches 0.
				int count = cueSheet.Release();
	            if (count <= 0)
	            {
	                deleteSheet = cueSheet;
	            }
            }
            // 参照カウンタが0になったら削除
            if (deleteSheet != null)
            {
                // Removed from the manager's list and from CriAtom, then disposed, so later
                // lookups by this name fail in both places.
                this.m_CueSheets.Remove(deleteSheet);
                CriAtom.RemoveCueSheet(name);
                deleteSheet.Dispose();
                deleteSheet = null;

                // Matching names are queued for file deletion only once each; the files are
                // handled at the end of ClearCueSheetNowait.
                if (IsReleaseAndRemove(name) == true)
                {
                    if (m_AfterDeleteFileList.FindIndex(x => x == name) < 0)
                    {
                        m_AfterDeleteFileList.Add(name);
                    }
                }
            }
        }
        /// <summary>
        /// DLC運動が存在していたらリリースして、ファイルを削除する
        /// </summary>
        private bool IsReleaseAndRemove(string name)
        {
            // Matches the substring anywhere in the name, not only at the start.
            if (name.IndexOf("VO_DL_") != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CueSheetファイルのリソース全破棄
        /// のリファレンスチェックをスルーして、関連アイテムも全クリアする
        /// </summary>
        public void ClearCueSheetNowait()
        {
            // The sheets are collected first because ReleaseCueSheetImmediate removes entries from
            // m_CueSheets, which must not change while ForEach is walking it.
            List<cSoundCueSheet> keylist = new List<cSoundCueSheet>();

            if (this.HasUnityProLicense() == false)
            {
                return;
            }

            m_CueSheets.ForEach(sheet =>
            {
                if (sheet.ReleaseCounter > 0)
                {
                    keylist.Add(sheet);
                }
            });

            keylist.ForEach(sheet =>
            {
                // 参照カウンタが正ならキャンセル
                for (int cnt = sheet.ReleaseCounter, i = 0; i < cnt; i++)
                {
                    this.ReleaseCueSheetImmediate(sheet.DetermineName);
                    sheet.DecReleaseCounter();
                }
            });

		
			// Queued file deletions run only after every release is done, and the queue is then
			// emptied so each name is handled once.
			m_AfterDeleteFileList.ForEach(x =>
			{
				cAssetBundle.DeleteDlcContents(true, "ADX2/" + x);
				Debug.Log(eTTY.Sound, "DLC removed! : " + x);
			});

			m_AfterDeleteFileList.Clear();
        }

        /// <summary>
        /// CueSheetファイルのリソース全破棄
        /// のリファレンスチェックをスルーして、関連アイテムも全クリアする
        /// シーン間渡りを考慮して、シーン間渡り期間中は待たされます
        /// </summary>
        public IEnumerator ClearCueSheet()
        {
            // Repeats every frame until each source in m_AtomSourceList counts as ignorable. One
            // source can be counted twice, for a None or PlayBGMNextPlay behaviour and again for
            // an ended across-scene state, which is why the exit test is <=. With three sources,
            // one None, one PlayForcibility still playing and one AutoFade, ignoreCount is 1 and
            // the loop keeps waiting until sources leave the list through DestroyActiveSound.
            for (; ; )
            {
                int ignoreCount = 0;
                foreach (cMbCriAtomSource source in m_AtomSourceList)
                {
                    if (source.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.None || 
                        source.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.PlayBGMNextPlay)
                    {
                        ignoreCount++;                        
                    }

                    if (source.isAcrossScene == true && source.isAcrossSceneEnd == true)
                    {
                        ignoreCount++;
                    }
                    

                    // PlayForcibility sources are not counted; instead their loop is stopped on
                    // every pass so they can finish on their own.
                    if (source.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.PlayForcibility) {
                        source.StopLoop();
                    }
                }
                if (m_AtomSourceList.Count <= ignoreCount)
                {
                    break;
                }
                yield return null;
            }

            // The cue-to-sheet cache is cleared after the release, since its entries may name
            // sheets that no longer exist.
            ClearCueSheetNowait();
            m_NamePoolReverce.Clear();
            yield return null;
        }

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="queName">キュー名</param>
        cMbCriAtomSource Play(string queName, bool loop, string selecter, string selecterLabel, float volume = 1.0f)
        {
            // Resolves which sheet holds the cue, then delegates to the overload that takes a
            // sheet name.
            if (this.HasUnityProLicense() == false)
            {
                return null;
            }

            if (m_criAtom == null)
            {
                return null;
            }

            // キュー名からキューシート名を取得
            string queSheetName = string.Empty;
            // A cached mapping is used only while CriAtom still lists that sheet; a stale entry is
            // dropped and the sheet is searched for again.
            if (m_NamePoolReverce.ContainsKey(queName))
            {
                if(HasCueSheet(m_NamePoolReverce[queName]) == true)
                {
                    queSheetName = m_NamePoolReverce[queName];
                }
                else
                {
                    m_NamePoolReverce.Remove(queName);
                }
            }
            if (string.IsNullOrEmpty(queSheetName))
            {
                // Searches each loaded sheet's ACB cue list. When several sheets contain the same
                // cue name, the first sheet in m_criAtom.cueSheets order wins and is cached.
                CriAtomCueSheet cueSheet = Array.Find(m_criAtom.cueSheets, cs => {
                    CriAtomExAcb cueAcb = cs.acb;
                    if (cueAcb != null)
                    {
                        CriAtomEx.CueInfo[] cueList = cueAcb.GetCueInfoList();
                        int cueindex = System.Array.FindIndex(cueList, x => x.name == queName);
                        return cueindex >= 0;
                    }
                    else
                    {
                        return false;
                    }
                });

                if (cueSheet != null)
                {
                    queSheetName = cueSheet.name;
                    // キュー名で逆参照用。キュー名から引けるのはキューシート名のみ。
                    m_NamePoolReverce.Add(queName, queSheetName);
                }
            }

            // キューシート名が取れたらリソースがあることだから再生
            if (!string.IsNullOrEmpty(queSheetName))
            {
                // A cue found in no loaded sheet returns null without creating any object.
                return Play(queSheetName, queName, loop, selecter, selecterLabel, volume);
            }

            return null;
        }

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="queSheetName">識別名</param>
        /// <param name="queName">キュー名</param>
        cMbCriAtomSource Play(string queSheetName, string queName, bool loop, string selecter, string selecterLabel, float volume)
        {
            if (this.HasUnityProLicense() == false)
            {
                return null;
            }
            
            // The voice filter is applied to the sheet name, so an ignored voice sheet never plays
            // even if it is loaded.
            if (VoiceIgnored(queSheetName)) {
                return null;
            }

            // PlayBGMCommonProcess finds BGMs by comparing source.name with this same "sound : " +
            // cue form, so both places must stay in step.
            GameObject newObj = new GameObject("sound : " + queName);
            newObj.transform.parent = m_CriObj.transform;

            CriAtomSourceExtra source = newObj.AddComponent<CriAtomSourceExtra>();

            // Pitch is fixed; only the volume varies between the public play methods.
            const float SOUND_PITCH = 1.0f;
            source.cueSheet = queSheetName;
            source.cueName = queName;
            source.loop = loop;
            source.volume = volume;
            source.pitch = SOUND_PITCH;

			// セレクタの指定（空の場合は指定しない）
			if (selecter != string.Empty && selecterLabel != string.Empty)
			{
				source.Player.SetSelectorLabel(selecter, selecterLabel);
			}

            // Playback starts before the cMbCriAtomSource is attached; the status check below
            // happens after that.
            source.Play(queName);

            cMbCriAtomSource script = newObj.AddComponent<cMbCriAtomSource>();
            // Looked up by name in CriAtom, so this is null when the sheet is not registered
            // there.
            CriAtomCueSheet cueSheet = Array.Find(m_criAtom.cueSheets, x => queSheetName == x.name);
            script.cueSheet = cueSheet;

            // An error status returns null, and the source is then never added to
            // m_AtomSourceList.
            if (source.status == CriAtomSource.Status.Error)
            {
                Debug.LogWarning("PlaySound : cue name is failed! : " + queSheetName + ">" + queName);
                return null;
            }
            else
            {
                Debug.Log(eTTY.Network, "Sound Play : " + queSheetName + ">" + queName);
            }

            // Kept here until DestroyActiveSound is called for it. ClearCueSheet and the stop
            // methods work from this list.
            this.m_AtomSourceList.Add(script);

            return script;
        }

        public void StopAllForSystemCall()
        {
            // Every source is marked for auto destruction, but only AutoFade or PlayBGMNextPlay
            // sources that are not across-scene get a fade stop here.
            foreach (cMbCriAtomSource source in this.m_AtomSourceList)
            {
                source.AutoDestroy = true;
                if (source.SceneChangeBehaviour != eSoundSourceSceneChangeBehaviour.AutoFade && source.SceneChangeBehaviour != eSoundSourceSceneChangeBehaviour.PlayBGMNextPlay || source.isAcrossScene == true)
                {
                    continue;
                }
                source.StopFade();
            }
        }

        public void StopAccrossSceneAllForSystemCall()
        {
            // Only across-scene sources are affected; every other source keeps playing.
            foreach (cMbCriAtomSource source in this.m_AtomSourceList)
            {
                if (source.isAcrossScene == true)
                {
                    source.acrossSceneAbort();
                }
            }
        }
        /// <summary>
        /// 全ボイスと全SEを強制停止する
        /// </summary>
        public void StopAllVoiceAndSE()
        {
            foreach (cMbCriAtomSource source in this.m_AtomSourceList)
            {
                bool exists = false;
                // BGMだったら外す
				foreach (cMbCriAtomSource bgmsource in this.m_BGMPool)
                {
					if (source == bgmsource)
                    {
						exists = true;
						break;
                    }
                }
					
                if (exists == true)
                {
                    continue;
                }

                source.AutoDestroy = true;
                source.StopFade();
            }
        }

        /// <summary>
        /// SEの再生
        /// </summary>
        /// <param name="name">識別名</param>
        public cMbCriAtomSource PlaySE(string queName, bool loop = false, string selecter = "", string selecterLabel = "")
        {
            // Uses the SE total at call time; later volume changes do not reach sounds already
            // playing.
            return Play(queName, loop, selecter, selecterLabel, m_TotalSEVolume);
        }

        /// <summary>
        /// SEの再生
        /// </summary>
        /// <param name="name">識別名</param>
        /// <param name="queName">キュー名</param>
        public cMbCriAtomSource PlaySE(string queSheetName, string queName, bool loop = false, string selecter = "", string selecterLabel = "")
        {
            return Play(queSheetName, queName, loop, selecter, selecterLabel, m_TotalSEVolume);
        }

        /// <summary>
        /// SEの再生
        /// </summary>
        /// <param name="name">SE番号</param>
        public cMbCriAtomSource PlaySE(int SEID, bool loop = false)
        {
            // 0 returns null silently. 1 to 99 map to "se001" to "se099". Anything else, such as
            // 100 or -1, logs a warning and returns null.
            if( SEID == 0 ) return null;

            if (1 <= SEID && SEID <= 99)
            {
                return this.PlaySE(GetSeName(SEID), loop, string.Empty, string.Empty);
            }

            Debug.LogWarning("SE ID is failed! : " + SEID.ToString());

            return null;
        }

        /// <summary>
        /// SEの再生 enum版
        /// </summary>
        /// <param name="name">SE番号</param>
        public cMbCriAtomSource PlaySE(ePermanentlySE SEID, bool loop = false)
        {
            // Invalid returns null; every other value goes through the numeric range check above.
            if( SEID == ePermanentlySE.Invalid ) return null;

            return this.PlaySE((int)SEID, loop);
        }

        /// <summary>
        /// Voiceの再生
        /// </summary>
        /// <param name="name">識別名</param>
        public cMbCriAtomSource PlayVoice(string queName, bool loop = false, string selecter = "", string selecterLabel = "")
        {
            // Voices start at m_VoiceVolume alone; m_SubVoiceVolume is not multiplied in.
            var player = Play(queName, loop, selecter, selecterLabel, m_VoiceVolume);
            if ((player != null))
            {
                // PlayForcibility keeps ClearCueSheet from waiting on this voice (it stops the
                // loop instead), and acrossScene(0) is applied right after.
                player.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.PlayForcibility;
                player.acrossScene(0);
            }
            return player;
        }

        /// <summary>
        /// Voiceの再生
        /// </summary>
        /// <param name="name">識別名</param>
        /// <param name="queName">キュー名</param>
        public cMbCriAtomSource PlayVoice(string queSheetName, string queName, bool loop = false, string selecter = "", string selecterLabel = "")
        {
            var player = Play(queSheetName, queName, loop, selecter, selecterLabel, m_VoiceVolume);
            if ((player != null))
            {
                player.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.PlayForcibility;
                player.acrossScene(0);
            }
            return player;
        }

        /// <summary>
        /// Same as PlayVoice with a sheet name, except acrossScene is not called.
        /// </summary>
        public cMbCriAtomSource PlayVoiceForDemo(string queSheetName, string queName, bool loop = false, string selecter = "", string selecterLabel = "")
        {
            var player = Play(queSheetName, queName, loop, selecter, selecterLabel, m_VoiceVolume);
            if ((player != null))
            {
                player.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.PlayForcibility;
            }
            return player;
        }


        /// <summary>
        /// ジングルの再生前処理
        /// ジングル再生中は通常BGMを止めるかを設定する
        /// </summary>
        /// <param name="BGMStop">falseなら通常BGMをミュートにする</param>
        bool PlayJingleCommonProcess(bool BGMAutoMuteOff)
        {
            // The active BGM is muted whatever the argument is. The flag only decides whether
            // DestroyActiveSound unmutes the BGM when the jingle ends.
            m_BGMAutoMuteOff = BGMAutoMuteOff;

            if (m_ActiveBGM != null)
            {
                m_ActiveBGM.Mute();
            }

            return true;
        }
        /// <summary>
        /// Null after the jingle's source has been passed to DestroyActiveSound.
        /// </summary>
        public cMbCriAtomSource ActiveJingle {get{return m_ActiveJingle;}}

        /// <summary>
        /// ジングルの再生
        /// </summary>
        /// <param name="name">識別名</param>
        /// <param name="BGMAutoMuteOff">通常BGMをオフにするかどうか</param>
        [Obsolete("unused!")]
        public void PlayJingle(string queName, bool BGMAutoMuteOff, string selecter = "", string selecterLabel = "")
        {
            PlayJingleCommonProcess(BGMAutoMuteOff);

            // Jingles never loop and start at the BGM total volume.
            m_ActiveJingle = this.Play(queName, false, selecter, selecterLabel, m_TotalBGMVolume);
        }

        /// <summary>
        /// ジングルの再生
        /// </summary>
        /// <param name="name">識別名</param>
        /// <param name="queName">キュー名</param>
        /// <param name="BGMAutoMuteOff">通常BGMをオフにするかどうか</param>
        [Obsolete("unused!")]
        public void PlayJingle(string queSheetName, string queName, bool BGMAutoMuteOff, string selecter = "", string selecterLabel = "")
        {
            PlayJingleCommonProcess(BGMAutoMuteOff);

            m_ActiveJingle = this.Play(queSheetName, queName, false, selecter, selecterLabel, m_TotalBGMVolume);
        }

        /// <summary>
        /// ジングルクリアー
        /// </summary>
        [Obsolete("unused!")]
        public void StopJingle()
        {
            if (m_ActiveJingle != null)
            {
                m_ActiveJingle.StopFade();
            }
        }

        /// <summary>
        /// ジングルを再生中かどうか
        /// </summary>
        [Obsolete("unused!")]
        public bool IsPlayJingle
        {
            get
            {
                // Only the Playing status counts; a jingle that is loading or preparing reports
                // false.
                if (m_ActiveJingle != null && m_ActiveJingle.source.status == CriAtomSource.Status.Playing)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// BGMの再生前処理
        /// 同じBGMだったら再生処理しない (同じ名前でなパターンは処理を行うのだ)
        /// </summary>
        /// <param name="queName">キュー名</param>
        bool PlayBGMCommonProcess(string queName, bool isAutoFadeIgnored)
        {
            // Returns true when no new playback is needed: a reserved stopped BGM with the same
            // cue is revived, the active BGM already has that cue, or a pooled BGM with that cue
            // is switched to and unmuted. With no active BGM it returns false at once, even if the
            // pool holds a match.
            if (m_ActiveBGM != null)
            {
                if (isPlayLastStopBGM() == true && m_lastStopBGM.source.name == "sound : " + queName)
                {
                    m_lastStopBGM.cancelAcrossSceneBgm();

                    m_ActiveBGM = m_lastStopBGM;

                    if (isAutoFadeIgnored == true)
                    {
                        m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;
                    }
                    m_lastStopBGM = null;

                    return true;
                }

                if (m_ActiveBGM.source.name == "sound : " + queName)
                {
                    return true;
                }

                // Before the pool search, a reserved stopped BGM with a different cue is faded out
                // and forgotten.
                this.StopLastStopBGM();

                foreach (cMbCriAtomSource source in this.m_BGMPool)
                {
                    if (source.source.name == "sound : " + queName)
                    {
                        m_beforeActiveBGM = m_ActiveBGM;
                        // Switching to a pooled BGM does not stop the previous one; it becomes
                        // m_beforeActiveBGM.
                        m_ActiveBGM = source;
                        m_ActiveBGM.MuteOff();
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Read this after PlayBGM returns null, because a reused or revived BGM is reported only
        /// here.
        /// </summary>
        public cMbCriAtomSource ActiveBGM {get{return m_ActiveBGM;}}

        /// <summary>
        /// BGMの再生
        /// </summary>
        /// <param name="name">識別名</param>
        public cMbCriAtomSource PlayBGM(string queName, bool isAutoFadeIgnored = false, string selecter = "", string selecterLabel = "")
        {
            if (this.HasUnityProLicense() == false)
            {
                return null;
            }

            // A BGM handled by the common process returns null even though it is playing.
            if (this.PlayBGMCommonProcess(queName, isAutoFadeIgnored) == true)
            {
                return null;
            }

            // The previous BGM is kept so DestroyActiveSound can fall back to it.
            m_beforeActiveBGM = m_ActiveBGM;
            m_ActiveBGM = this.Play(queName, true, selecter, selecterLabel, m_TotalBGMVolume);

            if (m_ActiveBGM != null)
            {
                // StopRevert is called only in this overload; the overload taking a sheet name
                // skips it.
                m_ActiveBGM.StopRevert();

                if (isAutoFadeIgnored == true)
                {
                    m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;
                }

                // Pooled so a later PlayBGM for the same cue switches to this source instead of
                // starting another.
                m_BGMPool.Add(m_ActiveBGM);
            }

            return m_ActiveBGM;
        }

        /// <summary>
        /// BGMの再生
        /// </summary>
        /// <param name="name">識別名</param>
        /// <param name="queName">キュー名</param>
        public void PlayBGM(string queSheetName, string queName, bool isAutoFadeIgnored = false, string selecter = "", string selecterLabel = "")
        {
            if (this.HasUnityProLicense() == false)
            {
                return;
            }

            if (this.PlayBGMCommonProcess(queName, isAutoFadeIgnored) == true)
            {
                return;
            }

            // Same flow as the overload above, but it returns nothing and does not call
            // StopRevert.
            m_beforeActiveBGM = m_ActiveBGM;
            m_ActiveBGM = this.Play(queSheetName, queName, true, selecter, selecterLabel, m_TotalBGMVolume);

            if (m_ActiveBGM != null)
            {
                if (isAutoFadeIgnored == true)
                {
                    m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;
                }

                m_BGMPool.Add(m_ActiveBGM);
            }
        }

        /// <summary>
        /// BGMのクリアー
        /// </summary>
        public void StopBGM()
        {
            if (m_ActiveBGM != null)
            {
                // AutoFade makes isPlayLastStopBGM false, so this BGM is remembered but cannot be
                // revived by the next PlayBGM.
                m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.AutoFade;
                m_ActiveBGM.StopFade();
                m_lastStopBGM = m_ActiveBGM;
            }
        }

        public void StopBGMReserved()
        {
            if (m_ActiveBGM != null)
            {
                // PlayBGMNextPlay lets the next PlayBGM with the same cue revive this source, and
                // ClearCueSheet counts it as ignorable.
                m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.PlayBGMNextPlay;
                m_ActiveBGM.acrossSceneBgm();
                m_lastStopBGM = m_ActiveBGM;
            }
        }

        public void SetStopBGMReservedScene(params string[] scenenames)
        {
            // The array is stored as given, and null is allowed.
            m_bgmReservedScenes = scenenames;
        }

        public bool isBgmReservedIgnoreScene(string sceneName)
        {
            // Without stored names every scene is reported as ignored.
            if (m_bgmReservedScenes == null)
            {
                return true;
            }
            // True when FindIndex finds no stored name equal to sceneName.
            return m_bgmReservedScenes.FindIndex(x => x == sceneName) < 0;
        }

        /// <summary>
        /// 前回のBGM発火終了を強制停止
        /// ループ停止＋フェード終了をされる
        /// </summary>
        public void StopLastStopBGM()
        {
            // Acts only on a reserved (PlayBGMNextPlay) BGM. An AutoFade-stopped one is left alone
            // and stays in m_lastStopBGM.
            if (isPlayLastStopBGM() == true)
            {
                m_lastStopBGM.AutoDestroy = true;
                m_lastStopBGM.StopFade();
                m_lastStopBGM = null;
            }
    
        }

        /// <summary>
        /// 前回のBGM発火停止状態かどうか
        /// </summary>
        private bool isPlayLastStopBGM()
        {
            // A last-stopped BGM can be revived only in this state.
            return m_lastStopBGM != null && m_lastStopBGM.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.PlayBGMNextPlay;
        }

        /// <summary>
        /// 全てのBGM一旦停止
        /// ループ停止＋フェード終了をされる
        /// </summary>
        public void StopBGMAll()
        {
            // Must come first, since m_lastStopBGM is overwritten just below and a reserved BGM
            // would otherwise lose its last reference without being stopped.
            StopLastStopBGM();
            if (m_ActiveBGM != null)
            {
                m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.AutoFade;
                m_ActiveBGM.StopFade();
                m_lastStopBGM = m_ActiveBGM;
            }
            if (m_beforeActiveBGM != null)
            {
                // The previous BGM is cut without a fade, and its behaviour is set to None first.
                m_beforeActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;
                m_beforeActiveBGM.StopImmediate();
                m_beforeActiveBGM = null;
            }
        }

        /// <summary>
        /// 直近でBGMを再生した
        /// 他にも直近でBGM再生は可能性がある（それが最後かどうか・・・）
        /// </summary>
        public bool IsPlayLastBGM
        {
            get
            {
                // Reading this getter has a side effect: when the last-stopped BGM is not the
                // active one, m_lastStopBGM is cleared.
                if (m_ActiveBGM != m_lastStopBGM)
                {
                    m_lastStopBGM = null;
                    return false;
                }
                else
                {
                    return IsPlayBGM;
                }
            }
        }
        /// <summary>
        /// BGMを再生中かどうか
        /// </summary>
        public bool IsPlayBGM
        {
            get
            {
                // False when there is no active BGM or it is not playing.
                if (m_ActiveBGM != null && m_ActiveBGM.IsPlaying)
                {
                    return true;
                }

                return false;
            }
        }

        public void MuteOffBGM()
        {
            if (m_ActiveBGM != null)
            {
                m_ActiveBGM.MuteOff();
            }
        }

        public bool IsMuteBGM
        {
            get
            {
                // Returns the jingle flag m_BGMAutoMuteOff, not the current mute state of the BGM.
                return m_BGMAutoMuteOff;
            }
        }

        /// <summary>
        /// 指定したキューシートの中に持っているかどうか
        /// </summary>
        /// <param name="name">識別名</param>
        /// <param name="queName">キュー名</param>
        /// <returns></returns>
        public bool HasCue(string queSheetName, string queName)
        {
            if (this.HasUnityProLicense() == false)
            {
                return false;
            }

            // Checks the manager's list and the sheet's own cueNameList, whereas HasCueSheet asks
            // CriAtom.
            var cueSheet = m_CueSheets.Find(x => x.DetermineName == queSheetName);

            return (cueSheet != null && cueSheet.cueNameList.FindIndex(x => x == queName) >= 0);
        }

        /// <summary>
        /// キューシートを持っているかどうか
        /// </summary>
        public bool HasCueSheet(string queSheetName)
        {
			if (this.HasUnityProLicense() == false) { 
				return false; 
			}

            // Checks the sheets registered in CriAtom. An exception, such as one from a null
            // m_criAtom, is logged with the sheet name and false is returned.
            try
            {
                CriAtomCueSheet cueSheet = Array.Find(m_criAtom.cueSheets, x => queSheetName == x.name);
                return cueSheet != null;
            }
            catch (Exception e)
            {
                Debug.LogException( new Exception("cSoundManager.HasCueSheet() : exception : queSheetName=" + queSheetName, e));
            }

			return false;
        }

        /// <summary>
        /// 全サウンド終了した際
        /// </summary>
        public void DestroyActiveSound(cMbCriAtomSource sound)
        {
            // When the active BGM ends, the previous one takes over. If there is none, the
            // last-stopped reference is cleared as well.
            if (m_ActiveBGM == sound)
            {
                m_ActiveBGM = m_beforeActiveBGM;
                m_beforeActiveBGM = null;
                if (m_ActiveBGM == null)
                {
                    m_lastStopBGM = null;
                }
            }

            cMbCriAtomSource source = null;
            // The pool entry is found by reference first and removed afterwards.
            foreach (cMbCriAtomSource bgm in m_BGMPool)
            {
                if (bgm == sound)
                {
                    source = sound;
                    break;
                }
            }
            if (source != null)
            {
                m_BGMPool.Remove(source);
            }

            if (m_ActiveJingle == sound)
            {
                m_ActiveJingle = null;

                // The BGM is unmuted only when the jingle asked for it and a BGM is still active,
                // and the flag is reset.
                if (m_BGMAutoMuteOff == true && m_ActiveBGM != null)
                {
                    m_BGMAutoMuteOff = false;
                    m_ActiveBGM.MuteOff();
                }
            }

            // Removing the source here is what lets ClearCueSheet's wait loop finish.
            m_AtomSourceList.Remove(sound);
        }

        /// <summary>
        /// サウンドの固定更新
        /// </summary>
        public void FixedUpdate()
        {
        }

        /// <summary>
        /// サウンドの更新ロジック
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// プロセス内でのシングルトンアクセス用
        /// </summary>
        /// <returns></returns>
        public static cSoundManager GetInstance()
        {
            // Null before the constructor runs and after DeleteInstance.
            return g_instance;
        }

        /// <summary>
        /// キューシート読み込み中？
        /// </summary>
        public bool IsLoadingCueSheat
        {
            get
            {
                // Reports loading while either counter is above zero, so a load that is still
                // binding or preloading keeps LoadCueSheetProcess waiting.
                return m_QueSheetIsLoadingCounter > 0 || m_CueSheetPreloadCounter > 0;
            }
        }

        /// <summary>
        /// CueSheet読み込み終了まで待つ。
        /// </summary>
        /// <returns></returns>
        public IEnumerator LoadCueSheetProcess()
        {
            // Yields one frame at a time until both load counters are zero.
            while (this.IsLoadingCueSheat)
            {
                yield return null;
            }
        }

        /// <summary>
        /// BGM音量
        /// </summary>
        public float BGMVolume
        {
            get
            {
                return m_BGMVolume;
            }
            set
            {
                // Clamps to 0..1, so 1.3 becomes 1 and -0.2 becomes 0. The total is BGM times sub,
                // for example 0.8 * 0.5 = 0.4, and is pushed to the active BGM and jingle at once;
                // other pooled BGMs keep their earlier volume.
                if (value < 0.0f)
                {
                    value = 0.0f;
                }
                else if (value > 1.0f)
                {
                    value = 1.0f;
                }

                m_BGMVolume = value;
                m_TotalBGMVolume = m_BGMVolume * m_SubBGMVolume;
                if (m_ActiveBGM != null)
                {
                    m_ActiveBGM.Volume = m_TotalBGMVolume;
                }
                if (m_ActiveJingle != null) {
                    m_ActiveJingle.Volume = m_TotalBGMVolume;
                }
            }
        }

        /// <summary>
        /// SE音量
        /// </summary>
        public float SEVolume
        {
            get
            {
                return m_SEVolume;
            }
            set
            {
                if (value < 0.0f)
                {
                    value = 0.0f;
                }
                else if (value > 1.0f)
                {
                    value = 1.0f;
                }

                m_SEVolume = value;
                // Only the stored SE total changes; SEs already playing keep their start volume.
                m_TotalSEVolume = m_SEVolume * m_SubSEVolume;
            }
        }

        /// <summary>
        /// Voice音量
        /// </summary>
        public float VoiceVolume
        {
            get
            {
                return m_VoiceVolume;
            }
            set
            {
                if (value < 0.0f)
                {
                    value = 0.0f;
                }
                else if (value > 1.0f)
                {
                    value = 1.0f;
                }

                // Clamped and stored only. No total is recomputed, since voices use this value
                // directly.
                m_VoiceVolume = value;
            }
        }

        /// <summary>
        /// BGM音量（補正値）
        /// </summary>
        public float SubBGMVolume
        {
            get
            {
                return m_SubBGMVolume;
            }
            set
            {
                if (value < 0.0f)
                {
                    value = 0.0f;
                }
                else if (value > 1.0f)
                {
                    value = 1.0f;
                }

                m_SubBGMVolume = value;
                // Same recomputation and push as BGMVolume, with this value as the factor.
                m_TotalBGMVolume = m_BGMVolume * m_SubBGMVolume;
                if (m_ActiveBGM != null)
                {
                    m_ActiveBGM.Volume = m_TotalBGMVolume;
                }
                if (m_ActiveJingle != null) {
                    m_ActiveJingle.Volume = m_TotalBGMVolume;
                }
            }
        }

        /// <summary>
        /// SE音量（補正値）
        /// </summary>
        public float SubSEVolume
        {
            get
            {
                return m_SubSEVolume;
            }
            set
            {
                if (value < 0.0f)
                {
                    value = 0.0f;
                }
                else if (value > 1.0f)
                {
                    value = 1.0f;
                }

                m_SubSEVolume = value;
                // Sounds already playing keep their volume; the new total applies to the next
                // PlaySE.
                m_TotalSEVolume = m_SEVolume * m_SubSEVolume;
            }
        }

        /// <summary>
        /// Voice音量（補正値）
        /// </summary>
        public float SubVoiceVolume
        {
            get
            {
                return m_SubVoiceVolume;
            }
            set
            {
                if (value < 0.0f)
                {
                    value = 0.0f;
                }
                else if (value > 1.0f)
                {
                    value = 1.0f;
                }

                // Clamped and stored; voice playback uses m_VoiceVolume alone.
                m_SubVoiceVolume = value;
            }
        }

        /// <summary>
        /// VolumeSettingを使用しない際、各数値をリセットする
        /// </summary>
        public void ResetSubVolume()
        {
            // Goes through the setters, so the BGM and SE totals are recomputed and the active BGM
            // and jingle pick up the new BGM total.
            var defaultValue = 1.0f;
            this.SubVoiceVolume = defaultValue;
            this.SubSEVolume = defaultValue;
            this.SubBGMVolume = defaultValue;
        }
    }
}

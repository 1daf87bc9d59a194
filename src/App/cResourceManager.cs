/*
 * Central registry for asset bundles, web content, shared-object resources, UI atlases and async
 * loaders, plus helpers that instantiate prefabs, particles, fields and actors. The constructor
 * registers a static singleton and creates a persistent GameObject carrying the
 * cMbAssetBundleLoader, which hosts every loading coroutine. Initialize must then be run as a
 * coroutine: outside editor mode it downloads the bundle manifest and the DLC manifest tables
 * first, then in every mode it loads localization and an ADX2 CPK before setting IsInitialize.
 * Load requests go through LoadProcess or the async loaders, which reuse a registered entry by
 * name and add a reference before creating anything new. Each list change fires WantRepaint, and
 * DeleteInstance tears it all down.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Samurai.Network;
using Samurai.SDebug;
using Samurai.ThreeD;
using Samurai.App;
using Samurai.App.Battle;

namespace Samurai.App
{
	/// <summary>
	/// リソースマネージャー
	/// </summary>
    public class cResourceManager
    {
        /// <summary>
        /// Number of buckets in m_DlcManifestListHex, one for each value 0 to 15 that decToHexChar
        /// returns; also the loop bound when Initialize creates the buckets and Destroy clears
        /// them.
        /// </summary>
        private const Int32 DlcManifestListHex = 16; // Hexchar

		//-------------------------
		/** 大本のローダー */
		private cMbAssetBundleLoader				m_AssetBundleLoader;
		/** エディタ上での動作 */
		private bool								m_editorMode 				= false;

        /// <summary>
        /// Stored and exposed through cacheSettingUsed only; no method in this class reads it.
        /// </summary>
        private bool m_cacheSettingUsed = false;

		/** エディタ上で使うをMB */
		private aMb									m_mbForEditor				= null;

		//-------------------------
		/** AssetBundle一覧 */
        public List<cAssetBundle> AssetBundleList
        {
            get
            {
                return m_AssetBundleList;
            }
        }
		/// <summary>
		/// Registry of live cAssetBundle wrappers. LoadProcess, IsExists and IsExistsFromPathCache
		/// search it by DetermineName so a bundle already present gains a reference instead of
		/// being loaded twice.
		/// </summary>
		private List<cAssetBundle>					m_AssetBundleList			= new List<cAssetBundle>();

        /** AssetBundleBinder一覧 */
        public List<cAssetBundleBinder> AssetBundleBinderList
        {
            get
            {
                return m_AssetBundleBinderList;
            }
        }
        /// <summary>
        /// Binders are checked before m_AssetBundleList in LoadProcess, keyed on the directory part
        /// of a path, and reused by LoadBinder when the directory matches.
        /// </summary>
        private List<cAssetBundleBinder> m_AssetBundleBinderList = new List<cAssetBundleBinder>();

        /** WebContent一覧 */
        public List<aWebContent> WebContentList
        {
            get
            {
                return m_WebContentList;
            }
        }
        /// <summary>
        /// Shared by LoadWebImage and LoadWebText, which look entries up by file name only, so the
        /// same name under two URLs resolves to one entry.
        /// </summary>
        private List<aWebContent> m_WebContentList = new List<aWebContent>();

        /** WWW一覧 */
        public List<cWWW> WWWList
        {
            get
            {
                return m_wwwList;
            }
        }
        /// <summary>
        /// Destroy forces every entry here to unload before the loader GameObject is destroyed.
        /// </summary>
        private List<cWWW> m_wwwList = new List<cWWW>();

        /** DownloadHandlerScript一覧 */
        public List<aDownloadHandler> downloadHandlerList
        {
            get
            {
                return m_downloadHandlerList;
            }
        }
        /// <summary>
        /// Backing list for both downloadHandlerList and DownloadHanlderList.
        /// </summary>
        private List<aDownloadHandler> m_downloadHandlerList = new List<aDownloadHandler>();
        

		/** SoResource一覧 */
        public List<cSoResource> SoResourceList
        {
            get
            {
                return m_SoResourceList;
            }
        }
        /// <summary>
        /// Searched by FindSoResource; a hit lets LoadSoAsync wrap the existing resource instead of
        /// loading it again.
        /// </summary>
        private List<cSoResource> m_SoResourceList = new List<cSoResource>();

        /** Atlas一覧 */
        public List<cUIAtlas> UIAtlasList
        {
            get
            {
                return m_UIAtlasList;
            }
        }
        /// <summary>
        /// Searched by FindAtlas, the atlas counterpart of m_SoResourceList.
        /// </summary>
        private List<cUIAtlas> m_UIAtlasList = new List<cUIAtlas>();

        /** リローダー一覧 */
        public List<cMbResourceAsyncLoader> ResourceLoaderList
        {
            get
            {
                return m_ResourceLoaderList;
            }
        }
		/// <summary>
		/// Loaders whose load may still be running; LoadSoAsync and LoadUIAtlasAsync return a
		/// matching one with an added reference rather than start a second load.
		/// </summary>
		private List<cMbResourceAsyncLoader>		m_ResourceLoaderList		= new List<cMbResourceAsyncLoader>();

        /** AssetPool一覧 */
        public List<cAssetPool> AssetPoolList
        {
            get
            {
                return m_AssetPoolList;
            }
        }
		/// <summary>
		/// flushAssetPool and flushForceAssetPool walk this list to flush each pool.
		/// </summary>
		private List<cAssetPool>		m_AssetPoolList		= new List<cAssetPool>();

        /** AssetPoolItem一覧 */
        public List<cAssetPoolItem> AssetPoolItemList
        {
            get
            {
                return m_AssetPoolItemList;
            }
        }
		/// <summary>
		/// Registry of pool items, kept in step through AddAssetPoolItemList and
		/// RemoveAssetPoolItemList.
		/// </summary>
		private List<cAssetPoolItem>	m_AssetPoolItemList		= new List<cAssetPoolItem>();

		/** ダウンロードハンドリング処理一覧 */
        public List<aDownloadHandler> DownloadHanlderList
        {
            get
            {
                // Returns the same list instance as downloadHandlerList, so changes through either
                // name are seen by both.
                return m_downloadHandlerList;
            }
        }


        //-------------------------

        private Boolean m_voiceEnabled = true;

		//-------------------------

		/** 再描画を促す通知 */
		public event Action WantRepaint;

		/**
		 * 再描画を促す
		 * 主にエディタ用のイベント通知
		 */
		public void CallRepaint()
		{
			// An event with no subscribers is null, so invoking it without this check would throw.
			if (WantRepaint != null)
			{
				WantRepaint();
			}
        }

	    //-----------------------------------------------
	    // アプリ内ローカルに保存しているキャッシュファイルを利用するかどうか
	    public Boolean cacheSettingUsed
	    {
	        get { return m_cacheSettingUsed; }
	        set { m_cacheSettingUsed = value; }
	    }

        public Boolean voiceEnabled
        {
            // Stored and exposed only; nothing in this class reads it.
            get { return m_voiceEnabled; }
            set { m_voiceEnabled = value; }
        }

	    //-------------------------

		private bool m_Initialize = false;
	    /// <summary>
	    /// Becomes true only at the end of the Initialize coroutine and goes back to false in
	    /// Destroy.
	    /// </summary>
	    public Boolean IsInitialize
	    {
			get { return m_Initialize; }
		}

		//-------------------------
		private static cResourceManager             g_instance = null;

		/// <summary>
		/// Stays null until Initialize runs outside editor mode; while null, both DLC lookups
		/// return null at once.
		/// </summary>
		private List<cDlcManifest>					m_DlcManifestList = null;
		/// <summary>
		/// Same DLC entries as m_DlcManifestList, split by the hex value of each name's first
		/// character so a lookup scans one bucket instead of the whole list.
		/// </summary>
		private List<cDlcManifest>[]				m_DlcManifestListHex = new List<cDlcManifest>[DlcManifestListHex];
		/// <summary>
		/// Filled by DownloadManifest during Initialize; remains null in editor mode.
		/// </summary>
		private AssetBundleManifest					m_manifest = null;
        public AssetBundleManifest manifest
        {
            get
            {
                return this.m_manifest;
            }
        }
		//-------------------------

        public static cResourceManager GetInstance()
        {
            // Returns null before the first constructor call and after DeleteInstance.
            return g_instance;
        }
		/** 使用しやすい様に取得 */
		public static cMbAssetBundleLoader GetLoader()
		{
			// Dereferences g_instance directly, so it needs a live instance.
			return g_instance.m_AssetBundleLoader;
		}
		//-------------------------

		/**
		 * コンストラクタ
		 * @param	editormode:		エディタモード True = エディタモード
		 * @param	mb:				エディタモードならMBが必要
		 */
		public cResourceManager( Boolean editormode, aMb mb )
		{
			// Both fields are set before the duplicate check, so a second instance keeps them but
			// never becomes the singleton and never gets a loader.
			m_editorMode = editormode;

			m_mbForEditor = mb;

			if ( g_instance != null )
			{
				// The duplicate is logged rather than thrown, and the constructor returns normally
				// with the first instance left in place.
				Debug.LogException( new Exception( "cResourceManager が二重生成されました" ));
				return;
			}

			g_instance = this;

			// DontDestroyOnLoad keeps this object across scene loads; Destroy removes it
			// explicitly with DestroyImmediate.
			GameObject go = new GameObject( "Asset bundle loader" );
			UnityEngine.Object.DontDestroyOnLoad( go );

			// This component is handed to every new cAssetBundle, cWebImage and cWebText, and
			// loader GameObjects are parented under its object.
			m_AssetBundleLoader = go.AddComponent< cMbAssetBundleLoader >();
		}
		public Boolean editorMode
		{
			get
			{
				return m_editorMode;
			}
		}
        public Boolean editorDownloadUsedMode
        {
            get
            {
                // Always the inverse of editorMode.
                return !m_editorMode;
            }
        }
		public static void DeleteInstance()
		{
			if ( g_instance != null )
			{
				// Destroy clears state first; g_instance is then nulled so a later constructor can
				// register a new singleton.
				g_instance.Destroy();
			}

			g_instance = null;
		}
		public List<cDlcManifest> getDlcManifestList()
		{
			// Returns the live list itself, or null before Initialize and after Destroy.
			return m_DlcManifestList;
		}
		/// <summary>
		/// PrefabName mode takes the directory of the given path and converts it to a bundle file
		/// name, DirectoryName mode converts the name directly, and AssetBundleName uses it
		/// unchanged. For example, a prefab path "UI/Title/Logo" becomes the bundle name for
		/// "UI/Title", and a first character '3' selects bucket 3.
		/// </summary>
		public cDlcManifest getDlcManifest(string name, eDLCManifestGetMode mode = eDLCManifestGetMode.AssetBundleName)
		{
			if (m_DlcManifestList == null) {		// DLC、Manifestリストが生成されていない
				return null;	
			}
			// An empty name returns here, before name[0] would be read.
			if (name == string.Empty) {		// 検索名が空
				return null;	
			}
			string path;
			switch (mode) {
			case eDLCManifestGetMode.PrefabName:
				path = Path.GetDirectoryName(name);
				name = cAssetBundle.GetAssetBundleFileNameWithExecution (path);
				break;
			case eDLCManifestGetMode.DirectoryName:
				name = cAssetBundle.GetAssetBundleFileNameWithExecution (name);
				break;
			}
			// A first character outside 0-9 and a-f maps to -1, and the array index then throws;
			// the catch logs it and the method falls through to return null.
			try {
				List<cDlcManifest> tableByFirstChar = m_DlcManifestListHex[decToHexChar(name[0])];
				if(tableByFirstChar == null) return null;
				// Linear search within one bucket using exact string equality; the first match
				// wins.
				return tableByFirstChar.Find (delegate(cDlcManifest x) {
					return x.name == name;
				});
			}catch(Exception e){
				Debug.LogException (e);
			}
			return null;
		}
		/// <summary>
		/// Same bucket lookup as getDlcManifest, but the name goes through the CPK file-name
		/// conversion, and no try block wraps the lookup, so an exception there reaches the caller.
		/// </summary>
		public cDlcManifest getDlcManifestFromCpkPath(string name)
		{
			if (m_DlcManifestList == null)
			{		// DLC、Manifestリストが生成されていない
				return null;	
			}
			if (name == string.Empty) {		// 検索名が空
				return null;	
			}
			name = cAssetBundle.GetCpkFileNameWithExecution (name);

			List<cDlcManifest> tableByFirstChar = m_DlcManifestListHex[decToHexChar(name[0])];
			if(tableByFirstChar == null) return null;
			return tableByFirstChar.Find (delegate(cDlcManifest x) {
				return x.name == name;
			});
		}

        //-------------------------
		/**
		 * 終了処理
		 */
		private void Destroy()
		{
			// コルーチン停止
			g_instance.m_AssetBundleLoader.StopAllCoroutines();

            //要素を削除
            m_wwwList.ForEach(delegate(cWWW www)
            {
                // Each tracked cWWW is forced to unload before its host GameObject goes away.
                www.UnloadForcibly();
            });

			// GameObjectを削除
			GameObject.DestroyImmediate( m_AssetBundleLoader.gameObject );

            //言語をリセット
            Localization.dictionary.Clear();
            // Resetting localization lets the next Initialize load the dictionary again through
            // DownloadLocalization.
            Localization.localizationHasBeenSet = false;
            string[] languages = Localization.knownLanguages;
            Debug.Log(languages[0]);

            //DLCリストをクリア
            if (m_DlcManifestList != null)
            {
                // Nulling the list makes getDlcManifest and getDlcManifestFromCpkPath return null
                // after shutdown.
                m_DlcManifestList.Clear();
                m_DlcManifestList = null;
            }
            //DLCリストをクリア
            for (Int32 i = 0; i < DlcManifestListHex; i++)
            {
                // Buckets are nulled here and only recreated by a later non-editor Initialize.
                if (m_DlcManifestListHex[i] != null)
                {
                    m_DlcManifestListHex[i].Clear();
                    m_DlcManifestListHex[i] = null;
                }
            }

			// IsInitialize reports false until Initialize runs again.
			m_Initialize = false;

		}
		//-------------------------
		// 16進数文字からInt32に変換する
        private Int32 decToHexChar(Char c)
        {
            // 0 ～ 9
            if ('0' <= c && c <= '9') { return c - '0'; } // 0 ～ 9

            // 上に該当しない場合、確認する文字数値
            Int32 n = (Int32)c;

            // Letters A to F are matched case-insensitively: 'B' and 'b' both give 0xB (11), while
            // digits were handled above, so '7' gives 7. Any other character gives -1, which is
            // not a valid bucket index.
            switch (n)
            {
            case 'A':
            case 'a':
                return 0xA; // A ～ F
            case 'B':
            case 'b':
                return 0xB; // A ～ F
            case 'C':
            case 'c':
                return 0xC; // A ～ F
            case 'D':
            case 'd':
                return 0xD; // A ～ F
            case 'E':
            case 'e':
                return 0xE; // A ～ F
            case 'F':
            case 'f':
                return 0xF; // A ～ F
            default:
                return -1;  // 上のどれにも該当しない場合
            }
        }
		// Manifestファイルのダウンロードする
        private IEnumerator DownloadManifest()
		{
			// Trim strips leading and trailing '/' from the fixed name. The Manifest type makes
			// LoadProcess skip the registry search, so a new bundle is always created.
			cAssetBundle ab = LoadProcess("5c8c7cf0973a7f89471fdf7863f94be4/".Trim(new char[]{'/'}), eLoadType.Manifest);
			// Polled once per frame until the load completes.
			while (ab.IsLoading) {
				yield return null;
			}
			// The manifest reference is taken before ab.Unload(false) releases the wrapper.
			m_manifest = ab.manifest;
			ab.Unload (false); // メモリ解放
		}
		private IEnumerator DownloadDlcManifest(eLoadType type)
		{
			// Called once for DlcManifestCommon and once for DlcManifest with the same name; the
			// load type is what tells the two apart.
			cAssetBundle ab = LoadProcess ("03729d9a8612fade0d05838f49d32fb2", type);
			while (ab.IsLoading) {
				yield return null;
			}

			// The bytes are split into fixed records of cDlcManifest.decodeDataSize bytes. With a
			// size of 64 and 640 bytes, ten records are read at offsets 0, 64, …, 576. The length
			// is expected to be a whole multiple of the size, since Array.Copy throws on a short
			// last record.
			byte[] bytes = ab.www.bytes;
			Int32 index = 0;
			while (index < bytes.Length) {
				Int32 size = cDlcManifest.decodeDataSize;
				byte[] line = new byte[size];
				Array.Copy (bytes, index, line, 0, size);
				cDlcManifest dlcManifest = new cDlcManifest (line);
				// Records that decode to an empty name are skipped; the rest go into the flat list
				// and into the bucket for their first character.
				if(dlcManifest.name != string.Empty){
					m_DlcManifestList.Add (dlcManifest);
					// Relies on the lists being created in Initialize before this coroutine runs,
					// and on names starting with a hex digit, because -1 is not a valid index.
					m_DlcManifestListHex [decToHexChar (dlcManifest.name [0])].Add (dlcManifest);
				}
				index += size;
			}
			ab.Unload (false); // メモリ解放
		}
		// Localizationのダウンロード
		private IEnumerator DownloadLocalization()
		{
			// The text asset is merged into the Localization dictionary before the bundle is
			// unloaded.
			cAssetBundle ab = LoadTextAsset("Localization/Localization");
			while (ab.IsLoading) {
				yield return null;
			}

			Localization.AddLoadDictionary (ab.TextAsset);
			
			ab.Unload (false); // メモリ解放
			// Waits one more frame before logging completion.
			yield return null;

			Debug.Log ("Localization");
		}
		private IEnumerator DownloadADX2ACF()
		{
			// The CPK is loaded and then unloaded; nothing is read from it here.
			cAssetBundle ab = LoadCPK("ADX2/ACF");
			while (ab.IsLoading) {
				yield return null;
			}
			ab.Unload (false); // メモリ解放
		}
		/**
		 * 初期化処理
		 */
		public IEnumerator Initialize()
		{
			// The DLC list and all 16 buckets must exist before DownloadDlcManifest writes into
			// them, so they are created before the coroutines are pooled.
			if (!m_editorMode) {
				m_DlcManifestList = new List<cDlcManifest>();
				for (Int32 i = 0; i < DlcManifestListHex; i++) {
					m_DlcManifestListHex[i] = new List<cDlcManifest>();
				}
				// The three downloads are pooled together, and cCoroutine.Run is called once per
				// frame until it returns false.
				ArrayList corList  = new ArrayList ();
				cCoroutine.Pool (DownloadManifest(),corList);
				cCoroutine.Pool (DownloadDlcManifest(eLoadType.DlcManifestCommon),corList);
				cCoroutine.Pool (DownloadDlcManifest(eLoadType.DlcManifest),corList);
				while(cCoroutine.Run (corList)){
					yield return null;
				}
				corList = null;
			}

            // With an editor MonoBehaviour, localization and the ACF run one after the other as
            // coroutines started on it; otherwise they are pooled and stepped like the manifest
            // downloads.
            if (m_mbForEditor != null)
            {
                yield return m_mbForEditor.StartCoroutine(DownloadLocalization());
				yield return m_mbForEditor.StartCoroutine(DownloadADX2ACF());

	        }else{
				ArrayList corList  = new ArrayList ();
				cCoroutine.Pool (DownloadLocalization(),corList);
				cCoroutine.Pool (DownloadADX2ACF(),corList);
				while(cCoroutine.Run (corList)){
					yield return null;
				}
				corList = null;
			}
			// Set only after both phases have finished, so IsInitialize is a reliable completion
			// flag for callers polling this coroutine.
			m_Initialize = true;
		}

        public Int32 GetAssetBundleCount()
        {
            return m_AssetBundleList.Count;
        }

		// asset bundle がメモリにのこっている
		public void CheckResourceLeek()
		{
		}

		//-------------------------
		public void			AddAssetBundleList( cAssetBundle ab )
		{
			// Every Add and Remove method below fires CallRepaint, so subscribed editor views
			// refresh on each change.
			m_AssetBundleList.Add( ab );
			CallRepaint();
		}

		public void			RemoveAssetBundleList( cAssetBundle ab )
		{
			m_AssetBundleList.Remove( ab );
			CallRepaint();
		}

        //-------------------------
        public void AddAssetBundleBinderList(cAssetBundleBinder abb)
        {
            m_AssetBundleBinderList.Add(abb);
            CallRepaint();
        }

        public void RemoveAssetBundleBinderList(cAssetBundleBinder abb)
        {
            m_AssetBundleBinderList.Remove(abb);
            CallRepaint();
        }

        //-------------------------
        public void AddWebContentList(aWebContent ab)
        {
            m_WebContentList.Add(ab);
            CallRepaint();
        }

        public void RemoveWebContentList(aWebContent ab)
        {
            m_WebContentList.Remove(ab);
            CallRepaint();
        }

        //-------------------------
        public void AddWWWList(cWWW www)
        {
            m_wwwList.Add(www);
            CallRepaint();
        }

        public void RemoveWWWList(cWWW www)
        {
            m_wwwList.Remove(www);
            CallRepaint();
        }

        //-------------------------
        public void AddDownloadHandlerList(aDownloadHandler handler)
        {
            m_downloadHandlerList.Add(handler);
            CallRepaint();
        }

        public void RemoveDownloadHanlderList(aDownloadHandler handler)
        {
            m_downloadHandlerList.Remove(handler);
            CallRepaint();
        }

		//-------------------------
		public void			AddAssetPoolList( cAssetPool ap )
		{
			m_AssetPoolList.Add( ap );
			CallRepaint();
		}
		
		public void			RemoveAssetPoolList( cAssetPool ap )
		{
			m_AssetPoolList.Remove( ap );
			CallRepaint();
		}

		//-------------------------
		public void			AddAssetPoolItemList( cAssetPoolItem api )
		{
			m_AssetPoolItemList.Add( api );
			CallRepaint();
		}
		
		public void			RemoveAssetPoolItemList( cAssetPoolItem api)
		{
			m_AssetPoolItemList.Remove( api );
			CallRepaint();
		}

		//-------------------------
		public void			AddSoResourceList( cSoResource so )
		{
			m_SoResourceList.Add( so );
			CallRepaint();
		}

		public void			RemoveSoResourceList( cSoResource so )
		{
			m_SoResourceList.Remove( so );
			CallRepaint();
		}
		//-------------------------
		public void			AddUIAtlasList( cUIAtlas atlas )
		{
			m_UIAtlasList.Add( atlas );
			CallRepaint();
		}
		
		public void			RemoveUIAtlasList( cUIAtlas atlas )
		{
			m_UIAtlasList.Remove( atlas );
			CallRepaint();
		}
		//-------------------------
		public void			AddResourceLoaderList( cMbResourceAsyncLoader rl )
		{
			m_ResourceLoaderList.Add( rl );
			CallRepaint();
		}

		public void			RemoveResourceLoaderList( cMbResourceAsyncLoader rl )
		{
			m_ResourceLoaderList.Remove( rl );
			CallRepaint();
		}

		//-------------------------
        private cAssetBundle LoadProcess(String path, eLoadType type, Boolean NotAffectedBinder = false, Boolean downloadOnly = false, Boolean background = false)
        {
            // Resolution order is a matching binder first for the single and directory types, then
            // an existing registered bundle, and a new bundle load last.
            cAssetBundle ab = null;
            // アセットバンドバインダーから探す
            if (!NotAffectedBinder)
            {
                // Single-object paths are split, so "UI/Title/Logo" gives dirPath "UI/Title",
                // matched against binders, and prefabName "Logo", the asset taken from the
                // binder's bundle.
                if (type == eLoadType.SingleObject || type == eLoadType.SingleGameObject)
                {
                    String dirPath = Path.GetDirectoryName(path);
                    String prefabName = Path.GetFileName(path);
                    cAssetBundleBinder abb = m_AssetBundleBinderList.Find(delegate(cAssetBundleBinder x) { return CSObject.IsSameDiscrimination(x.DetermineName, dirPath); });
                    if (abb != null)
                    {
                        ab = new cAssetBundle(abb.assetBundle, prefabName, path, type, downloadOnly, background);
                        // Load is started only when the new wrapper has no object yet.
                        if (ab.Object == null)
                        {
                            ab.Load();
                        }
                        return ab;
                    }
                }
                // Directory loads match a binder on the whole path rather than its directory part.
                if (type == eLoadType.MultiObjectNoLoadAsset)
                {
                    String dirPath = path;
                    cAssetBundleBinder abb = m_AssetBundleBinderList.Find(delegate(cAssetBundleBinder x) { return CSObject.IsSameDiscrimination(x.DetermineName, dirPath); });
                    if (abb != null)
                    {
                        // リファレンスカウントはAssetBundleBinder側でカウントされている
                        ab = new cAssetBundle(abb.assetBundle, dirPath, type);
                        return ab;
                    }
                }
            }
            // Manifestファイルの場合とリファレンスカウントを記録しない場合は検索しない
            if (type != eLoadType.DlcManifest && type != eLoadType.DlcManifestCommon && type != eLoadType.Manifest)
            {
                // A registered bundle with the same name is shared and its reference count raised;
                // manifest types never reach this search.
                cAssetBundle tempAb = m_AssetBundleList.Find(
                                                        delegate(cAssetBundle x) { return CSObject.IsSameDiscrimination(x.DetermineName, path); });
                if (tempAb != null)
                {
                    tempAb.AddReference();
                    return tempAb;
                }
            }

            // A fresh bundle runs on the shared loader; callers poll IsLoading until the load
            // finishes.
            ab = new cAssetBundle(m_AssetBundleLoader, path, type, downloadOnly, background);
            ab.Load();

            return ab;
        }
        /** WebImageを受け取る*/
        public cWebImage LoadWebImage(String url, String filename)
        {
            // An entry found by file name gains a reference; if it is not a cWebImage, the as cast
            // returns null.
            aWebContent tempAw = m_WebContentList.Find(delegate(aWebContent x) { return CSObject.IsSameDiscrimination(x.DetermineName, filename); });
            if (tempAw != null)
            {
                tempAw.AddReference();
                return tempAw as cWebImage;
            }

            cWebImage wi = new cWebImage(m_AssetBundleLoader);
            wi.Load(url, filename);

            return wi;
        }
        /** デフォルトのThumbnailを受け取る*/
        public cWebImage LoadWebImage(String filename)
        {
            // Uses the URL from cAssetBundle.GetBannerURL as the base.
            return LoadWebImage(cAssetBundle.GetBannerURL(),filename);
        }
        /** GetにてWebContentのTextを受け取る*/
        public cWebText LoadWebText(String url, String filename)
        {
            // Same lookup as LoadWebImage; an existing entry that is not a cWebText gives null
            // from the cast.
            aWebContent tempAw = m_WebContentList.Find(delegate(aWebContent x) { return CSObject.IsSameDiscrimination(x.DetermineName, filename); });
            if (tempAw != null)
            {
                tempAw.AddReference();
                return tempAw as cWebText;
            }

            cWebText wt = new cWebText(m_AssetBundleLoader);
            wt.Load(url, filename);

            return wt;
        }
        /** デフォルトのWebContentのTextを受け取る*/
        public cWebText LoadWebText(String filename)
        {
            return LoadWebText(cAssetBundle.GetBannerURL(),filename);
        }

		/** Assetを取得 */
		public cAssetBundle Load(String path,Boolean NotAffectedBinder = false)
		{
			// NotAffectedBinder true skips the binder lookup and goes straight to the registry.
			cAssetBundle ab = LoadProcess(path, eLoadType.SingleObject,NotAffectedBinder);
            return ab;
		}
        /** Assetを取得(ディレクトリ全部) */
        public cAssetBundle LoadDirectory(String path,Boolean downloadOnly = false, Boolean background = false)
        {
            // MultiObjectNoLoadAsset with downloadOnly and background passed through to the new
            // bundle.
            cAssetBundle ab = LoadProcess(path, eLoadType.MultiObjectNoLoadAsset,false,downloadOnly,background);
            return ab;
        }

        /** バインダー(diで全部Loadする版)(旧style)**/
        public cAssetBundleBinder LoadBinder(String dirPath, params String[] prefabNames)
        {
			try{
            cAssetBundleBinder abb = null;
            // The key is the CSV form of prefabNames wrapped in square brackets, compared below
            // with the binder's DeterminePrefabName.
            String targetName = "[" + CSObject.ToStringCsv(prefabNames) + "]";
            cAssetBundleBinder tempAbb = m_AssetBundleBinderList.Find(delegate(cAssetBundleBinder x) { return CSObject.IsSameDiscrimination(x.DetermineName, dirPath); });
            if (tempAbb != null)
            {
                // The same directory with the same name list reuses the binder with an added
                // reference; a different list builds a new binder from the previous one.
                if (targetName == tempAbb.DeterminePrefabName)
                {// 前回してして同じだったらAssetBundleを引き継ぐ
                    tempAbb.AddReference();
                    return tempAbb;
                }
                else
                {// 前回してして違ったら新規参照元を作り前回からAssetBundleBinderを引き継ぐ
                    abb = new cAssetBundleBinder(targetName, tempAbb);
                }
            }
			else
			{	// まったく新規
				abb = new cAssetBundleBinder(targetName);
			}
            // Any exception during lookup or load is logged, and null is returned.
            abb.Load(dirPath, prefabNames);
	        return abb;
			
			}catch(Exception e){
				Debug.LogException(e);
			}
			return null;
        }

        //-------------------------
        /** Assetを取得 GameObject専用 */
        public cAssetBundle LoadGameObject(String path)
        {
            // SingleGameObject uses the same binder path as SingleObject in LoadProcess.
            cAssetBundle ab = LoadProcess(path, eLoadType.SingleGameObject);

            return ab;
        }
		//-------------------------
		/** Assetを取得 TextAsset専用 */
		public cAssetBundle LoadTextAsset(String path)
		{
			// A single TextAsset, the form DownloadLocalization uses.
			cAssetBundle ab = LoadProcess(path, eLoadType.TextAsset);

			return ab;
		}
		/** Assetを取得 TextAsset専用 */
		public cAssetBundle LoadTextAssetAll(String path)
		{
			// MultiTextAsset has no binder branch in LoadProcess, so only the registry is checked.
			cAssetBundle ab = LoadProcess(path, eLoadType.MultiTextAsset);

			return ab;
		}
		//-------------------------

		public Boolean IsExistsLoadAll(String path)
		{
			// Directory existence check using the MultiObjectNoLoadAsset type.
			return IsExists( path, eLoadType.MultiObjectNoLoadAsset );
		}
		public Boolean IsExistsCPK(String path)
		{
			// CPK existence check using the Cpk type.
			return IsExists( path, eLoadType.Cpk );
		}
		/** Assetを取得できるかどうか確認 */
		public Boolean IsExists(String path, eLoadType type)
		{
			// Borrows a registered bundle with an added reference, or makes an unloaded,
			// unregistered one, asks Exists, then calls Release; the reference taken here is
			// balanced by that Release.
			cAssetBundle ab = null;

			// アセットバンドル一覧から探す
			cAssetBundle tempAb = m_AssetBundleList.Find( delegate( cAssetBundle x ) {return CSObject.IsSameDiscrimination( x.DetermineName, path );} );
			if( tempAb != null )
			{
				ab = tempAb;
				ab.AddReference();
			}

			// 見つからなかったので新規に作る
			// この段階では、まだ実際にロードしていない状態
			if( ab == null )
			{
				// Constructed without Load, so no download starts for the check.
				ab = new cAssetBundle( m_AssetBundleLoader, path, type);
			}

			bool ret = ab.Exists();

			ab.Release();
			ab = null;

			return ret;
		}
		public void InitExistsFromPathCache()
		{
			// Clears the static cache that ExistsForPathCache consults.
			cAssetBundle.ClearPathCache ();
		}
		/// <summary>
		/// 残存しているダウンロード済みのDLCファイルを強制的に消す
		/// </summary>
		public void DeleteNeedlessDLC(List<cDlcManifest> DlcManifestList)
		{
			// Passes the manifest list straight to cAssetBundle.DeleteNeedlessDLC.
			cAssetBundle.DeleteNeedlessDLC (DlcManifestList);
		}

		/// <summary>
		/// 一度確認した内容ならそれを返す終わってなかったらコルーチンを立てて parh / の結果を取得する
		/// </summary>
		public Boolean IsExistsLoadAllFromPathCache(String path)
		{
			return IsExistsFromPathCache( path, eLoadType.MultiObjectNoLoadAsset );
		}
		public Boolean IsExistsCPKFromPathCache(String path)
		{
			return IsExistsFromPathCache( path, eLoadType.Cpk );
		}
		private bool IsExistsFromPathCache(String path, eLoadType type)
		{
			cAssetBundle ab = null;

			// アセットバンドル一覧から探す
			cAssetBundle tempAb = m_AssetBundleList.Find( delegate( cAssetBundle x ) { return CSObject.IsSameDiscrimination(x.DetermineName, path); } );
			if( tempAb != null )
			{
				ab = tempAb;
				ab.AddReference();
			}

			// 見つからなかったので新規に作る
			// この段階では、まだ実際にロードしていない状態
			if( ab == null )
			{
				ab = new cAssetBundle( m_AssetBundleLoader, path, type);
			}

			// Same borrow-check-release pattern as IsExists, but the answer comes from the path
			// cache.
			bool ret = ab.ExistsForPathCache();

			ab.Release();
			ab = null;

			return ret;
		}
		/** CPKのパスからCPKの実態を取得する */
        public cAssetBundle LoadCPK(String path)
        {
            // Cpk type; Initialize uses this for the ADX2 ACF.
            cAssetBundle ab = LoadProcess(path, eLoadType.Cpk);

            return ab;
        }
		/** ムービーを読み込む */
		public cAssetBundle LoadMovie(String path)
		{
			// Movie type, with no binder branch in LoadProcess.
			cAssetBundle ab = LoadProcess(path, eLoadType.Movie);
			return ab;
		}

        /** Soファイルを非同期で取得する */
        public cMbResourceAsyncLoader LoadSoAsync(string path, Boolean DLCDownloadMode = false)
        {
			GameObject go = null;
			cMbResourceAsyncLoader rl = null;
            // ロード済みのパッケージから探す
            cSoResource soRes = FindSoResource(path);
            // For an already loaded resource, a new loader GameObject wraps it. FindSoResource has
            // already added a reference to the resource, and the loader adds its own.
            if (soRes != null)
            {
				go = new GameObject( "SoResource load : " + path );
				rl = go.AddComponent< cMbResourceAsyncLoader >();
				rl.SoResource = soRes;
				rl.AddReference ();
				// Trailing '/' is trimmed, so "So/Enemy/" is stored as "So/Enemy".
				rl.DetermineName = path.TrimEnd( new char[]{ '/' } );
				// Parenting under the loader object keeps this GameObject across scene loads and
				// removes it when Destroy destroys that object.
				CSTransform.SetParent(go,m_AssetBundleLoader.gameObject);
				
				// The checker is initialized with a label that marks the loader as wrapping an
				// already loaded resource.
				cMbResourceChecker rcp = go.AddComponent< cMbResourceChecker >();
                rcp.InitializeFromLoader (rl, "SoResource Referenced");

                return rl;
            }
									
			// まだ読み込みひちゅう
            cMbResourceAsyncLoader tempRl = m_ResourceLoaderList.Find(delegate(cMbResourceAsyncLoader x) {return CSObject.IsSameDiscrimination(x.DetermineName,path);});
            // A load already running for this path is shared with an added reference instead of
            // starting another.
            if (tempRl != null)
            {
                tempRl.AddReference();
                return tempRl;
            }

			// ロードしていないので新規に作る
			go = new GameObject( "SoResource load : " + path );
			rl = go.AddComponent< cMbResourceAsyncLoader >();
			rl.DetermineName = path.TrimEnd( new char[]{ '/' } );
			// DLCDownloadMode and the reference are set before LoadSoResource starts the load.
			rl.DLCDownloadMode = DLCDownloadMode;
			rl.AddReference ();
			rl.LoadSoResource(path);
			CSTransform.SetParent(go,m_AssetBundleLoader.gameObject);
			
			cMbResourceChecker rc = go.AddComponent< cMbResourceChecker>();
            rc.InitializeFromLoader (rl, "new load");

            return rl;
        }
		/**
		 * ロード済みのSoResourceを名前検索する
		 */
        public cSoResource FindSoResource(string path)
		{
			// A hit gains a reference, so each successful call leaves the caller owning one.
			cSoResource soRes = m_SoResourceList.Find(delegate(cSoResource x) {return CSObject.IsSameDiscrimination(x.DetermineName,path);});
			if (soRes != null)
			{
				soRes.AddReference ();
				return soRes;
			}
			return null;
		}

		// atlasロードシステム
        public cMbResourceAsyncLoader LoadUIAtlasAsync(string path, Boolean DLCDownloadMode = false)
        {
			GameObject go = null;
			cMbResourceAsyncLoader rl = null;
            // ロード済みのパッケージから探す
            cUIAtlas atlas = FindAtlas(path);
            // Same three-step order as LoadSoAsync: wrap a loaded atlas, share a running loader,
            // or start a new load.
            if (atlas != null)
            {
				go = new GameObject( "UIAtlas load : " + path );
				rl = go.AddComponent< cMbResourceAsyncLoader >();
				rl.UIAtlas = atlas;
				rl.AddReference ();
				rl.DetermineName = path.TrimEnd( new char[]{ '/' } );
				CSTransform.SetParent(go,m_AssetBundleLoader.gameObject);
				
				cMbResourceChecker rcp = go.AddComponent< cMbResourceChecker>();
                rcp.InitializeFromLoader(rl,"UI Atlas Referenced");

                return rl;
            }
									
			// まだ読み込みひちゅう
            cMbResourceAsyncLoader tempRl = m_ResourceLoaderList.Find(delegate(cMbResourceAsyncLoader x) {return CSObject.IsSameDiscrimination(x.DetermineName,path);});
            if (tempRl != null)
            {
                tempRl.AddReference();
                return tempRl;
            }

			// ロードしていないので新規に作る
			go = new GameObject( "UIAtlas load : " + path );
			rl = go.AddComponent< cMbResourceAsyncLoader >();
			rl.DetermineName = path.TrimEnd( new char[]{ '/' } );
			rl.AddReference ();
			// Configured before LoadUIAtlas starts the load.
			rl.DLCDownloadMode = DLCDownloadMode;
			rl.LoadUIAtlas(path);
			CSTransform.SetParent(go,m_AssetBundleLoader.gameObject);
			
			cMbResourceChecker rc = go.AddComponent< cMbResourceChecker >();
            rc.InitializeFromLoader(rl,"new load" );

            return rl;
        }

		/**
		 * ロード済みのだuiAtlasを名前検索する
		 */
        public cUIAtlas FindAtlas(String path)
		{
			// A hit gains a reference, as in FindSoResource.
			cUIAtlas atlas = m_UIAtlasList.Find(delegate(cUIAtlas x) {return CSObject.IsSameDiscrimination(x.DetermineName,path);});
			if (atlas != null)
			{
				atlas.AddReference ();
				return atlas;
			}
			return null;
		}

		/// <summary>
        /// すべてのAssetPoolを掃除する
        /// </summary>
		public void flushAssetPool()
		{
            // Calls flush() on every registered pool.
            m_AssetPoolList.ForEach(delegate(cAssetPool x) {x.flush(); });
        }

		/// <summary>
        /// すべてのAssetPoolを強制的に掃除する
        /// </summary>
		public void flushForceAssetPool()
		{
            // Passes true to flush on every pool.
            m_AssetPoolList.ForEach(delegate(cAssetPool x) { x.flush(true); });
        }

		//-------------------------
		//!
		//	GameObjectを生成する。
		//!		@prefab					生成するPrefab。
		//!		@position				生成場所。
		//!		@rotation				向き。
		//!		@layer					親を指定するレイヤー。
		//!		@extraName				生成するオブジェクトの名前を変更する場合はセット。
		//!     @bChangeLocalTransform  Transformを変更するかどうか
		public GameObject InstantiatePrefab(UnityEngine.Object obj, Vector3 position, Quaternion rotation, eLayer layer = eLayer.Action3D, String extraName = "", bool bChangeLocalTransform = false)
		{
			GameObject go = null;
			try
			{
				// Unity's Instantiate appends "(Clone)" to the name, so the source name or
				// extraName is assigned explicitly.
				UnityEngine.Object cloneObj = UnityEngine.Object.Instantiate(obj);

				if( extraName == String.Empty )
				{
					cloneObj.name = obj.name;
				}
				else
				{
					cloneObj.name = extraName;
				}

				// The cast throws if obj is not a GameObject; the catch logs it and returns null.
				go = (GameObject)cloneObj;
				GameObject root = cUtility.GetRoot(layer);
				// Chooses between the two CSTransform parenting calls under the layer root.
				if(bChangeLocalTransform){
					CSTransform.SetParent(go, root, true);					
				}else{
					CSTransform.SetParentNoChangeLocalTransform(go, root, true);
				}
				
				// 座標セット
				go.transform.position = position;
				// Position and rotation are set after parenting in world space, so the root's
				// transform does not shift the result.
				go.transform.rotation = rotation;
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				return null;
			}
			return go;
		}
		// ui専用
		public GameObject InstantiatePrefabUI(UnityEngine.Object obj, aPrefabController pController, eLayer layer = eLayer.UI, String extraName = "")
		{
			// A null obj throws before the try, so it reaches the caller, while other failures are
			// logged and give null.
			if( obj == null ) throw new UnityException("obj is not found!", new NullReferenceException());
			try
			{
				UnityEngine.Object cloneObj = UnityEngine.Object.Instantiate(obj);

				if( extraName == String.Empty )
				{
					cloneObj.name = obj.name;
				}
				else
				{
					cloneObj.name = extraName;
				}

				GameObject go = (GameObject)cloneObj;
				GameObject root = cUtility.GetRoot(layer);
				CSTransform.SetParentNoChangeLocalTransform(go, root, true);
				if (pController != null)
				{
					// The controller gets the clone, then Awake, then SetAwakeEnd, in that order.
					pController.SetObject( cloneObj );
					pController.Awake();
					pController.SetAwakeEnd();
				}
				return go;
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}
		/// <summary>
		/// Binds the controller to an existing object without cloning or reparenting it.
		/// </summary>
		public GameObject AttachPrefabUI(GameObject prefab, aPrefabController pController, eLayer layer = eLayer.UI)
		{
			if (pController != null)
			{
				pController.SetObject( prefab );
				pController.Awake();
				pController.SetAwakeEnd();
			}
			return prefab;
		}
		public GameObject AttachPrefabUI(String path, aPrefabController pController, eLayer layer = eLayer.UI)
		{
			// Finds the object by path under the layer given.
			GameObject go = cUtility.FindGameObject(layer, path);
			return AttachPrefabUI(go, pController, layer);
		}

        /// <summary>
        /// Reports whether the model's actor settings hold a controller for the scene. Home has no
        /// fallback to AniCon here, unlike InstantiatePrefabActor.
        /// </summary>
        public bool hasAniConInActor(UnityEngine.Object model, eActorScene actor_scene)
        {
            GameObject modelObj = (model as GameObject);
            var actorSettings = modelObj.GetComponent<cMbActorSettings>();
            RuntimeAnimatorController acFoundInActorSettings = null;
            if (actorSettings != null)
            {
                switch (actor_scene)
                {
                    case eActorScene.Battle:
                        acFoundInActorSettings = actorSettings.AniCon;
                        break;
                    case eActorScene.Field:
                        acFoundInActorSettings = actorSettings.AniConField;
                        break;
                    case eActorScene.Home:
                        acFoundInActorSettings = actorSettings.AniConHome;
                        break;
                }
            }
            return acFoundInActorSettings != null;
        }

        public aMbActorController InstantiatePrefabActor(UnityEngine.Object model, eActorScene actor_scene, UnityEngine.Object anicon, String actorControllerClassName, aSceneController scene, eLayer layer = eLayer.Action3D, String extraName = "", float scale = 1f)
		{
            cAssetPoolItem modelPoolItem = null;
            GameObject modelObj = (model as GameObject);
            // The source's scale is set before cloning and restored afterwards, so with scale 1.5
            // the clone starts at (1.5, 1.5, 1.5) and the source keeps its old scale.
            Vector3 backup = modelObj.transform.localScale;
            modelObj.transform.localScale = new Vector3(scale, scale, scale);
            // The checker brackets the Instantiate call and prints the usage for the instance.
            cMemoryUsedChecker memCheck = new cMemoryUsedChecker();
			UnityEngine.Object cloneObj = UnityEngine.Object.Instantiate(modelObj);
            memCheck.check(modelObj.name + "(instance)", print: true);
            modelObj.transform.localScale = backup;
           

			if( extraName == String.Empty )
			{
				cloneObj.name = model.name;
			}
			else
			{
				cloneObj.name = extraName;
			}


			GameObject go = (GameObject)cloneObj;
			GameObject root = cUtility.GetRoot(layer);
			// Parented under the layer root without changing the clone's local transform.
			CSTransform.SetParentNoChangeLocalTransform(go, root, true);

            var actorSettings = go.GetComponent<cMbActorSettings>();
            RuntimeAnimatorController acFoundInActorSettings = null;
            if (actorSettings != null)
            {
                switch (actor_scene)
                {
                    case eActorScene.Battle:
                        acFoundInActorSettings = actorSettings.AniCon;
                        break;
                    case eActorScene.Field:
                        acFoundInActorSettings = actorSettings.AniConField;
                        break;
                    case eActorScene.Home:
                        acFoundInActorSettings = actorSettings.AniConHome;
                        // Home falls back to the battle controller when no home controller is set.
                        if (acFoundInActorSettings == null)
                            acFoundInActorSettings = actorSettings.AniCon;
                        break;
                }
            }


            RuntimeAnimatorController acRC = null;
			// A controller from the actor settings wins over the anicon argument, which is cast to
			// RuntimeAnimatorController only when used.
			if( acFoundInActorSettings != null )
            {
                acRC = acFoundInActorSettings;
            }
            else
            {
                acRC = (RuntimeAnimatorController)anicon;
            }
            acFoundInActorSettings = null;
            cAssetPoolItem acPoolItem = null;
            Animator animation = null;
            animation = go.GetComponent<Animator>();
                // Without an Animator the clone is destroyed and null is returned.
                if( animation == null )
                {
                    /** アニメータが見つからない */
                    Debug.LogException(new UnityException("Animator Component not found! : "+model.name));
                    GameObject.Destroy(cloneObj);
                    return null;
                }

				// ここでアニメーションコントローラをセットする
				animation.runtimeAnimatorController = acRC;

            // The component is looked up by its class name; if absent, the type is resolved as
            // "Samurai.App." plus that name, so "cMbFoo" becomes "Samurai.App.cMbFoo", and then
            // added.
            aMbActorController acSC = (aMbActorController)go.GetComponent(actorControllerClassName);
			if( acSC == null )
			{
				Type st = Type.GetType("Samurai.App."+actorControllerClassName );
                acSC = (aMbActorController)go.AddComponent(st);
				// The memory checker and pool items are registered only on a newly added
				// controller.
				acSC.registMemChecker(memCheck);
                if(acRC != null)
                {
                    acSC.registAniConPoolItem(acPoolItem);
                }
                if (modelPoolItem != null)
                {
                    acSC.registModelPoolItem(modelPoolItem);
                }
			}

            // Object, scene and animator are assigned whether the controller was found or added.
            acSC.Object = go;
            acSC.ParentScene = scene;
			acSC.Anim = animation;

            // AniCon and AniConField are cleared on the clone's settings after being read;
            // AniConHome is left as it is.
            actorSettings = acSC.GetComponent<cMbActorSettings>();
            if (actorSettings != null)
            {
                actorSettings.AniCon = null;
                actorSettings.AniConField = null;
            }
            //--- cMbActorControllerCommonBattle
            // モデルデータにおいてデモで非表示にするメッシュオブジェクトを非表示にする
            Samurai.App.Battle.aMbActorControllerCommonBattle acsc_cb = acSC as Samurai.App.Battle.aMbActorControllerCommonBattle;
            // Controllers of the common battle type hide the items marked for demos.
            if (acsc_cb != null)
            {
                acsc_cb.OnDemoHideHiddenItemAll();
            }
            acSC.AttachAppearanceComponent();

            return acSC;
		}
				
		/** パーティクルをInstantiateする */
		public cMbParticleController InstantiateParticle(UnityEngine.Object particle, Vector3 position, Quaternion rotation, eLayer layer = eLayer.Action3D, String extraName = "", bool bChangeLocalTransform = false)
		{
			GameObject go = InstantiatePrefab(particle, position, rotation, layer, extraName, bChangeLocalTransform);
			// Returns the cMbParticleController found on the object InstantiatePrefab created.
			return (cMbParticleController)go.GetComponent<cMbParticleController>();
		}
		/** フィールドをInstantiateする */
		public cMbFieldSettings InstantiateField(UnityEngine.Object field, Vector3 position, Quaternion rotation, eLayer layer = eLayer.Action3D, String extraName = "")
		{
			GameObject go = InstantiatePrefab(field, position, rotation, layer, extraName);
			// Same pattern for the field settings component.
			return (cMbFieldSettings)go.GetComponent<cMbFieldSettings>();
		}
		//-------------- <3D>
		/** バトルポイントをInstantiateする */
		public cMbBattlePoint InstantiateBattlePoint(UnityEngine.Object battlePoint, Vector3 position, Quaternion rotation, eLayer layer = eLayer.Action3D, String extraName = "")
		{
			GameObject go = InstantiatePrefab(battlePoint, position, rotation, layer, extraName);
			// Same pattern for the battle point component.
			return (cMbBattlePoint)go.GetComponent<cMbBattlePoint>();
		}
		//-------------- </3D>
		//-------------- <3D>
		/** バトルデモをInstantiateする */
		public cMbBattleDemoCameraEventListener InstantiateBattleDemo(UnityEngine.Object battleDemo, eLayer layer = eLayer.Action3D, String extraName = "")
		{
			GameObject go = InstantiatePrefab(battleDemo, Vector3.zero, Quaternion.identity, layer, extraName);
			// The listener is stored in the static aMbDemo.currentDemo as well as returned.
			aMbDemo.currentDemo = go.GetComponent<cMbBattleDemoCameraEventListener>();
			return aMbDemo.currentDemo as cMbBattleDemoCameraEventListener;
		}
		//-------------- </3D>
		public GameObject InstantiateDemo(UnityEngine.Object obj, String extraName = "")
		{
			// Clones and names the object but, unlike InstantiatePrefab, does not parent or
			// position it.
			UnityEngine.Object cloneObj = UnityEngine.Object.Instantiate(obj);

			if( extraName == String.Empty )
			{
				cloneObj.name = obj.name;
			}
			else
			{
				cloneObj.name = extraName;
			}

			GameObject go = (GameObject)cloneObj;
			return go;
		}

		//==================================================
		// debug
		//==================================================

		public static void CleanCache()
		{
			// Deletes each file in the cache directory; any exception, such as a missing
			// directory, is swallowed.
			try
			{
				foreach (String file in Directory.GetFiles(cAssetBundle.GetCachePath()))
				{
					cAssetBundle.DeleteFile (file);
				}
			}
			catch
			{
			}
		}

		public static void CleanUnityCache()
		{
			try
			{
				// Clears Unity's own cache through Caching.CleanCache, with exceptions swallowed.
				Caching.CleanCache();
			}
			catch
			{
			}
		}

		public static void CleanDocuments()
		{
			try
			{
				// Same deletion loop for the documents directory.
				foreach (String file in Directory.GetFiles(cAssetBundle.GetDocumentsPath()))
				{
					cAssetBundle.DeleteFile (file);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Selects which controller InstantiatePrefabActor and hasAniConInActor read: Battle 0,
		/// Field 1, Home 2.
		/// </summary>
		public enum eActorScene : int
		{
			Battle = 0,
			Field,
			Home,
		}
    }
}

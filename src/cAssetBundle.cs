/*
 * Wraps one reference-counted bundle load whose real work is done by a per-type asset loader
 * picked from a factory table by eLoadType. Load marks the bundle busy and starts LoadAsync on the
 * loader MonoBehaviour. LoadAsync either downloads DLC or system data through a download handler,
 * sharing a live one with the same bundle name, or loads from local resources. It then copies the
 * loader's manifest, text or text assets into fields. LoadAssetAsync queues further named asset
 * loads that run one at a time, in ticket order, once no bundle load is in progress. Static
 * helpers build hashed file names and storage paths, decompress downloaded data to a file or to
 * memory, and delete stale DLC files.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Samurai.ErrorLog;
using Samurai.Security;
using Samurai.Network;
using Samurai.App;

namespace Samurai
{
	public class cAssetBundle : aReferenceObject
	{
		/// <summary>
		/// LoadAsync waits a frame at a time while the resource manager's download handler list
		/// holds this many or more entries.
		/// </summary>
		public const int DownloadHanderLimit = 4;

		//DLCのzlib圧縮形式
		public const ZlibFormat CompressZlibFormat = ZlibFormat.GZip;

		private aAssetLoader m_assetLoader;
		/// <summary>
		/// Mirrored onto the current cWWW when set. LoadAsync passes the download handler a
		/// delegate that reads Permanently, so the handler sees the value at the time it asks, not
		/// at start.
		/// </summary>
		private bool m_permanently;
		private string m_url;
		/// <summary>
		/// Filled by LoadAsync from the download handler; UnloadAssetBundle unloads it and clears
		/// it.
		/// </summary>
		private cWWW m_loadWWW;
		/// <summary>
		/// Set true by Load before LoadAsync starts and set false when LoadAsync ends or bails out;
		/// queued asset loads wait while it is true.
		/// </summary>
		private bool m_isLoading;
		/// <summary>
		/// Set only by the third constructor when the binder's pool already holds the named object;
		/// Object and GetObjectFromName return it ahead of any pool lookup.
		/// </summary>
		private UnityEngine.Object m_loadObject;
		private UnityEngine.TextAsset[] m_loadTextAssets;
		private string m_loadText;
		private AssetBundleManifest m_manifest;
		private cMbAssetBundleLoader m_loader;
		/// <summary>
		/// Holds cAssetBundle entries taken from the download handler; each gets one Unload call
		/// when this bundle is unloaded.
		/// </summary>
		private ArrayList m_dependenciesAssetBundle;
		/// <summary>
		/// The binder's pool, referenced by the second constructor; duplicate checks search it
		/// instead of this bundle's own pool, and Unload releases it.
		/// </summary>
		private cAssetPool m_refAssetPool;
		/// <summary>
		/// Tickets of pending LoadAssetAsync calls; only the coroutine whose ticket is at the head
		/// may run, and it dequeues when it finishes.
		/// </summary>
		private Queue<int> m_LoadAssetAsyncQueue = new Queue<int>();
		/// <summary>
		/// Copied onto any download handler that LoadAsync creates.
		/// </summary>
		private readonly bool m_downloadOnly;
		private readonly bool m_background;
		private cResourceManager m_mng;
		/// <summary>
		/// Next ticket number to hand out; it only ever grows.
		/// </summary>
		private int m_LoadingAssetsCounter = 0;

		/// <summary>
		/// The manifest types get the type name appended, so a plain manifest and a common manifest
		/// for the same path are registered under different names, e.g. path "dlc" becomes
		/// "dlc_DlcManifestCommon". The final AddReference takes the first reference, which
		/// registers this bundle with cResourceManager.
		/// </summary>
		public cAssetBundle(cMbAssetBundleLoader loader, string path, eLoadType type, bool downloadOnly = false, bool background = false)
		{
			m_downloadOnly = downloadOnly;
			m_background = background;
			m_loader = loader;
			m_refAssetPool = null;
			m_loadWWW = null;
			m_isLoading = false;
			m_loadTextAssets = null;
			m_loadObject = null;
			m_manifest = null;
			CreateAssetLoader(type, path);
			this.DetermineName = path;
			if (type == eLoadType.DlcManifest || type == eLoadType.DlcManifestCommon)
			{
				this.DetermineName += "_" + type.ToString();
			}

			AddReference();
		}

		/// <summary>
		/// Builds a loader of the binder's type and path but is named after path. If the loader
		/// refuses additive loads it logs and returns with m_refAssetPool left null; otherwise the
		/// loader is named after the binder (slashes trimmed) and the binder's pool gets one extra
		/// reference, released in Unload.
		/// </summary>
		public cAssetBundle(cAssetBundle binderAssetBundle, string path, eLoadType type)
		{
			m_loader = binderAssetBundle.m_loader;
			m_downloadOnly = binderAssetBundle.m_downloadOnly;
			m_background = binderAssetBundle.m_background;
			m_refAssetPool = null;
			m_loadWWW = null;
			m_isLoading = false;
			m_loadTextAssets = null;
			m_loadObject = null;
			m_manifest = null;
			CreateAssetLoader(binderAssetBundle.assetLoader.type, binderAssetBundle.assetLoader.path);
			this.DetermineName = path;

			AddReference();

			if (!m_assetLoader.isAddLoadEnabled)
			{
				Debug.LogError("Load Asset Process:deny type = " + m_assetLoader.type);
				return;
			}

			m_assetLoader.DetermineName = binderAssetBundle.DetermineName.Trim(new char[] { '/' });

			m_assetLoader.binderAssetPool = binderAssetBundle.assetPool;
			m_refAssetPool = binderAssetBundle.assetPool;
			m_refAssetPool.AddReference();
		}

		/// <summary>
		/// Looks the file up in the binder's pool first. On a hit it caches the object and calls
		/// update on the pool item. On a miss it hands the binder's pool to the loader instead.
		/// </summary>
		public cAssetBundle(cAssetBundle binderAssetBundle, string fileName, string path, eLoadType type, bool downloadOnly, bool background)
		{
			m_downloadOnly = downloadOnly;
			m_background = background;
			m_loader = binderAssetBundle.m_loader;
			m_refAssetPool = null;
			m_loadWWW = null;
			m_isLoading = false;
			m_loadTextAssets = null;
			m_loadObject = null;
			m_manifest = null;
			CreateAssetLoader(type, path);
			this.DetermineName = path;
			AddReference();

			cAssetPoolItem retItem = binderAssetBundle.assetPool.Find(delegate(cAssetPoolItem a) { return CSObject.IsSameDiscrimination(fileName, a.obj); });

			if (retItem != null)
			{
				m_loadObject = retItem.obj;
				retItem.update();
			}

			if (m_loadObject == null)
			{
				//ここでは参照を保持しません(ローダーにたらい回ししてそこで参照を作らせます)
				m_assetLoader.binderAssetPool = binderAssetBundle.assetPool;
			}
		}

		/// <summary>
		/// Reads false and ignores writes when no loader exists, e.g. after Unload has released it.
		/// </summary>
		public bool assetPoolAdditiveMode
		{
			get
			{
				if (m_assetLoader == null) return false;
				return m_assetLoader.assetPool.additiveMode;
			}
			set
			{
				if (m_assetLoader != null) m_assetLoader.assetPool.additiveMode = value;
			}
		}

		/// <summary>
		/// Caches the singleton on first use; LoadAsync reads m_mng directly only after this getter
		/// has run in its entry condition.
		/// </summary>
		private cResourceManager mng
		{
			get
			{
				if (m_mng == null)
				{
					m_mng = cResourceManager.GetInstance();
				}
				return m_mng;
			}
		}

		public string url
		{
			get
			{
				return m_url;
			}
		}

		public bool Permanently
		{
			get
			{
				return m_permanently;
			}
			set
			{
				m_permanently = value;
				if (www != null)
				{
					www.Permanently = value;
				}
			}
		}

		public cWWW www
		{
			get
			{
				return m_loadWWW;
			}
			set
			{
				m_loadWWW = value;
			}
		}

		/// <summary>
		/// 単体アセット用（名前指定では検索しない）
		/// </summary>
		public UnityEngine.Object Object
		{
			get
			{
				// Order of precedence: the object cached by the third constructor, then the first
				// item in the loader's pool, then null.
				if (m_loadObject != null)
				{
					return m_loadObject;
				}
				else if (assetPool != null && assetPool.Count > 0)
				{
					return assetPool[0].obj;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Returns the cached single object whatever name is asked for. A missing name or an
		/// exception during the search is logged as an exception and yields null.
		/// </summary>
		public UnityEngine.Object GetObjectFromName(string name)
		{
			try
			{
				if (m_loadObject != null)
				{
					return m_loadObject;
				}
				else if (assetPool != null)
				{
					cAssetPoolItem retItem = assetPool.Find(delegate(cAssetPoolItem x) { return CSObject.IsSameDiscrimination(name, x.obj);});
					if (retItem != null)
					{
						return retItem.obj;
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
			Debug.LogException(new System.Exception("cAssetBundle.GetObjectFromName() " + name + " is not found!"));
			return null;
		}

		public UnityEngine.TextAsset TextAsset
		{
			get
			{
				// m_loadTextAssets is set only by UpdateAssetData for TextAssets loaders and is
				// cleared by Unload.
				return m_loadTextAssets[0];
			}
		}
		
		public UnityEngine.TextAsset GetTextAssetFromName(string name)
		{
			try
			{
				// If m_loadTextAssets is null, Array.Find throws ArgumentNullException, which is
				// caught, logged, and null is returned.
				UnityEngine.TextAsset retItem = System.Array.Find(m_loadTextAssets, delegate(UnityEngine.TextAsset x) { return CSObject.IsSameDiscrimination(x.name, name); });
				if (retItem != null)
				{
					return retItem;
				}
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
			Debug.LogException(new System.Exception("cAssetBundle.GetTextAssetFromName() " + name + " is not found!"));
			return null;
		}
		
		public string text
		{
			get
			{
				return m_loadText;
			}
		}

		public AssetBundleManifest manifest
		{
			get
			{
				return m_manifest;
			}
		}

		public cAssetPool assetPool
		{
			get
			{
				if (m_assetLoader != null)
				{
					return m_assetLoader.assetPool;
				}
				return null;
			}
		}

		public aAssetLoader assetLoader
		{
			get
			{
				return m_assetLoader;
			}
		}

		/// <summary>
		/// 雛形（ローカルのみに仕様）
		/// </summary>
		public static string GetAssetBundleFilePath(string filepath, out string filename)
		{
			// Splits on both slash kinds and rejoins every part but the last with "/". For
			// "a\b/c.ab" it returns "a/b" with filename "c.ab"; for "c.ab" it returns an empty
			// path.
			Debug.Log(eTTY.Resource, "GetAssetBundleFilePath() " + filepath );
			string[] filepathList = filepath.Split( new char[] { '/', '\\' } );
			string path = string.Empty;
			for (int i = 0; i < filepathList.Length - 1; i++)
			{
				path += filepathList[i];
				if (i < filepathList.Length - 2)
				{
					path += "/";
				}
			}
			filename = filepathList[filepathList.Length - 1];
			return path;
		}

		public static string GetAssetBundleFileNameWithExecution(string path)
		{
			// Example: "Assets/Fixdata/UI/Icon" becomes "UI-_-Icon.assetbundle" before hashing, so
			// the stored name is the cMd5 result, not a readable path.
			string assetPath = path.Replace("Assets/Fixdata/", string.Empty);
			string fileName = assetPath.Replace("/", "-_-") + ".assetbundle";
			cMd5 md5 = new cMd5();
			return md5.get(fileName);
		}

		public static string GetCpkFileNameWithExecution(string path)
		{
			// Same scheme as the asset bundle name but with the ".cpk" extension, so the two kinds
			// of content for one path hash to different names.
			string assetPath = path.Replace("Assets/Fixdata/", string.Empty);
			string fileName = assetPath.Replace("/", "-_-") + ".cpk";
			cMd5 md5 = new cMd5();
			return md5.get(fileName);
		}

		public static void ReleaseUIAtlases(cUIAtlas[] atlases)
		{
			for (int i = 0; i < atlases.Length; i++)
			{
				atlases[i].Release();
			}
		}

		public bool IsLoading
		{
			get
			{
				return m_isLoading;
			}
			set
			{
				m_isLoading = value;
			}
		}

		public bool IsLoadingAssets
		{
			// True from the moment LoadAssetAsync enqueues a ticket until the last queued
			// coroutine dequeues.
			get { return m_LoadAssetAsyncQueue.Count > 0; }
		}

		/// <summary>
		/// 指定ストリーム間での転送。(コピー)
		/// </summary>
		public static void CopyToStream(Stream from, Stream to, long bufferSize = 1024L)
		{
			// Copies in 64 KB chunks until Read reports zero or fewer bytes; neither stream is
			// rewound, flushed or closed here.
			bufferSize = 64 * 1024;
			byte[] buf = new byte[bufferSize];
			int i;
			while (true)
			{
				i = from.Read(buf, 0, buf.Length);
				if (0 >= i)
				{
					break;
				}
				to.Write(buf, 0, i);
			}
		}

		/// <summary>
		/// 指定ファイルパスに指定バイト情報を転送。(コピー)
		/// </summary>
		public static void WriteFile(string path, byte[] bytes, long filesize)
		{
			// FileMode.Create truncates any existing file; the whole byte array is written.
			FileStream writeStream = new System.IO.FileStream(path, System.IO.FileMode.Create);
			writeStream.Write(bytes, 0, bytes.Length);
			writeStream.Close();
		}

		/// <summary>
		/// 指定ファイルパスに指定バイト情報を転送。(コピー)
		/// </summary>
		private static System.Collections.IEnumerator DlcStreamWriteAsync(string path, byte[] bytes, bool isCompress, Action<Stream, int> onMemoryResultCallback, Action<Exception, bool> errorCallback)
		{
			// Coroutine that moves data from either a byte array or the downloaded ".compress"
			// cache file, optionally through zlib decompression, into either a file at path or a
			// MemoryStream. Failures go to errorCallback, whose flag is true only for a write-side
			// IO error from cStreamWriter.
			Stream memory = null;
			Stream reader = null;
			Stream writer = null;

			bool YieldBreak = false;
			string compressPath = string.Empty;

			bool isReadForMemory = onMemoryResultCallback != null;
			try
			{
				//Create Read Stream.
				if (bytes != null)
				{
					// The source is read from the cache as cache path + file name of path +
					// ".compress". A missing file is thrown here and reported with flag false.
					memory = new MemoryStream(bytes);
				}
				else
				{
					//URLからパスを分解してファイル名取得
					//compress拡張子をURLに乗せてあるので
					compressPath = GetDownloadDataPath(path);
					if (File.Exists(compressPath))
					{
						memory = File.OpenRead(compressPath);
					}
					else
					{
						throw new FileNotFoundException(compressPath + "'s not found!");
					}
				}

				//Create Decompress Stream.
				if (isCompress)
				{
					reader = ZlibUtilStream.Decompress(memory, CompressZlibFormat);
				}
				else
				{
					// The raw source becomes the reader and memory is cleared, so the same stream
					// is disposed only once, through reader.
					reader = memory;
					memory = null;
				}

				//Create Write Stream.
				//On memory or file write.
				if (isReadForMemory)
				{
					//オンメモリならメモリストリーム
					writer = new MemoryStream();
				}
				else
				{
					// FileMode.Create truncates an earlier partial write at the destination.
					writer = File.Open(path, FileMode.Create);
				}
			}
			catch (Exception e)
			{
				errorCallback(e, false);
				// The flag carries the failure out of the try so the coroutine can end right after
				// the catch.
				YieldBreak = true;
			}
			if (YieldBreak)
			{
				yield break;
			}

			//Connect Stream and Write.
			cStreamWriter streamWriter = cStreamWriter.Start(reader, writer, 2048);
			while (!streamWriter.Done)
			{
				yield return null;
			}
			if (streamWriter.Error != null)
			{
				// The streams are disposed after reporting; an exception during disposal is only
				// logged, so the caller hears of the first failure alone.
				errorCallback(streamWriter.Error, streamWriter.ErrorState == cStreamWriter.eErrorState.WriteStreamIOException);
				try
				{
					if (memory != null) { memory.Dispose(); }
					if (writer != null) { writer.Dispose(); }
					if (reader != null) { reader.Dispose(); }
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
				yield break;
			}

			//disposeをcommitのエラー捕捉から分ける
			//リークと失敗を区別するため
			try
			{
				if (isReadForMemory)
				{
					// The memory callback receives the writer before it is disposed, together with
					// the byte count cStreamWriter reported.
					onMemoryResultCallback(writer, streamWriter.length);
				}
				if (memory != null) { memory.Dispose(); }
				if (writer != null) { writer.Dispose(); }
				if (reader != null) { reader.Dispose(); }
			}
			catch (System.Exception e)
			{
				errorCallback(e, false);
			}

			// Only when the data came from a cache file is a ".compress" file removed; in-memory
			// input leaves nothing behind.
			if (!string.IsNullOrEmpty(compressPath))
			{
				File.Delete(path + ".compress");
			}
		}

		/// <summary>
		/// 指定ファイルパスに指定バイト情報を転送。(コピー)
		/// </summary>
		public static System.Collections.IEnumerator DlcWriteFileAsync(string path, byte[] bytes, bool isCompress, Action<Exception, bool> errorCallback)
		{
			// Writes to the file at path; the IO flag from the stream writer is passed through
			// unchanged.
			return DlcStreamWriteAsync(path, bytes, isCompress, null, (e, io) => errorCallback(e, io));
		}

		/// <summary>
		/// 指定ファイルパスに指定バイト情報を転送。(コピー)
		/// </summary>
		public static System.Collections.IEnumerator DlcWriteOnMemoryAsync(string path, byte[] bytes, bool isCompress, Action<byte[]> onMemoryDataCallback, Action<Exception> errorCallback)
		{
			// Reads into memory only; the error callback drops the IO flag.
			return DlcStreamWriteAsync(path, bytes, isCompress
			, (s, l) =>
			{
				var buf = (s as MemoryStream).GetBuffer();

				//注意： GetBuffer()とlengthが違うので、しっかりとlengthでバッファの内容は切ってください。
				Array.Resize(ref buf, l);
				onMemoryDataCallback(buf);
			}
			, (e, io) => errorCallback(e)
			);
		}

		/// <summary>
		/// ファイル削除
		/// </summary>
		public static void DeleteFile(string path)
		{
			// Missing files are skipped rather than raising an error.
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public static string GetCdnURL(bool common, string DlcVersion)
		{
			// Trailing slashes are removed from the version before the fixed segment is appended,
			// e.g. "v1/" and "v1" give the same URL. The segment differs between common and
			// non-common content.
			if (common)
			{
				//共通
				return cNetworkManager.GetInstance().cdnURL + DlcVersion.TrimEnd('/') + "/b5077c0466bfa3b3e196f02b87073354/";
			}
			else
			{
				return cNetworkManager.GetInstance().cdnURL + DlcVersion.TrimEnd('/') + "/5c8c7cf0973a7f89471fdf7863f94be4/";
			}
		}

		public static string GetBannerURL()
		{
			return cNetworkManager.GetInstance().bannerURL;
		}

		/// <summary>
		/// DLC削除
		/// </summary>
		public static void DeleteDlcContents(bool cpk, string data_name)
		{
			// The stored name is rebuilt with the same hashing as the download side, chosen by the
			// cpk flag.
			string abname = string.Empty;
			if (cpk)
			{
				abname = GetCpkFileNameWithExecution(data_name);
			}
			else
			{
				abname = GetAssetBundleFileNameWithExecution(data_name);
			}
			foreach (var url in cAssetBundleConstants.GetRemoveUrls(abname))
			{
				// The file name part of each removal URL is used as a Directory.GetFiles search
				// pattern, so every matching file in that directory is deleted.
				string usePath = Path.GetDirectoryName(url);
				string useName = Path.GetFileName(url);

				foreach (var f in Directory.GetFiles(usePath, useName))
				{
					DeleteFile(f.Replace("\\","/"));
				}
			}
		}

		/// <summary>
		/// Wgetでダウンロードしたデータパス取得
		/// </summary>
		public static string GetDownloadDataPath(string url, string exe = ".compress")
		{
			// Example: a URL ending in "/abc" maps to temporaryCachePath + "/abc.compress".
			string assetFileName = Path.GetFileName(url);
			return GetCachePath() + assetFileName + exe;
		}

		/// <summary>
		/// ディレクトリ生成
		/// </summary>
		private static string MakeDirectroyNoExists(string path)
		{
			return path;
		}

		/// <summary>
		/// ダウンロードしたデータ保存パスを取得
		/// data_path(Assets/Resource)配下で付加
		/// </summary>
		public static string GetDocumentsPath()
		{
			string path = string.Empty;
			// Every branch returns a path ending in "/", so callers such as Exists append the
			// bundle name directly.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Takes the major version from the OS string, e.g. "iPhone OS 9.3" gives "9" and
				// then 9, which is 8 or more, so persistentDataPath is used. An unparsable version
				// falls through to the derived path.
				string systemVer = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
				string[] ver = systemVer.Split('.');
				float f_ver = -1f;
				if( float.TryParse( ver[0], out f_ver ) )
				{
					if( f_ver >= 8 )
					{
						//iPhoneの場合
						//persistentDataPath:Documentsになる
						return MakeDirectroyNoExists(Application.persistentDataPath + "/");
					}
				}
				//別環境ビルド用ですがDocumentが移動していることも検証して。。とすると起動を見なければいけないのでFalse
				path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
				// "/Data"を取り除く (LocalCloud用)
				path = path.Substring(0, path.LastIndexOf('/'));
				// IOSで断定可能となる直下Documentsを割り当て
				return MakeDirectroyNoExists(path + "/Documents/");
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				//PlayerActivity.java 参照 getPersistentDataPath()
				path = Application.persistentDataPath;
				return MakeDirectroyNoExists(path + "/");
			}
			else
			{
				//Windows開発用に起動のスピード短縮
				//Editorで動かした場合にも一応対応
				//Assets/Resourceが配下なので付加
				//パスが長いと動的読み込みに失敗するので、チョット短く
				return MakeDirectroyNoExists(Application.dataPath + "/../Documents/");
			}
		}

		/// <summary>
		/// キャッシュ保存パスを取得
		/// data_path(Assets/Resource)配下で付加
		/// </summary>
		public static string GetCachePath()
		{
			// Trailing "/" lets GetDownloadDataPath and Exists append file names directly.
			return Application.temporaryCachePath + "/";
		}

		public static void ClearPathCache()
		{
			// Nulling the snapshots makes the next ExistsForPathCache or DeleteNeedlessDLC rescan
			// both directories.
			DocumentsPathes = null;
			CachePathes = null;
		}

		public static void DeleteNeedlessDLC(List<cDlcManifest> DlcManifestList)
		{
			// An empty manifest list deletes nothing and does not rescan.
			if (DlcManifestList.Count > 0)
			{
				List<string> deleteStrageList = new List<string>();

				if (DocumentsPathes == null)
				{
					InitPathCache();
				}
				string[] documentsPathes = DocumentsPathes;
				for (int i = 0; i < documentsPathes.Length; i++)
				{
					string path = documentsPathes[i];
					string fileName = Path.GetFileName(path);
					// A file is kept when some manifest entry has the same file name and is not
					// marked OnMemory.
					int index = DlcManifestList.FindIndex(delegate(cDlcManifest x) { return x.fileName == fileName && x.cache != eCacheType.OnMemory; });
					if (index < 0)
					{
						//ファイル名32 + '_' 32byteに合致するもの（マニフェスト無いもの)
						//OSにより、hashが文字列型になったり整数型になったりする
						if (fileName.Length == 32 + 1 + 32 && fileName[32] == '_')
						{
							deleteStrageList.Add(path);
						}
					}
				}
				// Paths are collected before deleting so the snapshot array is not changed while
				// it is walked; the rescan afterwards keeps the cached listing in step with the
				// deletions.
				foreach (var deletePath in deleteStrageList)
				{
					File.Delete(deletePath);
				}
				InitPathCache();
			}
		}

		//パス情報キャッシュ
		private static string[] DocumentsPathes;
		private static string[] CachePathes;

		private static void InitPathCache()
		{
			// One-time snapshot of both directories; files created later are not seen until
			// ClearPathCache or another InitPathCache.
			DocumentsPathes = Directory.GetFiles(GetDocumentsPath());
			CachePathes = Directory.GetFiles(GetCachePath());
		}

		/// <summary>
		/// Answers from the directory snapshots instead of touching the disk: true when either
		/// snapshot has a file whose name matches the loader's bundle name, and false for loaders
		/// without a DLC manifest.
		/// </summary>
		public bool ExistsForPathCache()
		{
			if (DocumentsPathes == null)
			{
				InitPathCache();
			}
			if (m_assetLoader.DLCManifest != null)
			{
				if (Array.Find(DocumentsPathes, delegate(string x) { return CSObject.IsSameDiscrimination(Path.GetFileName(x), m_assetLoader.abname); }) != null)
				{
					return true;
				}
				if (Array.Find(CachePathes, delegate(string x) { return CSObject.IsSameDiscrimination(Path.GetFileName(x), m_assetLoader.abname); }) != null)
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Checks the disk on each call. Cache and Documents build the expected file path and
		/// report true when checkAndCleanupDlcAndFixedUrl returns false; OnMemory and any other
		/// cache type report false.
		/// </summary>
		public bool Exists()
		{
			bool ret = false;
			if (m_assetLoader.DLCManifest != null)
			{
				string path = string.Empty;

				switch (m_assetLoader.DLCManifest.cache)
				{
					case eCacheType.UnityCache:
						{
							ret = UnityEngine.Caching.IsVersionCached(path, 0);
							return ret;
						}
					case eCacheType.Cache:
						{
							path = GetCachePath() + m_assetLoader.abname;
							break;
						}
					case eCacheType.Documents:
						{
							path = GetDocumentsPath() + m_assetLoader.abname;
							break;
						}
					default:
						{
							ret = false;
							return ret;
						}
				}
				ret = !(m_assetLoader.checkAndCleanupDlcAndFixedUrl(path, null));
			}
			return ret;
		}

		public void UnloadAssetBundle(bool unloadAllLoadedObjects)
		{
			// Unloading during a load only records a footprint; it does not stop or wait for the
			// load.
			if (m_isLoading || IsLoadingAssets)
			{
                cGameManager.SetSmartBeatExtraFootprint("cAssetBundle.UnloadAssetBundle:During data reading, it was called the release procedure!:" + url, "_uab", true);
            }
            if (m_dependenciesAssetBundle != null)
			{
				// Each dependency loses one reference; it tears down only if that was its last
				// one.
				foreach (var dependAssetBundle in m_dependenciesAssetBundle)
				{
					(dependAssetBundle as cAssetBundle).Unload(unloadAllLoadedObjects);
				}
				m_dependenciesAssetBundle.Clear();
				m_dependenciesAssetBundle = null;
			}
			if (null != m_loadWWW)
			{
				m_loadWWW.Unload(unloadAllLoadedObjects);
				m_loadWWW = null;
			}
		}

		public void Unload(bool unloadAllLoadedObjects = false)
		{
			// Only the release that brings the count to zero tears down. The order is: drop cached
			// objects, release the borrowed pool, unload dependencies and the cWWW, release the
			// loader, then unregister from the manager.
			int refCount = base.Release();
			if (refCount <= 0)
			{
				m_loadObject = null;
				m_loadTextAssets = null;
				if (m_refAssetPool != null)
				{
					m_refAssetPool.Release();
					m_refAssetPool = null;
				}

				UnloadAssetBundle(unloadAllLoadedObjects);
				ReleaseAssetLoader();

				if (cResourceManager.GetInstance() != null)
				{
					cResourceManager.GetInstance().RemoveAssetBundleList(this);
				}
			}
		}

		public override int AddReference()
		{
			// Only the 0-to-1 transition registers with the manager, so a bundle is listed once
			// however many holders it has.
			int refCount = base.AddReference();
			if (refCount == 1)
			{
				cResourceManager.GetInstance().AddAssetBundleList(this);
			}
			return refCount;
		}

		public override int Release()
		{
			// Returns the count as it stands after Unload has decremented it.
			Unload(false);//!< ここで必ずUnloadをしてDownload側も参照をデクリメントする必要がある。
			return ReferenceCount;
		}

		private void CreateAssetLoader(eLoadType type, string path)
		{
			if (m_assetLoader != null)
			{
				ReleaseAssetLoader();
			}

			// The table is indexed by the numeric value of type, so its entry order has to line up
			// with the eLoadType members.
			m_assetLoader = AssetLoaderFactory[(int)type](this, path, type);
		}

		private void ReleaseAssetLoader()
		{
			if (m_assetLoader != null)
			{
				// Releasing while busy is allowed but leaves a footprint with the URL for later
				// diagnosis.
				if (m_isLoading || IsLoadingAssets)
				{
                    cGameManager.SetSmartBeatExtraFootprint("cAssetBundle.ReleaseAssetLoader:During data reading, it was called the release procedure!:" + url, "_ual", true);
                }

				m_assetLoader.Release();
				m_assetLoader = null;
			}
		}

		private bool isDownloadUsed()
		{
			bool isDownloadUsed = true;

			return isDownloadUsed;
		}

		public System.Collections.IEnumerator LoadAsync()
		{
			bool isErrorDialog = false;
			string errorCode = string.Empty;
			// Downloads when the loader has a DLC manifest and the manager is not in editor mode,
			// or when the loader has a system data type; everything else loads from local
			// resources.
			if ((m_assetLoader.DLCManifest != null && !mng.editorMode && isDownloadUsed()) || m_assetLoader.systemDataType != eSystemDataType.None)
			{
				aDownloadHandler downloadHandler = null;

				//Wait
				while (mng.DownloadHanlderList.Count >= DownloadHanderLimit)
				{
					yield return null;
				}

				// A handler already working on the same bundle name is waited on rather than
				// duplicated.
				aDownloadHandler adh = mng.DownloadHanlderList.Find(delegate(aDownloadHandler x) { return CSObject.IsSameDiscrimination(x.DetermineName, m_assetLoader.abname); });

				if (adh != null)
				{
					//書かれたダウンロードが完了するまでは待機しないといけない。
					while (!adh.isDone)
					{
						yield return null;
					}

					//待機終了
					if (adh.assetLoader != null)
					{
						//depedencyの場合は待つ
						if (adh.assetLoader.type == m_assetLoader.type
						|| (adh.assetLoader.type == eLoadType.Dependencies && m_assetLoader.type == eLoadType.MultiObjectNoLoadAsset)
						|| (adh.assetLoader.type == eLoadType.MultiObjectNoLoadAsset && m_assetLoader.type == eLoadType.Dependencies))
						{
							downloadHandler = adh;
							downloadHandler.AddReference();
						}
					}
				}

				if (downloadHandler == null)
				{
					bool bDLCStrageSaved = true;
					if (m_assetLoader.systemDataType != eSystemDataType.None)
					{
						downloadHandler = new cDownloadHandlerTypeOnMemory(m_assetLoader);
					}
					else
					{
						// Param/ files are forced to OnMemory below, but common content marked
						// OnMemory is still stored in Documents.
						eCacheType cache = (m_mng.cacheSettingUsed) ? eCacheType.Cache : eCacheType.Documents;
						m_assetLoader.DLCManifest.cache = cache;

						//メモリに書き込み
						//極力メモリに保持して、ファイル数でメモリ使おうか
						//sheet_FriendsMission_Info_Ranking.xml　オフラインプレイが正常に終了しない原因の1つ
						if (m_assetLoader.basename.IndexOf("Param/") != -1)
						{
							//DLCをメモリに置くなるべく置かない
							m_assetLoader.DLCManifest.cache = eCacheType.OnMemory;
						}

						switch (m_assetLoader.DLCManifest.cache)
						{
							case eCacheType.UnityCache:
							case eCacheType.Cache:
								downloadHandler = new cDownloadHandlerTypeOnStrage(m_assetLoader, true);
								break;
							case eCacheType.Documents:
								downloadHandler = new cDownloadHandlerTypeOnStrage(m_assetLoader, false);
								break;
							case eCacheType.OnMemory:
								{
									//コモンの場合は容量的にオンメモリ保存は難しい、Documentsにキャッシュしていく。
									if (m_assetLoader.isCommon)
									{
										downloadHandler = new cDownloadHandlerTypeOnStrage(m_assetLoader, false);
									}
									else
									{
										// Clearing this flag skips the free-space check, since
										// nothing is written to storage.
										bDLCStrageSaved = false;
										//自前で作った圧縮形式がなにかがおかしい。
										//zlibをサポートしてから
										//gzipのDecompressBlockでイレギュラーな終了してしまう。
										downloadHandler = new cDownloadHandlerTypeOnMemory(m_assetLoader);
									}
								}
								break;
							default:
								break;
						}
					}
					downloadHandler.downloadOnly = m_downloadOnly;
					downloadHandler.background = m_background;

					m_assetLoader.DetermineName = DetermineName.Trim(new char[] { '/' });

					downloadHandler.AddReference();
					downloadHandler.DetermineName = m_assetLoader.abname;

					// A failed Initialize ends the load with only the URL recorded;
					// UpdateAssetData is not run and the loading flag is cleared so waiters can go
					// on.
					if (!downloadHandler.Initialize())
					{

						m_url = downloadHandler.url;
						downloadHandler.Release();
						downloadHandler = null;
						m_isLoading = false;
						yield break;
					}

					if (m_assetLoader.DLCManifest != null)
					{
						if (bDLCStrageSaved)
						{
							//容量チェック(MB)でチェック
							long ConsumptionSizeMB = (m_assetLoader.DLCManifest.baseFileSize + m_assetLoader.DLCManifest.fileSize) / (1024 * 1024);
							if (ConsumptionSizeMB > cStorageAvailable.GetMB())
							{
								errorCode = Text.Get("DlcErrorCode_StorageAvailableShortage");
								yield return m_loader.StartCoroutine(cNetworkManager.ErrorReturnDialog(errorCode));
								cGameManager.Abort();
								yield break;
							}
						}
					}

					yield return m_loader.StartCoroutine(downloadHandler.LoadAsync(m_loader, delegate
					{
						return Permanently;
					}));
					try
					{
						m_loadWWW = downloadHandler.www;
						m_dependenciesAssetBundle = downloadHandler.dependenciesAssetBundle;
					}
					catch (System.Exception e)
					{
						isErrorDialog = true;
						cLog.Get().PoolErrorLog(Text.Get("HttpErrorCode_InvalidCode") + " " + e.Message, "Invalid Error");
						errorCode = Text.Get("HttpErrorCode_InvalidCode");
					}
					if (isErrorDialog)
					{
						yield return m_loader.StartCoroutine(cNetworkManager.ErrorReturnDialog(errorCode));
						cGameManager.Abort();
					}
				}
				else
				{
					try
					{
						m_loadWWW = downloadHandler.www;
						// The shared cWWW gets its own reference here because the original owner
						// will release its reference separately.
						m_loadWWW.AddReference();
						m_dependenciesAssetBundle = downloadHandler.dependenciesAssetBundle;
					}
					catch (System.Exception e)
					{
						isErrorDialog = true;
                        cLog.Get().PoolErrorLog(Text.Get("HttpErrorCode_InvalidCode") + " " + e.Message, "Invalid Error");
						errorCode = Text.Get("HttpErrorCode_InvalidCode");
					}
					if (isErrorDialog)
					{
						yield return m_loader.StartCoroutine(cNetworkManager.ErrorReturnDialog(errorCode));
						cGameManager.Abort();
					}
				}
				m_assetLoader.DetermineName = DetermineName.Trim(new char[] { '/' });

				m_url = downloadHandler.url;

				// An aborted download releases this bundle's handler reference and ends without
				// loading assets.
				if (downloadHandler.abort)
				{
					downloadHandler.Release();
					downloadHandler = null;
					m_isLoading = false;
					yield break;
				}

				//Donwload完了後処理
				yield return m_loader.StartCoroutine(m_assetLoader.LoadAssetAsync(m_loadWWW));

				// The handler reference is dropped only after the loader has finished reading from
				// the cWWW.
				downloadHandler.Release();

				downloadHandler = null;
			}
			else
			{
				//ローカル
				m_assetLoader.DetermineName = DetermineName.Trim(new char[] { '/' });
				// Loads synchronously, then yields once so both branches take at least one frame.
				m_assetLoader.LoadAssetFromResource();
				yield return null;
			}

			// Copying results before clearing the loading flag means queued asset loads resume
			// with the fields already filled.
			UpdateAssetData();
			//リトライ対応のためfalse設定をする
			m_isLoading = false;
		}

		/// <summary>
		/// Objects and None leave the fields alone because their assets live in the loader's pool.
		/// </summary>
		private void UpdateAssetData()
		{
			if (m_assetLoader == null)
			{
                cGameManager.SetSmartBeatExtraFootprint("asset loader is null!", "_ab", true);
				return;
			}
			switch (m_assetLoader.dataType)
			{
				case eLoadDataType.None:
					break;
				case eLoadDataType.Objects:
					break;
				case eLoadDataType.Manifest:
					m_manifest = m_assetLoader.manifest;
					break;
				case eLoadDataType.Text:
					m_loadText = m_assetLoader.text;
					break;
				case eLoadDataType.TextAssets:
					m_loadTextAssets = m_assetLoader.textAssets;
					break;
			}
		}

		private System.Collections.IEnumerator LoadAssetPreProcessAsync(string[] prefabNames, System.Action<string[]> loadNameCallback)
		{
			List<string> loadNamesList = new List<string>();
			//追加読み込み設定がある場合
			if (!m_assetLoader.isAddLoadEnabled)
			{
				Debug.LogError("Load Asset Process:deny type = " + m_assetLoader.type);
				yield break;
			}

			// 重複チェック
			var thread = cThread.Start(() =>
			{
				// When a binder pool is borrowed, names are looked up there, so shared assets are
				// not loaded twice.
				cAssetPool assetPool = (m_refAssetPool == null) ? m_assetLoader.assetPool : m_refAssetPool;
				foreach (string prefabName in prefabNames)
				{
					cAssetPoolItem ret = assetPool.Find(delegate(cAssetPoolItem x) { return CSObject.IsSameDiscrimination(prefabName, x.name); });
					if (ret == null)
					{
						//新規読み込み
						loadNamesList.Add(prefabName);
						continue;
					}

					//参照元のアセットバンドルから入手したアセットバンドルが無い場合には追加する。
					if ((null != m_refAssetPool) && (null == m_assetLoader.assetPool.Find(delegate(cAssetPoolItem x) { return CSObject.IsSameDiscrimination(prefabName, x.name); })))
					{
						m_assetLoader.assetPool.AddItem(ret, prefabName);
						ret.AddReference();
					}
				}
			});
			//ここではスレッドと同期しない。
			while (!thread.Done)
			{
				yield return null;
			}

			// Example: names {"A","B"} with "A" already pooled produce a callback with {"B"}; if
			// every name is pooled the callback is skipped.
			if (loadNamesList.Count == 0)
			{
				yield break;
			}

			loadNameCallback(loadNamesList.ToArray());
		}

		public void LoadAssetAsync(params string[] prefabNames)
		{
			// Ticket numbers come from the counter before it is incremented: the first call gets
			// 0, the next 1.
			int myCount = m_LoadingAssetsCounter++;
			m_LoadAssetAsyncQueue.Enqueue(myCount);
			m_loader.StartCoroutine(_LoadAssetAsync(myCount, prefabNames));
		}

		private System.Collections.IEnumerator _LoadAssetAsync(int myCount, params string[] prefabNames)
		{
			//現在のキューにアイテムが無くなったらタイムアップ
			if (m_LoadAssetAsyncQueue.Count == 0)
			{
				Debug.LogException(new UnityException("_LoadAssetAsync: fatal error!"));
				yield break;
			}

			//ロード順所え入れ終わり、アセットロード完了を持つ
			//現在の処理の終了、1.ダウンロード、2.ロード完了を待たなければならない
			//_LoadAssetAsyncをStartCoroutineしたのはロードの速度を上げるためであり
			//これでファイルの整合アクセスを失うとファイルロード破たん、デバイスのクラッシュもあり得る
			while (m_isLoading || m_LoadAssetAsyncQueue.Peek() != myCount)
			{
				yield return null;
			}

			string[] loadNames = null;
			yield return m_loader.StartCoroutine(LoadAssetPreProcessAsync(prefabNames, delegate(string[] x)
			{
				loadNames = x;
			}));

			//前処理終了後再度情報確認
			while (m_isLoading || m_LoadAssetAsyncQueue.Peek() != myCount)
			{
				yield return null;
			}

			//読み込みアセットが無くなったら抜ける
			if (loadNames == null)
			{
				//キューからはずす
				m_LoadAssetAsyncQueue.Dequeue();
				yield break;
			}

			if (m_assetLoader.DLCManifest != null && !mng.editorMode && isDownloadUsed())
			{
				//アセットバンドルから新規にロードしなければならないのでのので、ロード。
				if (m_loadWWW == null)
				{
					Load();

					while (m_isLoading || m_LoadAssetAsyncQueue.Peek() != myCount)
					{
						yield return null;
					}
				}

				//ダウンロード完了を待つ
				yield return m_loader.StartCoroutine(m_assetLoader.LoadAssetsAsync(m_loadWWW, loadNames));
			}
			else
			{
				//ローカル
				yield return m_loader.StartCoroutine(m_assetLoader.LoadAssetsFromResource(loadNames));
			}

			// The ticket is dequeued only after results are copied, so the next queued load starts
			// from updated data.
			UpdateAssetData();

			//キューからはずす
			m_LoadAssetAsyncQueue.Dequeue();
		}

		public void Load()
		{
			// The flag is raised before the coroutine starts so any waiter checking in the same
			// frame already sees the load as pending.
			m_isLoading = true;
			m_loader.StartCoroutine(LoadAsync());
		}

		public delegate aAssetLoader dAssetLoaderFactory(cAssetBundle ab, string path, eLoadType type);

		public static bool DlcErrorFromResourceRoad = false;
		/// <summary>
		/// Eleven constructors, one per eLoadType value in numeric order; CreateAssetLoader picks
		/// one by index.
		/// </summary>
		private static readonly dAssetLoaderFactory[] AssetLoaderFactory =
		{
			(ab, path, type) => new cAssetLoaderTypeDlcManifest(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeDlcManifestCommon(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeManifest(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeSingleObject(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeSingleGameObject(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeTextAsset(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeMultiTextAsset(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeMultiObjectNoLoadAsset(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeDependencies(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeCpk(ab, path, type),
			(ab, path, type) => new cAssetLoaderTypeMovie(ab, path, type),
		};
	}
}

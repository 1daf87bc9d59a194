/*
 * Asset loader variants that each work out, from a load path, the bundle file name, the data kind
 * and whether the bundle is common, then turn an opened bundle or the Resources folder into usable
 * data. Loaders built on aAssetLoaderTypeAssetLoadEnabled put each loaded object into their own
 * asset pool, keyed by asset name, and also into a binder pool when one is set. The other loaders
 * fill m_text, m_manifest or m_textAssets instead. Several constructors append "_" plus the DLC
 * manifest hash to the bundle name when a manifest is found. Release takes pooled items out of the
 * binder and frees the own pool once the reference count drops to zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace Samurai
{
	/// <summary>
	/// 【アセット読み込み】アセットプール追加読み込み有効タイプ.
	/// </summary>
	public class aAssetLoaderTypeAssetLoadEnabled : aAssetLoader
	{
		/// <summary>
		/// Own pool holding every object this loader registers; it is released and set to null when
		/// Release brings the count to zero or below.
		/// </summary>
		Network.cAssetPool m_assetPool;
		/// <summary>
		/// Optional second pool that mirrors each registration while set; it stays null until the
		/// binderAssetPool setter gets a value.
		/// </summary>
		Network.cAssetPool m_binderAssetPool;

		public aAssetLoaderTypeAssetLoadEnabled(cAssetBundle assetBundle, string path, eLoadType type) :
			base(assetBundle, path, type)
		{
			this.m_addLoadEnabled = true;
			this.m_assetPool = new Network.cAssetPool();
			this.m_binderAssetPool = null;
		}

		#region プロパティ

		override public string DetermineName
		{
			get
			{
				return base.DetermineName;
			}
			set
			{
				string determineName = value;
				// The pool takes the same name because GetAssetPool builds item keys from the
				// pool's DetermineName, so the two must match for lookups to hit.
				this.m_assetPool.DetermineName = determineName;
				base.DetermineName = determineName;
			}
		}

		/// <summary>
		/// アセットプール.
		/// </summary>
		override public Network.cAssetPool assetPool
		{
			get
			{
				return this.m_assetPool;
			}
		}

		/// <summary>
		/// バインダー用アセットプール.
		/// </summary>
		override public Network.cAssetPool binderAssetPool
		{
			set
			{
				// The previous binder's reference is dropped first, so replacing or clearing the
				// binder leaves no extra count on the old pool.
				if (this.m_binderAssetPool != null)
				{
					this.m_binderAssetPool.Release();
					this.m_binderAssetPool = null;
				}
				this.m_assetPool.Release();
				this.m_assetPool.AddReference();
				// A null value just clears the binder; later registrations then go to the own pool
				// only.
				this.m_binderAssetPool = value;
				if (this.m_binderAssetPool != null)
				{
					this.m_binderAssetPool.AddReference();
				}
			}
		}
		#endregion

		private Network.cAssetPoolItem GetAssetPool(string name)
		{
			// The lookup key is the pool name combined with the asset name, matched through
			// IsSameDiscrimination; LoadAssetsAsync uses this to skip names that are already
			// pooled.
			string path = CSObject.CombineToDiscrimination(m_assetPool.DetermineName, name);
			return m_assetPool.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, path));
		}

		public Network.cAssetPoolItem RegistAssetPool(Object obj, string name, SDebug.cMemoryUsedChecker checker)
		{
			try
			{
				// A null object, such as an asset missing from the bundle, throws into the catch
				// below. There it is logged with the pool and asset names and recorded as a
				// footprint, and the caller gets null instead of an exception.
				if (obj == null)
				{
					throw new System.NullReferenceException(" RegistAssetPool(obj=null)... name=" + name);
				}
				Network.cAssetPoolItem assetPool = new Network.cAssetPoolItem(obj, checker);
				m_assetPool.AddItem(assetPool, name);
				if (m_binderAssetPool != null)
				{
					// The same item goes into both pools, so Release must remove it from the
					// binder before freeing the own pool.
					m_binderAssetPool.AddItem(assetPool, name);
				}
				return assetPool;
			}
			catch (System.Exception e)
			{
				Debug.LogException(new System.Exception("assetpool=" + DetermineName + ", assetname=" + name, e));
				Samurai.App.cGameManager.SetSmartBeatExtraFootprint("RegistAssetPool exception:" + e.Message, "_ab", false);
			}

			return null;
		}

		/// <summary>
		/// Yields one frame at a time until the request finishes; LoadAssetsAsync steps these by
		/// hand rather than handing them to a scheduler.
		/// </summary>
		public IEnumerator wait(AssetBundleRequest request)
		{
			while (!request.isDone)
			{
				yield return null;
			}
		}

		public override IEnumerator LoadAssetsAsync(Network.cWWW www, params string[] filenames)
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();

			int index_max = filenames.Length;
			int index = 0;

			// Filenames are handled in batches of ten indices, so 25 names give batches of 10, 10
			// and 5. Empty or already pooled names still count toward the ten. Each batch is
			// started, waited on and registered before the next one begins.
			while (index < index_max)
			{
				List<IEnumerator> requestWaitList = new List<IEnumerator>();
				Dictionary<string, AssetBundleRequest> requestDict = new Dictionary<string, AssetBundleRequest>();

				int count = 0;
				while (index < index_max)
				{
					string filename = filenames[index];
					if (string.IsNullOrEmpty(filename) == false && filename != string.Empty)
					{
						Network.cAssetPoolItem assetPoolItem = GetAssetPool(filename);
						if (assetPoolItem == null)
						{
							try
							{
								AssetBundleRequest request = www.AssetBundle.LoadAssetAsync(filename);
								// A name repeated inside one batch makes Add throw; the catch logs
								// it, and that repeat is neither waited on nor registered again.
								requestDict.Add(filename, request);

								requestWaitList.Add(wait(request));
							}
							catch (System.Exception e)
							{
								Debug.LogException(e);
								Samurai.App.cGameManager.SetSmartBeatExtraFootprint("LoadAssetsAsync exception:" + e.Message, "_ab", false);
							}
						}
					}

					index++;
					count++;

					if (count >= 10)
					{
						break;
					}
				}

				// Each pass steps every pending wait. Removing at i shifts the next wait into slot
				// i, which is then stepped on the following pass. A frame is yielded after each
				// pass until no waits remain.
				while (requestWaitList.Count > 0)
				{
					for (int i = 0; i < requestWaitList.Count; i++)
					{
						IEnumerator wait = requestWaitList[i];
						if (!wait.MoveNext())
						{
							requestWaitList.RemoveAt(i);
						}
					}

					yield return null;
				}

				foreach (string key in requestDict.Keys)
				{
					AssetBundleRequest request = requestDict[key];
					// request.asset is null when the name is not in the bundle; RegistAssetPool
					// then logs it, and the rest of the batch still registers.
					this.RegistAssetPool(request.asset, key, checker);
				}
			}

			checker.check(www.baseName, filenames, true);
		}


		/// <summary>
		/// リソースのロード.
		/// </summary>
		/// <param name="filenames">File names.</param>
		public override IEnumerator LoadAssetsFromResource(params string[] filenames)
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();
			foreach (string filename in filenames)
			{
				if (string.IsNullOrEmpty(filename) || filename == string.Empty)
				{
					continue;
				}

				string path = string.Empty;

				// The folder is chosen by the type value, not the class. For
				// MultiObjectNoLoadAsset, m_path names the folder itself. Otherwise the folder
				// that contains m_path is used. Trim('/') drops leading and trailing slashes
				// before "/" plus the filename is appended.
				if (this.type == eLoadType.MultiObjectNoLoadAsset)
				{
					path = this.m_path.Trim('/');
				}
				else
				{
					path = System.IO.Path.GetDirectoryName(this.m_path).Trim('/');
				}

				Object asset = ResourcesLoad<Object>(path + "/" + filename, string.Empty);
				this.RegistAssetPool(asset, filename, checker);
				// One frame is yielded per file, so n non-empty names take n frames.
				yield return null;
			}
			checker.check(string.Empty, filenames, true);
			yield break;
		}

		/// <summary>
		/// リリース.
		/// </summary>
		public override int Release()
		{
			if (this.m_binderAssetPool != null)
			{
				// This loader's items are taken out of the binder before it is released, since
				// RegistAssetPool added them to both pools.
				foreach (Network.cAssetPoolItem item in this.m_assetPool)
				{
					this.m_binderAssetPool.RemoveItem(item);
				}
				this.m_binderAssetPool.Release();
				this.m_binderAssetPool = null;
			}
			int result = base.Release();
			// The own pool is freed only when the base reference count reaches zero or below;
			// until then, other holders keep using it.
			if (result <= 0)
			{
				this.m_assetPool.Release();
				this.m_assetPool = null;
			}

			return result;
		}
	}

	/// <summary>
	/// 【アセット読み込み】mpkタイプ.
	/// </summary>
	public class cAssetLoaderTypeCpk : aAssetLoader
	{
		public cAssetLoaderTypeCpk(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path; //.Trim('/');つけない事。cAssetBundle.LoadAssetAsync(string filename)のリソースをGetで取得できなくなる。
			m_abname = cAssetBundle.GetCpkFileNameWithExecution(m_assetbundle_path.Trim('/'));
			// ABNameチェック
			m_DLCManifest = mng.getDlcManifest(m_abname, App.eDLCManifestGetMode.AssetBundleName);
			// When a DLC manifest is found, its hash is appended, so name "x" with hash "h"
			// becomes "x_h".
			if (m_DLCManifest != null)
			{
				m_abname = m_abname + "_" + m_DLCManifest.hash;
			}
			m_dataType = eLoadDataType.NoneAssetBundle;
			m_isCommon = true;
		}
	}

	/// <summary>
	/// 【アセット読み込み】 .
	/// </summary>
	public class cAssetLoaderTypeDependencies : aAssetLoader
	{
		public cAssetLoaderTypeDependencies(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path.Trim('/');
			// The name is the trimmed path as given, with no hash appended. The DLC manifest
			// lookup below uses only the text before the first underscore, so "name_hash" is
			// looked up as "name".
			m_abname = m_assetbundle_path;

			// ABNameチェック
			this.m_DLCManifest = this.mng.getDlcManifest(this.m_abname.Split('_')[0], App.eDLCManifestGetMode.AssetBundleName);
			this.m_dataType = eLoadDataType.None;
		}
	}

	/// <summary>
	/// DlcManifest読み込みタイプ.
	/// </summary>
	public class cAssetLoaderTypeDlcManifest : aAssetLoader
	{
		public cAssetLoaderTypeDlcManifest(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path.Trim('/');
			m_abname = m_assetbundle_path;
			// Text data with system type DlcManifest; the name gets no bundle name conversion and
			// no hash.
			m_dataType = eLoadDataType.Text;
			m_systemDataType = eSystemDataType.DlcManifest;
		}

		public override IEnumerator LoadAssetAsync(Network.cWWW www)
		{
			// Only the downloaded text is copied into m_text; no asset bundle is opened for this
			// type.
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();

			// バイナリデータからテキストデータに変換.
			m_text = www.text;
			checker.check(www.baseName, true);
			yield break;
		}
	}

	/// <summary>
	/// DlcManifest読み込みタイプ共通.
	/// </summary>
	public class cAssetLoaderTypeDlcManifestCommon : cAssetLoaderTypeDlcManifest
	{
		public cAssetLoaderTypeDlcManifestCommon(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			// Identical to the base loader except that its CDN data is treated as common.
			m_isCommon = true;
		}
	}

	/// <summary>
	/// 【アセット読み込み】 .
	/// </summary>
	public class cAssetLoaderTypeManifest : aAssetLoader
	{
		public cAssetLoaderTypeManifest(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path.Trim('/');
			m_abname = m_assetbundle_path;
			m_dataType = eLoadDataType.Manifest;
			m_systemDataType = eSystemDataType.AssetBundleManifest;
		}

		public override IEnumerator LoadAssetAsync(Network.cWWW www)
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();
			AssetBundle manifestAssetBundle = www.AssetBundle;
			// Unity stores the manifest object of a manifest bundle under the asset name
			// "AssetBundleManifest".
			AssetBundleRequest request = manifestAssetBundle.LoadAssetAsync("AssetBundleManifest");
			while(!request.isDone)
			{
				yield return null;
			}
			// The as cast leaves m_manifest null if the asset is of another type.
			m_manifest = request.asset as AssetBundleManifest;
			checker.check("manifest", true);
		}
	}

	/// <summary>
	/// 【アセット読み込み】ムービータイプ.
	/// </summary>
	public class cAssetLoaderTypeMovie : aAssetLoader
	{
		public cAssetLoaderTypeMovie(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path; //.Trim('/');つけない事。cAssetBundle.LoadAssetAsync(string filename)のリソースをGetで取得できなくなる。
			m_abname = cAssetBundle.GetCpkFileNameWithExecution(m_assetbundle_path.Trim('/'));
			// ABNameチェック
			m_DLCManifest = mng.getDlcManifest(m_abname, App.eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname = m_abname + "_" + m_DLCManifest.hash;
			}
			// This differs from the Cpk loader only in its data type.
			m_dataType = eLoadDataType.NoneCompress;
			m_isCommon = true;
		}
	}

	/// <summary>
	/// 【アセット読み込み】 MultiObjectAssetLoadEnabled.
	/// </summary>
	public class cAssetLoaderTypeMultiObjectNoLoadAsset : aAssetLoaderTypeAssetLoadEnabled
	{
		public cAssetLoaderTypeMultiObjectNoLoadAsset(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path; //.Trim('/');つけない事。cAssetBundle.LoadAssetAsync(string filename)のリソースをGetで取得できなくなる。
			// Uses the asset bundle name conversion rather than the Cpk one; the pool-based
			// loading comes from the base class.
			m_abname = cAssetBundle.GetAssetBundleFileNameWithExecution(m_assetbundle_path.Trim('/'));
			// ABNameチェック
			m_DLCManifest = mng.getDlcManifest(m_abname, App.eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname = m_abname + "_" + m_DLCManifest.hash;
			}
			m_dataType = eLoadDataType.None;
		}
	}

	/// <summary>
	/// 【アセット読み込み】テキストデータ複数読みこみ.
	/// </summary>
	public class cAssetLoaderTypeMultiTextAsset : aAssetLoader
	{
		public cAssetLoaderTypeMultiTextAsset(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path; //.Trim('/');つけない事。cAssetBundle.LoadAssetAsync(string filename)のリソースをGetで取得できなくなる。
			m_abname = cAssetBundle.GetAssetBundleFileNameWithExecution(m_assetbundle_path.Trim('/'));
			// ABNameチェック
			m_DLCManifest = mng.getDlcManifest(m_abname, App.eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname = m_abname + "_" + m_DLCManifest.hash;
			}
			m_dataType = eLoadDataType.TextAssets;
		}

		public override IEnumerator LoadAssetAsync(Network.cWWW www)
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();
			// Loads every TextAsset in the bundle; the order of m_textAssets follows
			// request.allAssets.
			AssetBundleRequest request = www.AssetBundle.LoadAllAssetsAsync<TextAsset>();
			while(!request.isDone)
			{
				yield return null;
			}
			m_textAssets = new TextAsset[request.allAssets.Length];
			for (int i = 0; i < m_textAssets.Length; i++)
			{
				// Each element is cast, which throws if it is not a TextAsset.
				m_textAssets[i] = (TextAsset)request.allAssets[i];
			}
			checker.check(www.baseName, true);
		}

		public override void LoadAssetFromResource()
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();
			// Resources counterpart: loads all TextAssets found under m_path.
			m_textAssets = ResourcesLoadAll<TextAsset>(m_path, string.Empty);
			checker.check(m_path, true);
		}
	}

	/// <summary>
	/// 【アセット読み込み】シングルゲームオブジェクト.
	/// </summary>
	public class cAssetLoaderTypeSingleGameObject : cAssetLoaderTypeSingleObject
	{
		public cAssetLoaderTypeSingleGameObject(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
		}

		public override IEnumerator LoadAssetAsync(Network.cWWW www)
		{
			// The bundle entry carries the ".prefab" extension, so the pool key is m_filename plus
			// ".prefab". The shared batching loader does the work.
			return LoadAssetsAsync(www, new string[] { m_filename + ".prefab" });
		}

		public override void LoadAssetFromResource()
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();
			
			GameObject gameObject = ResourcesLoad<GameObject>(m_path, ".prefab");
			// Registers under the last segment of m_path, without ".prefab", so the key differs
			// from the one LoadAssetAsync uses.
			string filename = System.IO.Path.GetFileName(m_path);
			this.RegistAssetPool(gameObject, filename, checker);
			
			checker.check(m_path, true);
		}
	}

	/// <summary>
	/// 【アセット読み込み】テキスト用シングルオブジェクト.
	/// </summary>
	public class cAssetLoaderTypeSingleObject : aAssetLoaderTypeAssetLoadEnabled
	{
		public cAssetLoaderTypeSingleObject(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			// GetAssetBundleFilePath splits the path into the bundle path, returned here, and the
			// asset file name, written to m_filename.
			m_assetbundle_path = cAssetBundle.GetAssetBundleFilePath(path, out m_filename);
			m_abname = cAssetBundle.GetAssetBundleFileNameWithExecution(m_assetbundle_path);
			// ABNameチェック
			m_DLCManifest = mng.getDlcManifest(m_abname, App.eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname = m_abname + "_" + m_DLCManifest.hash;
			}
			
			m_dataType = eLoadDataType.Objects;
		}

		public override IEnumerator LoadAssetAsync(Network.cWWW www)
		{
			// A one-name call into the batching loader, so an asset already in the pool is not
			// loaded again.
			return LoadAssetsAsync(www, new string[] { m_filename });
		}

		public override void LoadAssetFromResource()
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();

			Object obj = ResourcesLoad<Object>(m_path, string.Empty);
			// The pool key is the last segment of m_path.
			string filename = System.IO.Path.GetFileName(m_path);
			this.RegistAssetPool(obj, filename, checker);

			checker.check(m_path, true);
		}
	}

	/// <summary>
	/// 【アセット読み込み】テキストデータ読み込み.
	/// </summary>
	public class cAssetLoaderTypeTextAsset : cAssetLoaderTypeSingleObject
	{
		public cAssetLoaderTypeTextAsset(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			// Overrides the Objects data type set by the base constructor; results go to
			// m_textAssets rather than the pool.
			m_dataType = eLoadDataType.TextAssets;
		}

		public override IEnumerator LoadAssetAsync(Network.cWWW www)
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();
			AssetBundleRequest request = www.AssetBundle.LoadAssetAsync(filename);
			while (!request.isDone)
			{
				yield return null;
			}
			// The cast throws if the asset is of another type; a missing asset leaves one null
			// element.
			m_textAssets = new TextAsset[] { (TextAsset)request.asset };
			checker.check(www.baseName, true);
		}

		public override void LoadAssetFromResource()
		{
			SDebug.cMemoryUsedChecker checker = new SDebug.cMemoryUsedChecker();
			TextAsset textAsset = ResourcesLoad<TextAsset>(m_path, string.Empty);
			m_textAssets = new TextAsset[] { textAsset };
			checker.check(m_path, true);
		}
	}
}

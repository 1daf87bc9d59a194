/*
 * Keeps asset bundle binders loaded for the life of the app. There is a fixed set of resident UI
 * bundles set up in Initialize, plus per-group caches of samurai, kunoichi, item and weapon
 * bundles that load on demand. Callers run Initialize, poll IsInitializedWait until it turns
 * false, then call InitializedEnd. Group loadX coroutines may run after that, and Uninitialize
 * releases everything. Each cache is a lazily sized array indexed by an id or an id bucket: hasX
 * allocates the array and reports whether a slot is filled, and loadX fills it only in high-spec
 * mode.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App {

//-----------------------------------------------------------------------------
// Global ResidentController
public class cGlobalAssetBundleBinder
{

	/// <summary>
	/// Values index m_Resident; Max is only the array length and names no bundle.
	/// </summary>
	public enum eResident
	{
		CommonUI,
		HomeUI,
		Actor2DDummyItemThumb,
		ActorPublicCommonSettings,
		Max,
	}

	//memory size limit(MB)
	private const int LimitMemorySizeMB = 768;
	/// <summary>
	/// Set in Initialize; until then it is 0, so HighSpecMode is false and every loadX coroutine
	/// does nothing.
	/// </summary>
	private int m_systemMemorySizeMB;

	/// <summary>
	/// In low-spec mode only the CommonUI slot is filled, so every loop over this array skips null
	/// slots.
	/// </summary>
	private cAssetBundleBinder[] m_Resident;

	//!About group-----------------------------------------------------------------
	//Samurai/Home/Battle
	private cAssetBundleBinder[] m_samuraiThumb;
	//Samurai/Battle
	private cAssetBundleBinder[] m_samuraiActor2D;
	//Samurai/Battle
	private cAssetBundleBinder[] m_samuraiActor;
	//Kunoichi/Common
	private cAssetBundleBinder[] m_kunoichiThumb;
	//Kunoichi/Common
	private cAssetBundleBinder[] m_kunoichiActor2D;
	//Kunoichi/Common(mark)
	private cAssetBundleBinder[] m_kunoichiMark;
	//Kunoichi/Common(chasing)
	private cAssetBundleBinder[] m_kunoichiPursuit;
	//Item/Home/Battle(Thumb)
	private cAssetBundleBinder[][] m_ItemThumb;
	//Item/Home/Battle
	private	cAssetBundleBinder[][] m_Item;
	//Weapon/Battle
	private cAssetBundleBinder[] m_weaponActor;
	//-----------------------------------------------------------------------------


	private cResourceManager ResourceManager {
		get {
			// Resolved through the singleton on each access rather than cached.
			return cResourceManager.GetInstance();
		}
	}

	public bool HighSpecMode {
		get {
			// Strictly greater: a device reporting exactly 768 MB is low-spec, while one reporting
			// 1024 MB is high-spec.
			return m_systemMemorySizeMB > LimitMemorySizeMB;
		}
	}

	//
	public void Initialize()
	{
		// Read before the null guard, so a repeated Initialize refreshes the mode without
		// reloading the resident bundles.
		m_systemMemorySizeMB = SystemInfo.systemMemorySize;
		Debug.LogInfo("HighSpecMode="+HighSpecMode+", memory size="+m_systemMemorySizeMB+"MB");
		
		// Resident bundles load only once; Uninitialize sets this back to null so a later
		// Initialize can load them again.
		if (this.m_Resident == null) {
			m_Resident = new cAssetBundleBinder[(int)eResident.Max];

			//-------------------------------------------------
			//UI-Common Atlas
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			list.Add("SamuraiThumb");
			list.Add("ItemThumb");

			//UICommon
			// UICommon/BarSkillIcon
			list.Add("UISkillIcon");
			// UICommon/CommandSkillButton
			list.Add("UICommandSkillButton");

			//UIHex
			list.Add("UIHexIcon");

			//UIStaminaGauge
			list.Add("UIStaminaGauge");

			//UIStaminaGauge2(Same as UIStaminaGauge)
			list.Add("UIStaminaGauge2");

			// These four atlases join the same CommonUI bundle only in high-spec mode, so low-spec
			// devices keep fewer common UI assets resident.
			if (this.HighSpecMode) {
				// AnimationUIInit
				list.Add("Background");

				//UIItemInfoPopup
				list.Add("UIItemInfoPopup");

				//UIItemInfoPopup(ItemType==weapon)
				list.Add("UIItemInfoPopupWeapon");

				//UIItemInfoPopup(ItemType==samurai)
				list.Add("UIItemInfoPopupSamurai");
			}

			// LoadBinder takes a string array, so the ArrayList is copied out with the names in
			// the order they were added.
			string[] array = (string[])list.ToArray(typeof(string));
			// CommonUI is the only resident bundle loaded in every mode.
			m_Resident[(int)eResident.CommonUI] = ResourceManager.LoadBinder("UI/Common", array);
			//High-Spec
			if (this.HighSpecMode) {
				// The remaining resident slots stay null on low-spec devices; IsLoadingUI,
				// InitializedEnd and Uninitialize all tolerate that.
				m_Resident[(int)eResident.HomeUI] = ResourceManager.LoadBinder("UI/Home", new string[]{ "UIKunoichiList", "UIKunoichiListThumbnail" });
				m_Resident[(int)eResident.Actor2DDummyItemThumb] = ResourceManager.LoadBinder("Actor2D/DummyItemThumb/No000", new string[]{ });
				m_Resident[(int)eResident.ActorPublicCommonSettings] = ResourceManager.LoadBinder("Actor/Public/CommonSettings", new string[]{ });
			}
			//-------------------------------------------------
		}
	}

	/// <summary>
	/// True while any non-null resident binder still reports IsLoading; it is false when nothing
	/// has been loaded yet.
	/// </summary>
	private bool IsLoadingUI {
		get {
			if (m_Resident != null) {
				foreach (cAssetBundleBinder binder in m_Resident)
				{
					if (binder != null && binder.IsLoading) {
						return true;
					}
				}
			}
			return false;
		}
	}

	//
	public bool IsInitializedWait
	{
		get
		{
			// Callers wait while this is true and call InitializedEnd once it turns false.
			return IsLoadingUI;
		}
	}

	//
	public void InitializedEnd()
	{
		// Mirrors the post-load steps of the loadX coroutines, which perform them only after
		// waiting on IsLoading. Call it once resident loading has finished.
		if (m_Resident != null) {
			foreach (cAssetBundleBinder binder in m_Resident) {
				if (binder != null) {
					binder.Permanently = true;
					//AdditiveMode
					if (HighSpecMode) {
						// On low-spec devices the resident binders become permanent but are not
						// switched to additive pool mode.
						binder.assetPoolAdditiveMode = true;
					}
					//To save memory managed with AssetPool, dispose of the asset bundle.
					binder.assetBundle.UnloadAssetBundle(false);
				}
			}
		}
	}

	//
	public void Uninitialize()
	{
		if (m_Resident != null) {
			foreach (cAssetBundleBinder binder in m_Resident) {
				if (binder != null) {
					// Released before the array reference is dropped, so no resident binder is
					// left unreleased.
					binder.Release();
				}
			}
			// Cleared so that Initialize will rebuild the resident set.
			m_Resident = null;
		}

		// Every group cache is released here as well; each unload helper does nothing when its
		// array is still null.
		unloadSamuraiThumb();
		unloadSamuraiActor2D();
		unloadSamuraiActor();
		unloadKunoichiThumb();
		unloadKunoichiActor2D();
		unloadKunoichiMark();
		unloadKunoichiPursuit();
		unloadItemThumb();
		unloadItem();
		unloadWeaponActor();
	}

	//-----------------------------------------------------------------------------
	// Samurai/Home/Battle

	public bool hasSamuraiThumb(cSamuraiData data)
	{
		// max is first the array size and then reused as the bucket index.
		int max = 0;
		if (m_samuraiThumb == null) {
			int Count = cSamuraiData.Count;
			// One slot per 100 atlas ids. For example, Count 250 gives 3 slots (0 to 2), so
			// AtlasSrc must stay below 300.
			max = (Count / 100) + 1;
			m_samuraiThumb = new cAssetBundleBinder[max];
		}
		// Samurai sharing the same hundred, such as AtlasSrc 137 and 199, map to slot 1 and share
		// one binder.
		max = (int)data.AtlasSrc / 100;
		return m_samuraiThumb[max] != null;
	}

	/// <summary>
	/// In low-spec mode this coroutine ends at once without touching the cache, and hasSamuraiThumb
	/// does not even allocate the array.
	/// </summary>
	public IEnumerator loadSamuraiThumb(cSamuraiData data)
	{
		if (this.HighSpecMode) {
			// Also allocates the cache on first use, which the indexing below relies on.
			if (hasSamuraiThumb(data) == false) {
				int no = (int)data.AtlasSrc / 100;
				// The binder is loaded for the directory of the thumbnail atlas, so every samurai
				// in the bucket is served from that directory.
				string dir = System.IO.Path.GetDirectoryName(data.ThumbAtlasPath);
				m_samuraiThumb[no] = ResourceManager.LoadBinder(dir, new string[] {  });
				// The slot is filled before the first yield. A second call for the same bucket
				// during this wait finds it set and returns at once without waiting.
				while (m_samuraiThumb[no].IsLoading) {
					yield return null;
				}
				// Only reached in high-spec mode, so unlike the resident path the binder is always
				// made additive.
				m_samuraiThumb[no].Permanently = true;
				//AdditiveMode
				m_samuraiThumb[no].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_samuraiThumb[no].assetBundle.UnloadAssetBundle(false);
			}
		}
	}

	/// <summary>
	/// Called only from Uninitialize; releasing each binder and then dropping the array lets
	/// hasSamuraiThumb reallocate it later.
	/// </summary>
	private void unloadSamuraiThumb()
	{
		if (m_samuraiThumb != null) {
			foreach (cAssetBundleBinder binder in m_samuraiThumb) {
				if (binder != null) {
					binder.Release();
				}
			}
			m_samuraiThumb = null;
		}
	}
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	// Samurai/Battle
	
	public bool hasSamuraiActor2D(cSamuraiData data)
	{
		// One slot per samurai entry, indexed directly by AtlasSrc without bucketing, so AtlasSrc
		// must be below cSamuraiData.Count.
		if (m_samuraiActor2D == null) {
			int Count = cSamuraiData.Count;
			m_samuraiActor2D = new cAssetBundleBinder[Count];
		}
		return m_samuraiActor2D[(int)data.AtlasSrc] != null;
	}

	public IEnumerator loadSamuraiActor2D(cSamuraiData data)
	{
		if (this.HighSpecMode) {
			if (hasSamuraiActor2D(data) == false) {
				int id = (int)data.AtlasSrc;
				// Uses the directory of AtlasPath, the 2D actor atlas, not the thumbnail path.
				string dir = System.IO.Path.GetDirectoryName(data.AtlasPath);
				m_samuraiActor2D[id] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_samuraiActor2D[id].IsLoading) {
					yield return null;
				}
				m_samuraiActor2D[id].Permanently = true;
				//AdditiveMode
				m_samuraiActor2D[id].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_samuraiActor2D[id].assetBundle.UnloadAssetBundle(false);
			}
		}
	}

	private void unloadSamuraiActor2D()
	{
		if (m_samuraiActor2D != null) {
			foreach (cAssetBundleBinder binder in m_samuraiActor2D) {
				if (binder != null) {
					binder.Release();
				}
			}
			m_samuraiActor2D = null;
		}
	}
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	// Samurai/Battle
	
	public bool hasSamuraiActor(cSamuraiData data)
	{
		// Same direct indexing by AtlasSrc as the 2D actor cache, but with a separate array so 2D
		// and 3D binders are tracked independently.
		if (m_samuraiActor == null) {
			int Count = cSamuraiData.Count;
			m_samuraiActor = new cAssetBundleBinder[Count];
		}
		return m_samuraiActor[(int)data.AtlasSrc] != null;
	}

	public IEnumerator loadSamuraiActor(cSamuraiData data)
	{
		if (this.HighSpecMode) {
			if (hasSamuraiActor(data) == false) {
				int id = (int)data.AtlasSrc;
				// Loaded from the directory of ActorPath.
				string dir = System.IO.Path.GetDirectoryName(data.ActorPath);
				m_samuraiActor[id] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_samuraiActor[id].IsLoading) {
					yield return null;
				}
				m_samuraiActor[id].Permanently = true;
				//AdditiveMode
				m_samuraiActor[id].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_samuraiActor[id].assetBundle.UnloadAssetBundle(false);
			}
		}
	}

	private void unloadSamuraiActor()
	{
		if (m_samuraiActor != null) {
			foreach (cAssetBundleBinder binder in m_samuraiActor) {
				if (binder != null) {
					binder.Release();
				}
			}
			m_samuraiActor = null;
		}
	}
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	// Kunoichi/Common

	public bool hasKunoichiThumb(cKunoichiData data)
	{
		// Kunoichi thumbnails are bucketed by ID in groups of 100, like samurai thumbnails but
		// keyed on ID rather than AtlasSrc.
		int max = 0;
		if (m_kunoichiThumb == null) {
			int Count = cKunoichiData.Count;
			// For example, Count 45 gives a single slot, and ID 30 maps to slot 0.
			max = (Count / 100) + 1;
			m_kunoichiThumb = new cAssetBundleBinder[max];
		}
		max = (int)data.ID / 100;
		return m_kunoichiThumb[max] != null;
	}

	public IEnumerator loadKunoichiThumb(cKunoichiData data)
	{
		if (this.HighSpecMode) {
			if (hasKunoichiThumb(data) == false) {
				int no = (int)data.ID / 100;
				// Every kunoichi in the same hundred shares the directory-level binder loaded
				// here.
				string dir = System.IO.Path.GetDirectoryName(data.ThumbAtlasPath);
				m_kunoichiThumb[no] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_kunoichiThumb[no].IsLoading) {
					yield return null;
				}
				m_kunoichiThumb[no].Permanently = true;
				//AdditiveMode
				m_kunoichiThumb[no].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_kunoichiThumb[no].assetBundle.UnloadAssetBundle(false);
			}
		}
	}

	private void unloadKunoichiThumb()
	{
		if (m_kunoichiThumb != null) {
			foreach (cAssetBundleBinder binder in m_kunoichiThumb) {
				if (binder != null) {
					binder.Release();
				}
			}
			m_kunoichiThumb = null;
		}
	}
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	// Kunoichi/Common

	public bool hasKunoichiActor2D(cKunoichiData data)
	{
		// Buckets of 10 instead of 100. For example, Count 45 gives 5 slots, ID 23 maps to slot 2,
		// and IDs must stay below 50.
		int max = 0;
		if (m_kunoichiActor2D == null) {
			int Count = cKunoichiData.Count;
			max = (Count / 10) + 1;
			m_kunoichiActor2D = new cAssetBundleBinder[max];
		}
		max = (int)data.ID / 10;
		return m_kunoichiActor2D[max] != null;
	}

	public IEnumerator loadKunoichiActor2D(cKunoichiData data)
	{
		if (this.HighSpecMode) {
			if (hasKunoichiActor2D(data) == false) {
				// Must match the bucket computed in hasKunoichiActor2D, or the has check and the
				// load would use different slots.
				int id = (int)data.ID / 10;
				string dir = System.IO.Path.GetDirectoryName(data.AtlasPath);
				m_kunoichiActor2D[id] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_kunoichiActor2D[id].IsLoading) {
					yield return null;
				}
				m_kunoichiActor2D[id].Permanently = true;
				//AdditiveMode
				m_kunoichiActor2D[id].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_kunoichiActor2D[id].assetBundle.UnloadAssetBundle(false);
			}
		}
	}

	private void unloadKunoichiActor2D()
	{
		if (m_kunoichiActor2D != null) {
			foreach (cAssetBundleBinder binder in m_kunoichiActor2D) {
				if (binder != null) {
					binder.Release();
				}
			}
			m_kunoichiActor2D = null;
		}
	}
	//-----------------------------------------------------------------------------
	
	//-----------------------------------------------------------------------------
	// Kunoichi/Common(mark)
	
	public bool hasKunoichiMark(cKunoichiData data)
	{
		// Indexed directly by ID, so ID must be below cKunoichiData.Count.
		if (m_kunoichiMark == null) {
			int Count = cKunoichiData.Count;
			m_kunoichiMark = new cAssetBundleBinder[Count];
		}
		return m_kunoichiMark[(int)data.ID] != null;
	}

	public IEnumerator loadKunoichiMark(cKunoichiData data)
	{
		if (this.HighSpecMode) {
			if (hasKunoichiMark(data) == false) {
				int id = (int)data.ID;
				// Loaded from the directory of MarkPath.
				string dir = System.IO.Path.GetDirectoryName(data.MarkPath);
				m_kunoichiMark[id] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_kunoichiMark[id].IsLoading) {
					yield return null;
				}
				m_kunoichiMark[id].Permanently = true;
				//AdditiveMode
				m_kunoichiMark[id].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_kunoichiMark[id].assetBundle.UnloadAssetBundle(false);
			}
		}
	}
	
	private void unloadKunoichiMark()
	{
		if (m_kunoichiMark != null) {
			foreach (cAssetBundleBinder binder in m_kunoichiMark) {
				if (binder != null) {
					binder.Release();
				}
			}
			m_kunoichiMark = null;
		}
	}
	//-----------------------------------------------------------------------------
	
	//-----------------------------------------------------------------------------
	// Kunoichi/Common(chasing)
	
	public bool hasKunoichiPursuit(cKunoichiData data)
	{
		// Same direct ID indexing as the mark cache, kept in its own array.
		if (m_kunoichiPursuit == null) {
			int Count = cKunoichiData.Count;
			m_kunoichiPursuit = new cAssetBundleBinder[Count];
		}
		return m_kunoichiPursuit[(int)data.ID] != null;
	}
	
	public IEnumerator loadKunoichiPursuit(cKunoichiData data)
	{
		if (this.HighSpecMode) {
			if (hasKunoichiPursuit(data) == false) {
				int id = (int)data.ID;
				// Loaded from the directory of PursuitPath.
				string dir = System.IO.Path.GetDirectoryName(data.PursuitPath);
				m_kunoichiPursuit[id] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_kunoichiPursuit[id].IsLoading) {
					yield return null;
				}
				m_kunoichiPursuit[id].Permanently = true;
				//AdditiveMode
				m_kunoichiPursuit[id].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_kunoichiPursuit[id].assetBundle.UnloadAssetBundle(false);
			}
		}
	}
	
	private void unloadKunoichiPursuit()
	{
		if (m_kunoichiPursuit != null) {
			foreach (cAssetBundleBinder binder in m_kunoichiPursuit) {
				if (binder != null) {
					binder.Release();
				}
			}
			m_kunoichiPursuit = null;
		}
	}
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	// Item/Home/Battle(Thumb)

	public bool hasItemThumb(iItemData data)
	{
		// A negative thumbnail id counts as not loaded and allocates nothing.
		if (data.IDtoIntThumb < 0) {
			return false;
		}

		if (m_ItemThumb == null) {
			// One row per item category, so category must be in 0 to 27.
			m_ItemThumb = new cAssetBundleBinder[28][];
		}
		if (m_ItemThumb[data.category] == null) {
			// Each row is sized by the IDMaxThumb of the first item checked in that category;
			// later items of that category must fit in that size.
			m_ItemThumb[data.category] = new cAssetBundleBinder[data.IDMaxThumb];
		}
		int Frac = data.ThumbFrac;
		// A positive ThumbFrac groups ids into shared atlases, while zero or negative indexes by
		// id. For example, ThumbFrac 50 and id 120 give slot 2.
		int no = (Frac > 0) ? data.IDtoIntThumb / Frac : data.IDtoIntThumb;

		return m_ItemThumb[data.category][no] != null;
	}
	
	public IEnumerator loadItemThumb(iItemData data)
	{
		if (this.HighSpecMode) {
			if (hasItemThumb(data) == false) {
				int Frac = data.ThumbFrac;
				// Recomputed with the same formula as hasItemThumb so both refer to the same slot.
				int no = (Frac > 0) ? data.IDtoIntThumb / Frac : data.IDtoIntThumb;
				string dir = System.IO.Path.GetDirectoryName(data.GetThumbAtlasPath());
				m_ItemThumb[data.category][no] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_ItemThumb[data.category][no].IsLoading) {
					yield return null;
				}
				m_ItemThumb[data.category][no].Permanently = true;
				//AdditiveMode
				m_ItemThumb[data.category][no].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_ItemThumb[data.category][no].assetBundle.UnloadAssetBundle(false);
			}
		}
	}

	private void unloadItemThumb()
	{
		if (m_ItemThumb != null) {
			// Both levels of the jagged array may hold nulls: unused categories and unloaded
			// slots.
			foreach (cAssetBundleBinder[] binderArray in m_ItemThumb) {
				if (binderArray != null) {
					foreach (cAssetBundleBinder binder in binderArray) {
						if (binder != null) {
							binder.Release();
						}
					}
				}
			}
			m_ItemThumb = null;
		}
	}
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	// Item/Home/Battle

	public bool hasItem(iItemData data)
	{
		// Same scheme as thumbnails but driven by IDtoInt, IDMax and AtlasFrac.
		if (data.IDtoInt < 0) {
			return false;
		}

		if (m_Item == null) {
			m_Item = new cAssetBundleBinder[28][];
		}
		if (m_Item[data.category] == null) {
			m_Item[data.category] = new cAssetBundleBinder[data.IDMax];
		}
		int Frac = data.AtlasFrac;
		// For example, AtlasFrac 10 and IDtoInt 35 give slot 3, shared with ids 30 to 39.
		int no = (Frac > 0) ? data.IDtoInt / Frac : data.IDtoInt;

		return m_Item[data.category][no] != null;
	}

	public IEnumerator loadItem(iItemData data)
	{
		if (this.HighSpecMode) {
			if (hasItem(data) == false) {
				int Frac = data.AtlasFrac;
				int no = (Frac > 0) ? data.IDtoInt / Frac : data.IDtoInt;
				// Loaded from the directory of GetAtlasPath, not the thumbnail atlas.
				string dir = System.IO.Path.GetDirectoryName(data.GetAtlasPath());
				m_Item[data.category][no] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_Item[data.category][no].IsLoading) {
					yield return null;
				}
				m_Item[data.category][no].Permanently = true;
				//AdditiveMode
				m_Item[data.category][no].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_Item[data.category][no].assetBundle.UnloadAssetBundle(false);
			}
		}
	}

	private void unloadItem()
	{
		if (m_Item != null) {
			// Walks every category row and releases each loaded binder before dropping the whole
			// table.
			foreach (cAssetBundleBinder[] binderArray in m_Item) {
				if (binderArray != null) {
					foreach (cAssetBundleBinder binder in binderArray) {
						if (binder != null) {
							binder.Release();
						}
					}
				}
			}
			m_Item = null;
		}
	}
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	// Weapon/Battle
	
	public bool hasWeaponActor(cWeaponData data)
	{
		if (m_weaponActor == null) {
			// Fixed size rather than a data count, so weapon IDs must be in 0 to 2000.
			int Count = 2001;
			m_weaponActor = new cAssetBundleBinder[Count];
		}
		// Indexed directly by weapon ID without bucketing.
		return m_weaponActor[(int)data.ID] != null;
	}
	
	public IEnumerator loadWeaponActor(cWeaponData data)
	{
		if (this.HighSpecMode) {
			if (hasWeaponActor(data) == false) {
				int id = (int)data.ID;
				// Loaded from the directory of the weapon's ActorPath.
				string dir = System.IO.Path.GetDirectoryName(data.ActorPath);
				m_weaponActor[id] = ResourceManager.LoadBinder(dir, new string[] {  });
				while (m_weaponActor[id].IsLoading) {
					yield return null;
				}
				m_weaponActor[id].Permanently = true;
				//AdditiveMode
				m_weaponActor[id].assetPoolAdditiveMode = true;
				//To save memory managed with AssetPool, dispose of the asset bundle.
				m_weaponActor[id].assetBundle.UnloadAssetBundle(false);
			}
		}
	}

	/// <summary>
	/// Called only from Uninitialize, like the other unload helpers.
	/// </summary>
	private void unloadWeaponActor()
	{
		if (m_weaponActor != null) {
			foreach (cAssetBundleBinder binder in m_weaponActor) {
				if (binder != null) {
					binder.Release();
				}
			}
			m_weaponActor = null;
		}
	}
	//-----------------------------------------------------------------------------
}

}//end of namespace

/*
 * Starts asset bundle and binder loads for a subclass, marks each one Permanently and keeps it in
 * a list. Through that list, IsLoading can report progress and Release can free every load in one
 * pass. Subclasses call StartLoadBinder and StartLoadAssetBundle from StartLoad.
 */
using System.Collections.Generic;

namespace Samurai.App
{
	public abstract class aAssetBundlePreloader
	{
		private List<cAssetBundleBinder> m_Binder = new List<cAssetBundleBinder>();
		private List<cAssetBundle> m_AssetBundle = new List<cAssetBundle>();
		
		protected aAssetBundlePreloader()
		{
		}
		
		public void StartLoadBinder(cResourceManager rm, string path, params string[] prefabNames)
		{
			cAssetBundleBinder binder = rm.LoadBinder(path, prefabNames);
			binder.Permanently = true;
			this.m_Binder.Add(binder);
		}

		public void StartLoadAssetBundle(cResourceManager rm, string path)
		{
			cAssetBundle assetBundle = rm.Load(path, false);
			assetBundle.Permanently = true;
			this.m_AssetBundle.Add(assetBundle);
		}

		/// <summary>
		/// Subclasses start their loads here by calling the two StartLoad helpers.
		/// </summary>
		public abstract void StartLoad(cResourceManager rm);
		
		public bool IsLoading
		{
			get {
				// Returns true at the first load still running; each finished load it passes on
				// the way is marked Permanently again.
				for (int i = 0; i < this.m_Binder.Count; i++) {
					if (this.m_Binder[i].IsLoading == true) {
						return true;
					}
					this.m_Binder[i].Permanently = true;
				}
				for (int i = 0; i < this.m_AssetBundle.Count; i++) {
					if (this.m_AssetBundle[i].IsLoading == true) {
						return true;
					}
					this.m_AssetBundle[i].Permanently = true;
				}
				return false;
			}
		}
		
		public void Release()
		{
			// Items are removed from the front until both lists are empty, so a second call does
			// nothing.
			while (this.m_Binder.Count > 0) {
				this.m_Binder[0].Release();
				this.m_Binder.RemoveAt(0);
			}
			while (this.m_AssetBundle.Count > 0) {
				this.m_AssetBundle[0].Unload(false);
				this.m_AssetBundle.RemoveAt(0);
			}
		}
	}
}

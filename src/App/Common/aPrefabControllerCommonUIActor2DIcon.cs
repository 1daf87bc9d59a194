/*
 * Loads, swaps and releases a UI atlas for an icon, chosen through the abstract getIconPath. Each
 * instance holds one atlas at a time. Every atlas that is loaded is also recorded in a static list
 * shared by all instances, so releaseAtlasAll can release every outstanding atlas at once. m_Lock
 * keeps loads on one instance from overlapping, and it stops releaseAtlas while a load is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai;

namespace Samurai.App.Common
{
	/// <summary>
	/// 全てのアイテムのUI表現の元になるクラス
	/// </summary>
	public abstract class aPrefabControllerCommonUIActor2DIcon : aPrefabController
	{
		private static ArrayList s_AtlasAssetList = new ArrayList();

		public static void releaseAtlasAll()
		{
			foreach (cUIAtlas a in s_AtlasAssetList) {
				a.Release();
			}
			s_AtlasAssetList.Clear();
		}

		// members.

		protected cUIAtlas m_AtlasAsset;

		protected bool m_Lock;

		protected abstract string getIconPath(int icon);



		public aPrefabControllerCommonUIActor2DIcon(aSceneController parentScene) : base(parentScene)
		{
		}
		
		public override void Awake()
		{
			// ShowInit runs only when the object has a cMbUIControlIndexer component.
			cMbUIControlIndexer uigiTop = this.Object.GetComponent<cMbUIControlIndexer>();
			if (uigiTop == null) {
				return;
			}
			
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if (IsInitialize == false) {
				return;
			}
			
			if (this.IsPlaying == true) {
				return;
			}
		}


		/// <summary>
		/// アトラスのロード
		/// </summary>
		protected IEnumerator loadAtlas(int icon)
		{
			// Waits for an earlier load on this instance to finish so two loads never swap
			// m_AtlasAsset at the same time.
			while (m_Lock) {
				yield return null;
			}
			cUIAtlas old = m_AtlasAsset;
			m_Lock = true;
			
			cResourceManager rm = cGameManager.GetInstance().ResourceManager;
			var sync = rm.LoadUIAtlasAsync(getIconPath(icon), false);
			while (sync.IsLoading) {
				yield return null;
			}
			m_AtlasAsset = sync.UIAtlas;
			// The new atlas is registered before the old one is released, so the previous icon's
			// atlas stays held until its replacement is ready.
			s_AtlasAssetList.Add(m_AtlasAsset);
			sync.Release();
			
			if (old != null) {
				s_AtlasAssetList.Remove(old);
				old.Release();
			}
			
			m_Lock = false;
		}
		
		/// <summary>
		/// アトラスの解放
		/// </summary>
		protected void releaseAtlas()
		{
			// Returns without releasing while a load is running, since loadAtlas still has to set
			// and register m_AtlasAsset.
			if (m_Lock) {
				return;
			}
			
			if (m_AtlasAsset != null) {
				s_AtlasAssetList.Remove(m_AtlasAsset);
				m_AtlasAsset.Release();
				m_AtlasAsset = null;
			}
		}

		public override void OnDestroy()
		{
			releaseAtlas();
		}
	}
}

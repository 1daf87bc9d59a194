using System.Collections;
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Loads one UI atlas or ScriptableObject (So) by path in the background (cResourceManager
	/// LoadUIAtlasAsync / LoadSoAsync). While IsLoading it is listed in the resource manager, so a
	/// second request for the same path shares it. When done, UIAtlas or SoResource holds the
	/// result with one reference for each holder of this loader; each holder takes it and calls
	/// Release, and the loader's object goes away on the last Release.
	/// In DLCDownloadMode the asset is only fetched (made ready for later) and not kept.
	/// </summary>
	public class cMbResourceAsyncLoader : aMbReferenceObject
	{
		private cUIAtlas m_UIAtlas;
		private cSoResource m_SoResource;
		private bool m_DLCDownloadMode;
		private bool m_IsLoading;

		public cUIAtlas UIAtlas
		{
			get { return m_UIAtlas; }
			set { m_UIAtlas = value; }
		}

		public cSoResource SoResource
		{
			get { return m_SoResource; }
			set { m_SoResource = value; }
		}

		public bool DLCDownloadMode
		{
			get { return m_DLCDownloadMode; }
			set { m_DLCDownloadMode = value; }
		}

		public bool IsLoading
		{
			get { return m_IsLoading; }
		}

		/// <summary>
		/// Starts loading an atlas (the asset is a prefab holding a UIAtlas).
		/// </summary>
		public void LoadUIAtlas(string path)
		{
			BeginLoad();
			StartCoroutine(LoadProcess(path, true));
		}

		/// <summary>
		/// Starts loading a ScriptableObject.
		/// </summary>
		public void LoadSoResource(string path)
		{
			BeginLoad();
			StartCoroutine(LoadProcess(path, false));
		}

		public override int Release()
		{
			int count = base.Release();
			if (count <= 0)
			{
				EndLoad();
				if (this != null && gameObject != null)
				{
					Destroy(gameObject);
				}
			}
			return count;
		}

		private void BeginLoad()
		{
			m_IsLoading = true;
			if (cResourceManager.GetInstance() != null)
			{
				cResourceManager.GetInstance().AddResourceLoaderList(this);
			}
		}

		private void EndLoad()
		{
			if (cResourceManager.GetInstance() != null)
			{
				cResourceManager.GetInstance().RemoveResourceLoaderList(this);
			}
			m_IsLoading = false;
		}

		private IEnumerator LoadProcess(string path, bool atlas)
		{
			cResourceManager rm = cResourceManager.GetInstance();
			cAssetBundle ab = rm.Load(path);
			while (ab.IsLoading)
			{
				yield return null;
			}

			Object obj = ab.Object;
			if (!m_DLCDownloadMode && obj != null)
			{
				if (atlas)
				{
					GameObject go = obj as GameObject;
					UIAtlas uiAtlas = (go != null) ? go.GetComponent<UIAtlas>() : obj as UIAtlas;
					m_UIAtlas = new cUIAtlas(DetermineName, uiAtlas);
					for (int i = 1; i < ReferenceCount; i++)
					{
						m_UIAtlas.AddReference();
					}
				}
				else
				{
					ScriptableObject so = obj as ScriptableObject;
					m_SoResource = new cSoResource(DetermineName, so);
					for (int i = 1; i < ReferenceCount; i++)
					{
						m_SoResource.AddReference();
					}
				}
			}
			ab.Unload(false);

			EndLoad();
		}
	}
}

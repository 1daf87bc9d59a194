using System.Collections;
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// A file fetched from the web (banner server) by GET, shared by file name and reference count:
	/// while referenced it is listed in the resource manager, so LoadWebText/LoadWebImage of the
	/// same name hand out the same content. Load starts the fetch on the loader's coroutine host;
	/// IsLoading is true until it ends, then Success tells whether it arrived.
	/// </summary>
	public abstract class aWebContent : aReferenceObject
	{
		private MonoBehaviour m_Host;
		private bool m_IsLoading;
		private bool m_Success;

		public aWebContent(MonoBehaviour host)
		{
			m_Host = host;
		}

		public bool IsLoading
		{
			get { return m_IsLoading; }
		}

		public bool Success
		{
			get { return m_Success; }
		}

		/// <summary>
		/// Fetches url + filename; the content is known by filename.
		/// </summary>
		public void Load(string url, string filename)
		{
			DetermineName = filename;
			m_IsLoading = true;
			m_Success = false;
			AddReference();
			if (cResourceManager.GetInstance() != null)
			{
				cResourceManager.GetInstance().AddWebContentList(this);
			}
			m_Host.StartCoroutine(LoadProcess(url + filename));
		}

		public override int Release()
		{
			int count = base.Release();
			if (count <= 0 && cResourceManager.GetInstance() != null)
			{
				cResourceManager.GetInstance().RemoveWebContentList(this);
			}
			return count;
		}

		/// <summary>
		/// Takes the fetched bytes; false if they are not usable.
		/// </summary>
		protected abstract bool OnLoaded(WWW www);

		private IEnumerator LoadProcess(string url)
		{
			WWW www = new WWW(url);
			while (!www.isDone)
			{
				yield return null;
			}
			if (string.IsNullOrEmpty(www.error))
			{
				m_Success = OnLoaded(www);
			}
			else
			{
				Debug.LogWarning("web content load failed : " + url + " : " + www.error);
			}
			www.Dispose();
			m_IsLoading = false;
		}
	}
}

// Stands in for UnityEngine.Networking.DownloadHandler: receives the body of a UnityWebRequest (data, text).
using System;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;
		bool m_Done;

		/// <summary>Called on the main thread with the whole body when the request is done.</summary>
		internal virtual void Receive(byte[] body)
		{
			m_Data = body;
			m_Done = true;
		}

		public bool isDone { get { return m_Done; } }

		public byte[] data { get { return GetData(); } }

		public string text { get { return GetText(); } }

		protected virtual byte[] GetData() { return m_Data; }

		protected virtual string GetText()
		{
			byte[] b = GetData();
			if (b == null) return null;
			int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, start, b.Length - start);
		}

		public virtual void Dispose() { }
	}
}

// Stands in for UnityEngine.Networking.UploadHandler: the body sent with a UnityWebRequest.
using System;

namespace UnityEngine.Networking
{
	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }

		public string contentType { get; set; }

		public float progress { get { return 0f; } }

		public virtual void Dispose() { }
	}
}

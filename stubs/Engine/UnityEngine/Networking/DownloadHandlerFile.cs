// Stands in for UnityEngine.Networking.DownloadHandlerFile: writes the body to a file.
using System.IO;

namespace UnityEngine.Networking
{
	public sealed class DownloadHandlerFile : DownloadHandler
	{
		readonly string m_Path;

		public DownloadHandlerFile(string path) { m_Path = path; }

		/// <summary>
		/// Only stored here, whereas Unity deletes the file when the request is aborted.
		/// </summary>
		public bool removeFileOnAbort { get; set; }

		internal override void Receive(byte[] body)
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(m_Path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(m_Path, body);
			base.Receive(body);
		}

		protected override byte[] GetData() { return null; }
	}
}

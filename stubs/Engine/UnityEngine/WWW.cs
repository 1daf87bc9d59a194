// Stands in for UnityEngine.WWW: a web request done for real over HTTP (System.Net.Http) in the background;
// a coroutine can yield it, and isDone/text/bytes/error report the answer.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpJob m_Job = new HttpJob();
		readonly string m_Url;
		AssetBundle m_AssetBundle;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			string contentType = postData != null ? "application/x-www-form-urlencoded" : null;
			m_Job.Start(url, postData != null ? "POST" : "GET", postData, contentType, headers, 0);
		}

		/// <summary>
		/// Version and crc are ignored and nothing is cached in this stub, unlike Unity, which
		/// keeps the download in its cache by version and checks the crc.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		public string url { get { return m_Url; } }

		public bool isDone { get { return m_Job.isDone; } }

		public override bool keepWaiting { get { return !m_Job.isDone; } }

		/// <summary>
		/// This stays 0 until the request ends and then jumps to 1, unlike Unity, which reports the
		/// download's progress in between.
		/// </summary>
		public float progress { get { return m_Job.isDone ? 1f : 0f; } }

		public float uploadProgress { get { return m_Job.isDone ? 1f : 0f; } }

		public int bytesDownloaded { get { return m_Job.isDone ? m_Job.body.Length : 0; } }

		/// <summary>Null on success; the transport error, or "status reason" for an HTTP error.</summary>
		public string error
		{
			get
			{
				if (!m_Job.isDone) return null;
				if (m_Job.networkError != null) return m_Job.networkError;
				if (m_Job.statusCode >= 400) return m_Job.statusCode + " " + m_Job.reasonPhrase;
				return null;
			}
		}

		public byte[] bytes { get { return m_Job.isDone ? m_Job.body : new byte[0]; } }

		public string text
		{
			get
			{
				if (!m_Job.isDone) return "";
				byte[] b = m_Job.body;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>(m_Job.responseHeaders, StringComparer.OrdinalIgnoreCase);
				if (m_Job.isDone && m_Job.networkError == null) h["STATUS"] = "HTTP/1.1 " + m_Job.statusCode + " " + m_Job.reasonPhrase;
				return h;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_Job.isDone && error == null) m_AssetBundle = AssetBundle.LoadFromMemory(m_Job.body);
				return m_AssetBundle;
			}
		}

		public void Dispose() { if (!m_Job.isDone) m_Job.Abort(); }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		/// <summary>
		/// The Encoding argument is ignored here, unlike Unity, which escapes the text's bytes in
		/// that encoding.
		/// </summary>
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s.Length == 0) return "";
			return Uri.EscapeDataString(s).Replace("%20", "+");
		}

		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			return Uri.UnescapeDataString(s.Replace("+", " "));
		}
	}
}

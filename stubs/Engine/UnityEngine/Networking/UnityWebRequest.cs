// Stands in for UnityEngine.Networking.UnityWebRequest: a web request done for real over HTTP (System.Net.Http)
// in the background after SendWebRequest(); isDone is polled (from coroutines), and the answer goes to the
// download handler on the main thread when isDone is first seen.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result
		{
			InProgress,
			Success,
			ConnectionError,
			ProtocolError,
			DataProcessingError,
		}

		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbHEAD = "HEAD";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbDELETE = "DELETE";

		readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		HttpJob m_Job;
		bool m_Delivered;
		bool m_Aborted;

		public UnityWebRequest() : this(null, kHttpVerbGET, null, null) { }
		public UnityWebRequest(string url) : this(url, kHttpVerbGET, null, null) { }
		public UnityWebRequest(Uri uri) : this(uri.AbsoluteUri, kHttpVerbGET, null, null) { }
		public UnityWebRequest(string url, string method) : this(url, method, null, null) { }
		public UnityWebRequest(Uri uri, string method) : this(uri.AbsoluteUri, method, null, null) { }

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method ?? kHttpVerbGET;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public Uri uri { get { return new Uri(url); } set { url = value.AbsoluteUri; } }
		public string method { get; set; }
		public int timeout { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public bool isModifiable { get { return m_Job == null; } }

		public void SetRequestHeader(string name, string value) { m_RequestHeaders[name] = value; }

		public string GetRequestHeader(string name)
		{
			string v;
			return m_RequestHeaders.TryGetValue(name, out v) ? v : "";
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Job != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
			m_Job = new HttpJob();
			byte[] payload = uploadHandler != null ? uploadHandler.data : null;
			string contentType = uploadHandler != null ? uploadHandler.contentType : null;
			m_Job.Start(url, method, payload, contentType, m_RequestHeaders, timeout);
			return new UnityWebRequestAsyncOperation(this);
		}

		public AsyncOperation Send() { return SendWebRequest(); }

		public bool isDone
		{
			get
			{
				if (m_Job == null || !m_Job.isDone) return false;
				if (!m_Delivered)
				{
					m_Delivered = true;
					// The body reaches the download handler only on the first read of isDone, and
					// never after a connection error. result, error, responseCode and the response
					// getters also read isDone. Unity's handler receives the data as it arrives,
					// without polling.
					if (downloadHandler != null && m_Job.networkError == null) downloadHandler.Receive(m_Job.body);
				}
				return true;
			}
		}

		public Result result
		{
			get
			{
				if (!isDone) return Result.InProgress;
				if (m_Job.networkError != null) return Result.ConnectionError;
				if (m_Job.statusCode >= 400) return Result.ProtocolError;
				return Result.Success;
			}
		}

		public bool isNetworkError { get { return result == Result.ConnectionError; } }
		public bool isHttpError { get { return result == Result.ProtocolError; } }

		public string error
		{
			get
			{
				switch (result)
				{
					case Result.ConnectionError: return m_Aborted ? "Request aborted" : m_Job.networkError;
					case Result.ProtocolError: return "HTTP/1.1 " + m_Job.statusCode + " " + m_Job.reasonPhrase;
					default: return null;
				}
			}
		}

		public long responseCode { get { return isDone ? m_Job.statusCode : 0; } }

		/// <summary>
		/// Progress stays 0 until isDone and is then 1, with no values in between; Unity reports
		/// the fraction transferred so far.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : (m_Job == null ? -1f : 0f); } }
		public float uploadProgress { get { return isDone ? 1f : (m_Job == null ? -1f : 0f); } }
		public ulong downloadedBytes { get { return isDone ? (ulong)m_Job.body.Length : 0ul; } }
		public ulong uploadedBytes { get { return isDone ? (ulong)m_Job.uploadedBytes : 0ul; } }

		public string GetResponseHeader(string name)
		{
			string v;
			return m_Job != null && isDone && m_Job.responseHeaders.TryGetValue(name, out v) ? v : null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			return m_Job != null && isDone ? new Dictionary<string, string>(m_Job.responseHeaders) : null;
		}

		public void Abort()
		{
			if (m_Job == null || m_Job.isDone) return;
			m_Aborted = true;
			m_Job.Abort();
		}

		public void Dispose()
		{
			Abort();
			if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
			if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
		}

		// ---- factories ----

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
		public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }

		public static UnityWebRequest Put(string uri, byte[] bodyData)
		{
			return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData) { contentType = "application/octet-stream" });
		}

		public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }

		/// <summary>POST of url-encoded text (as Unity: the string is escaped as a form body).</summary>
		public static UnityWebRequest Post(string uri, string postData)
		{
			byte[] data = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WWW.EscapeURL(postData).Replace("%3D", "=").Replace("%26", "&"));
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
				new UploadHandlerRaw(data) { contentType = "application/x-www-form-urlencoded" });
		}

		public static UnityWebRequest Post(string uri, string postData, string contentType)
		{
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
				new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType });
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
				new UploadHandlerRaw(formData != null ? formData.data : null));
			if (formData != null)
				foreach (KeyValuePair<string, string> h in formData.headers)
				{
					if (h.Key == "Content-Type") r.uploadHandler.contentType = h.Value;
					else r.SetRequestHeader(h.Key, h.Value);
				}
			return r;
		}

		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			WWWForm form = new WWWForm();
			if (formFields != null)
				foreach (KeyValuePair<string, string> kv in formFields) form.AddField(kv.Key, kv.Value);
			return Post(uri, form);
		}

		public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
		public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }
	}
}

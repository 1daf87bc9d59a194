// Part of the UnityEngine stand-in (no Unity counterpart): one HTTP exchange done for real through
// System.Net.Http in the background (file:// URLs read the file), for WWW and UnityWebRequest to poll.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class HttpJob
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		Task m_Task;

		internal long statusCode;
		internal string reasonPhrase = "";
		internal byte[] body = new byte[0];
		internal readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		internal string networkError;   // set when no HTTP answer came (cannot connect, timeout, abort)
		internal long uploadedBytes;

		internal bool isDone { get { return m_Task != null && m_Task.IsCompleted; } }

		internal void Abort() { m_Cancel.Cancel(); }

		internal void Start(string url, string method, byte[] payload, string contentType, IDictionary<string, string> headers, int timeoutSeconds)
		{
			if (timeoutSeconds > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
			m_Task = Task.Run(() => Run(url, method, payload, contentType, headers, m_Cancel.Token));
		}

		async Task Run(string url, string method, byte[] payload, string contentType, IDictionary<string, string> headers, CancellationToken ct)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					body = File.ReadAllBytes(uri.LocalPath);
					statusCode = 200;
					reasonPhrase = "OK";
					return;
				}
				using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), uri))
				{
					if (payload != null)
					{
						req.Content = new ByteArrayContent(payload);
						if (!string.IsNullOrEmpty(contentType)) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
						uploadedBytes = payload.Length;
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							{
								req.Content.Headers.Remove(h.Key);
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (HttpResponseMessage res = await s_Client.SendAsync(req, ct).ConfigureAwait(false))
					{
						statusCode = (long)res.StatusCode;
						reasonPhrase = res.ReasonPhrase ?? "";
						foreach (var h in res.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
						foreach (var h in res.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
						body = await res.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
					}
				}
			}
			catch (OperationCanceledException)
			{
				networkError = m_Cancel.IsCancellationRequested ? "Request timeout" : "Request aborted";
			}
			catch (HttpRequestException e)
			{
				SocketException se = e.InnerException as SocketException;
				if (se != null && se.SocketErrorCode == SocketError.HostNotFound) networkError = "Cannot resolve destination host";
				else if (se != null) networkError = "Cannot connect to destination host";
				else networkError = e.Message;
			}
			catch (Exception e)
			{
				networkError = e.Message;
			}
		}
	}
}

/*
 * A minimal line-based TCP chat client driven by a Unity coroutine. connect opens a TcpClient to a
 * fixed host and port and sets m_Initialized. coroutine polls once a second until connected, then
 * every half second gathers available bytes up to a newline and decodes them as UTF-8. Each
 * message goes into a log capped at MAX_LINE entries. sendText writes UTF-8 text with a newline
 * appended, and getLog joins the log with newlines. disconnect closes the stream and socket and
 * clears the flag, which sends the coroutine back to waiting.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Samurai.SDebug
{
	public class cTestChat
	{
		private TcpClient				m_Socket;
		private System.Net.Sockets.NetworkStream	m_Stream;
		private bool					m_Initialized;

		private System.Text.Encoding	m_Encode = System.Text.Encoding.UTF8;

		private string					m_Address = "chat-server.example";
		private int						m_Port = 8888;

		private const int				MAX_LINE = 50;
		private List<string>			m_Log;

		public cTestChat()
		{
			m_Log = new List<string>();
		}


		public bool isConnect { get { return m_Initialized; } }

		public void connect()
		{
			// Repeated calls while connected are ignored; on failure the exception is logged and
			// m_Initialized stays false.
			if (m_Initialized) return;
			try
			{
				m_Socket = new TcpClient(m_Address, m_Port);
				Debug.Log(string.Format("remote:({0}:{1}), local:({2}:{3})", ((System.Net.IPEndPoint)m_Socket.Client.RemoteEndPoint).Address, ((System.Net.IPEndPoint)m_Socket.Client.RemoteEndPoint).Port, ((System.Net.IPEndPoint)m_Socket.Client.LocalEndPoint).Address, ((System.Net.IPEndPoint)m_Socket.Client.LocalEndPoint).Port));
				m_Stream = m_Socket.GetStream();
				m_Initialized = true;
			}
			catch (System.Exception ex)
			{
				Debug.LogError(ex);
			}
		}

		public void disconnect()
		{
			if (m_Initialized)
			{
				m_Stream.Close();
				m_Socket.Close();
				m_Initialized = false;
			}
			Debug.Log("disconnect");
		}

		public IEnumerator coroutine()
		{
			while (true)
			{
				while (!m_Initialized)
				{
					yield return new WaitForSeconds(1.0f);
				}
				while (m_Initialized)
				{
					if (m_Stream.DataAvailable)
					{
						System.IO.MemoryStream ms = new System.IO.MemoryStream();
						byte[] resBytes = new byte[1024];
						int resSize = 0;
						do
						{
							resSize = m_Stream.Read(resBytes, 0, resBytes.Length);
							ms.Write(resBytes, 0, resSize);
						} while (m_Stream.DataAvailable || resBytes[resSize - 1] != '\n');
						// GetBuffer can be longer than the data written, so only ms.Length bytes
						// are decoded.
						string resMsg = m_Encode.GetString(ms.GetBuffer(), 0, (int)ms.Length);
						ms.Close();
						resMsg = resMsg.TrimEnd('\n');
						m_Log.Add(resMsg);
						// Example: with 51 entries, over_line is 1 and the oldest entry is
						// dropped, leaving the newest 50.
						int over_line = m_Log.Count - MAX_LINE;
						if (over_line > 0)
						{
							m_Log.RemoveRange(0, over_line);
						}
					}
					yield return new WaitForSeconds(0.5f);
				}
			}
		}

		public void sendText(string str)
		{
			if (!m_Initialized) return;
			// The appended newline matches the terminator the reading loop waits for.
			byte[] Buffer = m_Encode.GetBytes(str + '\n');
			m_Stream.Write(Buffer, 0, Buffer.Length);
		}

		public string getLog()
		{
			string result = string.Empty;
			for(int i=0;i<m_Log.Count;i++)
			{
				result += m_Log[i] + "\n";
			}
			return result;
		}

		public void clearLog()
		{
			m_Log.Clear();
		}
	}
}

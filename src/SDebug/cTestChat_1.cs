/*
 * A chat client with the same shape as cTestChat, but it reads and writes through a StreamReader
 * and a StreamWriter over the socket stream. Once connect succeeds, coroutine checks every half
 * second whether bytes are available. If so, it reads lines with ReadLine while Peek reports more
 * buffered input, appending each line to a log trimmed to the newest 50 entries. sendText writes
 * the string exactly as given, with no line terminator added, and flushes at once. disconnect
 * closes the writer, reader and socket.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.IO;
using System.Collections.Generic;

namespace Samurai.SDebug
{
	public class cTestChat_1
	{
		public bool isConnect { get { return m_Initialized; } }

		private TcpClient m_Socket;
		private NetworkStream m_Stream;
		private StreamWriter m_Writer;
		private StreamReader m_Reader;

		private bool m_Initialized;

		private string m_Address = "dev-machine.example";
		private int m_Port = 8888;

		private const int MAX_LINE = 50;
		private List<string> m_Log;

		public cTestChat_1()
		{
			m_Log = new List<string>();
		}

		public void disconnect()
		{
			if (m_Initialized)
			{
				m_Writer.Close();
				m_Reader.Close();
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
						do
						{
							// ReadLine waits for a full line or the end of the stream, and it runs
							// on the thread that drives the coroutine.
							string resMsg = m_Reader.ReadLine();
							m_Log.Add(resMsg);
							// Example: at 51 entries, over_line is 1 and the oldest line is
							// removed.
							int over_line = m_Log.Count - MAX_LINE;
							if (over_line > 0)
							{
								m_Log.RemoveRange(0, over_line);
							}
						}
						while (m_Reader.Peek() >= 0);
					}
					yield return new WaitForSeconds(0.5f);
				}
			}
		}

		public void connect()
		{
			if (m_Initialized) return;
			try
			{
				m_Socket = new TcpClient(m_Address, m_Port);
				m_Stream = m_Socket.GetStream();
				m_Writer = new StreamWriter(m_Stream);
				m_Reader = new StreamReader(m_Stream);
				m_Initialized = true;
				Debug.Log("connect");
			}
			catch (System.Exception e)
			{
				Debug.LogError("Init Error: " + e.ToString());
			}
		}

		public void sendText(string str)
		{
			if (!m_Initialized) return;

			m_Writer.Write(str);
			// Flush pushes the text onto the network stream immediately instead of leaving it in
			// the writer's buffer.
			m_Writer.Flush();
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
	}
}

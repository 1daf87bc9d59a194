/*
 * Start returns at once while a background thread copies reader into writer. The caller polls
 * Done, then reads Error, ErrorState and length, which the thread sets before Done turns true.
 */
using System;
using System.IO;
using System.Threading;

namespace Samurai
{
	/// <summary>
	/// Copies one stream into another on a background thread, in blocks of bufferSize.
	/// Done tells when it ended; Error and ErrorState tell what went wrong; length is the number
	/// of bytes written.
	/// </summary>
	public class cStreamWriter
	{
		public enum eErrorState
		{
			None,
			ReadStreamException,
			WriteStreamIOException,
			WriteStreamException,
		}

		/// <summary>
		/// Declared volatile so that a poll from another thread sees the copying thread's final
		/// write.
		/// </summary>
		private volatile bool m_done;
		private Exception m_error;
		private eErrorState m_errorState = eErrorState.None;
		private int m_length;

		public static cStreamWriter Start(Stream reader, Stream writer, int bufferSize)
		{
			cStreamWriter w = new cStreamWriter();
			Thread thread = new Thread(() => w.Copy(reader, writer, bufferSize));
			thread.IsBackground = true;
			thread.Start();
			return w;
		}

		private void Copy(Stream reader, Stream writer, int bufferSize)
		{
			try
			{
				// Math.Max guards against a zero or negative size; a bufferSize of 0 gives a
				// one-byte buffer.
				byte[] buffer = new byte[Math.Max(1, bufferSize)];
				while (true)
				{
					int read;
					try
					{
						read = reader.Read(buffer, 0, buffer.Length);
					}
					catch (Exception e)
					{
						m_error = e;
						m_errorState = eErrorState.ReadStreamException;
						return;
					}
					// A read of 0 ends the copy. The writer is then flushed once, after the loop.
					if (read <= 0)
					{
						break;
					}
					try
					{
						writer.Write(buffer, 0, read);
					}
					catch (IOException e)
					{
						m_error = e;
						m_errorState = eErrorState.WriteStreamIOException;
						return;
					}
					catch (Exception e)
					{
						m_error = e;
						m_errorState = eErrorState.WriteStreamException;
						return;
					}
					m_length += read;
				}
				writer.Flush();
			}
			catch (Exception e)
			{
				// Exceptions outside the per-call handlers, such as one from Flush, are reported
				// as write errors.
				m_error = e;
				m_errorState = eErrorState.WriteStreamException;
			}
			finally
			{
				// Runs on every exit, including the error returns inside the loop, so Done always
				// ends up true.
				m_done = true;
			}
		}

		public bool Done { get { return m_done; } }

		public Exception Error { get { return m_error; } }

		public eErrorState ErrorState { get { return m_errorState; } }

		public int length { get { return m_length; } }
	}
}

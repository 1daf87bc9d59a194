namespace RpcClient
{
    using RpcClient.Define;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.Json;
    using System.Threading.Tasks;

    /// <summary>
    /// One TCP connection to a realtime server (gateway, field or battle). Each message is one
    /// JSON object on one line: {"m":"&lt;method&gt;","a":{arguments}}, where the method is a
    /// MethodId name. Nothing here blocks the frame: Connect starts connecting, Poll (called from
    /// the owner's Update) completes it, writes what was queued and hands every complete line to
    /// OnReceive on the caller's thread.
    /// </summary>
    public class RpcConnection
    {
        /// <summary>
        /// The DTOs are plain public fields, so fields are serialized as well.
        /// </summary>
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        private readonly string m_Host;
        private readonly int m_Port;
        private TcpClient m_Tcp;
        private Task m_ConnectTask;
        private NetworkStream m_Stream;
        private readonly Queue<byte[]> m_SendQueue = new Queue<byte[]>();
        private readonly byte[] m_ReadBuffer = new byte[0x2000];
        private readonly MemoryStream m_Line = new MemoryStream();
        private bool m_Closed;

        public Action<string, JsonElement> OnReceive;

        public RpcConnection(string host, int port)
        {
            this.m_Host = host;
            this.m_Port = port;
        }

        public string Host => this.m_Host;

        public int Port => this.m_Port;

        public bool Connected => (this.m_Stream != null) && !this.m_Closed;

        /// <summary>
        /// Set when connecting, reading or writing failed, or the server closed the connection.
        /// </summary>
        public Exception Error { get; private set; }

        public void Connect()
        {
            try
            {
                this.m_Tcp = new TcpClient();
                this.m_Tcp.NoDelay = true;
                this.m_ConnectTask = this.m_Tcp.ConnectAsync(this.m_Host, this.m_Port);
            }
            catch (Exception ex)
            {
                this.Fail(ex);
            }
        }

        /// <summary>
        /// Queues one message; it goes out at once when connected, else on the first Poll after
        /// the connection is made.
        /// </summary>
        public void Send(string method, object args)
        {
            if (this.m_Closed)
            {
                return;
            }
            Dictionary<string, object> message = new Dictionary<string, object>();
            message["m"] = method;
            message["a"] = args ?? new Dictionary<string, object>();
            this.m_SendQueue.Enqueue(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message, Options) + "\n"));
            this.Flush();
        }

        public void Send(MethodId method, object args)
        {
            this.Send(method.ToString(), args);
        }

        public void Poll()
        {
            if (this.m_Closed || (this.m_Tcp == null))
            {
                return;
            }
            try
            {
                if (this.m_Stream == null)
                {
                    if (!this.m_ConnectTask.IsCompleted)
                    {
                        return;
                    }
                    if (this.m_ConnectTask.IsFaulted)
                    {
                        this.Fail(this.m_ConnectTask.Exception.GetBaseException());
                        return;
                    }
                    this.m_Stream = this.m_Tcp.GetStream();
                }
                this.Flush();
                Socket socket = this.m_Tcp.Client;
                while (!this.m_Closed && (socket.Available > 0))
                {
                    int count = this.m_Stream.Read(this.m_ReadBuffer, 0, Math.Min(socket.Available, this.m_ReadBuffer.Length));
                    this.Received(count);
                }
                // Readable with nothing to read means the server closed its end.
                if (!this.m_Closed && socket.Poll(0, SelectMode.SelectRead) && (socket.Available == 0))
                {
                    this.Fail(new IOException("closed by the server"));
                }
            }
            catch (Exception ex)
            {
                this.Fail(ex);
            }
        }

        public void Close()
        {
            if (this.m_Closed)
            {
                return;
            }
            this.m_Closed = true;
            this.m_SendQueue.Clear();
            if (this.m_Tcp != null)
            {
                this.m_Tcp.Close();
            }
        }

        private void Flush()
        {
            if ((this.m_Stream == null) || this.m_Closed)
            {
                return;
            }
            try
            {
                while (this.m_SendQueue.Count > 0)
                {
                    byte[] bytes = this.m_SendQueue.Dequeue();
                    this.m_Stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex)
            {
                this.Fail(ex);
            }
        }

        private void Received(int count)
        {
            for (int i = 0; i < count; i++)
            {
                byte b = this.m_ReadBuffer[i];
                if (b != (byte) '\n')
                {
                    this.m_Line.WriteByte(b);
                    continue;
                }
                string line = Encoding.UTF8.GetString(this.m_Line.GetBuffer(), 0, (int) this.m_Line.Length);
                this.m_Line.SetLength(0);
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                using (JsonDocument doc = JsonDocument.Parse(line))
                {
                    JsonElement root = doc.RootElement;
                    JsonElement args;
                    if (!root.TryGetProperty("a", out args))
                    {
                        args = default(JsonElement);
                    }
                    if (this.OnReceive != null)
                    {
                        this.OnReceive(root.GetProperty("m").GetString(), args.Clone());
                    }
                }
                if (this.m_Closed)
                {
                    return;
                }
            }
        }

        private void Fail(Exception ex)
        {
            if (this.Error == null)
            {
                this.Error = ex;
            }
            this.Close();
        }

        /// <summary>
        /// Reads one argument of a received message as T; default when it is absent.
        /// </summary>
        public static T Get<T>(JsonElement args, string name)
        {
            JsonElement value;
            if ((args.ValueKind != JsonValueKind.Object) || !args.TryGetProperty(name, out value) || (value.ValueKind == JsonValueKind.Null))
            {
                return default(T);
            }
            return value.Deserialize<T>(Options);
        }
    }
}

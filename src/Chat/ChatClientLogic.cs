namespace Chat
{
    using Chat.RpcDefine;
    using RpcClient;
    using RpcClient.Define;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The chat of the room a realtime client is in. Lines are sent over that client's
    /// connection; received lines go to OnNewMessage. isPrevLogGet turns true once the history
    /// asked for with ChatList has arrived. One made with no connection sends nothing.
    /// </summary>
    public class ChatClientLogic
    {
        private readonly Func<RpcConnection> m_Connection;

        public Action<ChatMessage> OnNewMessage;

        public ChatClientLogic()
        {
        }

        public ChatClientLogic(Func<RpcConnection> connection)
        {
            this.m_Connection = connection;
        }

        public bool isPrevLogGet { get; private set; }

        public void Send(string message)
        {
            RpcConnection connection = (this.m_Connection != null) ? this.m_Connection() : null;
            if (connection == null)
            {
                return;
            }
            Dictionary<string, object> args = new Dictionary<string, object>();
            args["Message"] = message;
            connection.Send(MethodId.ChatSendMessage, args);
        }

        /// <summary>
        /// A ChatNotifyMessage from the server.
        /// </summary>
        internal void Receive(ChatMessage message)
        {
            if ((message != null) && (this.OnNewMessage != null))
            {
                this.OnNewMessage(message);
            }
        }

        /// <summary>
        /// The answer to ChatList: the history, oldest first.
        /// </summary>
        internal void ReceiveLog(ChatMessage[] messages)
        {
            if (messages != null)
            {
                foreach (ChatMessage message in messages)
                {
                    this.Receive(message);
                }
            }
            this.isPrevLogGet = true;
        }
    }
}

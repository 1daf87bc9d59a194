namespace Chat.RpcDefine
{
    using System;

    /// <summary>
    /// One chat line: its number in the room, when it was posted, who posted it (player id,
    /// display name, kunoichi) and the text. A stamp is sent as "STAMP\t&lt;n&gt;".
    /// </summary>
    public class ChatMessage
    {
        public long Id;
        public DateTime DateTime;
        public int KunoichiId;
        public string PlayerId = string.Empty;
        public string DisplayName = string.Empty;
        public string Message = string.Empty;
    }
}

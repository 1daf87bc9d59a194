namespace RpcClient.Define
{
    /// <summary>
    /// An item as the realtime servers send it: category, id and count.
    /// </summary>
    public class MultiplayItemParam
    {
        public int Category;
        public uint ID;
        public uint Count;
    }
}

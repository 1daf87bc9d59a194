namespace Field.FieldRpc
{
    /// <summary>
    /// A player in the co-op field room: ids, name, kunoichi (eKunoichi), position, facing and HP.
    /// </summary>
    public class MultiplayFieldPlayerLogin
    {
        public string PlayerId = string.Empty;
        public int PlayerIntId;
        public string Name = string.Empty;
        public int Kunoichi;
        public int X;
        public int Y;
        public int Dir;
        public int Hp;
        public int HpMax;
    }
}

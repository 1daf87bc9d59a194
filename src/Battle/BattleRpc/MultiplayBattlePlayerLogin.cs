namespace Battle.BattleRpc
{
    /// <summary>
    /// A player in the battle room: kunoichi (eKunoichi), the player's number id, name, HP and
    /// total power.
    /// </summary>
    public class MultiplayBattlePlayerLogin
    {
        public int Kunoichi;
        public int PlayerIntId;
        public string Name = string.Empty;
        public int Hp;
        public int HpMax;
        public int TotalPower;
        public MultiplayBattleStatus[] BattleStatus = new MultiplayBattleStatus[0];
    }
}

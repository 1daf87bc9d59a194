namespace Battle.BattleRpc
{
    /// <summary>
    /// One battle status (buff, debuff, poison...) of a player or an enemy: an eBattleStatus id
    /// and its parameter.
    /// </summary>
    public class MultiplayBattleStatus
    {
        public int id;
        public int param;
    }
}

namespace Battle.BattleRpc
{
    /// <summary>
    /// The samurai, weapon and skill of a command sent to the battle server.
    /// </summary>
    public class MultiplayBattleActionInfo
    {
        public ushort samurai;
        public ushort weapon;
        public ushort skill;
    }
}

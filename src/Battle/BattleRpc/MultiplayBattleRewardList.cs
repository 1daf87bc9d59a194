namespace Battle.BattleRpc
{
    /// <summary>
    /// The end of a won battle: reward holds indexes into the enemy party's reward list, hp the
    /// player's HP left.
    /// </summary>
    public class MultiplayBattleRewardList
    {
        public byte[] reward = new byte[0];
        public int hp;
    }
}

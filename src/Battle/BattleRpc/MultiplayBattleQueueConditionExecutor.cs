namespace Battle.BattleRpc
{
    /// <summary>
    /// The state of the one who acted, after the action.
    /// </summary>
    public class MultiplayBattleQueueConditionExecutor
    {
        public int AfterHP;
        public bool Poison;
        public MultiplayBattleStatus[] BattleStatus = new MultiplayBattleStatus[0];
    }
}

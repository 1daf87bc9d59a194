namespace Battle.BattleRpc
{
    /// <summary>
    /// One action the battle server resolved: a player's command (actionId is an eCommandAction)
    /// or an enemy's (an eEnemyAction), who acted, with what, and its outcome on up to five
    /// targets.
    /// </summary>
    public class MultiplayBattleQueue
    {
        public int actionId;
        public bool isPlayer;
        public bool isCounter;
        public int actorIndexInt;
        public int samuraiIndex;
        public int weaponIndex;
        public int skillIndex;
        public MultiplayBattleQueueCondition[] Condition = new MultiplayBattleQueueCondition[0];
        public MultiplayBattleQueueConditionExecutor ConditionExecutor = new MultiplayBattleQueueConditionExecutor();
    }
}

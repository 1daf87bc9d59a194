namespace Battle.BattleRpc
{
    /// <summary>
    /// The outcome of a queued action on one target.
    /// </summary>
    public class MultiplayBattleQueueCondition
    {
        public int targetIndex;
        public int AfterHP;
        public bool Hit;
        public bool Critical;
        public bool ElementCritical;
        public bool SupportHit;
        public int SkillSamurai;
        public int SkillID;
        public MultiplayBattleStatus[] BattleStatus = new MultiplayBattleStatus[0];
    }
}

namespace Battle.BattleRpc
{
    /// <summary>
    /// What the battle server answers a login with: the server clock, the players and their
    /// states (PlayerCondition in step with logins), the enemies and the field enemy fought.
    /// </summary>
    public class MultiplayBattleStartInfo
    {
        public long nowTicks;
        public MultiplayBattlePlayerLogin[] logins = new MultiplayBattlePlayerLogin[0];
        public MultiplayBattlePlayerCondition[] PlayerCondition = new MultiplayBattlePlayerCondition[0];
        public MultiplayBattleEnemyCondition[] EnemyCondition = new MultiplayBattleEnemyCondition[0];
        public MultiplayFieldEnemyUnit FieldEnemyUnit;
    }
}

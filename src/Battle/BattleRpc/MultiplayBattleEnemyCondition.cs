namespace Battle.BattleRpc
{
    /// <summary>
    /// The state of one enemy at login: its battle point (position), HP and down flag.
    /// </summary>
    public class MultiplayBattleEnemyCondition
    {
        public MultiplayBattleStatus[] BattleStatus = new MultiplayBattleStatus[0];
        public int point;
        public int HP;
        public bool isDown;
    }
}

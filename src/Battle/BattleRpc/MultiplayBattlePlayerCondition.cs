namespace Battle.BattleRpc
{
    /// <summary>
    /// The state of one player at login, in step with MultiplayBattleStartInfo.logins.
    /// </summary>
    public class MultiplayBattlePlayerCondition
    {
        public MultiplayBattleStatus[] BattleStatus = new MultiplayBattleStatus[0];
    }
}

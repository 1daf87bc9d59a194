namespace Battle.BattleRpc
{
    /// <summary>
    /// How a BattleRpcClient logs in: None for a first login, Reauth to take back a session that
    /// was suspended or cut off.
    /// </summary>
    public enum ReauthStatus
    {
        None,
        Reauth
    }
}

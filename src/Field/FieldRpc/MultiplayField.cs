namespace Field.FieldRpc
{
    /// <summary>
    /// The state of the co-op field: the server clock, the quest's end on that clock (0 when the
    /// quest has no time limit) and the enemies.
    /// </summary>
    public class MultiplayField
    {
        public long nowTicks;
        public long endTicks;
        public MultiplayFieldEnemyUnit[] Enemys = new MultiplayFieldEnemyUnit[0];
    }
}

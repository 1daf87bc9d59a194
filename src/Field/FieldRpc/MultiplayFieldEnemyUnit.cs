namespace Field.FieldRpc
{
    /// <summary>
    /// An enemy on the co-op field: its unit id (the enemyID of a battle login), its enemy id,
    /// position and HP. HP 0 means defeated.
    /// </summary>
    public class MultiplayFieldEnemyUnit
    {
        public int Id;
        public int EnemyId;
        public int X;
        public int Y;
        public int Hp;
        public int HpMax;
    }
}

namespace Battle.BattleRpc
{
    /// <summary>
    /// The field enemy a battle is fought against: its unit id on the field (the enemyID of the
    /// battle login), its enemy id, position and HP.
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

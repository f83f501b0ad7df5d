namespace GarvaNo
{
    /// <summary>Describes a Monster Shard Inventory Item</summary>
    public class MonsterShardInventoryItemType : RareInventoryItemType
    {
        /// <summary>How many monster shards are required to activate the monster</summary>
        public int RequiredToActivateMonster;

        /// <summary>Which monster is from this monster id</summary>
        public ushort MonsterTypeId;

        public MonsterType MonsterType
        {
            // Throws KeyNotFoundException if MonsterTypeId is missing from MonsterTypeDict.
            get { return BalanceParams.MonsterTypeDict[this.MonsterTypeId]; }
        }
    }
}

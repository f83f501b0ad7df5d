namespace GarvaNo
{
    /// <summary>Describes a Tower Shard Inventory Item</summary>
    public class TowerShardInventoryItemType : RareInventoryItemType
    {
        /// <summary>How many tower shards are required to activate the tower</summary>
        public int RequiredToActivateTower;

        /// <summary>Which tower is from this tower id</summary>
        public int TowerTypeId;

        public TowerType TowerType
        {
            // Throws KeyNotFoundException if TowerTypeId is missing from TowerTypesDict.
            get { return BalanceParams.TowerTypesDict[this.TowerTypeId]; }
        }
    }
}

namespace GarvaNo
{
    using UnityEngine;

    /// <summary>Describes an inventory type item (like TowerShard or MonsterShard)</summary>
    public class RareInventoryItemType : InventoryItemType
    {
        /// <summary>
        /// Quantities are floats but are truncated to ints when a drop is rolled, and the maximum
        /// is inclusive.
        /// </summary>
        public float MinQuantityToFind;

        public float MaxQuantityToFind;

        /// <summary>
        /// Chance per roll, compared with a random value in [0, 1].
        /// </summary>
        public float ProbabilityToFind;
    }
}

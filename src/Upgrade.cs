using UnityEngine;

namespace GarvaNo
{
    /// <summary>
    /// Something the player buys with crystals on the towers screen: a tower's level, a tower's
    /// discount, additional gold or additional lives.
    /// </summary>
    public abstract class Upgrade
    {
        /// <summary>
        /// One of each upgrade, in the order the towers screen lists them: per tower type its
        /// level then its discount, then the two that belong to no tower.
        /// </summary>
        private static Upgrade[] allUpgrades = null;
        public static Upgrade[] AllUpgrades
        {
            get
            {
                if (allUpgrades == null)
                {
                    allUpgrades = new Upgrade[]
                    {
                        new MgLevelUpgrade(), new MgDiscountUpgrade(),
                        new HammerLevelUpgrade(), new HammerDiscountUpgrade(),
                        new RedCrystalLevelUpgrade(), new RedCrystalDiscountUpgrade(),
                        new GreenCrystalLevelUpgrade(), new GreenCrystalDiscountUpgrade(),
                        new CannonLevelUpgrade(), new CannonDiscountUpgrade(),
                        new AAGunLevelUpgrade(), new AAGunDiscountUpgrade(),
                        new AdditionalGoldPerUpgrade(), new AdditionalLivesUpgrade()
                    };
                }
                return allUpgrades;
            }
        }

        /// <summary>The tower type upgraded, or -1 for an upgrade that belongs to no tower.</summary>
        public abstract int TowerTypeId { get; }

        /// <summary>The tower type upgraded; null when TowerTypeId is no tower's id.</summary>
        public TowerType TowerType
        {
            get
            {
                TowerType towerType;
                BalanceParams.TowerTypesDict.TryGetValue(this.TowerTypeId, out towerType);
                return towerType;
            }
        }

        public abstract string Description { get; }

        public abstract InventoryItemType PrimaryCostItem { get; }

        public abstract InventoryItemType SecondaryCostItem { get; }

        /// <summary>Scales both parts of the cost.</summary>
        public abstract float CostMultiplier { get; }

        public abstract int CurrentValue { get; }

        public abstract int NextValue { get; }

        public abstract string CurrentValueDescription { get; }

        public abstract string NextValueDescription { get; }

        /// <summary>How many times it has been bought (for a tower level: the level).</summary>
        public abstract int CurrentLevel { get; }

        public abstract int MaxLevel { get; }

        public abstract bool Available { get; }

        public abstract void Apply(bool savePlayerData);

        /// <summary>
        /// The price of the next purchase. Each part grows with the current level as A * level + B
        /// (AppConfig's TowerUpgradesCost* values), times CostMultiplier, rounded to whole items
        /// so that what is shown is what is paid. When both parts are the same item, they are one
        /// item of the summed quantity.
        /// </summary>
        public InventoryItem[] Cost
        {
            get
            {
                float primaryQuantity = Mathf.Round((AppConfig.Instance.TowerUpgradesCostPrimaryA * this.CurrentLevel + AppConfig.Instance.TowerUpgradesCostPrimaryB) * this.CostMultiplier);
                float secondaryQuantity = Mathf.Round((AppConfig.Instance.TowerUpgradesCostSecondaryA * this.CurrentLevel + AppConfig.Instance.TowerUpgradesCostSecondaryB) * this.CostMultiplier);

                if (this.PrimaryCostItem.Id == this.SecondaryCostItem.Id)
                {
                    return new InventoryItem[]
                    {
                        new InventoryItem { InventoryItemType = this.PrimaryCostItem, Quantity = primaryQuantity + secondaryQuantity }
                    };
                }

                return new InventoryItem[]
                {
                    new InventoryItem { InventoryItemType = this.PrimaryCostItem, Quantity = primaryQuantity },
                    new InventoryItem { InventoryItemType = this.SecondaryCostItem, Quantity = secondaryQuantity }
                };
            }
        }
    }
}

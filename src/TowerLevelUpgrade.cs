namespace GarvaNo
{
    /// <summary>
    /// Raises the player's level of one tower type by one. Bought with the tower type's level
    /// upgrade items, and only once the tower is activated (level above 0).
    /// </summary>
    public abstract class TowerLevelUpgrade : Upgrade
    {
        /// <summary>The level upgrade of the given tower type, or null when there is none.</summary>
        public static TowerLevelUpgrade GetTowerLevelUpgrade(int towerTypeId)
        {
            for (int i = 0; i < AllUpgrades.Length; i++)
            {
                TowerLevelUpgrade towerLevelUpgrade = AllUpgrades[i] as TowerLevelUpgrade;
                if (towerLevelUpgrade != null && towerLevelUpgrade.TowerTypeId == towerTypeId)
                {
                    return towerLevelUpgrade;
                }
            }
            return null;
        }

        public override InventoryItemType PrimaryCostItem
        {
            get { return this.TowerType.PrimaryLevelUpgradeInventoryItem; }
        }

        public override InventoryItemType SecondaryCostItem
        {
            get { return this.TowerType.SecondaryLevelUpgradeInventoryItem; }
        }

        public override float CostMultiplier
        {
            get { return this.TowerType.LevelUpgradeCostMultiplier; }
        }

        /// <summary>The player's level of this tower type.</summary>
        public override int CurrentValue
        {
            get { return Player.Current.GetTowerLevel(this.TowerTypeId); }
        }

        public override int NextValue
        {
            get { return (this.CurrentValue + 1); }
        }

        /// <summary>
        /// Shows the damage at the next level. The crystal towers, which deal no damage, override
        /// the descriptions.
        /// </summary>
        public override string Description
        {
            get { return "Level Up\nIncrease damage to " + MathUtils.Round(this.TowerType.BaseDamage(this.NextValue)); }
        }

        public override string CurrentValueDescription
        {
            get { return string.Format("Lvl {0},  Damage: {1}", this.CurrentValue, MathUtils.Round(this.TowerType.BaseDamage(this.CurrentValue))); }
        }

        public override string NextValueDescription
        {
            get { return string.Format("Lvl {0},  Damage: {1}", this.NextValue, MathUtils.Round(this.TowerType.BaseDamage(this.NextValue))); }
        }

        public override int CurrentLevel
        {
            get { return this.CurrentValue; }
        }

        /// <summary>
        /// The game sets no limit: the highest level that the player's ushort level holds.
        /// </summary>
        public override int MaxLevel
        {
            get { return ushort.MaxValue; }
        }

        /// <summary>
        /// A tower at level 0 is not activated yet: tower shards activate it, not an upgrade.
        /// </summary>
        public override bool Available
        {
            get { return this.CurrentLevel > 0 && this.CurrentLevel < this.MaxLevel; }
        }

        public override void Apply(bool savePlayerData)
        {
            Player.Current.IncreaseTowerLevel(this.TowerTypeId, 1);

            if (savePlayerData)
            {
                Player.Current.SaveCurrentPlayer(false);
            }
        }
    }
}

using System.Linq;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>
    /// The upgrades on the towers screen, their cost, and buying them.
    /// </summary>
    public class UpgradeTests
    {
        private static InventoryItem Item(InventoryItemType type, float quantity)
        {
            return new InventoryItem { InventoryItemType = type, Quantity = quantity };
        }

        private static T Find<T>() where T : Upgrade
        {
            return Upgrade.AllUpgrades.OfType<T>().Single();
        }

        /// <summary>BuyUpgradeButton.OnClick without its refresh of the screen.</summary>
        private static bool Buy(Upgrade upgrade)
        {
            bool ok = Player.Current.Pay(upgrade.Cost);
            if (ok)
            {
                upgrade.Apply(true);
            }
            return ok;
        }

        private static void AssertCost(Upgrade upgrade, params InventoryItem[] expected)
        {
            Assert.Equal(expected.Select(ii => ii.InventoryItemType.Id + ":" + ii.Quantity), upgrade.Cost.Select(ii => ii.InventoryItemType.Id + ":" + ii.Quantity));
        }

        [Fact]
        public void BuyingALevelADiscountGoldAndLivesPaysTheirCostAndTheSavedPlayerKeepsThem()
        {
            Player player = TestGame.FreshWithPlayer();
            player.AddInventoryItem(Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 2000));
            player.AddInventoryItem(Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 1000));
            Assert.Equal(14, Upgrade.AllUpgrades.Select(u => u.GetType()).Distinct().Count());

            // Cost per part: (A * level + B) * multiplier, for the MG (level 1) 500 blue and 250 red.
            AssertCost(Find<MgLevelUpgrade>(), Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 500), Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 250));
            Assert.True(Buy(Find<MgLevelUpgrade>()));
            AssertCost(Find<MgDiscountUpgrade>(), Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 150), Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 75));
            Assert.True(Buy(Find<MgDiscountUpgrade>()));
            // Both parts in blue crystals: one item.
            AssertCost(Find<AdditionalGoldPerUpgrade>(), Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 450));
            Assert.True(Buy(Find<AdditionalGoldPerUpgrade>()));
            // 0.65 of 300 and of 150, each rounded.
            AssertCost(Find<AdditionalLivesUpgrade>(), Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 195 + 98));
            Assert.True(Buy(Find<AdditionalLivesUpgrade>()));

            Assert.Equal(1000 - 250 - 75, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));
            Assert.Equal(2000 - 500 - 150 - 450 - 293, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL.Id));
            // The next level costs more: 700 blue and 350 red.
            AssertCost(Find<MgLevelUpgrade>(), Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 700), Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 350));

            // Apply(true) saved the player; the next defence gets the lives and gold.
            Player loaded = TestGame.SaveAndLoad(player);
            Player.Current = loaded;
            Assert.Equal(2, loaded.GetTowerLevel(BalanceParams.MG_TOWER_TYPE.Id));
            Assert.Equal(1, loaded.GetTowerDiscount(BalanceParams.MG_TOWER_TYPE.Id));
            RealmDefCha defence = new RealmDefCha();
            defence.ResetProgress();
            Assert.Equal(AppConfig.Instance.RealmDefChaLives + 1, defence.Lives);
            Assert.Equal(AppConfig.Instance.RealmDefChaInitialGold * 1.01f, defence.Gold, 3);
        }

        [Fact]
        public void AnUpgradeIsAvailableFromTheTowersActivationUpToItsMaximum()
        {
            Player player = TestGame.FreshWithPlayer();
            // The hammer is not activated yet: shards activate it, not an upgrade.
            Assert.False(Find<HammerLevelUpgrade>().Available);
            Assert.False(Find<HammerDiscountUpgrade>().Available);
            Assert.True(Find<MgLevelUpgrade>().Available);
            player.MGLevel = ushort.MaxValue;
            Assert.False(Find<MgLevelUpgrade>().Available);

            // The MG costs 50 gold: the discount goes up to 25, and is no longer bought there.
            MgDiscountUpgrade discount = Find<MgDiscountUpgrade>();
            Assert.Equal(25, discount.MaxLevel);
            player.MGDiscount = 24;
            Assert.True(discount.Available);
            player.MGDiscount = 25;
            Assert.False(discount.Available);
            Assert.Equal("Discount\nMaximum discount reached", discount.Description);

            player.AdditionalGoldPerc = 49;
            Assert.True(Find<AdditionalGoldPerUpgrade>().Available);
            player.AdditionalGoldPerc = 50;
            Assert.False(Find<AdditionalGoldPerUpgrade>().Available);
            player.AdditionalLives = 10;
            Assert.False(Find<AdditionalLivesUpgrade>().Available);
        }

        [Fact]
        public void AShortPaymentBuysNothingAndOnlyAnAffordableUpgradeOfAnActiveTowerCounts()
        {
            Player player = TestGame.FreshWithPlayer();
            player.MGLevel = 3;
            player.AddInventoryItem(Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 900));
            // Gold and lives are affordable but belong to no tower; no MG upgrade is affordable.
            Assert.False(player.CanDoAnyUpgrade);

            player.AddInventoryItem(Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 449));
            Assert.False(Buy(Find<MgLevelUpgrade>()));
            Assert.Equal(3, player.MGLevel);
            Assert.Equal(900, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL.Id));
            Assert.Equal(449, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));
            Assert.True(player.CanDoAnyUpgrade);

            // Red crystal tower: both parts red and doubled, one item of 1000 + 500.
            AssertCost(Find<RedCrystalLevelUpgrade>(), Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 1500));
            Assert.Same(Find<CannonLevelUpgrade>(), TowerLevelUpgrade.GetTowerLevelUpgrade(BalanceParams.CANNON_TOWER_TYPE.Id));
            Assert.Null(TowerLevelUpgrade.GetTowerLevelUpgrade(-1));
        }
    }
}

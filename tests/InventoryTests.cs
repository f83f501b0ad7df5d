/*
 * Checks the player's inventory through the game's own calls: AddInventoryItem merges what is
 * added into one entry per type, Pay takes costs all or nothing, challenge costs follow a
 * quadratic read from the app config in force, and GetRareInventoryItems draws shards that depend
 * on the current player's level. Each test starts from TestGame's fresh static state, which these
 * static calls depend on. The first test ends with a local save and load to show that quantities,
 * score and challenge counters survive the round trip.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>
    /// The player's inventory, rewards and rare items, and the crystals that challenges cost.
    /// </summary>
    public class InventoryTests
    {
        /// <summary>
        /// Builds a bare item from a type and a float quantity; most rewards, costs and holdings in
        /// these tests are made with it.
        /// </summary>
        private static InventoryItem Item(InventoryItemType type, float quantity)
        {
            return new InventoryItem { InventoryItemType = type, Quantity = quantity };
        }

        [Fact]
        public void RewardsAndChallengeCostsGoThroughTheInventoryAndAreKeptBySaving()
        {
            Player player = TestGame.FreshWithPlayer();
            // The new player of LoadMainScene: starting crystals, challenges counted from now.
            foreach (InventoryItemType crystal in BalanceParams.AllCrystalItemTypes)
            {
                // Each crystal type gets the configured starting quantity; the 140 red below, and
                // 138 after paying, rely on that quantity being 100.
                player.AddInventoryItem(Item(crystal, AppConfig.Instance.InitialCrystalsQuantity));
            }
            player.LastChalResetDateTimeUtc = NTP.DateTimeUtc;

            // A defence reward (ShowDefVictory, granted by ImplementDefVictory): crystals and rare items.
            List<InventoryItem> rewards = new List<InventoryItem> { Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 40) };
            rewards.AddRange(InventoryItem.GetRareInventoryItems());
            // Whether or not the rare draw gave hammer shards, these 2 put id 1001 in the list,
            // and any shard from the draw merges into that same entry.
            rewards.Add(Item(BalanceParams.INVENTORY_TYPE_HAMMER_TOWER_SHARD, 2));
            foreach (InventoryItem reward in rewards)
            {
                player.AddInventoryItem(reward);
            }
            // 140 is the 100 starting red crystals plus the 40 rewarded.
            Assert.Equal(140, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));
            // If three crystal types start at 100, 170 is half of 340 crystals (300 plus the 40
            // red), so the shards add nothing to the score.
            Assert.Equal((uint)170, player.Score);
            Assert.True(player.InventoryHasAnythingExceptCrystals);
            // One entry per type, in this order: the three crystals, then the hammer shard with
            // every shard added merged into it.
            Assert.Equal(new ushort[] { 1, 2, 3, 1001 }, player.InventoryList.Select(ii => ii.InventoryItemType.Id));

            // The last free challenge costs nothing; the 8th after a reset costs 2 crystals of the
            // resource it names (UI.MMP_DefendRealmClicked and UI.LoadRealmInAttackMode pay it).
            player.NextDefenseChalIndex = (ushort)(AppConfig.Instance.PlayerFreeChals - 1);
            // Index PlayerFreeChals − 1 is the last free challenge, so its cost is zero and paying
            // that zero cost succeeds.
            Assert.Equal(0, player.CostOfNextDefenseChal.Quantity);
            Assert.True(player.Pay(player.CostOfNextDefenseChal));
            player.NextAttackChalIndex = 7;
            player.NextAttackChalResId = BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id;
            // By the rule in the third test, n = 2 gives 0.35·4 + 1 = 2.4, rounded to 2; index 7
            // gives n = 2 only when six challenges are free.
            InventoryItem cost = player.CostOfNextAttackChal;
            Assert.Equal(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, cost.InventoryItemType);
            Assert.Equal(2, cost.Quantity);
            Assert.True(player.Pay(cost));
            // Only the 2 for the attack challenge came off: 140 − 2.
            Assert.Equal(138, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));

            // SaveAndLoad writes the local record and reads it straight back, so every field
            // asserted below must be part of the saved data.
            Player loaded = TestGame.SaveAndLoad(player);
            // xUnit compares the two dictionaries by key and value, so every type and its quantity
            // must match.
            Assert.Equal(player.InventoryDict, loaded.InventoryDict);
            Assert.Equal(player.Score, loaded.Score);
            Assert.Equal(player.NextDefenseChalIndex, loaded.NextDefenseChalIndex);
            Assert.Equal(player.NextAttackChalIndex, loaded.NextAttackChalIndex);
            Assert.Equal(player.NextAttackChalResId, loaded.NextAttackChalResId);
            // The reset (UI.Update) is measured from this moment, kept to the second.
            Assert.InRange((player.LastChalResetDateTimeUtc - loaded.LastChalResetDateTimeUtc).TotalSeconds, 0, 0.999);
        }

        [Fact]
        public void PayIsAllOrNothingWithinItsRoundingTolerance()
        {
            Player player = TestGame.FreshWithPlayer();
            player.AddInventoryItem(Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 10));
            player.AddInventoryItem(Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 4.995f));

            // Red would be affordable, but 4.995 blue falls short of 6, so Pay fails and neither
            // red nor blue is taken, as the next two lines check.
            Assert.False(player.Pay(new[] { Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 5), Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 6) }));
            Assert.Equal(10, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));
            Assert.Equal(4.995f, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL.Id));

            // 4.995 pays 5, and the remainder under 0.01 takes the entry away.
            Assert.True(player.Pay(new[] { Item(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, 5), Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 5) }));
            Assert.Equal(5, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));
            // 4.995 − 5 leaves −0.005, which is within 0.01 of zero, so the blue entry is gone.
            Assert.False(player.InventoryDict.ContainsKey(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL.Id));

            // Nothing held: a zero cost passes, any other fails.
            Assert.True(player.Pay(Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 0)));
            // With no blue entry left, even a cost of 1 cannot be paid.
            Assert.False(player.Pay(Item(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, 1)));
            // Only crystals were ever added in this test, so the flag stays false.
            Assert.False(player.InventoryHasAnythingExceptCrystals);
        }

        [Fact]
        public void ChallengesAreFreeUntilTheFreeCountThenCostAQuadraticUpToTheCap()
        {
            TestGame.Fresh();
            AppConfig config = AppConfig.Instance;
            Assert.Equal(0, config.ChalCostInCrystal(0));
            Assert.Equal(0, config.ChalCostInCrystal(config.PlayerFreeChals - 1));
            // n = index + 1 - free: 0.35 n^2 + 1, rounded.
            Assert.Equal(1, config.ChalCostInCrystal(config.PlayerFreeChals));
            // Index free + 9 gives n = 10: 0.35·100 + 1 = 36.
            Assert.Equal(36, config.ChalCostInCrystal(config.PlayerFreeChals + 9));
            // n = 100 would give 3501, so the cap is returned instead.
            Assert.Equal(config.MaxChalCostInCrystals, config.ChalCostInCrystal(config.PlayerFreeChals + 99));

            // The rule reads the app config in force, as loaded from the cloud.
            AppConfig loaded = new AppConfig { PlayerFreeChals = 2, ChalCostInCrystalsA = 0, ChalCostInCrystalsB = 10, ChalCostInCrystalsC = 0, MaxChalCostInCrystals = 25 };
            // config still refers to the earlier instance, yet the answers below follow the new
            // one, so ChalCostInCrystal reads AppConfig.Instance rather than its own fields.
            AppConfig.SetInstance(loaded);
            // Index 1 is below the 2 free challenges, so it costs nothing.
            Assert.Equal(0, config.ChalCostInCrystal(1));
            // n = 3 + 1 − 2 = 2, and with only ChalCostInCrystalsB non-zero the expected cost is
            // 10·2 = 20.
            Assert.Equal(20, config.ChalCostInCrystal(3));
            // n = 3 would give 30, which is over the cap, so the result is 25.
            Assert.Equal(25, config.ChalCostInCrystal(4));
        }

        [Fact]
        public void RareItemsAreOnlyThoseOfThePlayersLevelAndNeverMoreShardsThanNeeded()
        {
            Player player = TestGame.FreshWithPlayer();
            // Level 1: only hammer shards; 7 of the 8 needed are held.
            player.AddInventoryItem(Item(BalanceParams.INVENTORY_TYPE_HAMMER_TOWER_SHARD, 7));
            List<InventoryItem> found = new List<InventoryItem>();
            // The draw is random, so 200 draws give each allowed type a chance to appear; an empty
            // result fails NotEmpty.
            for (int i = 0; i < 200; i++)
            {
                found.AddRange(InventoryItem.GetRareInventoryItems());
            }
            Assert.NotEmpty(found);
            Assert.All(found, ii => Assert.Equal(BalanceParams.INVENTORY_TYPE_HAMMER_TOWER_SHARD, ii.InventoryItemType));
            // With 7 of the 8 held, one more shard completes the set, so no draw gives more than
            // 1.
            Assert.All(found, ii => Assert.Equal(1, ii.Quantity));
            // The hammer shard is the only entry, hence index 0.
            InventoryItemDetails details = player.InventoryList[0].GetInventoryItemDetails();
            Assert.Equal("7 / 8 Hammer Tower Shards", details.ShortDescription);
            Assert.Contains(BalanceParams.HAMMER_TOWER_TYPE.Description, details.LongDescriptionRtf);
            // At 7 of 8, the item's action stays off.
            Assert.False(details.EnableAction);

            // Level 2, hammer activated, blue demon wolf owned: the other level-2 shards, 1 to 4.
            player.HammerLevel = 1;
            player.Level = 2;
            player.BlueDemonWolfExp = 100;
            found.Clear();
            for (int i = 0; i < 200; i++)
            {
                found.AddRange(InventoryItem.GetRareInventoryItems());
            }
            ushort[] level2Ids = { BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL_TOWER_SHARD.Id, BalanceParams.INVENTORY_TYPE_COBRA_SHARD.Id, BalanceParams.INVENTORY_TYPE_SMALL_SPIDER_SHARD.Id };
            // Each of the three ids must show up at least once in 200 draws, and level2Ids must be
            // written in ascending order to match OrderBy.
            Assert.Equal(level2Ids, found.Select(ii => ii.InventoryItemType.Id).Distinct().OrderBy(id => id));
            Assert.All(found, ii => Assert.InRange(ii.Quantity, 1, 4));
        }
    }
}

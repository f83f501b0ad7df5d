using System;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>
    /// A crystal mine produces per hour from its stock, attacks plunder it, the owner collects.
    /// </summary>
    public class BuildingTests
    {
        // A level-1 mine produces MineResPerHourA * 1 + MineResPerHourB = 32 crystals an hour.
        private const int PerHour = 32;

        private static Realm NewMineRealm(Player owner, DateTime lastCollectUtc, int stock)
        {
            Realm realm = new Realm { RealmTemplateName = RealmTemplate.RealmTemplatesList[0], RealmIndex = owner.GetNextRealmIndex() };
            realm.Building = new Building { BuildingType = BalanceParams.BuildingTypeRedCrystalMine, Level = 1, LastCollectUtc = lastCollectUtc, QuantityAvailableAtLastCollect = stock, Realm = realm };
            owner.AddRealm(realm);
            return realm;
        }

        private static Attack NewAttack(Player owner, Realm realm, DateTime dateTimeUtc, ushort plundered)
        {
            return new Attack { AttackedUniqueId = owner.UniqueID, DateTimeUtc = dateTimeUtc, UniqueId = Guid.NewGuid(), RealmIndex = realm.RealmIndex, AttackerUniqueId = "attacker", plundered = plundered };
        }

        [Fact]
        public void AMineWonProducesIsPlunderedByASavedAttackAndIsCollectedIntoTheSavedInventory()
        {
            Player player = TestGame.FreshWithPlayer();
            TestGame.StartManagers();

            // A realm explored at building level 1 and won (ImplementDefVictory): a mine with a
            // stock of (1 + 47) hours of production, +-20 %.
            Realm realm;
            do
            {
                realm = Realm.GetRandomRealm(1);
            } while (!realm.Building.HasRewardPerHour);
            int stock = realm.Building.QuantityAvailableAtLastCollect;
            Assert.InRange(stock, 1229, 1843);
            realm.RealmIndex = player.GetNextRealmIndex();
            realm.PPK = player.UniqueID;
            player.AddRealm(realm);

            // Won three hours ago; an attacker plundered 20 two hours later (attacks are kept to
            // the minute) and saved the attack (ShowAttEnd).
            DateTime now = NTP.DateTimeUtc;
            DateTime attackUtc = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, DateTimeKind.Utc).AddHours(-1);
            realm.Building.LastCollectUtc = attackUtc.AddHours(-2);
            DataAccess.SaveAttack(NewAttack(player, realm, attackUtc, 20));

            // The owner's realms screen loads the attacks on him from the cloud and spreads them
            // on his realms (UI.MMP_MyRealmsButtonClicked).
            Attack[] attacks = new Attack[0];
            bool loading = false;
            TestGame.RunFramesUntil(() =>
            {
                if (!loading && attacks.Length == 0)
                {
                    loading = true;
                    DataAccess.QueryAttacks(player.UniqueID, AppConfig.Instance.AttacksOnMeIgnoreAfterHours, null, obj => { attacks = (Attack[])obj; loading = false; });
                }
                return attacks.Length > 0;
            });
            player.DistributeAttackOnRealms(attacks);

            // 2 hours (64) less the 20 plundered, then 1 hour more (32).
            BuildingInfo info = realm.Building.GetBuildingInfo();
            Assert.Equal(64 - 20 + PerHour, info.ToCollectNow.Quantity);
            Assert.Equal(20, info.PlunderedSinceLastCollect.Quantity);
            Assert.Equal(stock - 20, info.RemainingQuantity.Quantity);

            // CollectButton.OnClick: collect, then save.
            InventoryItemType crystal = realm.Building.RewardPerHour.InventoryItemType;
            realm.Building.CollectHourlyRewardNow();
            Assert.Equal(76, player.GetInventoryItemQuantity(crystal.Id));
            Assert.Equal((uint)38, player.Score);
            Assert.Equal(stock - 96, realm.Building.QuantityAvailableAtLastCollect);
            Assert.Equal(0, realm.Building.ToCollectNowExpensiveFunc.Quantity);

            Player loaded = TestGame.SaveAndLoad(player);
            Assert.Equal(76, loaded.GetInventoryItemQuantity(crystal.Id));
            Building loadedBuilding = loaded.GetMyRealmByIndex(realm.RealmIndex).Building;
            Assert.Equal(realm.Building.BuildingType, loadedBuilding.BuildingType);
            Assert.Equal(stock - 96, loadedBuilding.QuantityAvailableAtLastCollect);
            Assert.Equal(0, loadedBuilding.ToCollectNowExpensiveFunc.Quantity);
        }

        [Fact]
        public void PlunderBeyondWhatWasProducedIsDroppedAndOlderAttacksAndOtherRealmsAreIgnored()
        {
            Player player = TestGame.FreshWithPlayer();
            DateTime now = NTP.DateTimeUtc;
            Realm realm = NewMineRealm(player, now.AddHours(-3), 1000);
            Realm otherRealm = NewMineRealm(player, now.AddHours(-3), 1000);
            Attack beforeCollect = NewAttack(player, realm, now.AddHours(-4), 5);
            // Only 16 produced half an hour after the collect: a plunder of 100 cannot have happened.
            Attack tooLarge = NewAttack(player, realm, now.AddHours(-2.5), 100);
            Attack onUnknownRealm = NewAttack(player, realm, now.AddHours(-2), 7);
            onUnknownRealm.RealmIndex = 999;
            player.DistributeAttackOnRealms(new[] { NewAttack(player, otherRealm, now.AddHours(-1), 10), beforeCollect, tooLarge, onUnknownRealm });

            BuildingInfo info = realm.Building.GetBuildingInfo();
            Assert.Equal(3 * PerHour, info.ToCollectNow.Quantity);
            Assert.Equal(0, info.PlunderedSinceLastCollect.Quantity);
            Assert.Equal(new[] { beforeCollect }, realm.Attacks);
            Assert.Equal(3 * PerHour - 10, otherRealm.Building.ToCollectNowExpensiveFunc.Quantity);
        }

        [Fact]
        public void ProductionStopsAtTheMaxHoursAndAtTheStockAndAnEmptyCollectChangesNothing()
        {
            Player player = TestGame.FreshWithPlayer();
            DateTime longAgo = NTP.DateTimeUtc.AddHours(-30);
            Realm realm = NewMineRealm(player, longAgo, 5000);
            Assert.Equal(AppConfig.Instance.MineMaxProductionHours * PerHour, realm.Building.ToCollectNowExpensiveFunc.Quantity);

            Realm nearlyEmpty = NewMineRealm(player, longAgo, 50);
            nearlyEmpty.Building.CollectHourlyRewardNow();
            Assert.Equal(50, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));
            // CollectButton drops a realm whose stock is gone.
            Assert.Equal(0, nearlyEmpty.Building.QuantityAvailableAtLastCollect);

            // Nothing to collect: the collect time stays, so production keeps accruing.
            DateTime collectedUtc = nearlyEmpty.Building.LastCollectUtc;
            nearlyEmpty.Building.CollectHourlyRewardNow();
            Assert.Equal(collectedUtc, nearlyEmpty.Building.LastCollectUtc);
            Assert.Equal(50, player.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));

            // A building with an instant reward has nothing to collect.
            Realm temple = NewMineRealm(player, longAgo, 0);
            temple.Building.BuildingType = BalanceParams.BuildingTypeLostTemple;
            Assert.Null(temple.Building.ToCollectNowExpensiveFunc);
            temple.Building.CollectHourlyRewardNow();
            Assert.Null(temple.Building.GetBuildingInfo().RemainingQuantity);
        }
    }
}

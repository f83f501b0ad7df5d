using System.Linq;
using Xunit;

namespace GarvaNo.Tests
{
    /// <summary>
    /// Player level, monster experience and level, score, tutorial flags.
    /// </summary>
    public class LevelTests
    {
        [Fact]
        public void MonsterLevelsGrowWithExperienceAndTheSavedPlayerKeepsLevelsScoreAndTutorials()
        {
            Player player = TestGame.FreshWithPlayer();
            MonsterType bigSpider = BalanceParams.MONSTER_TYPE_BIG_SPIDER;
            // A new player has three monsters, at UI level 1, and attacks at the big spider's level.
            Assert.Equal(new ushort[] { 1, 2, 4 }, player.GetAvailableMonsters().Select(mt => mt.Id));
            Assert.Equal(bigSpider.MonsterLevelForUILevel1, player.GetPlayerAttackLevel());
            MonsterInfoForPlayer info = bigSpider.GetMonsterInfoForPlayer(player);
            Assert.Equal(1, info.UILevel);
            Assert.Equal((uint)0, info.ExpThisLevel);

            // Attack experience (ShowAttEnd) up to the next level, and one more.
            player.AddMonsterExp(bigSpider.Id, (ushort)(info.ExpToNextLevel + 1));
            info = bigSpider.GetMonsterInfoForPlayer(player);
            Assert.Equal(2, info.UILevel);
            Assert.Equal((uint)1, info.ExpThisLevel);
            Assert.Equal(bigSpider.MonsterLevelForUILevel1 + 1, player.GetPlayerAttackLevel());
            // A monster shard activation gives the experience of UI level 1.
            MonsterType wolf = BalanceParams.MONSTER_TYPE_BLUE_DEMON_WOLF;
            player.AddMonsterExp(wolf.Id, (ushort)BalanceParams.MONSTERS_EXP_FROM_LEVEL(wolf.MonsterLevelForUILevel1));
            Assert.Equal(1, wolf.GetMonsterInfoForPlayer(player).UILevel);
            Assert.Equal(new ushort[] { 1, 2, 3, 4 }, player.GetAvailableMonsters().Select(mt => mt.Id));

            // Crystals add half their number to the score.
            player.AddInventoryItem(new InventoryItem { InventoryItemType = BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL, Quantity = 100 });
            player.Level = 3;
            player.VictoriesForCurrentLevel = 4;
            // As UI.ShowSpecificTutorialIfNeeded marks a tutorial shown.
            player.MarkTutorialAsDisplayed(TutorialEnum.Welcome);
            player.MarkTutorialAsDisplayed(TutorialEnum.Attack);

            Player loaded = TestGame.SaveAndLoad(player);
            Player.Current = loaded;
            foreach (MonsterType mt in BalanceParams.AllMonsterTypes)
            {
                Assert.Equal(player.GetMonsterExp(mt.Id), loaded.GetMonsterExp(mt.Id));
            }
            Assert.Equal((uint)50, loaded.Score);
            Assert.Equal(3, loaded.Level);
            Assert.Equal(4, loaded.VictoriesForCurrentLevel);
            // A tutorial counts as shown only when all its flags are set.
            Assert.True(loaded.TutorialDisplayed(TutorialEnum.Welcome | TutorialEnum.Attack));
            Assert.False(loaded.TutorialDisplayed(TutorialEnum.Welcome | TutorialEnum.Towers));
            Assert.True(loaded.AttackButtonEnabled);
            Assert.False(loaded.ShouldSeeTowersButton);
        }

        [Fact]
        public void AMonsterReachesALevelAtExactlyItsExperience()
        {
            TestGame.Fresh();
            Assert.Equal(0, MonsterType.GetMonsterLevel(0));
            for (int level = 1; level <= 100; level++)
            {
                uint exp = BalanceParams.MONSTERS_EXP_FROM_LEVEL(level);
                Assert.Equal(level, MonsterType.GetMonsterLevel(exp));
                Assert.Equal(level - 1, MonsterType.GetMonsterLevel(exp - 1));
                Assert.Equal((uint)0, MonsterType.GetMonsterExpThisLevel(exp));
                Assert.Equal((uint)1, MonsterType.GetMonsterExpToNextLevel(exp - 1));
            }
        }
    }
}

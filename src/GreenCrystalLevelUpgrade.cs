/*
 * Ties the inherited level upgrade to the green crystal tower and replaces the level text with
 * that tower's speed boost. The current and next boosts come from the tower type's
 * WillIncreaseSpeedPerc for the matching level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class GreenCrystalLevelUpgrade : TowerLevelUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.GREEN_CRYSTAL_TOWER_TYPE.Id; } }

        public override string Description
        {
            get
            {
                // The boost is a fraction scaled by 100 for display; for example, 0.15 is shown as
                // 15%.
                return "Level Up\nIncrease speed boost to " + (this.TowerType.WillIncreaseSpeedPerc(this.NextValue) * 100f) + "%";
            }
        }

        public override string CurrentValueDescription
        {
            get
            {
                // Uses the same level-to-boost lookup as the next value, so both lines stay
                // comparable.
                return string.Format("Lvl {0},  Speed boost: {1}%", this.CurrentValue, this.TowerType.WillIncreaseSpeedPerc(this.CurrentValue) * 100f);
            }
        }
        
        public override string NextValueDescription
        {
            get
            {
                return string.Format("Lvl {0},  Speed boost: {1}%", this.NextValue, this.TowerType.WillIncreaseSpeedPerc(this.NextValue) * 100f);
            }
        }

    }

}

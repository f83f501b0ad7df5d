/*
 * Ties the inherited level upgrade to the red crystal tower and replaces the level text with that
 * tower's damage boost. The current and next boosts come from the tower type's
 * WillIncreaseDamagePerc for the matching level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class RedCrystalLevelUpgrade : TowerLevelUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.RED_CRYSTAL_TOWER_TYPE.Id; } }

        public override string Description
        {
            get
            {
                // The boost is a fraction scaled by 100 for display; for example, 0.2 is shown as
                // 20%.
                return "Level Up\nIncrease damage boost to " + (this.TowerType.WillIncreaseDamagePerc(this.NextValue) * 100f) + "%";
            }
        }

        public override string CurrentValueDescription
        {
            get
            {
                // Uses the same level-to-boost lookup as the next value, so both lines stay
                // comparable.
                return string.Format("Lvl {0},  Damage boost: {1}%", this.CurrentValue, this.TowerType.WillIncreaseDamagePerc(this.CurrentValue) * 100f);
            }
        }
        
        public override string NextValueDescription
        {
            get
            {
                return string.Format("Lvl {0},  Damage boost: {1}%", this.NextValue, this.TowerType.WillIncreaseDamagePerc(this.NextValue) * 100f);
            }
        }
 
    }
}

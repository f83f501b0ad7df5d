/*
 * Ties the inherited tower level upgrade to the hammer tower type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class HammerLevelUpgrade : TowerLevelUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.HAMMER_TOWER_TYPE.Id; } }
        
    }

}

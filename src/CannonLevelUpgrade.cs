/*
 * Ties the inherited tower level upgrade to the cannon tower.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class CannonLevelUpgrade : TowerLevelUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.CANNON_TOWER_TYPE.Id; } }

    }

}

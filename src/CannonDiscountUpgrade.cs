/*
 * Ties the inherited tower discount upgrade to the cannon tower type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class CannonDiscountUpgrade : TowerDiscountUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.CANNON_TOWER_TYPE.Id; } }

    }

}

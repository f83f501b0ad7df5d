/*
 * Ties the inherited tower discount upgrade to the green crystal tower type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class GreenCrystalDiscountUpgrade : TowerDiscountUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.GREEN_CRYSTAL_TOWER_TYPE.Id; } }

    }

}

/*
 * Ties the inherited tower discount upgrade to the hammer tower type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class HammerDiscountUpgrade : TowerDiscountUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.HAMMER_TOWER_TYPE.Id; } }
        
    }
    
}

/*
 * Ties the inherited tower discount upgrade to the AA gun tower type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class AAGunDiscountUpgrade : TowerDiscountUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.AA_GUN_TOWER_TYPE.Id; } }
        
    }
    
}

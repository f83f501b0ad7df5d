/*
 * Ties the inherited tower discount upgrade to the Mg tower type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class MgDiscountUpgrade : TowerDiscountUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.MG_TOWER_TYPE.Id; } }
        
    }
    
}

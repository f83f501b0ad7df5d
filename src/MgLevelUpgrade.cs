/*
 * Ties the inherited tower level upgrade to the Mg tower.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public class MgLevelUpgrade : TowerLevelUpgrade
    {

        public override int TowerTypeId { get { return BalanceParams.MG_TOWER_TYPE.Id; } }
        
    }

}

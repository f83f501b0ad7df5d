/*
 * Tower that reuses RotateAndShootTower's behaviour and only binds the MG tower type once on
 * Awake.
 */
using UnityEngine;

namespace GarvaNo
{
    public class MGTower : RotateAndShootTower
    {
        public override void Awake()
        {
            if (!awakeCalled)
            {
                awakeCalled = true;
                towerType = BalanceParams.MG_TOWER_TYPE;
            }
        }
    }
}

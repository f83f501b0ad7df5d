/*
 * Two tower kinds whose Awake only sets the tower type from BalanceParams.
 */
using UnityEngine;

namespace GarvaNo
{
    #region RotateAndShootTower

    public class AAGunTower : RotateAndShootTower
    {
        public override void Awake()
        {
            // Only the first Awake sets the type, so a repeated call leaves the object as it was
            // first set.
            if (!awakeCalled)
            {
                awakeCalled = true;
                towerType = BalanceParams.AA_GUN_TOWER_TYPE;
            }
        }
    }

    public class CannonTower : RotateAndShootTower
    {
        public override void Awake()
        {
            if (!awakeCalled)
            {
                awakeCalled = true;
                towerType = BalanceParams.CANNON_TOWER_TYPE;
            }
        }
    }
    #endregion
}

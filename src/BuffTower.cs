/*
 * Buff towers never attack. Their coroutine only wakes a tower whose pending resume time has
 * passed and, while it is active, keeps its fire timestamps at the current realm time. Putting a
 * tower on hold or resuming it asks the realm engine, when one is set, to recompute tower buffs,
 * so the effect of a buff tower follows its state. The two crystal subclasses differ only in the
 * tower type they set once in Awake.
 */
using System.Collections;
using UnityEngine;

namespace GarvaNo
{
    #region Buff tower
    public class BuffTower : Tower
    {
        public override IEnumerator Loop()
        {
            if (!startCalled)
            {
                startCalled = true;
                // Buffs are recomputed once on the first run, so a newly started buff tower
                // affects the others before its first frame of looping.
                if (realmEngine != null)
                {
                    realmEngine.RecalculateTowerBuffs();
                }
            }
            while (true)
            {
                // A tower put on hold with a delayed resume comes back here once realm time
                // reaches pendingResumeTime. Resume sets it to Attacking and recomputes buffs.
                if (state == Tower.State.PendingResume && pendingResumeTime <= realmEngine.time)
                {
                    Resume();
                }

                if (IsActive)
                {
                    // While active, both fire times track realm time every frame, so the tower
                    // always counts as having just fired from its last good base position.
                    lastActualFireTime = realmEngine.time;
                    LastActualFirePlace = LastGoodTowerBasePosition;

                    lastPotentialFireTime = realmEngine.time;
                }

                yield return null;
            }
        }

        public override void PutOnHold()
        {
            state = Tower.State.OnHold;
            if (realmEngine != null)
            {
                realmEngine.RecalculateTowerBuffs();
            }
        }
        public override void Resume()
        {
            state = Tower.State.Attacking;
            if (realmEngine != null)
            {
                realmEngine.RecalculateTowerBuffs();
            }
        }
    }

    public class GreenCrystalTower : BuffTower
    {
        #region MonoBehaviour Methods

        public override void Awake()
        {
            if (!awakeCalled)
            {
                awakeCalled = true;
                // The awakeCalled guard sets the tower type only on the first Awake, even if Awake
                // is called again.
                towerType = BalanceParams.GREEN_CRYSTAL_TOWER_TYPE;
            }
        }
        #endregion
    }

    public class RedCrystalTower : BuffTower
    {
        #region MonoBehaviour Methods

        public override void Awake()
        {
            if (!awakeCalled)
            {
                awakeCalled = true;
                towerType = BalanceParams.RED_CRYSTAL_TOWER_TYPE;
            }
        }
        #endregion
    }

    #endregion
}

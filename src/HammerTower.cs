/*
 * Drives a tower that strikes each monster in range that its damage type can hit, rather than
 * aiming at one target. The Loop coroutine holds all of its behaviour. It turns elapsed realm time
 * into a count of whole shot intervals. When a target exists, it plays a raise-and-drop animation
 * and then damages everything in range, using that count as a multiplier. Visuals, sound and
 * camera shake run only in the game realm, so simulation realms follow the same timing without
 * touching scene objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GarvaNo
{
    public class HammerTower : Tower
    {
        GameObject cameraHandler;
        GameObject hammer;
        AudioSource audioSource;

        /// <summary>
        /// The guard makes repeated Awake calls harmless, so towerType is assigned only once.
        /// </summary>
        public override void Awake()
        {
            if (!awakeCalled)
            {
                awakeCalled = true;
                towerType = BalanceParams.HAMMER_TOWER_TYPE;
            }
        }

        public override System.Collections.IEnumerator Loop()
        {
            if (!startCalled)
            {
                startCalled = true;

                // Scene objects are looked up only in the game realm. In other realms hammer,
                // cameraHandler and audioSource stay unset, and every use of them in this loop
                // sits behind the same check.
                if (realmEngine.IsGameRealm)
                {
                    audioSource = GetComponentInChildren<AudioSource>(true);

                    cameraHandler = Cache.MainCamera.transform.parent.gameObject;
                    hammer = transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).gameObject;
                }

                realmEngine.RecalculateTowerBuffs();
                // Starting the shot clock here means no shots accumulate from before the first
                // tick.
                lastPotentialFireTime = realmEngine.time;
            }

            while (true)
            {
                if (state == State.PendingResume && pendingResumeTime <= realmEngine.time)
                {
                    Resume();
                }

                if (IsActive)
                {
                    // Looking & Attacking
                    {
                        float timePassed = realmEngine.time - lastPotentialFireTime;
                        // Example: with 1.5 s between shots and 3.7 s elapsed, this gives 2 shots.
                        // The clock then advances 3.0 s, and the 0.7 s remainder carries into the
                        // next tick.
                        shotsToFireNow = (int)(Mathf.Floor(timePassed / TimeBetweenShotsSecs));
                        lastPotentialFireTime = lastPotentialFireTime + shotsToFireNow * TimeBetweenShotsSecs;

                        var towerPos = transform.position;
                        Vector3 towerGroundPos = new Vector3(towerPos.x, 0f, towerPos.z);

                        // When shots are due but no monster is in range, those intervals are still
                        // used up, because the clock has already advanced above.
                        if (shotsToFireNow > 0 && realmEngine.AnyMonsterInRangeV2(towerGroundPos, Range, TowerType.DamageType))
                        {
                            if (realmEngine.IsGameRealm)
                            {
                                LeanTween.moveLocal(hammer, new Vector3(0, 1, 0), TimeBetweenShotsSecs / 9).setEase(LeanTweenType.easeInBack); 
                            }
                            // The yielded durations pace the raise and the drop, and damage is
                            // applied only after both yields.
                            yield return TimeBetweenShotsSecs / 9;

                            if (realmEngine.IsGameRealm)
                            {
                                LeanTween.moveLocal(hammer, new Vector3(0, 0, 0), TimeBetweenShotsSecs / 96).setEase(LeanTweenType.linear);
                            }
                            yield return TimeBetweenShotsSecs / 96;

                            if (realmEngine.IsGameRealm)
                            {
                                audioSource.Play();
                            }
                            lastActualFireTime = realmEngine.time;
                            LastActualFirePlace = LastGoodTowerBasePosition;

                            // Passing shotsToFireNow folds intervals missed between ticks into one
                            // strike with multiplied damage.
                            DamageAllInRangeV2(this, towerType.DamageType, shotsToFireNow);

                            if (realmEngine.IsGameRealm)
                            {
                                LeanTween.moveLocal(cameraHandler, new Vector3(0.04f, 0, 0.04f), TimeBetweenShotsSecs / 16).setEase(LeanTweenType.easeShake);
                            }
                        }
                    }
                }
                yield return null;
            }
        }

        public override void PauseAnimations()
        {
            LeanTween.pause(hammer);
        }

        public override void ResumeAnimations()
        {
            LeanTween.resume(hammer);
        }

        public override void PutOnHold()
        {
            state = State.OnHold;
        }

        /// <summary>
        /// Buffs are recomputed on resume, so realmEngine must already be set.
        /// </summary>
        public override void Resume()
        {
            state = State.Attacking;
            realmEngine.RecalculateTowerBuffs();
        }
    }
}

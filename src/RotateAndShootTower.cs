/*
 * Runs a turret that turns part of itself toward its target. Each frame it turns elapsed time into
 * whole shots and, while looking, searches for the most advanced monster in range. It turns its
 * rotating part toward that target and damages it once facing it, passing all shots banked in that
 * frame in one call. Between targets it can turn toward a point on a path set by
 * MarkShouldRotateToPath. In the game realm it also switches a flame object and plays audio for
 * each shot, and the empty RotatingPart class marks the child that turns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GarvaNo
{
    public class RotateAndShootTower : Tower
    {
        GameObject flame;
        AudioSource audioSource;

        Monster target;

        GameObject pathToAttack;
        Vector3? targetOnPath;
        bool shouldRotateToPath;

        GameObject rotatingPart;

        /// <summary>
        /// This is found lazily as the first child carrying RotatingPart, then cached.
        /// </summary>
        GameObject RotatingPart
        {
            get
            {
                if (rotatingPart == null)
                {
                    rotatingPart = GetComponentInChildren<RotatingPart>().gameObject;
                }
                return rotatingPart;
            }
        }

        public override System.Collections.IEnumerator Loop()
        {
            if (!startCalled)
            {
                startCalled = true;

                if (realmEngine.IsGameRealm)
                {
                    audioSource = GetComponentInChildren<AudioSource>(true);

                    // The flame is taken as the audio source's first child. Both are fetched only
                    // in the game realm, and only the game realm touches them later.
                    flame = audioSource.transform.GetChild(0).gameObject;
                }

                realmEngine.RecalculateTowerBuffs();
                // Shot counting starts from now, so no shots build up from before the tower
                // started.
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
                    // Elapsed time becomes whole shots, and the remainder carries over. With 0.5 s
                    // between shots and 1.3 s passed, 2 shots are counted and
                    // lastPotentialFireTime moves forward 1.0 s. Shots counted on a frame where
                    // the tower does not fire are dropped, because the timestamp has already moved
                    // past them.
                    float timePassed  = realmEngine.time - lastPotentialFireTime;
                    shotsToFireNow = (int)(Mathf.Floor(timePassed / TimeBetweenShotsSecs));
                    lastPotentialFireTime = lastPotentialFireTime + shotsToFireNow * TimeBetweenShotsSecs;

                    if (realmEngine.IsGameRealm)
                    {
                        // The flame is cleared every active frame, so a shot's flame shows for a
                        // single frame.
                        flame.SetActive(false);
                    }

                    if (state == State.Looking)
                    {
                        // Looking for target

                        if (target == null)
                        {
                            var towerPos = transformCached.position;
                            Vector3 towerGroundPos = new Vector3(towerPos.x, 0f, towerPos.z);

                            // The search starts from the tower's ground position and is limited by
                            // Range and the tower's damage type.
                            target = realmEngine.FindMostAdvancedTargetV2(towerGroundPos, Range, towerType.DamageType);
                        }

                        if (target != null)
                        {
                            state = State.Attacking;
                        }
                        else if (shouldRotateToPath)
                        {
                            if (!targetOnPath.HasValue && pathToAttack != null)
                            {
                                // The aim point on the path is worked out once per
                                // MarkShouldRotateToPath call and reused until the turret faces
                                // it.
                                targetOnPath = GetTargetOnPath(this, pathToAttack, RotatingPart.transform.position.y);
                            }

                            if (targetOnPath.HasValue)
                            {
                                bool rotatedToTarget = RotateToTarget(this, targetOnPath.Value, RotatingPart);
                                if (rotatedToTarget)
                                {
                                    // Once facing the path point, the turret stops turning until
                                    // the next target is lost or a new path is marked.
                                    shouldRotateToPath = false;
                                }
                            }
                        }
                    }
                    else if (state == State.Attacking)
                    {
                        // Attacking

                        var towerPos = transformCached.position;
                        Vector3 towerGroundPos = new Vector3(towerPos.x, 0f, towerPos.z); 

                        if (target != null)
                        {
                            // The target is dropped when it leaves range or has no HP left. The
                            // tower then goes back to Looking and turns toward the path again.
                            if (Vector3.Distance(target.GroundPosition, towerGroundPos) > Range ||
                                target.HP <= 0)
                            {
                                target = null;
                            }
                        }

                        if (target == null)
                        {
                            state = State.Looking;
                            shouldRotateToPath = true;
                        }
                        else
                        {
                            bool rotatedToTarget = RotateToTarget(this, target.Center, RotatingPart);

                            // The tower fires only when the rotation has reached the target and at
                            // least one shot was banked this frame.
                            if (rotatedToTarget && shotsToFireNow > 0)
                            {
                                ShootOneMonster(target, shotsToFireNow);

                                lastActualFireTime = realmEngine.time;
                                LastActualFirePlace = LastGoodTowerBasePosition;
                            }
                        }
                    }
                }
                yield return null;
            }
        }

        protected override void ShootOneMonster(Monster monster, int times)
        {
            DamageMonster(this, monster, towerType.DamageType, times);

            if (realmEngine.IsGameRealm)
            {
                flame.SetActive(true);
                audioSource.Play();
            }
        }

        public override void PutOnHold()
        {
            // The target is cleared so the tower starts a fresh search after Resume.
            target = null;
            state = State.OnHold;
            if (realmEngine != null && realmEngine.IsGameRealm)
            {
                flame.SetActive(false);
            }
        }

        public override void Resume()
        {
            // Resume always goes back to Looking, whatever the state was before the hold, and
            // recomputes buffs.
            state = State.Looking;
            realmEngine.RecalculateTowerBuffs();
        }

        public override void MarkShouldRotateToPath(GameObject path)
        {
            pathToAttack = path;
            // Clearing the cached point makes the loop work out a new aim point for this path.
            targetOnPath = null;
            shouldRotateToPath = true;
        }
    }

    public class RotatingPart : MonoBehaviour
    {
    }
}

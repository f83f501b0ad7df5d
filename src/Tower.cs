/*
 * Base component for every tower. It holds the tower type, level, buff percentages and kill and
 * damage totals, and derives buffed damage, rate and shot interval from them. Static factories
 * build towers either as scene objects on a tower base or as bare virtual copies registered with a
 * given realm engine. Each factory path that resumes a tower sets its realm engine first, because
 * HammerTower's Resume recomputes buffs through it. Subclasses supply Awake, Loop and the state
 * changes, and use the shared static helpers for area damage, single-monster damage and turning
 * toward a target. The pending-resume fields let a tower wait a configured time after its last
 * actual shot before attacking again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GarvaNo
{
    public class Tower : MonoBehaviour
    {
        /// <summary>
        /// Angle in degrees below which RotateToTarget snaps straight onto the target instead of
        /// interpolating.
        /// </summary>
        protected static float MAX_DEGREES_TO_JUMP = 3;

        protected TowerType towerType;
        protected int level = 1;
        protected float buffedSpeedPerc, buffedDamagePerc;
        protected float totalDamage;
        protected int monstersKilled;

        protected RealmEngine realmEngine;
        /// <summary>
        /// CancelPreparePendingResume writes this same -100, and PendingResumeSecs reports 0 for it
        /// whenever realm time is above it.
        /// </summary>
        protected float pendingResumeTime = -100;
        /// <summary>
        /// PreparePendingResume adds the configured pause to this value, so a tower that has never
        /// fired gets a resume time of -20 plus the pause.
        /// </summary>
        protected float lastActualFireTime = -20;

        /// <summary>
        /// These flags let subclass Awake and Loop run their one-time setup only once.
        /// </summary>
        protected bool awakeCalled;
        protected bool startCalled;

        protected enum State
        {
            Looking,
            Attacking,
            PendingResume,
            OnHold,
        }
        /// <summary>
        /// Towers start on hold, so IsActive is false and subclass loops skip attacking until
        /// Resume or a pending resume changes the state.
        /// </summary>
        protected State state = State.OnHold;

        /// <summary>
        /// IsInGoodPosition is null for a freshly created tower and true for towers restored from
        /// saved data or built as virtual copies. LastGoodTowerBasePosition is copied into
        /// LastActualFirePlace when HammerTower fires.
        /// </summary>
        public Vector3? LastGoodTowerBasePosition;
        public bool? IsInGoodPosition;
        public bool NeedsConfirmation;
        public bool DisplayTowerLevelAndPendingResume;

        /// <summary>
        /// Places a new tower on the ground point under the screen centre, snapped to the grid. The
        /// screen-centre ray must hit ground, because .Value on an empty result throws.
        /// </summary>
        public static TowerBase CreateTowerInGameRealm(TowerOption towerOption)
        {
            var towerBaseGo = GameObject.Instantiate(ResCache.TowerBaseResource);
            towerBaseGo.transform.parent = Cache.TowersRoot.transform;
            Vector2 rayPoint = new Vector2(Screen.width/2, Screen.height/2);

            Vector3 groundPos = CameraControl.GetScreenToGroundPosition(rayPoint).Value;

            towerBaseGo.transform.position = GameObjectsDragDrop.JumpToGrid(groundPos);
            // Offsets are tried relative to the snapped point, and the first one
            // CheckTowerPosition accepts wins. If none passes, the tower stays on the snapped
            // point.
            for (int i = 0; i < GameObjectsDragDrop.PositionsAroundCenter.Length; i++)
            {
                Vector3 position = new Vector3(towerBaseGo.transform.position.x + GameObjectsDragDrop.PositionsAroundCenter[i].x, 0f, towerBaseGo.transform.position.z + GameObjectsDragDrop.PositionsAroundCenter[i].y);
                if (GameObjectsDragDrop.CheckTowerPosition(position, towerBaseGo))
                {
                    towerBaseGo.transform.position = position;
                    break;
                }
            }

            TowerBase towerBase = towerBaseGo.GetComponent<TowerBase>();

            // Outside calibration the tower is left unconfirmed, with no realm engine and still on
            // hold, so it cannot attack until it is given an engine and resumed.
            CreateNewTowerInGameRealm(towerBase, towerOption.TowerType, towerOption.Level );

            // Calibration mode overrides the position and immediately registers, aims and resumes
            // the tower. SetRealmEngine comes before Resume because resuming can use the engine.
            if (Constants.CALIBRATION_TESTING_ON == true)
            {
                towerBaseGo.transform.position = Constants.CALIBRATION_REAL_GAME_TOWER_POS_OVERRIDE;
                towerBase.Tower.NeedsConfirmation = false;
                towerBase.Tower.IsInGoodPosition = true;
                towerBase.Tower.SetRealmEngine(Cache.GameRealmEngine);
                towerBase.Tower.MarkShouldRotateToPath(Cache.Path1);
                towerBase.Tower.Resume();
            }
            return towerBase;
        }

        /// <summary>
        /// Entries with an unknown type id are skipped, because the per-tower factory returns null
        /// for them.
        /// </summary>
        public static void CreateTowersInGameRealm(RealmTower[] realmTowers)
        {
            foreach (RealmTower realmTower in realmTowers)
            {
                CreateTowerInGameRealm(realmTower);
            }
        }

        /// <summary>
        /// Rebuilds a saved tower at its stored X/Z on the ground plane, already confirmed and
        /// attacking in the game realm. Returns null when TowerTypeId is not in TowerTypesDict.
        /// </summary>
        public static TowerBase CreateTowerInGameRealm(RealmTower realmTower)
        {
            TowerType towerType = null;
            if (BalanceParams.TowerTypesDict.TryGetValue((int)realmTower.TowerTypeId, out towerType))
            {
                var towerBaseGo = GameObject.Instantiate(ResCache.TowerBaseResource);
                towerBaseGo.transform.parent = Cache.TowersRoot.transform;
                towerBaseGo.transform.position = new Vector3((float)realmTower.PosX, 0f, (float)realmTower.PosZ);

                TowerBase towerBase = towerBaseGo.GetComponent<TowerBase>();
                GameObject towerGo = CreateNewTowerInGameRealm(towerBase, towerType, realmTower.TowerLevel);
                Tower tower = towerGo.GetComponent<Tower>();
                tower.SetRealmEngine(Cache.GameRealmEngine);
                tower.NeedsConfirmation = false;
                tower.IsInGoodPosition = true;
                tower.Resume();
                return towerBase;
            }
            return null;
        }

        public static GameObject CreateNewTowerInGameRealm(TowerBase towerBase, TowerType towerType, int towerLevel)
        {
            // Assigning transform.parent keeps the world placement, so local scale and position
            // are reset afterwards to seat the tower exactly on the base's attach point.
            GameObject tower = GameObject.Instantiate(towerType.Resource());
            if (towerBase != null)
            {
                tower.transform.parent = towerBase.GetParentTransformForTower();
            }
            tower.transform.localScale = Vector3.one;
            tower.transform.localPosition = Vector3.zero;
            Tower towerScript = tower.GetComponent<Tower>();
            towerScript.Level = towerLevel;
            // Fresh towers start unjudged and needing confirmation, and the restoring and
            // calibration paths overwrite both flags.
            towerScript.IsInGoodPosition = null;
            towerScript.NeedsConfirmation = true;
            towerScript.DisplayTowerLevelAndPendingResume = true;
            return tower;
        }

        /// <summary>
        /// Builds a copy of a tower for the in-game simulation realm. The copy is an empty object
        /// with the same transform, an optional empty RotatingPart child, and a component of the
        /// source's concrete subclass, chosen by type checks on the four tower kinds.
        /// </summary>
        public static Tower CreateVirtualTower(Tower tower, GameObject parent)
        {
            var towerGo = new GameObject("Virtual Tower");
            towerGo.transform.parent = parent.transform;
            towerGo.transform.localScale = tower.transform.localScale;
            towerGo.transform.position = tower.transform.position;
            towerGo.transform.rotation = tower.transform.rotation;

            // World position and rotation are copied, so the virtual part sits where the real one
            // does regardless of hierarchy.
            RotatingPart rotatingPart = tower.GetComponentInChildren<RotatingPart>();
            if (rotatingPart != null)
            {
                new GameObject("Virtual Rotating Part")
                {
                    transform =
                    {
                        parent = towerGo.transform,
                        localScale = rotatingPart.transform.localScale,
                        position = rotatingPart.transform.position,
                        rotation = rotatingPart.transform.rotation,
                    }
                }.AddComponent<RotatingPart>();
            }
            // AddComponent on this active object runs the subclass Awake at once, which sets
            // towerType before the level and engine are applied.
            Tower clone = null;
            if (tower is RedCrystalTower)
            {
                clone = towerGo.AddComponent<RedCrystalTower>();
            }
            else if (tower is GreenCrystalTower)
            {
                clone = towerGo.AddComponent<GreenCrystalTower>();
            }
            else if (tower is MGTower)
            {
                clone = towerGo.AddComponent<MGTower>();
            }
            else if (tower is HammerTower)
            {
                clone = towerGo.AddComponent<HammerTower>();
            }
            clone.IsInGoodPosition = true;
            clone.NeedsConfirmation = false;
            // The engine must be set before Resume, which can recompute buffs through it.
            clone.SetRealmEngine(Cache.InGameSimulationRealmEngine);

            clone.Level = tower.Level;
            clone.Resume();
            return clone;
        }

        /// <summary>
        /// Builds an MG tower for calibration from the template on InitCalibration. It goes at the
        /// given X/Z, at the template's height plus 100, and is registered with the supplied realm
        /// engine.
        /// </summary>
        public static Tower CreateCalibrationMGTower(RealmEngine realmEngine, GameObject parent, Vector3 mgPosition, byte mgLevel)
        {
            var calibrationTower = InitCalibration.Instance.MGTowerForCalibration;

            var towerGo = new GameObject("Virtual Tower");
            towerGo.transform.parent = parent.transform;
            towerGo.transform.localScale = calibrationTower.transform.localScale;
            towerGo.transform.position = new Vector3(mgPosition.x, calibrationTower.transform.position.y + 100f, mgPosition.z);
            towerGo.transform.rotation = calibrationTower.transform.rotation;

            RotatingPart rotatingPart = calibrationTower.GetComponentInChildren<RotatingPart>();
            if (rotatingPart != null)
            {
                // Unlike CreateVirtualTower, this copies local transform values, so the part keeps
                // its offset relative to the new tower.
                new GameObject("Virtual Rotating Part")
                {
                    transform =
                    {
                        parent = towerGo.transform,
                        localScale = rotatingPart.transform.localScale,
                        localPosition = rotatingPart.transform.localPosition,
                        localRotation = rotatingPart.transform.localRotation,
                    }
                }.AddComponent<RotatingPart>();
            }

            Tower mgTower = towerGo.AddComponent<MGTower>();
            mgTower.SetRealmEngine(realmEngine);
            mgTower.Level = mgLevel;
            mgTower.IsInGoodPosition = true;
            mgTower.NeedsConfirmation = false;
            mgTower.Resume();
            return mgTower;
        }

        public TowerType TowerType
        {
            get
            {
                return towerType;
            }
        }
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }
        public float DamageBuffed
        {
            get
            {
                // Example: base damage 10 at this level with buffedDamagePerc 0.25 gives 12.5.
                return towerType.BaseDamage(level)*(1+buffedDamagePerc);
            }
        }

        public float NextLevelDamageBuffed
        {
            get
            {
                return towerType.BaseDamage(level + 1) * (1 + buffedDamagePerc);
            }
        }

        public float FullRotationTimeSecsBuffed
        {
            get
            {
                return towerType.FullRotationTimeSecs*(1+buffedSpeedPerc) ;
            }
        }
        public float ShotsPerMinutesBuffed
        {
            get
            {
                // Example: 30 base shots per minute with a 0.2 speed buff gives 36.
                return towerType.BaseShotsPerMinutes * (1 + buffedSpeedPerc);
            }
        }
        public float WillIncreaseDamagePerc
        {
            get
            {
                // The buff delegates are optional, and tower types without them report 0.
                if (towerType.WillIncreaseDamagePerc!=null)
                {
                    return towerType.WillIncreaseDamagePerc(level);
                }
                else
                {
                    return 0;
                }
            }
        }
        public float WillIncreaseSpeedPerc
        {
            get
            {
                if (towerType.WillIncreaseSpeedPerc!=null)
                {
                    return towerType.WillIncreaseSpeedPerc(level);
                }
                else
                {
                    return 0;
                }
            }
        }

        public float NextLevelWillIncreaseDamagePerc
        {
            get
            {
                if (towerType.WillIncreaseDamagePerc != null)
                {
                    return towerType.WillIncreaseDamagePerc(level + 1);
                }
                else
                {
                    return 0;
                }
            }
        }

        public float NextLevelWillIncreaseSpeedPerc
        {
            get
            {
                if (towerType.WillIncreaseSpeedPerc != null)
                {
                    return towerType.WillIncreaseSpeedPerc(level + 1);
                }
                else
                {
                    return 0;
                }
            }
        }
        public float BuffedSpeedPerc
        {
            get 
            {
                return buffedSpeedPerc;
            }
            set 
            {
                buffedSpeedPerc = value;
            }
        }
        public float BuffedDamagePerc
        {
            get 
            {
                return buffedDamagePerc;
            }
            set 
            {
                buffedDamagePerc = value;
            }
        }
        public float Range
        {
            get
            {
                // Range comes straight from the type and is not affected by level or buffs.
                return towerType.BaseRange;
            }
        }
        protected float TimeBetweenShotsSecs
        {
            get
            {
                // Example: 36 shots per minute gives 60 / 36 ≈ 1.67 s. A rate of 0 makes the float
                // division give infinity, so HammerTower's interval counting yields 0 shots.
                return 60 / ShotsPerMinutesBuffed;
            }
        }

        public string Title
        {
            get
            {
                return string.Format("{0} Tower Level {1}", towerType.Name, level);
            }
        }

        public bool IsBuffTower
        {
            get
            {
                // A type counts as a buff tower when it defines either increase delegate, whether
                // or not it also deals damage.
                return towerType.WillIncreaseSpeedPerc != null || towerType.WillIncreaseDamagePerc != null;
            }
        }

        public float PendingResumeSecs
        {
            get
            {
                // Returns the seconds left before a pending resume, or 0 when no engine is set or
                // the resume time has passed.
                if (realmEngine != null && pendingResumeTime > (realmEngine.time))
                {
                    return pendingResumeTime - realmEngine.time;
                }
                else
                {
                    return 0;
                }
            }
        }

        public string GetDescription()
        {
            System.Text.StringBuilder descBuilder = new System.Text.StringBuilder();

            descBuilder.AppendLine(towerType.Description);
            descBuilder.AppendLine();

            // Damage lines appear only when the type has a damage delegate. A buffedDamagePerc of
            // 0.25 prints as "(+25%)" unrounded, while the speed buff below is rounded.
            if (towerType.BaseDamage != null)
            {
                descBuilder.Append("Target: ");
                descBuilder.Append(towerType.DamageTypeText);
                descBuilder.AppendLine();

                descBuilder.Append("Damage: ");
                descBuilder.Append(MathUtils.Round(DamageBuffed));
                if (buffedDamagePerc != 0)
                {
                    descBuilder.Append(" (+");
                    descBuilder.Append(buffedDamagePerc * 100);
                    descBuilder.Append("%)");
                }
                descBuilder.AppendLine();
            }

            if (ShotsPerMinutesBuffed > 0)
            {
                descBuilder.Append("Speed: ");
                descBuilder.Append(MathUtils.Round(ShotsPerMinutesBuffed));
                if (buffedSpeedPerc != 0)
                {
                    descBuilder.Append(" (+");
                    descBuilder.Append(MathUtils.Round(buffedSpeedPerc * 100));
                    descBuilder.Append("%)");
                }
                descBuilder.AppendLine();
            }


            // Range is listed for every tower type.
            descBuilder.Append("Range: ");
            descBuilder.Append(MathUtils.Round(Range));
            descBuilder.AppendLine();

            if (towerType.WillIncreaseDamagePerc != null)
            {
                descBuilder.Append("Damage Increase: ");
                descBuilder.Append(WillIncreaseDamagePerc * 100);
                descBuilder.Append("%");
                descBuilder.AppendLine();
            }

            if (towerType.WillIncreaseSpeedPerc != null)
            {
                descBuilder.Append("Speed Increase: ");
                descBuilder.Append(WillIncreaseSpeedPerc * 100);
                descBuilder.Append("%");
                descBuilder.AppendLine();
            }

            return descBuilder.ToString();
        }

        /// <summary>
        /// Number of whole shot intervals that elapsed in the current loop tick, used as the damage
        /// multiplier.
        /// </summary>
        protected int shotsToFireNow;
        public Vector3? LastActualFirePlace;

        /// <summary>
        /// Time of the last whole shot interval counted. It is kept apart from lastActualFireTime
        /// so that fractional intervals carry over between ticks.
        /// </summary>
        protected float lastPotentialFireTime;

        /// <summary>
        /// Hits every monster within Range of the tower's ground position that the damage type can
        /// hit, scaling each hit by times. It reads transformCached, so Start must have run first.
        /// </summary>
        protected static void DamageAllInRangeV2(Tower tower, DamageType damageType, int times )
        {
            var towerPos = tower.transformCached.position;
            Vector3 towerGroundPos = new Vector3(towerPos.x, 0f, towerPos.z); 

            List<Monster> monstersInRange = tower.realmEngine.GetMonstersInRangeV2(towerGroundPos, tower.Range, delegate(Monster monster) { return monster.IsHitByDamageType(damageType); });
           
            for (int i=0;i<monstersInRange.Count;i++)
            {
                DamageMonster(tower, monstersInRange[i], damageType, times);
            }
        }

        protected Transform transformCached;

        /// <summary>
        /// Turns rotatingPart toward rotateTo at the buffed full-rotation rate. Returns true only
        /// on the step where it snaps onto the target.
        /// </summary>
        protected static bool RotateToTarget(Tower tower, Vector3 rotateTo, GameObject rotatingPart)
        {
            Vector3 vectorToTarget = rotateTo - rotatingPart.transform.position;
            Quaternion rotateTarget = Quaternion.LookRotation(vectorToTarget);
            Vector3 eulerDiff = rotatingPart.transform.rotation.eulerAngles - rotateTarget.eulerAngles;
            eulerDiff = Vector3Utils.ExpressAngleVectorToMinus180Plus180(eulerDiff);
            // The angle difference is the length of the per-axis Euler differences, each
            // normalised to -180..180.
            float degreesDiff = eulerDiff.magnitude;
            if (degreesDiff < MAX_DEGREES_TO_JUMP)
            {
                rotatingPart.transform.rotation = rotateTarget;
                return true;
            }
            else
            {
                // Example: 90 degrees remaining with a 2 s full rotation needs 0.5 s, so a 0.05 s
                // frame gives t = 0.1. The clamp caps t at 1 when a frame exceeds the needed time.
                var neededDegreesRotationTimeSecs = degreesDiff * tower.FullRotationTimeSecsBuffed / 360;
                float t = tower.RealmEngine.deltaTime / neededDegreesRotationTimeSecs;
                t = Mathf.Clamp(t, 0, 1);
                rotatingPart.transform.rotation = Quaternion.Lerp(rotatingPart.transform.rotation, rotateTarget, t);
                return false;
            }
        }

        protected static void DamageMonster(Tower tower, Monster monster, DamageType damageType, int times)
        {
            bool killed;
            // times multiplies the damage but not the stun duration, and the amount returned by
            // TakeDamage accumulates in totalDamage.
            tower.totalDamage += monster.TakeDamage(tower.DamageBuffed * times,
                tower.towerType.StunDuration, damageType, out killed);
            if (killed)
            {
                tower.monstersKilled++;
            }
        }

        /// <summary>
        /// Returns the first path child, in hierarchy order, that lies within Range of the tower,
        /// placed at height y. If none is in range it falls back to the first child, so the path
        /// needs at least one child. Only the tower side is flattened, so a waypoint's own height
        /// adds to the distance.
        /// </summary>
        protected Vector3? GetTargetOnPath(Tower tower, GameObject path, float y)
        {
            var towerPos = transformCached.position;
            var maxDistance = Range;

            Vector3 towerGroundPos = new Vector3(towerPos.x, 0f, towerPos.z);

            for (int i = 0; i < path.transform.childCount; i++)
            {
                Vector3 pathPointPos = path.transform.GetChild(i).position;
                float distance = Vector3.Distance(towerGroundPos, pathPointPos);

                if (distance <= maxDistance)
                {
                  
                    return new Vector3(pathPointPos.x, y, pathPointPos.z);
                }
            }
            return new Vector3(path.transform.GetChild(0).position.x, y, path.transform.GetChild(0).position.z);
        }

        public virtual bool IsActive
        {
            get
            {
                // Looking and Attacking both count as active.
                return state != State.OnHold && state != State.PendingResume;
            }
        }

        public virtual void Awake()
        {
        }
        public virtual void Start()
        {
            // Static helpers that read transformCached rely on this assignment, so Start must have
            // run before they are used.
            transformCached = transform;
        }

        public RealmEngine RealmEngine
        {
            get
            {
                return realmEngine;
            }
        }

        /// <summary>
        /// Stores the engine and registers the tower with it. Every factory does this before
        /// calling Resume.
        /// </summary>
        public void SetRealmEngine(RealmEngine realmEngine)
        {
            this.realmEngine = realmEngine;
            realmEngine.AddTower(this); 
        }

        protected virtual void ShootOneMonster(Monster monster, int times)
        {
        }
        public virtual void PutOnHold()
        {
        }

        public virtual void Resume()
        {
        }

        public virtual void PauseAnimations()
        {
        }

        public virtual void ResumeAnimations()
        {
        }

        public virtual void MarkShouldRotateToPath(GameObject path)
        {
        }

        public virtual System.Collections.IEnumerator Loop()
        {
            yield return null;
        }

        public void PreparePendingResume()
        {
            // Example: a last shot at 12 s with a 3 s configured pause gives a resume time of 15
            // s.
            pendingResumeTime = lastActualFireTime + AppConfig.Instance.TowerPauseAfterMovedSecs;
        }

        public void CancelPreparePendingResume()
        {
            // With -100 restored, a tower in PendingResume state resumes on its next loop check
            // whenever realm time is above -100.
            pendingResumeTime = -100;
        }

        /// <summary>
        /// This only changes the state, so the resume time must already be prepared. HammerTower's
        /// loop calls Resume once realm time reaches that time.
        /// </summary>
        public void PendingResume()
        {
            state = State.PendingResume;
        }
    }
}

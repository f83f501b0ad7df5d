/*
 * Abstract base for a tower-defense engine that owns the live monster and tower lists, a lifecycle
 * state and a local clock. Its constructor creates both spawn managers and hands them the engine
 * itself. The managers feed monsters in through AddMonster, and CallUpdateExForAllMonsters
 * advances the monsters and removes those that ask to be destroyed. The range and target helpers
 * scan the monster list on demand, and RecalculateTowerBuffs rebuilds tower bonuses. Gold, lives,
 * deaths, escapes, wave count and next wave are virtual and throw in this base, so a subclass must
 * override each one its managers or monsters call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace GarvaNo
{
    public abstract class RealmEngine : MonoBehaviour
    {
        //----------------------------------------------------------------------------------------------
        // declarations
        protected bool isGameRealm;
        /// <summary>
        /// Changed in this class only by the four engine control methods, which act as guarded
        /// transitions and touch nothing else.
        /// </summary>
        protected RealmEngineStateEnum state;

        // properties
        protected RealmDefSpawnManager realmDefSpawnManager;
        protected RealmAttSpawnManager realmAttSpawnManager;
        /// <summary>
        /// Kept beside monsters.Count; it stays equal only if each monster goes through AddMonster
        /// once and DestroyMonster once, since both change it unconditionally.
        /// </summary>
        protected int monstersCount;
        protected List<Monster> monsters = new List<Monster>();
        protected List<Tower> towers = new List<Tower>();
        protected GameObject towersRoot;
        /// <summary>
        /// Parent object for the virtual monsters that RealmDefSpawnManager creates in non-game
        /// realms.
        /// </summary>
        protected GameObject monstersRoot;
        // these values are calculated (aprx) by UpdateEngine
        protected float localTime;
        protected float localDeltaTime;
        protected int localFrameCount;


        //----------------------------------------------------------------------------------------------
        // constructor
        public RealmEngine(bool isGameRealm)
        {
            // Both managers keep a reference to this engine and later read its clock, wave methods
            // and monster root through it.
            this.isGameRealm = isGameRealm;

            // create the spawning managers
            this.realmDefSpawnManager = new RealmDefSpawnManager(this);
            this.realmAttSpawnManager = new RealmAttSpawnManager(this);
        }

        //----------------------------------------------------------------------------------------------
        // public properties
        public bool IsGameRealm
        {
            // Decides in RealmDefSpawnManager between full monster models and bare virtual
            // objects.
            get { return this.isGameRealm; }
        }

        public RealmDefSpawnManager RealmDefSpawnManager
        {
            get { return this.realmDefSpawnManager; }
        }

        public RealmAttSpawnManager RealmAttSpawnManager
        {
            get { return this.realmAttSpawnManager; }
        }

        public RealmEngineStateEnum State
        {
            get { return this.state; }
        }

        public List<Monster> Monsters
        {
            get { return this.monsters; }
        }

        public int MonstersCount
        {
            get { return this.monstersCount; }
        }

        public List<Tower> Towers
        {
            get { return this.towers; }
        }

        public float MonstersTotalLivesTheyCouldTake
        {
            get
            {
                // Sums LivesItCouldTake over every listed monster, including ones at or below zero
                // HP that the range queries skip; 0 for an empty list.
                float monstersTotalLivesTheyCouldTake = 0.0f;
                for (int i = 0; i < this.monsters.Count; i++)
                {
                    monstersTotalLivesTheyCouldTake += this.monsters[i].LivesItCouldTake;
                }

                return monstersTotalLivesTheyCouldTake;
            }
        }

        public GameObject TowersRoot
        {
            get { return this.towersRoot; }
        }

        public GameObject MonstersRoot
        {
            get { return this.monstersRoot; }
        }

        public bool PeaceTime
        {
            get
            {
                // Only the defense manager is consulted, so an attack spawn in progress alone does
                // not end peace time.
                if (this.RealmDefSpawnManager.IsDuringSpawn)
                {
                    return false;
                }
                if (this.MonstersCount > 0)
                {
                    return false;
                }
                return true;
            }
        }

        //----------------------------------------------------------------------------------------------
        // control engine activity methods
        public virtual void StartEngine()
        {
            // Allowed from the uninitialised, completed or stopped state, so a finished engine can
            // be started again; from Started or Paused it only logs.
            if (state == RealmEngineStateEnum.Unintialised || state == RealmEngineStateEnum.Completed || state == RealmEngineStateEnum.Stopped)
            {
                this.state = RealmEngineStateEnum.Started;
                return;
            }

            Debug1.Log("Unexpected RealEngine state in StartEngine");
        }

        public virtual void PauseEngine()
        {
            // Pausing anything but a running engine is ignored silently, unlike the other
            // transitions, which log.
            if (this.state == RealmEngineStateEnum.Started)
            {
                this.state = RealmEngineStateEnum.Paused;
                return;
            }
        }

        public virtual void ResumeEngine()
        {
            if (this.state == RealmEngineStateEnum.Paused)
            {
                this.state = RealmEngineStateEnum.Started;
                return;
            }

            Debug1.Log("Unexpected RealEngine state in ResumeEngine");
        }

        public virtual void StopEngine()
        {
            // Stopping works from running or paused; stopping a second time only logs.
            if (this.state == RealmEngineStateEnum.Paused || this.state == RealmEngineStateEnum.Started)
            {
                this.state = RealmEngineStateEnum.Stopped;
                return;
            }

            Debug1.Log("Unexpected RealEngine state in StopEngine");
        }

        //----------------------------------------------------------------------------------------------
        // manage monsters and towers (lists and scene objects)
        public void AddMonster(Monster monster)
        {
            // A positive count makes PeaceTime false.
            this.monsters.Add(monster);
            monstersCount++;
        }

        public void AddTower(Tower tower)
        {
            this.towers.Add(tower);
            // OnTowerAdded runs after the tower is listed, so an override already sees it in
            // towers.
            this.OnTowerAdded(tower);
        }

        public void DestroyAllMonsters()
        {
            // make a copy (we should not iterate a list that may get changed (removing monsters from it))
            Monster[] monsters = this.monsters.ToArray();

            // destroy all monsters
            for (int i = 0; i < monsters.Length; i++)
            {
                this.DestroyMonster(monsters[i]);
            }
        }

        protected void CallUpdateExForAllMonsters()
        {
            // The bound rereads monstersCount on each pass, so it shrinks as monsters are
            // destroyed. Example: with [A, B, C] and B asking to be destroyed at i = 1, the list
            // becomes [A, C] and the count 2; i stays 1, so C is updated next instead of being
            // skipped.
            for (int i = 0; i < this.monstersCount; )
            {
                bool destroy;
                monsters[i].UpdateEx(out destroy);

                if (destroy)
                {
                    this.DestroyMonster(monsters[i]);
                }
                else
                {
                    // only go forward if we didn't destroy an element, as the new 
                    // monster will get the destroyed one's index
                    i++;
                }
            }
        }

        public void DestroyMonster(Monster monster)
        {
            // List.Remove drops the first matching entry and shifts later ones down, which the
            // update loop's index handling depends on.
            this.monsters.Remove(monster);
            this.monstersCount--;

            // destroy monster
            if (monster.gameObject != null)
            {
                // Unity destroys the object at the end of the frame, so the monster leaves the
                // list at once while its GameObject lingers until then.
                UnityEngine.Object.Destroy(monster.gameObject);
            }
        }

        public void DestroyAllTowers()
        {
            // make a copy (we should not iterate a list that may get changed (removing towers from it))
            Tower[] towers = this.towers.ToArray();

            // destroy all towers
            for (int i = 0; i < towers.Length; i++)
            {
                this.DestroyTower(towers[i]);
            }
        }

        public void DestroyTower(Tower tower)
        {
            // Only the list changes; existing buff percentages on other towers stay until
            // RecalculateTowerBuffs runs.
            this.towers.Remove(tower);

            // destroy tower
            if (tower.gameObject != null)
            {
                UnityEngine.Object.Destroy(tower.gameObject);
            }
        }

        //----------------------------------------------------------------------------------------------
        // utility functions
        public List<Monster> GetMonstersInRangeV2(Vector3 groundPos, float range, MonsterPredicate monsterFilter = null)
        {
            // Returns a new list, empty when nothing qualifies. Monsters with HP ≤ 0 are skipped,
            // distance is the full 3D distance between ground positions, and a monster exactly at
            // range counts as inside.
            List<Monster> monstersInRange = new List<Monster>();

            for (int i = 0; i < monsters.Count; i++)
            {
                Monster monster = monsters[i];

                if (monster.HP <= 0)
                {
                    continue;
                }

                // check range
                if (Vector3.Distance(groundPos, monster.GroundPosition) > range)
                {
                    continue;
                }

                // filter works through delegate
                if (monsterFilter == null)
                {
                    monstersInRange.Add(monster);
                }
                else
                {
                    if (monsterFilter(monster))
                    {
                        monstersInRange.Add(monster);
                    }
                }
            }

            return monstersInRange;
        }

        public bool AnyMonsterInRangeV2(Vector3 towerGroundPos, float towerRange, DamageType damageType)
        {
            // Uses the same HP, damage-type and range tests as FindMostAdvancedTargetV2 but
            // returns at the first match.
            for (int i = 0; i < monsters.Count; i++)
            {
                Monster monster = monsters[i];

                if (monster.HP <= 0)
                {
                    continue;
                }

                // select only monsters that are hit buy this damage type
                if (!monster.IsHitByDamageType(damageType))
                {
                    continue;
                }

                // check range
                if (Vector3.Distance(towerGroundPos, monster.GroundPosition) > towerRange)
                {
                    continue;
                }

                return true;
            }

            return false;
        }

        public Monster FindMostAdvancedTargetV2(Vector3 towerGroundPos, float towerRange, DamageType damageType)
        {
            // Picks the greatest PositionOnPath; ties keep the monster listed first, because only
            // a strictly larger value replaces it. Returns null if none qualify. The -1 start is
            // never compared, since the first candidate is taken through the null check.
            Monster mostAdvanced = null;
            float mostAdvancedPosition = -1f;
            for (int i = 0; i < monsters.Count; i++)
            {
                Monster monster = monsters[i];

                if (monster.HP <= 0)
                {
                    continue;
                }

                // select only monsters that are hit buy this damage type
                if (!monster.IsHitByDamageType(damageType))
                {
                    continue;
                }

                // check range
                if (Vector3.Distance(monster.GroundPosition, towerGroundPos) > towerRange)
                {
                    continue;
                }

                // select target (of this type and in range) that has traveled most
                if (mostAdvanced == null)
                {
                    mostAdvanced = monster;
                    mostAdvancedPosition = monster.PositionOnPath;
                }
                else if (monster.PositionOnPath > mostAdvancedPosition)
                {
                    mostAdvanced = monster;
                    mostAdvancedPosition = monster.PositionOnPath;
                }
            }

            return mostAdvanced;
        }

        public void RecalculateTowerBuffs()
        {
            // first reset all bufs
            for (int i = 0; i < this.towers.Count; i++)
            {
                this.towers[i].BuffedSpeedPerc = 0;
                this.towers[i].BuffedDamagePerc = 0;
            }

            // recalculate bufs
            for (int i = 0; i < this.towers.Count; i++)
            {
                if (this.towers[i].IsBuffTower == false || this.towers[i].IsActive == false)
                {
                    continue;
                }

                // get buff tower position
                Vector3 buffTowerPosition3D = this.towers[i].transform.position;
                // Only x and z are kept, so towers at different heights are compared as if level.
                Vector2 buffTowerPosition = new Vector2(buffTowerPosition3D.x, buffTowerPosition3D.z);

                // add buf to towers in range
                for (int j = 0; j < this.towers.Count; j++)
                {
                    if (j == i)
                    {
                        // skip the buffing tower
                        continue;
                    }

                    if (this.towers[j].IsBuffTower == true || this.towers[j].IsActive == false)
                    {
                        // don't add buff to other buff tower
                        continue;
                    }

                    // get checked tower position
                    Vector3 checkedTowerPosition3D = this.towers[j].transform.position;
                    Vector2 checkedTowerPosition = new Vector2(checkedTowerPosition3D.x, checkedTowerPosition3D.z);

                    // check if is in range
                    if (Mathf.Abs(Vector2.Distance(buffTowerPosition, checkedTowerPosition)) > this.towers[i].Range)
                    {
                        continue;
                    }

                    // add buff
                    this.towers[j].BuffedSpeedPerc += this.towers[i].WillIncreaseSpeedPerc;
                    this.towers[j].BuffedDamagePerc += this.towers[i].WillIncreaseDamagePerc;
                }
            }

        }

        public long CalculateCurrentTowerAreaCoverage(Realm realm)
        {
            // Sums the realm's coverage value at each tower's x and z into a long; the result is
            // zero with no towers, and towers at the same spot each count.
            long totalCoverage = 0;

            for (int i = 0; i < this.towers.Count; i++)
            {
                Vector3 towerPosition3D = this.towers[i].transform.position;
                Vector2 towerPosition = new Vector2(towerPosition3D.x, towerPosition3D.z);

                totalCoverage += realm.GetPositionAreaCoverage(towerPosition.x, towerPosition.y);
            }

            return totalCoverage;
        }

        // Time
        // we should use these functions instead of Unity's Time.time etc. to update the time (of the local engine) in the time simulator
        public float time
        {
            // Clock the spawn managers use to stamp spawn and first-wave times; it is read from
            // localTime rather than Unity's global Time.
            get { return this.localTime; }
        }
        // we should use these functions instead of Unity's Time.time etc. to update the time (of the local engine) in the time simulator
        public float deltaTime
        {
            get { return this.localDeltaTime; }
        }
        // we should use these functions instead of Unity's Time.time etc. to update the time (of the local engine) in the time simulator
        public int frameCount
        {
            get { return this.localFrameCount; }
        }

        //----------------------------------------------------------------------------------------------
        // virtual methods
        public virtual void AddPlayerGold(float gold)
        {
            // The base versions throw NotImplementedException, so any subclass whose monsters or
            // flow reach these must override them.
            throw new NotImplementedException();
        }

        public virtual void TakePlayerLives(float lives)
        {
            throw new NotImplementedException();
        }

        public virtual void MonsterDead(Monster monster, float percOfPath)
        {
            throw new NotImplementedException();
        }

        public virtual void MonsterEscaped(int spawnIndex, Monster monster)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Hook called by AddTower; the base does nothing.
        /// </summary>
        public virtual void OnTowerAdded(Tower tower)
        {
            // nothing to do here
        }

        //----------------------------------------------------------------------------------------------
        // virtual properties
        public virtual byte WavesNo
        {
            // RealmDefSpawnManager.Loop reads this as the wave count and calls GetNextWave once
            // per wave, so an engine that runs defense spawning must override both.
            get { throw new NotImplementedException(); }
        }

        //----------------------------------------------------------------------------------------------
        // virtual methods
        public virtual Wave GetNextWave()
        {
            throw new NotImplementedException();
        }
    }
}

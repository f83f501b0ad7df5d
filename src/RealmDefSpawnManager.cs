/*
 * Spawns a realm's defense waves through a RealmEngine, as an enumerator stepped by whatever runs
 * Loop. Unless the engine is a calibration engine, it records when the first wave starts and
 * yields that initial delay. It then asks the engine for WavesNo waves via GetNextWave, spawning
 * each wave's monsters one by one and yielding each monster's delay, with a fixed pause between
 * waves. StopSpawning is honoured between monsters and between waves; otherwise the state ends as
 * Completed. Outside game realms the monsters are bare objects without models.
 */
using System.Collections;
using UnityEngine;

namespace GarvaNo
{
    public class RealmDefSpawnManager
    {
        //----------------------------------------------------------------------------------------------
        // declarations
        private RealmEngine realmEngine;
        private SpawnStateEnum spawnState;

        //----------------------------------------------------------------------------------------------
        // constructor
        public RealmDefSpawnManager(RealmEngine realmEngine)
        {
            this.realmEngine = realmEngine;

        }

        //----------------------------------------------------------------------------------------------
        // methods
        public void StopSpawning()
        {
            this.spawnState = SpawnStateEnum.Stopped;
        }

        //----------------------------------------------------------------------------------------------
        // properties
        public bool SpawnCompleted
        {
            get { return this.spawnState == SpawnStateEnum.Completed || this.spawnState == SpawnStateEnum.Stopped; }
        }

        public bool IsDuringSpawn
        {
            get { return this.spawnState == SpawnStateEnum.Started; }
        }

        //----------------------------------------------------------------------------------------------
        // coroutines
        public IEnumerator Loop()
        {
            this.spawnState = SpawnStateEnum.Started;

            // skip first wave delay if we are calibrating
            if (!(this.realmEngine is CalibrationRealmEngine))
            {
                // set next wave to spawn time
                float secsBeforeSpawningInDefChal = AppConfig.Instance.SecsBeforeSpawningInDefChal;
                // The calibration testing flag replaces the configured initial delay with 1
                // second.
                if (Constants.CALIBRATION_TESTING_ON == true)
                    secsBeforeSpawningInDefChal = 1f;

                // FirstWaveStartTime is the engine clock plus the same delay that is yielded next,
                // so the two agree.
                Player.Current.CurrentRealmDefCha.FirstWaveStartTime = this.realmEngine.time + secsBeforeSpawningInDefChal;

                yield return secsBeforeSpawningInDefChal;
            }

            // Example: WavesNo = 3 spawns three waves, with the pause only after the first and the
            // second.
            for (int w = 0; w < this.realmEngine.WavesNo; w++)
            {
                // check if spawning needs to stop
                if (this.spawnState == SpawnStateEnum.Stopped)
                {
                    break;
                }

                // update wave number
                if (Player.Current != null && Player.Current.CurrentRealmDefCha != null)
                {
                    // WaveNumber is 1-based, e.g. the first wave sets 1.
                    Player.Current.CurrentRealmDefCha.WaveNumber = w + 1;
                }

                // get wave to end
                Wave wave = this.realmEngine.GetNextWave();

                // A stop breaks only this inner loop; the state test before the pause and the one
                // at the top of the outer loop then end spawning.
                for (int spawnIndex = 0; spawnIndex < wave.Number; spawnIndex++)
                {
                    // check if spawning needs to stop
                    if (this.spawnState == SpawnStateEnum.Stopped)
                    {
                        break;
                    }

                    Monster monster = this.SpawnOneMonster(wave, spawnIndex);

                    yield return monster.SecsAfterMonsterSpawn;
                }

                // waiting time between waves
                if (w != this.realmEngine.WavesNo - 1 && this.spawnState != SpawnStateEnum.Stopped)
                {
                    float defChalSecondsBetweenWaves = AppConfig.Instance.DefChalSecondsBetweenWaves;
                    if (Constants.CALIBRATION_TESTING_ON == true)
                        defChalSecondsBetweenWaves = 3000f;
                    yield return defChalSecondsBetweenWaves;
                }
            }

            // Completed is set only when the loop ran to its end, so a stop stays Stopped;
            // SpawnCompleted is true in both cases.
            if (this.spawnState != SpawnStateEnum.Stopped)
            {
                // SPAWNING OVER
                this.spawnState = SpawnStateEnum.Completed;
            }

            yield return null;
        }

        private Monster SpawnOneMonster(Wave wave, int spawnIndex)
        {
            // Game realms get a full monster from its type. Otherwise a bare GameObject named
            // "Virtual Monster" is parented under the engine's MonstersRoot, given the type's
            // scale and a fixed position, and receives only the Monster component.
            if (this.realmEngine.IsGameRealm)
            {
                GameObject newMonster = wave.MonsterType.CreateMonster(wave.IsSpecial);
                newMonster.transform.localScale = wave.MonsterType.LocalScale;

                // add AI component
                Monster monster = newMonster.AddComponent<Monster>();
                monster.IsSpecial = wave.IsSpecial;
                monster.Init(wave.MonsterType, wave.InternalLevel, realmEngine, spawnIndex);

                // Registering raises the engine's monster count, so PeaceTime stays false until
                // the monster is destroyed.
                this.realmEngine.AddMonster(monster);

                return monster;
            }
            else
            {
                // add AI component
                GameObject virtualMonster = new GameObject("Virtual Monster");
                virtualMonster.transform.parent = this.realmEngine.MonstersRoot.transform;
                virtualMonster.transform.localScale = wave.MonsterType.LocalScale;
                virtualMonster.transform.position = new Vector3(-2000, 0, 0);
                Monster monster = virtualMonster.AddComponent<Monster>();
                monster.Init(wave.MonsterType, wave.InternalLevel, this.realmEngine, spawnIndex);

                this.realmEngine.AddMonster(monster);

                return monster;
            }
        }
    }
}

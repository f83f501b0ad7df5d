/*
 * Feeds monsters from the current attack challenge's queue into a RealmEngine one at a time, as an
 * enumerator stepped by whatever runs Loop. Each step takes the first queued wave and spawns one
 * monster from it, stamping the spawn time from the engine's clock. It then decrements the wave,
 * drops the wave when empty and refreshes the attack queue UI either way, and yields the monster's
 * post-spawn delay. The loop keeps going, idling one step at a time while nothing is queued, until
 * StopSpawning sets the state to Stopped. Nothing here marks the state Completed, so
 * SpawnCompleted turns true only after a stop.
 */
using System.Collections;
using UnityEngine;

namespace GarvaNo
{
    public class RealmAttSpawnManager
    {
        //----------------------------------------------------------------------------------------------
        // declarations
        private RealmEngine realmEngine;
        private SpawnStateEnum spawnState;

        //----------------------------------------------------------------------------------------------
        // constructor
        public RealmAttSpawnManager(RealmEngine realmEngine)
        {
            this.realmEngine = realmEngine;
        }

        //----------------------------------------------------------------------------------------------
        // methods
        public void StopSpawning()
        {
            // Takes effect only when the loop is next resumed and rechecks its condition; the
            // current yield is not cut short.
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

            int spawnIndex = 0;
            while (this.spawnState == SpawnStateEnum.Started)
            {
                // While no attack challenge is set the loop waits a frame at a time until one
                // appears or StopSpawning is called.
                if (Player.Current.CurrentRealmAttCha != null)
                {
                    // An empty queue clears SecsAfterLastMonsterSpawn and yields null, waiting one
                    // step before checking again.
                    if (Player.Current.CurrentRealmAttCha.MonstersQueue.Count == 0)
                    {
                        // repeat until we have more monsters to send
                        Player.Current.CurrentRealmAttCha.SecsAfterLastMonsterSpawn = null;
                        yield return null;
                        continue;
                    }

                    // Waves are consumed front to back; a wave stays first until all its monsters
                    // are spawned.
                    Wave wave = Player.Current.CurrentRealmAttCha.MonstersQueue[0];

                    Monster monster = SpawnOneMonster(wave, spawnIndex);

                    Player.Current.CurrentRealmAttCha.LastMonsterSpawn = realmEngine.time;
                    Player.Current.CurrentRealmAttCha.SecsAfterLastMonsterSpawn = monster.SecsAfterMonsterSpawn;

                    // Number is decremented on the queued Wave object itself, so the queue records
                    // what is left, e.g. a wave of 3 shows 2 after the first spawn.
                    wave.Number--;

                    if (wave.Number == 0)
                    {
                        // remove completly the wave
                        Player.Current.CurrentRealmAttCha.MonstersQueue.Remove(wave);
                        UI.Instance.RefreshAttackQueue(UI.RefreshAttackQueueReasonEnum.MonsterSpawnedRemoveItem);
                    }
                    else
                    {
                        UI.Instance.RefreshAttackQueue(UI.RefreshAttackQueueReasonEnum.MonsterSpawnedRefreshItem);
                    }

                    // The monster's delay is handed to whatever drives this enumerator; the
                    // continue then retests the state.
                    yield return monster.SecsAfterMonsterSpawn;
                    continue;
                }
                yield return null;
            }

            // SPAWNING OVER
            if (Player.Current.CurrentRealmAttCha != null) Player.Current.CurrentRealmAttCha.SecsAfterLastMonsterSpawn = null;
            yield return null;
        }

        private Monster SpawnOneMonster(Wave wave, int spawnIndex)
        {
            // WaveId and IsSpecial are set before Init. The monster is then registered with the
            // engine, which raises its count, and special monsters also get an action button.
            GameObject newMonster = wave.MonsterType.CreateMonster(wave.IsSpecial);
            newMonster.transform.localScale = wave.MonsterType.LocalScale;

            // add AI component
            Monster monster = newMonster.AddComponent<Monster>();
            monster.WaveId = wave.WaveId;
            monster.IsSpecial = wave.IsSpecial;
            monster.Init(wave.MonsterType, wave.InternalLevel, this.realmEngine, spawnIndex);

            this.realmEngine.AddMonster(monster);

            if (wave.IsSpecial)
                UI.Instance.AddSpecialMonsterActionButton(monster);

            return monster;
        }
    }
}

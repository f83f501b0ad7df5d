using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaNo
{
    ///<summary>Helper class</summary>
    public class Attack
    {
        public string AttackedUniqueId;
        public DateTime DateTimeUtc;
        public Guid UniqueId; //0 UniqueId means the player has not sucessfuly attacked

        /// <summary>
        /// Set on GetUnfinishedRealmAttack and all Attacks done before Realm System
        /// </summary>
        public ushort RealmIndex;
        public string AttackerUniqueId;
        public ushort plundered; //Needed because resources are loaded in only a short time period before being needed so their management must be done using attacks
        
        public Attack()
        {
        }
    }

    ///<summary>Attack Challenge State that is saved to File!</summary>
    public class RealmAttCha
    {
        public Realm Realm;
        public InventoryItem RemainingResources;
        public InventoryItem PlunderedResources;
        public uint InitialMana;
        public uint Mana;

        public int ActiveAttackOptions = -1; //Means none has been arranged for now

        public List<Wave> MonstersQueue;
        /// <summary>
        /// The delay before the next spawn is measured from LastMonsterSpawn, because some pending
        /// monsters are not in MonstersQueue.
        /// </summary>
        public float? LastMonsterSpawn = null; //Needed because MonstersQueue doesn't have all monsters waiting to be spawned
        public float? SecsAfterLastMonsterSpawn = null; //Stored here to be easily serializable, since resetting continuously the start value of a timer based in UTC wouldn't work
        public DateTime? AttackQueueTimerStartTimeUtc = null; //At first the timer doesn't start while the queue monsters aren't being spawned
        public float TimePassedSecs = 0;
        
        /// <summary>
        /// NextAttackWaveId is only reset by ResetProgress.
        /// </summary>
        public uint NextAttackWaveId = 1; //NOTE: This HAS to be incremental a NEVER go back down

        public PlayerRealmAttackCalib PlayerRealmAttackCalib;

        public RealmAttCha()
        {
            MonstersQueue = new List<Wave>();
        }

        public bool TimerStarted
        {
            get { return AttackQueueTimerStartTimeUtc != null; }
        }

        public void StartAttackQueueTimer()
        {
            if (AttackQueueTimerStartTimeUtc == null)
            {
                this.AttackQueueTimerStartTimeUtc = NTP.DateTimeUtc;
            }
        }

        public void StopAttackQueueTimer()
        {
            // Stopping folds the running interval into TimePassedSecs, so repeated start/stop
            // pairs accumulate paused time correctly.
            if (this.AttackQueueTimerStartTimeUtc != null)
            {
                this.TimePassedSecs += (float)(NTP.DateTimeUtc - this.AttackQueueTimerStartTimeUtc.Value).TotalSeconds;
                this.AttackQueueTimerStartTimeUtc = null;
            }
        }

        public float SecondsPassed
        {
            get
            {
                if (this.AttackQueueTimerStartTimeUtc == null)
                {
                    return this.TimePassedSecs;
                }
                else
                {
                    return this.TimePassedSecs + (float)(NTP.DateTimeUtc - this.AttackQueueTimerStartTimeUtc.Value).TotalSeconds;
                }
            }
        }

        public int SecondsLeft
        {
            get
            {
                // The attack lasts a fixed 180 seconds. The result is rounded and never negative.
                int secondsLeft = Mathf.RoundToInt(180f - this.SecondsPassed);
                if (secondsLeft <= 0)
                {
                    secondsLeft = 0;
                }

                return secondsLeft;
            }
        }

        ///<summary>If the plundered quantity is &lt;= 0 and the remaining quantity is 0 then the challenge will be destroyed afterwards</summary>
        public void ResetProgress()
        {
            // Plundered resources go back to the remaining pool so that resetting neither loses
            // nor duplicates them.
            this.RemainingResources.Quantity += this.PlunderedResources.Quantity;
            this.PlunderedResources.Quantity = 0;
            this.Mana = this.InitialMana;

            this.MonstersQueue = new List<Wave>();
            this.LastMonsterSpawn = null;
            this.SecsAfterLastMonsterSpawn = null;
            this.ActiveAttackOptions = -1;
            this.AttackQueueTimerStartTimeUtc = null;
            this.TimePassedSecs = 0;

            this.NextAttackWaveId = 1;
        }

        public String Description
        {
            get { return String.Format("Attack this realm with <color=lightblue>{1}</color> to get <color=lightblue>{0}</color>.\nYou have {2} mana.", RemainingResources.Description, MonsterType.GetMonstersNames(this.PlayerRealmAttackCalib.PlayerAvailableMonsterTypes), InitialMana); }
        }

        public override String ToString()
        {
            return this.Description;
        }
    }
}

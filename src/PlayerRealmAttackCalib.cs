using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    /// <summary>
    /// Attack calibration data for the realm the player has selected.
    /// </summary>
    public class PlayerRealmAttackCalib
    {
        //--------------------------------------------------
        // declarations

        public bool PlayerCanAttackRealm
        {
            get
            {
                // Both minimums from AppConfig must be met for the attack to be allowed.
                if (this.PlayerMatchingMonsters.Count < AppConfig.Instance.PlayerAttackMinMatchingPlayerMonsters)
                    return false;

                if (this.PlayerAvailMonsters.Count < AppConfig.Instance.PlayerAttackMinAvailablePlayerMonsters)
                    return false;
                return true;
            }
        }
        //--------------------------------------------------
        // Monsters Available to attack the selected realm
        //      serialized after player created / loaded from server
        //
        public List<Wave> PlayerAvailMonsters = new List<Wave>();

        //--------------------------------------------------
        // List of monsters the player has that can beat
        // the selected realm
        //      serialized after player created / loaded from server
        //
        public List<Wave> PlayerMatchingMonsters = new List<Wave>();

        //--------------------------------------------------
        // Calibrarated waves to be displayed in the deploy squad dialog
        //      recalculated each time the player opens the 'deploy squad dialog'
        public List<Wave> WavesCalibratedForRealmAttack = new List<Wave>();

        //--------------------------------------------------
        // Current Minimum mana to plunder the calibrarated waves
        //      recalculated each time the player opens the 'realm info'
        public uint CalculateMinManaToPlunderCrystals(float quantity)
        {
            // With no calibrated waves the value stays at uint.MaxValue, which the rounding keeps.
            uint previousMinMana = uint.MaxValue;
            foreach (Wave waveItem in this.WavesCalibratedForRealmAttack)
            {
                // mana to spend each wave
                uint totalWaveMana = (uint)(waveItem.MonsterType.ManaCost * waveItem.Number);
                // number of monsters to send to plunder
                uint numMonsters = (uint)(Mathf.CeilToInt(quantity / waveItem.MonsterType.CrystalsItCanPlunder));
                // mana additional to spend to plunder, ex. 1 if Math.Ceil = 2, 2 if Math.Ceil = 3...
                uint additionalMana = (numMonsters - 1) * waveItem.MonsterType.ManaCost;
                uint minManaThisWave = totalWaveMana + additionalMana;

                if (minManaThisWave < previousMinMana)
                    previousMinMana = minManaThisWave;
            }

            // round up to the next 10
            previousMinMana = (uint)Math.Min(uint.MaxValue, Mathf.CeilToInt((float)previousMinMana / 10f) * 10L);
            return previousMinMana;
        }

        public MonsterType[] PlayerAvailableMonsterTypes
        {
            get
            {
                MonsterType[] availableMonsters = new MonsterType[this.PlayerAvailMonsters.Count];
                for (int i = 0; i < this.PlayerAvailMonsters.Count; i++)
                    availableMonsters[i] = this.PlayerAvailMonsters[i].MonsterType;
                return availableMonsters;
            }
        }

    }
}

/*
 * Time-limited modifiers attached to a monster: each effect changes the monster in OnStart and
 * reverses the change in OnEnd, while DurationSecs, StartLocalTime and MaxPerMonster are data for
 * the code that schedules them. The three effects here each lower their limit to one per monster
 * and spawn a visual parented to the monster, shift its resistance, or scale its speed.
 */
using System;
using UnityEngine;

namespace GarvaNo
{
    public abstract class MonsterEffect
    {
        public abstract void OnStart(Monster monster);
        public abstract void OnEnd(Monster monster);

        public float DurationSecs;
        public float? StartLocalTime;

        /// <summary>
        /// Defaults to no practical limit; each subclass here sets it to 1 in its constructor.
        /// </summary>
        public int MaxPerMonster = Int32.MaxValue;
    }

    public class MonsterEffectHeal : MonsterEffect
    {
        GameObject healParticles;

        public MonsterEffectHeal()
        {
            MaxPerMonster = 1;
        }

        public override void OnStart(Monster monster)
        {
            healParticles = GameObject.Instantiate(ResCache.HealParticles) as GameObject;
            healParticles.transform.parent = monster.gameObject.transform;
            // Parented to the monster so it follows it, placed at the monster type's center and
            // scaled per type.
            healParticles.transform.localPosition = monster.MonsterType.LocalCenterPosition;
            healParticles.transform.localScale = monster.MonsterType.EffectLocalScale;
        }

        public override void OnEnd(Monster monster)
        {
            if (healParticles != null)
            {
                GameObject.Destroy(healParticles);
            }
        }
    }

    public class MonsterEffectIncreaseResistance : MonsterEffect
    {
        public float ResistanceAbsoluteGain;

        GameObject shield;

        public MonsterEffectIncreaseResistance()
        {
            MaxPerMonster = 1;
        }

        public override void OnStart(Monster monster)
        {
            // OnEnd subtracts the same field value, so the pair leaves AdditionalResistance as it
            // was as long as ResistanceAbsoluteGain is not changed in between.
            monster.AdditionalResistance += ResistanceAbsoluteGain;

            // At or above the invulnerability threshold a different visual is spawned instead of
            // the normal shield.
            if (ResistanceAbsoluteGain >= Constants.INVULNERABLE_RESISTANCE)
            {
                shield = GameObject.Instantiate(ResCache.InvulnerableResource) as GameObject;
            }
            else
            {
                shield = GameObject.Instantiate(ResCache.ShieldResource) as GameObject;
            }
            shield.transform.parent = monster.gameObject.transform;
            shield.transform.localPosition = monster.MonsterType.LocalCenterPosition;
            shield.transform.localScale = monster.MonsterType.EffectLocalScale;
        }

        public override void OnEnd(Monster monster)
        {
            monster.AdditionalResistance -= ResistanceAbsoluteGain;

            if(shield != null)
            {
                GameObject.Destroy(shield);
            }
        }
    }

    public class MonsterEffectSpeedUp : MonsterEffect
    {
        public float ProportionalSpeedGain;

        public MonsterEffectSpeedUp()
        {
            MaxPerMonster = 1;
        }

        public override void OnStart(Monster monster)
        {
            // Multiplies on start and divides on end: Speed 4 with gain 0.5 becomes 6 and then
            // returns to 4; dividing the current value keeps any other speed change made in
            // between.
            monster.Speed = monster.Speed * (1 + ProportionalSpeedGain);
        }

        public override void OnEnd(Monster monster)
        {
            monster.Speed = monster.Speed / (1 + ProportionalSpeedGain);
        }
    }
}

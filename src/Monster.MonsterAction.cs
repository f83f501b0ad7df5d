/*
 * Defines abilities a monster can use on itself or on the monsters around it: healing, extra
 * resistance and speed-ups. Each action's OnApply turns its configured numbers into either a
 * direct HP change or a new MonsterEffect added to each target, and its two text properties render
 * the same numbers as short and long descriptions. Area variants collect targets with
 * GameRealmEngine.GetMonstersInRangeV2 around the caster's GroundPosition and repeat the
 * single-target step for each monster returned.
 */
using UnityEngine;

namespace GarvaNo
{
    /// <summary>
    /// Base for monster abilities; subclasses hold their parameters as public fields and implement
    /// OnApply plus the two text properties.
    /// </summary>
    public abstract class MonsterAction
    {
        public abstract void OnApply(Monster monster);
        public abstract string ShortDescription { get; }
        public abstract string Description { get; }

        /// <summary>
        /// Cooldown in seconds carried with the action; defaults to 0.
        /// </summary>
        public float CooldownSecs;

        /// <summary>
        /// Lowest monster level the action is meant for; defaults to 1.
        /// </summary>
        public int MinMonsterLevel = 1;
    }

    public class MonsterActionHealSelf : MonsterAction
    {
        /// <summary>
        /// Flat HP added; a value above 0 also makes the text describe this gain instead of the
        /// proportional one.
        /// </summary>
        public int AbsoluteHealthGain;

        /// <summary>
        /// Fraction of MaxHP added, for example 0.2 for 20 percent.
        /// </summary>
        public float ProportionalHealthGain;

        public override void OnApply(Monster monster)
        {
            var hpCurrent = monster.HP;
            // Both gains are added together and the sum is capped at MaxHP: with HP 40, MaxHP 100,
            // proportional 0.2 and absolute 5 the result is 40 + 20 + 5 = 65; with HP 90 the same
            // action gives 115, clamped to 100.
            var hpTotal = hpCurrent + monster.MaxHP * ProportionalHealthGain + AbsoluteHealthGain;
            if(hpTotal > monster.MaxHP)
            {
                hpTotal = monster.MaxHP;
            }
            monster.HP = hpTotal;

            // A fresh half-second heal effect is attached on every cast to show the heal visual.
            var me = new MonsterEffectHeal { DurationSecs = 0.5f };
            monster.AddMonsterEffect(me);
        }

        public override string ShortDescription
        {
            get
            {
                // Picks the absolute text whenever AbsoluteHealthGain is positive; otherwise the
                // fraction is shown times 100, so 0.25 reads "Heal 25%".
                if(AbsoluteHealthGain > 0)
                {
                    return string.Format("Heal {0}", AbsoluteHealthGain);
                }
                else
                {
                    // Proportional
                    return string.Format("Heal {0}%", ProportionalHealthGain * 100);
                }
            }
        }

        public override string Description
        {
            get
            {
                if (AbsoluteHealthGain > 0)
                {
                    return string.Format("Heal itself for {0} HP", AbsoluteHealthGain);
                }
                else
                {
                    // Proportional
                    return string.Format("Heal itself for {0}% of HP", ProportionalHealthGain * 100);
                }
            }
        }
    }

    public class MonsterActionHealArea : MonsterAction
    {
        public int AbsoluteHealthGain;

        public float ProportionalHealthGain;

        public float AreaRadius;

        public override void OnApply(Monster centerMonster)
        {
            // The radius is measured from the caster's GroundPosition.
            var monsters = Cache.GameRealmEngine.GetMonstersInRangeV2(centerMonster.GroundPosition, AreaRadius);

            for (int i = 0; i < monsters.Count; i++)
            {
                var monster = monsters[i];
                var hpCurrent = monster.HP;
                // Same capped formula as the self heal, but each target uses its own MaxHP, so a
                // 0.1 proportional gain gives 10 HP to a 100 MaxHP monster and 50 to a 500 MaxHP
                // one.
                var hpTotal = hpCurrent + monster.MaxHP * ProportionalHealthGain + AbsoluteHealthGain;
                if (hpTotal > monster.MaxHP)
                {
                    hpTotal = monster.MaxHP;
                }
                monster.HP = hpTotal;

                // Each target gets its own effect instance because a heal effect keeps the
                // particle object it creates for one monster.
                var me = new MonsterEffectHeal { DurationSecs = 0.5f };
                monster.AddMonsterEffect(me);
            }
        }

        public override string ShortDescription
        {
            get
            {
                if (AbsoluteHealthGain > 0)
                {
                    return string.Format("Heal Area {0}", AbsoluteHealthGain);
                }
                else
                {
                    // Proportional
                    return string.Format("Heal Area {0}%", ProportionalHealthGain * 100);
                }
            }
        }

        public override string Description
        {
            get
            {
                if (AbsoluteHealthGain > 0)
                {
                    return string.Format("Heal all monsters in the Area for {0} HP", AbsoluteHealthGain);
                }
                else
                {
                    // Proportional
                    return string.Format("Heal all monsters in the Area for {0}% of HP", ProportionalHealthGain * 100);
                }
            }
        }
    }

    public class MonsterActionIncreaseSelfResistance : MonsterAction
    {
        /// <summary>
        /// Flat amount added to the target's resistance while the effect lasts; at or above
        /// Constants.INVULNERABLE_RESISTANCE the text reports invulnerability instead of the
        /// number.
        /// </summary>
        public float ResistanceAbsoluteGain;

        public float DurationSecs;

        public override void OnApply(Monster monster)
        {
            // The action only hands its values to the effect; the resistance change itself happens
            // in the effect's OnStart and is undone in its OnEnd.
            var me = new MonsterEffectIncreaseResistance { DurationSecs = DurationSecs, ResistanceAbsoluteGain = ResistanceAbsoluteGain };
            monster.AddMonsterEffect(me);
        }

        public override string ShortDescription
        {
            get
            {
                if (ResistanceAbsoluteGain >= Constants.INVULNERABLE_RESISTANCE)
                {
                    return "Invulnerable";
                }
                return string.Format("{0} More Res", ResistanceAbsoluteGain);
            }
        }

        public override string Description
        {
            get
            {
                if (ResistanceAbsoluteGain >= Constants.INVULNERABLE_RESISTANCE)
                {
                    return "Become temporary Invulnerable";
                }
                return string.Format("Temporary gain additional {0} Resistance", ResistanceAbsoluteGain);
            }
        }
    }

    public class MonsterActionIncreaseAreaResistance : MonsterAction
    {
        public float ResistanceAbsoluteGain;

        public float DurationSecs;

        public float AreaRadius;

        public override void OnApply(Monster centerMonster)
        {
            var monsters = Cache.GameRealmEngine.GetMonstersInRangeV2(centerMonster.GroundPosition, AreaRadius);

            for (int i = 0; i < monsters.Count; i++)
            {
                // A new effect per monster, since each effect object remembers the shield it
                // spawned for one monster.
                var me = new MonsterEffectIncreaseResistance { DurationSecs = DurationSecs, ResistanceAbsoluteGain = ResistanceAbsoluteGain };
                monsters[i].AddMonsterEffect(me);
            }
        }

        public override string ShortDescription
        {
            get
            {
                if (ResistanceAbsoluteGain >= Constants.INVULNERABLE_RESISTANCE)
                {
                    return "Area Invulnerable";
                }
                return string.Format("{0} Area More Res", ResistanceAbsoluteGain);
            }
        }

        public override string Description
        {
            get
            {
                if (ResistanceAbsoluteGain >= Constants.INVULNERABLE_RESISTANCE)
                {
                    return "Make all monsters in the Area temporary Invulnerable";
                }
                return string.Format("Add {0} temporary Resistance to monsters in the Area", ResistanceAbsoluteGain);
            }
        }
    }

    public class MonsterActionSpeedUpSelf : MonsterAction
    {
        /// <summary>
        /// Fraction added to speed, for example 0.3 for 30 percent faster.
        /// </summary>
        public float ProportionalSpeedGain;

        public float DurationSecs;

        public override void OnApply(Monster monster)
        {
            var me = new MonsterEffectSpeedUp { DurationSecs = DurationSecs, ProportionalSpeedGain = ProportionalSpeedGain };
            monster.AddMonsterEffect(me);
        }

        public override string ShortDescription
        {
            get
            {
                // The {0:0} format shows a whole percent: 0.3 gives "Speed Up 30%", 0.333 gives
                // "Speed Up 33%".
                return string.Format("Speed Up {0:0}%", ProportionalSpeedGain * 100);
            }
        }

        public override string Description
        {
            get
            {
                return string.Format("Temporary Speed Up with {0:0}%", ProportionalSpeedGain * 100);
            }
        }
    }

    public class MonsterActionSpeedUpArea : MonsterAction
    {
        public float ProportionalSpeedGain;

        public float DurationSecs;

        public float AreaRadius;

        public override void OnApply(Monster centerMonster)
        {
            var monsters = Cache.GameRealmEngine.GetMonstersInRangeV2(centerMonster.GroundPosition, AreaRadius);

            for (int i = 0; i < monsters.Count; i++)
            {
                // A separate effect per monster so each one starts and ends against that monster's
                // own Speed.
                var me = new MonsterEffectSpeedUp { DurationSecs = DurationSecs, ProportionalSpeedGain = ProportionalSpeedGain };
                monsters[i].AddMonsterEffect(me);
            }
        }

        public override string ShortDescription
        {
            get
            {
                return string.Format("Speed Up Area {0:0}%", ProportionalSpeedGain * 100);
            }
        }

        public override string Description
        {
            get
            {
                return string.Format("Speed Up all monsters in the Area with {0:0}%", ProportionalSpeedGain * 100);
            }
        }
    }
}

/*
 * Per-kind monster blueprint: level-indexed delegates for HP, speed and resistance, category
 * flags, view data and animation delegates that Monster calls on its instances. Costs, lives taken
 * and plunder all derive from MonsterPower, the level-1 product of HP and speed. Static helpers
 * turn a player's stored experience into a level and progress, and a lazily cached list groups
 * every known type by category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaNo
{
  // It carries static data and delegates as a "blueprint" for each monster
  // When the player clicks a creep button (sends a monster) its id determines which monster to create
  public class MonsterType
  {
    public ushort Id;

    // Monster name shown to player
    public String Name, NamePlural;

    public MonsterCategoriesEnum MonsterCategory;


    // E.g. "Unia is level 1" maps to all slugs level 3 (=1) 12 (=1) 30 (=1)
    public ushort MonsterLevelForUILevel1;

    // These two fields are the real monster power: bigger DefaultMaxHP
    public FuncFloatInt DefaultMaxHP;
    public FuncFloatInt DefaultSpeed;

    // Immunity to damage
    public FuncFloatInt Resistance;
    public bool StunResistance;

    // If this monster was spawned once every average of 2 secs, half of them would have SecsAfterMonsterSpawn 1.0
    public float DefaultSecsAfterMonsterSpawn;

    //********* View - Model
    public Vector3 LocalScale;
    /// <summary>
    /// Offset from the model origin that Monster turns into a world position for the centre and the
    /// health bar.
    /// </summary>
    public Vector3 LocalCenterPosition;
    public Vector3 EffectLocalScale;
    public bool UseMiddlePath; // Use the middle path instead of the bottom path

    public FuncGameObjectBool CreateMonster;

    public HBSize HBSize;

    public Sprite SpriteNoFrame;

    /// <summary>
    /// The spawn delegate may be null and is then skipped; Monster calls the other three without a
    /// null check in the game realm.
    /// </summary>
    public AnimationDelegate PlaySpawnAnimation;
    public AnimationDelegate PlayRunningAnimation;
    public AnimationDelegate PlayHitAnimation;
    public AnimationDelegate PlayDeathAnimation;

    /// <summary>
    /// Time a dying monster stays in the scene before it is flagged for destruction.
    /// </summary>
    public float SecsDestroyAfterDeath = 1.0f; // So that the monster can play a death animation

    public float MonsterPower { get { return GetMonsterPower(1); } }

    /// <summary>
    /// Example: HP 100 and speed 5 at the given level give a power of 500.
    /// </summary>
    public float GetMonsterPower(int level)
    {
      return DefaultMaxHP(level) * DefaultSpeed(level);
    }

    public float MonsterPowerWhenMany { get { return GetMonsterPowerWhenMany(1); } }

    public float GetMonsterPowerWhenMany(int level)
    {
      // Power divided by spawn spacing: 500 power spawned every 2 seconds gives 250.
      return DefaultMaxHP(level) * DefaultSpeed(level) / DefaultSecsAfterMonsterSpawn;
    }

    public float LivesItCouldTake
    {
      get
      {
        // Power 375 gives 0.5 and snaps to 0.5; 250 gives 0.3333; 500 gives 0.6666. Anything else
        // rounds to a whole number (ties to even), so 300 gives 0.4 and then 0, and 1200 gives 1.6
        // and then 2.
        float frac = MonsterPower / 750f;
        if (Math.Abs(frac - 0.5f) < 0.02f)
          return 0.5f;
        else if (Math.Abs(frac - 0.3333f) < 0.02f)
          return 0.3333f;

        if (Math.Abs(frac - 0.6666f) < 0.02f)
          return 0.6666f;

        return (float)Math.Round(frac * 1.0) / 1.0f;
      }
    }

    // HOW MANY Rubies/Diamonds with 0025 Power System
    public int CrystalsItCanPlunder
    {
      get
      {
        // Whole crystals plus a random extra one with chance equal to the fraction: power 625
        // gives 2.5, so 2 or 3 with equal odds. Each read rolls again.
        float frac = MonsterPower / 250f;
        int wholeCrystals = (int)Math.Floor(frac);
        var remainingFrac = frac - wholeCrystals;
        var rand = UnityEngine.Random.Range(0f, 1f);
        if (rand < remainingFrac) return wholeCrystals + 1;
        return wholeCrystals;
      }
    }

    public uint ManaCost
    {
      get
      {
        // Example: power 500 gives 8.33, which rounds to 8 mana.
        return (uint)Mathf.RoundToInt(MonsterPower / 60f);
      }
    }

    public int MaxMonstersInWave
    {
      get
      {
        // Rounded ratio of the wave power cap to one monster's power, clamped to between 1 and
        // 1000.
        var maxMonsters = Math.Round(BalanceParams.MAX_WAVE_POWER / MonsterPower);
        var range = Mathf.Clamp((float)(maxMonsters), 1, 1000);
        return (int)range;
      }
    }

    public float AttackSpecialMonsterCooldown
    {
      get { return AppConfig.Instance.AttackSpecialMonsterCooldown; }
    }

    public bool IsAirUnit
    {
      get { return ((MonsterCategory & MonsterCategoriesEnum.Air) == MonsterCategoriesEnum.Air); }
    }

    public bool IsGroundUnit
    {
      // Any type without the Air flag counts as ground, so each type is exactly one of the two.
      get { return (MonsterCategory & MonsterCategoriesEnum.Air) == 0; } // Or: !IsAirUnit
    }

    public bool IsHugeUnit
    {
      get { return ((MonsterCategory & MonsterCategoriesEnum.Huge) == MonsterCategoriesEnum.Huge); }
    }

    public bool IsMassUnit
    {
      get { return ((MonsterCategory & MonsterCategoriesEnum.Mass) == MonsterCategoriesEnum.Mass); }
    }

    public static UInt16 GetMonsterLevel(UInt32 monsterExp)
    {
      float level = BalanceParams.MONSTERS_LEVEL_FROM_EXP(monsterExp);
      // Floors the fractional level from the experience curve.
      return (UInt16)Mathf.FloorToInt(level);
    }

    public static UInt32 GetMonsterExpThisLevel(UInt32 monsterExp)
    {
      UInt16 monsterLevel = (UInt16)Mathf.FloorToInt(BalanceParams.MONSTERS_LEVEL_FROM_EXP(monsterExp));

      var expAtThisLevel = BalanceParams.MONSTERS_EXP_FROM_LEVEL(monsterLevel);
      // Experience earned past the threshold of the current level; the next method measures the
      // distance to the following threshold.
      return monsterExp - expAtThisLevel;
    }

    public static UInt32 GetMonsterExpToNextLevel(UInt32 monsterExp)
    {
      UInt16 monsterLevel = (UInt16)Mathf.FloorToInt(BalanceParams.MONSTERS_LEVEL_FROM_EXP(monsterExp));

      var expAtNextLevel = BalanceParams.MONSTERS_EXP_FROM_LEVEL(monsterLevel + 1);
      return expAtNextLevel - monsterExp;
    }

    static List<List<MonsterType>> monstersByCategory = null;

    public static List<List<MonsterType>> MonstersByCategory
    {
      get
      {
        // Built once, on first read, from the full type list; later reads return the same lists.
        // Order is air, mass, huge. A type with several flags is in several lists and one with
        // none is in none.
        if (monstersByCategory == null)
        {
          List<MonsterType> airMonsters = new List<MonsterType>();
          List<MonsterType> massMonsters = new List<MonsterType>();
          List<MonsterType> hugeMonsters = new List<MonsterType>();
          foreach (var monsterType in BalanceParams.AllMonsterTypes)
          {
            if (monsterType.IsAirUnit)
            {
              airMonsters.Add(monsterType);
            }
            if (monsterType.IsMassUnit)
            {
              massMonsters.Add(monsterType);
            }
            if (monsterType.IsHugeUnit)
            {
              hugeMonsters.Add(monsterType);
            }
          }
          monstersByCategory = new List<List<MonsterType>> { airMonsters, massMonsters, hugeMonsters };
        }
        return monstersByCategory;
      }
    }

    public override string ToString()
    {
      return NamePlural;
    }

    public MonsterInfoForPlayer GetMonsterInfoForPlayer(Player player)
    {
      var monsterExp = player.GetMonsterExp(Id);
      var monsterLevel = GetMonsterLevel(monsterExp);

      var expThisLevel = GetMonsterExpThisLevel(monsterExp);
      var expToNextLevel = GetMonsterExpToNextLevel(monsterExp);

      var info = new MonsterInfoForPlayer
      {
        Name = Name,
        NamePlural = NamePlural,
        InternalLevel = monsterLevel,
        UILevel = monsterLevel - MonsterLevelForUILevel1 + 1,
        DefaultMaxHP = Mathf.RoundToInt(DefaultMaxHP(monsterLevel)),
        DefaultSpeed = Mathf.RoundToInt(DefaultSpeed(monsterLevel)),

        ExpThisLevel = expThisLevel,
        ExpToNextLevel = expToNextLevel,

        ActionDescription = MonsterActionsDelegate()[0].Description,

        MonstersInAGroup = MonstersInAGroup
      };

      return info;
    }

    public static string GetMonstersNames(MonsterType[] monsterTypes)
    {
      string[] monsterNames = new string[monsterTypes.Length];
      for (int i = 0; i < monsterTypes.Length; i++)
      {
        monsterNames[i] = monsterTypes[i].NamePlural;
      }
      String joinedString = String.Join(", ", monsterNames);
      if (monsterTypes.Length > 1)
      {
        var ixLastComma = joinedString.LastIndexOf(',');
        // Replaces the final comma with " and": "A, B, C" becomes "A, B and C". One name is
        // returned as is; an empty array gives an empty string.
        return joinedString.Substring(0, ixLastComma) + " and" + joinedString.Substring(ixLastComma + 1);
      }
      return joinedString;
    }

    public FuncMonsterActions MonsterActionsDelegate;

    // 0023
    public byte MonstersInAGroup = 1;
  }

}

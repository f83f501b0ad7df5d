/*
 * Wave pairs a monster type with an internal level, a count, a special flag and an id, and derives
 * its mana cost, group count and a one-line text. WaveSet holds several waves, lists their
 * distinct monster types in first-seen order and joins their texts into one line per wave.
 */
using System;

namespace GarvaNo
{
  // 0024 evolution: A wave of monsters we might send every N secs (waveFrequency) - when not on cooldown
  public class Wave
  {
    public MonsterType MonsterType;
    public int InternalLevel;
    public int Number;
    public bool IsSpecial;
    public UInt32 WaveId;

    public int UILevel { get { 
        return InternalLevel - MonsterType.MonsterLevelForUILevel1 + 1; 
      } 
    }

    public uint ManaCostRounded
    {
      get
      {
        float totalMana = MonsterType.ManaCost * Number;
        // Round to the nearest multiple of 60
        totalMana = (float)Math.Round(totalMana / 60f, MidpointRounding.ToEven) * 60f;
        return (uint)totalMana;
      }
    }

    public Wave GetClone()
    {
      // The new wave shares the same MonsterType object.
      return new Wave
      {
        MonsterType = MonsterType,
        Number = Number,
        InternalLevel = InternalLevel,
        IsSpecial = IsSpecial,
        WaveId = WaveId
      };
    }

    public int NumberOfGroups
    {
      get
      {
        // Partial groups count as whole ones: 7 monsters in groups of 3 makes 3 groups.
        return (int)Math.Ceiling(Number / (float)MonsterType.MonstersInAGroup);
      }
    }

    public string Description
    {
      get
      {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Builds a line such as "7 Names IntLvl 11 UILevel 1", with the singular name only when
        // Number is 1.
        sb.Append(Number); sb.Append(" ");

        if (Number == 1)
          sb.Append(MonsterType.Name);
        else
          sb.Append(MonsterType.NamePlural);

        sb.Append(" IntLvl "); sb.Append(InternalLevel);

        sb.Append(" UILevel "); sb.Append(UILevel);

        // The trailing newline lets WaveSet.Description put one wave per line.
        sb.AppendLine();

        return sb.ToString();
      }
    }

    public override string ToString()
    {
      return Description;
    }
  }

  public class WaveSet
  {
    public Wave[] Waves;

    public MonsterType[] MonsterTypes
    {
      get
      {
        int numTypes = 0;
        MonsterType[] monsterTypes = new MonsterType[Waves.Length];

        for (int i = 0; i < Waves.Length; i++)
        {
          bool found = false;
          for (int j = 0; j < numTypes; j++)
          {
            // Compares by reference, so each type object appears once, in the order its first wave
            // comes; no waves gives an empty array.
            if (monsterTypes[j] == Waves[i].MonsterType)
            {
              found = true;
              break;
            }
          }

          if (!found)
          {
            monsterTypes[numTypes] = Waves[i].MonsterType;
            numTypes++;
          }
        }

        // Crop the result array to the actual number of elements.
        MonsterType[] result = new MonsterType[numTypes];
        for (int i = 0; i < numTypes; i++)
          result[i] = monsterTypes[i];

        return result;
      }
    }

    public string MonstersShortDescr
    {
      get
      {
        MonsterType[] monsterTypes = MonsterTypes;
        string[] monsterNames = new string[monsterTypes.Length];
        for (int i = 0; i < monsterTypes.Length; i++)
        {
          monsterNames[i] = monsterTypes[i].NamePlural;
        }
        String joinedString = String.Join(", ", monsterNames);
        if (monsterTypes.Length > 1)
        {
          var ixLastComma = joinedString.LastIndexOf(',');
          // Same joining as MonsterType.GetMonstersNames: the last comma becomes " and".
          return joinedString.Substring(0, ixLastComma) + " and" + joinedString.Substring(ixLastComma + 1);
        }
        return joinedString;
      }
    }

    public string Description
    {
      get
      {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < Waves.Length; i++)
        {
          sb.Append(Waves[i].Description);
        }
        return sb.ToString();
      }
    }

    public override string ToString()
    {
      return Description;
    }
  }
}

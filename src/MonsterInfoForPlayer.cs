using System;

namespace GarvaNo
{
  /// <summary>
  /// Display snapshot of one monster type at the player's current level and experience.
  /// </summary>
  public class MonsterInfoForPlayer
  {
    public String Name;
    public String NamePlural;

    // Actual level used internally, which doesn't start at 1 but at 3, 11 or 19
    public int InternalLevel;
    // Level to show to the player, which starts always at 1
    public int UILevel;

    /// <summary>
    /// Rounded from the type's float values at InternalLevel.
    /// </summary>
    public int DefaultMaxHP;
    public int DefaultSpeed;

    public UInt32 ExpThisLevel;
    public UInt32 ExpToNextLevel;

    public String ActionDescription;

    public int MonstersInAGroup;
  }
}
